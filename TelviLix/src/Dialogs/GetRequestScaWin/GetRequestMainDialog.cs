/*
 * Hosts a multi-step wizard for requesting a certificate or a remote-seal service in one window,
 * showing one step control at a time inside MainPanel. Construction immediately loads account
 * parents through the ESC connector. When exactly one parent is returned it is auto-selected and
 * its ACLs are loaded; when exactly one ACL comes back, the flow jumps straight to applicant or
 * seal data, chosen by characters 1–2 of WorldID; otherwise a selection control is shown. Each
 * step control is created with a reference to this dialog, and the public settable properties
 * carry data between steps for later ones such as GoUcFinish. Remote calls run inside a WaitForm
 * whose stored Error is rethrown, and most step methods log failures and rethrow them as
 * TelviLixException, wrapping other exceptions as ErrorCode.InternalError.
 */
using log4net;
using TelviLix.Exceptions;
using TelviLix.Properties;
using TelviLix.Services.Ca;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    public class GetRequestMainDialog : Form
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GetRequestMainDialog));
        private readonly EscRaRestApiConnector _escConnector;
        private readonly CaRaCgiConnector _caConnector;
        /// <summary>
        /// Stored by the constructor; none of the methods shown here read it.
        /// </summary>
        private readonly int _authUserId;

        /// <summary>
        /// The parent selection control is cached so that GoUcSelectAccountParent can show the same
        /// instance again instead of building a new one.
        /// </summary>
        private SelectAccountParentForm _selectAccountParentForm;
        /// <summary>
        /// Written by GetAccountParenstFromEsc while the WaitForm runs, and read by
        /// GetAccountParents after the wait dialog closes.
        /// </summary>
        private GetAccountParentsResp _accountParents;

        private SelectAccountAclForm _selectAccountAclForm;
        /// <summary>
        /// Written by GetAccountAclsFromEsc inside a WaitForm; GoUcSelectAccountParent and
        /// GoUcGetInfoAboutApplicant also consult it.
        /// </summary>
        private GetAccountAclResp _accountAcls;

        private GetApplicantInfoForm _getApplicantInfoForm;

        private SealUserDataForm _sealUserDataForm;

        private SelectScannerForm _selectScannerForm;

        private RecapForm _recapForm;

        private InsertSmsCodeForm _insertSmsCodeForm;

        private FinishForm _finishForm;

        private bool _isSeal;

        private IContainer components;
        private Panel MainPanel;

        /// <summary>
        /// These settable properties hold the choices and results gathered across the steps; later
        /// steps read them, so each must be set before the step that uses it runs.
        /// </summary>
        public AccountParent SelectedAccountParent { get; set; }
        public AccountAcl SelectedAccountAcl { get; set; }
        public PersonalData PersonalData { get; set; }
        /// <summary>
        /// Filled by GetCertReqFromEsc from the PKCS#10 returned by the ESC add-cert-request call.
        /// </summary>
        public string ReqPkcs10 { get; set; }
        public string PhoneNumber { get; set; }

        /// <summary>
        /// These get-only values are fixed by the constructor for the lifetime of the dialog.
        /// </summary>
        public string CaClient { get; }
        public string CerBillingType { get; set; }
        public string IssuerSKIDs { get; }
        public ApplicantType ApplicantType { get; }

        public X509Certificate2 AuthCertificate { get; set; }
        public string AuthCertificateSN { get; set; }
        public CreateAccountUserResp CreatedAccountInfo { get; set; }
        public string UserActivationFile { get; set; }

        public string SelectedScanner { get; set; }
        public string UserCert { get; set; }
        public string WorldID { get; set; }

        public SamTypes SamType { get; }

        public GetRequestMainDialog(EscRaRestApiConnector escConnector, CaRaCgiConnector caConnector, string caClient, string cerBillingType, int authUserId, string issuerSKIDs,
                                    ApplicantType validateCompanyInfo, string preferedReaderName, string worldId, SamTypes samType, PersonalData personalData = null)
        {
            // The designer setup must run first, because GetAccountParents below adds controls to
            // MainPanel.
            InitializeComponent();

            _escConnector = escConnector;
            _caConnector = caConnector;
            CaClient = caClient;
            CerBillingType = cerBillingType;
            _authUserId = authUserId;
            IssuerSKIDs = issuerSKIDs;

            ApplicantType = validateCompanyInfo;
            PersonalData = personalData;

            SelectedScanner = preferedReaderName;
            WorldID = worldId;

            SamType = samType;

            // The service kind is read from characters at index 1 and 2 of WorldID; for example,
            // "X01…" yields "01" and the RemoteSign title. A null WorldID leaves the designer
            // title, and a WorldID shorter than three characters makes Substring throw here.
            if (WorldID?.Substring(1, 2) == "01")
            {
                Text = "Vytvoření žádosti o certifikát pro účet RemoteSign";
            }
            else if (WorldID?.Substring(1, 2) == "02")
            {
                Text = "Zřízení služby Contoso RemoteSeal (pečetění na dálku)";
            }

            // The first step starts inside the constructor, so any TelviLixException from loading
            // parents or ACLs propagates out of the constructor, and the dialog is then never
            // shown.
            GetAccountParents();
        }

        /// <summary>
        /// Method uses ESC Ra REST API interface and read available Account Parents. Depending Available Account Parents Count action it will be displayed Account Parent Selection Panel or not.
        /// </summary>
        public void GetAccountParents()
        {
            try
            {
                _log.Info("Downloading account parents...");

                using (var getParents = new WaitForm(GetAccountParenstFromEsc, Resources.GetRequestMainDialog_GettingAccountParents))
                {
                    // The error is rethrown only when the wait dialog did not end with OK and
                    // recorded an Error. A non-OK result without an Error falls through, and the
                    // emptiness check below then reports it.
                    if (getParents.ShowDialog() != DialogResult.OK && getParents.Error != null)
                    {
                        throw getParents.Error;
                    }
                }

                // A missing response, or a Total of zero or less, is treated as having no parents.
                if (_accountParents == null || _accountParents?.Total <= 0)
                {
                    throw new TelviLixException("No account parents available", ErrorCode.NoAccountsParentsAvailable);
                }

                // Auto-selection depends on the number of items in Content, not on Total. For
                // example, Total 3 with a single item in Content still skips the selection form.
                if (_accountParents.Content.Count == 1)
                {
                    _log.Info("1 account parent available. Skipping account parent selection form.");
                    SelectedAccountParent = _accountParents.Content.First();

                    // With the parent fixed, ACL loading follows at once, so the wizard can
                    // advance two or more steps without any user input.
                    GetAccountAcls();

                    return;
                }

                _log.Info($"{_accountParents.Content.Count} account parents available. Showing Account Parent selection form");
                // In the multi-parent case, ACLs are not loaded here; the next step depends on the
                // selection control placed in the panel.
                _selectAccountParentForm = new SelectAccountParentForm(_accountParents, this, _escConnector) { Dock = DockStyle.Fill };
                MainPanel.Controls.Add(_selectAccountParentForm);
            }
            catch (Exception ex)
            {
                _log.Error("GetAccountParents() FAILED - " + ex.Message, ex);
                // Exceptions that are already TelviLixException keep their ErrorCode; any other
                // exception is wrapped with InternalError and kept as the inner exception.
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GetAccountParents FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method catches exception in controls and put them into another exception correctly displayed it in parent control
        /// </summary>
        public void HandleGUIException(object sender, ThreadExceptionEventArgs e)
        {
            // Matches the ThreadExceptionEventHandler signature. Every path throws a new
            // TelviLixException: one with a prefixed message and the original ErrorCode, one with
            // the sending form's DialogResult, or a generic InternalError.
            if (e.Exception is TelviLixException)
            {
                var ex = e.Exception as TelviLixException;
                throw new TelviLixException("Process exited with message: " + e.Exception.Message, ex.ErrorCode);
            }
            else if (sender is Form)
            {
                var f = sender as Form;
                throw new TelviLixException($"Process exited with unsupported status {f.DialogResult}", ErrorCode.InternalError);
            }

            throw new TelviLixException("Process exited with unsupported status", ErrorCode.InternalError);
        }

        /// <summary>
        /// Method uses ESC Ra REST API interface and read available Account ACLs. Depending Available Account ACLs Count action it will be displayed Account ACL Selection Panel or not.
        /// </summary>
        public void GetAccountAcls()
        {
            try
            {
                _log.Info("Donwloading Account ACLS...");

                using (var getAcls = new WaitForm(GetAccountAclsFromEsc, Resources.GetRequestMainDialog_GettingsAccountAcl))
                {
                    if (getAcls.ShowDialog() != DialogResult.OK && getAcls.Error != null)
                    {
                        throw getAcls.Error;
                    }
                }

                // This uses the same emptiness rule as for parents: a null response or a
                // non-positive Total ends the flow with NoAccountAclAvailable.
                if (_accountAcls == null || _accountAcls?.Total <= 0)
                {
                    throw new TelviLixException("No Account ACL available", ErrorCode.NoAccountAclAvailable);
                }

                // Auto-selection needs Total to be exactly 1 and Content to be non-empty. Every
                // other case, including Total 1 with an empty Content, goes to the selection form
                // with a forced rebuild.
                if (_accountAcls.Total == 1 && _accountAcls.Content.Count > 0)
                {
                    _log.Info("1 Account ACL available. Skipping Account ACL selection form.");
                    SelectedAccountAcl = _accountAcls.Content.First();

                    // Unlike the title check in the constructor, this uses no null-conditional, so
                    // a null WorldID throws here and surfaces as InternalError. A code other than
                    // "01" or "02" selects no next step.
                    switch (WorldID.Substring(1, 2))
                    {
                        case "01": // remote sign
                            GoUcGetInfoAboutApplicant();
                            break;

                        case "02": // remote seal
                            ShowSealApplicantData();
                            break;
                    }
                }
                else
                {
                    _log.Info($"{_accountAcls.Content.Count} Account ACLS available. Showing Account ACL selection form");
                    GoUcSelectAccountAcl(true);
                }
            }
            catch (Exception ex)
            {
                _log.Error("GetAccountAcls() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GetAccountAcls FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        public void ShowSealApplicantData()
        {
            try
            {
                _log.Info("Displaying seal user data");

                // Clearing the panel only detaches the current step control; the next line
                // disposes the previous seal control before a fresh one is built from the current
                // selections and PersonalData.
                MainPanel.Controls.Clear();

                _sealUserDataForm?.Dispose();
                _sealUserDataForm = new SealUserDataForm(this, _caConnector, _escConnector, SelectedAccountParent, SelectedAccountAcl, PersonalData) { Dock = DockStyle.Fill };
                MainPanel.Controls.Add(_sealUserDataForm);
                _sealUserDataForm.SetFocus();
            }
            catch (Exception ex)
            {
                _log.Error("ShowSealApplicantData() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("ShowSealApplicantData FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method shows Select Scanner Panel <see cref="SelectScannerForm"/>
        /// </summary>
        public void ShowReaderSelection(string[] readers)
        {
            // The scanner control is rebuilt on every call, with the given reader names and the
            // current PersonalData.
            _selectScannerForm?.Dispose();
            _selectScannerForm = new SelectScannerForm(readers, this, PersonalData) { Dock = DockStyle.Fill };
            MainPanel.Controls.Clear();
            MainPanel.Controls.Add(_selectScannerForm);
        }


        /// <summary>
        /// Method shows Account Parent selection form <see cref="SelectAccountParentForm"/>
        /// </summary>
        public void GoUcSelectAccountParent()
        {
            try
            {
                // This returns without changing the view only when ACLs were loaded and Content is
                // empty. A null _accountAcls makes the lifted comparison false, so the parent form
                // is still shown.
                if (_accountAcls?.Content.Count < 1)
                {
                    return;
                }

                MainPanel.Controls.Clear();
                // The cached instance is reused, so an existing control is not rebuilt from
                // _accountParents.
                if (_selectAccountParentForm == null)
                {
                    _selectAccountParentForm = new SelectAccountParentForm(_accountParents, this, _escConnector) { Dock = DockStyle.Fill };
                }
                MainPanel.Controls.Add(_selectAccountParentForm);
            }
            catch (Exception ex)
            {
                _log.Error("GetAccountAcls() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GetAccountAcls FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method shows Account ACL selection form <see cref="SelectAccountAclForm"/>
        /// </summary>
        public void GoUcSelectAccountAcl(bool reload)
        {
            try
            {
                MainPanel.Controls.Clear();
                // The non-short-circuit | evaluates both operands, but the result equals ||: the
                // control is rebuilt when none exists or when reload is true. The back-navigation
                // flag is true only when more than one parent exists.
                if (_selectAccountAclForm == null | reload)
                {
                    _selectAccountAclForm = new SelectAccountAclForm(_accountAcls, this, _escConnector, _accountParents.Total > 1, _isSeal) { Dock = DockStyle.Fill };
                }
                MainPanel.Controls.Add(_selectAccountAclForm);
            }
            catch (Exception ex)
            {
                _log.Error("GetAccountAcls() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GetAccountAcls FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method shows Get Applicant Info Form panel<see cref="GetApplicantInfoForm"/>
        /// </summary>
        public void GoUcGetInfoAboutApplicant()
        {
            try
            {
                _log.Info("Displaying GetApplicantInfoForm");
                MainPanel.Controls.Clear();
                if (_getApplicantInfoForm == null)
                {
                    // Created once. The flag passed here comes from _accountAcls at first creation
                    // and is not recomputed on later visits.
                    _getApplicantInfoForm = new GetApplicantInfoForm(this, _accountAcls.Total > 0, _caConnector, _escConnector) { Dock = DockStyle.Fill };
                }
                MainPanel.Controls.Add(_getApplicantInfoForm);

                // Focus moves to a field only after the control has been added to the panel.
                _getApplicantInfoForm.SetFocusToFirstRequiredEmptyField();
            }
            catch (Exception ex)
            {
                _log.Error("GoUcGetInfoAboutRequestor() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GetAccountAcls FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method shows Recap Panel <see cref="RecapForm"/>
        /// </summary>
        public void GoUcRecap()
        {
            try
            {
                _log.Info("Displaying RecapForm");
                MainPanel.Controls.Clear();
                // The recap control is disposed and rebuilt on every visit, so each visit gets a
                // fresh instance.
                _recapForm?.Dispose();
                _recapForm = new RecapForm(this, _escConnector) { Dock = DockStyle.Fill };
                MainPanel.Controls.Add(_recapForm);
                _recapForm.FocusContinueButton();
            }
            catch (Exception ex)
            {
                _log.Error("GoUcRecap() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GoUcRecap FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        public void GoUcInsertSmsCode()
        {
            try
            {
                _log.Info("Displaying InsertSmsCodeForm");
                MainPanel.Controls.Clear();
                // Built from CreatedAccountInfo as it is at the time of the call, so that property
                // must already be set before this step.
                _insertSmsCodeForm = new InsertSmsCodeForm(this, _escConnector, CreatedAccountInfo) { Dock = DockStyle.Fill };
                MainPanel.Controls.Add(_insertSmsCodeForm);
                _insertSmsCodeForm.FocusSmsCodeTb();
            }
            catch (Exception ex)
            {
                _log.Error("GoUcInsertSmsCode() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GoUcInsertSmsCode FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Method add to the LanteVan ESC request for a Remote sign cert <see cref="FinishForm"/>
        /// </summary>
        public void GoUcFinish()
        {
            try
            {
                _log.Info("Creating cert request...");

                // GetCertReqFromEsc runs inside the wait dialog and needs CreatedAccountInfo and
                // PersonalData. The finish control is shown only if no Error was rethrown.
                using (var getReq = new WaitForm(GetCertReqFromEsc, Resources.TelviLix_CreatingRequest))
                {
                    if (getReq.ShowDialog() != DialogResult.OK && getReq.Error != null)
                    {
                        throw getReq.Error;
                    }
                }

                _log.Info("Cert request created");

                _log.Info("Displaying finish form");

                MainPanel.Controls.Clear();
                if (_finishForm == null)
                {
                    _finishForm = new FinishForm(this) { Dock = DockStyle.Fill };
                }
                MainPanel.Controls.Add(_finishForm);
                _finishForm.FocusFinishButton();
            }
            catch (Exception ex)
            {
                _log.Error("GoUcFinish() FAILED - " + ex.Message, ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                else
                {
                    throw new TelviLixException("GoUcFinish FAILED - " + ex.Message, ex, ErrorCode.InternalError);
                }
            }
        }

        /// <summary>
        /// Shows the same finish control as GoUcFinish but skips the ESC request, and it has no
        /// logging or exception wrapping.
        /// </summary>
        public void DisplayFinish()
        {
            MainPanel.Controls.Clear();
            if (_finishForm == null)
            {
                _finishForm = new FinishForm(this) { Dock = DockStyle.Fill };
            }
            MainPanel.Controls.Add(_finishForm);
            _finishForm.FocusFinishButton();
        }

        /// <summary>
        /// Method checks subordinate CA certificates to company CA certificate
        /// </summary>
        public bool CheckAuthCertificate()
        {
            // With no issuer identifiers configured, or no authentication certificate, the check
            // passes.
            if (string.IsNullOrWhiteSpace(IssuerSKIDs) || AuthCertificate == null)
            {
                return true;
            }

            // valid subordinate CA certificates
            string[] cacertarray = IssuerSKIDs.Split(new[] { "\n", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // authentication certificate Authority Key Identifier key
            X509ExtensionEnumerator enumerator = AuthCertificate.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var extension = enumerator.Current;
                // The first Authority Key Identifier extension decides the result: true if its
                // formatted text contains any configured entry, false otherwise. A certificate
                // without this extension passes.
                if (extension.Oid.Value == "2.5.29.35")
                {
                    // Format(false) gives the single-line text form, and Contains is an ordinal,
                    // case-sensitive substring test, so the entries must match that text exactly
                    // as written.
                    string res = new AsnEncodedData(extension.Oid, extension.RawData).Format(false);

                    foreach (string s in cacertarray)
                    {
                        if (res.Contains(s))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method converting ByteArray to String
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            // Produces two lowercase hex digits per byte; for example, {0x0A, 0xFF} gives "0aff".
            // The capacity is preset to the exact length, and a null array throws on ba.Length.
            var hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
            {
                hex.AppendFormat("{0:x2}", b);
            }
            return hex.ToString();
        }

        private void GetAccountParenstFromEsc()
        {
            // This runs inside a WaitForm, so its only output is the _accountParents field;
            // GetAccountParents reads it after the dialog closes.
            _accountParents = _escConnector.GetAccountParents(null);
        }

        private void GetAccountAclsFromEsc()
        {
            // ACLs are filtered to the selected parent, so SelectedAccountParent must be set
            // before this runs.
            var col = new GetAccountAclQueryParams() { AccountParentId = new[] { SelectedAccountParent.AccountParentId } };
            _accountAcls = _escConnector.GetAccountAcls(col);
        }

        private void GetCertReqFromEsc()
        {
            var createAccountParams = new CreateAccountReq() { AccountType = AccountTypes.MailSms };

            // AccountUserId arrives as a string and must parse as an int. Otherwise a plain
            // Exception is raised, which GoUcFinish wraps as InternalError if it is rethrown
            // through the WaitForm's Error.
            if (int.TryParse(CreatedAccountInfo.AccountUserId, out int result))
            {
                createAccountParams.AccountUserId = result;
            }
            else
            {
                throw new Exception("Wrong AccountUserID format");
            }
            // The account is created before the certificate request is posted, and the response of
            // this call is not used.
            _escConnector.CreateAccount(createAccountParams);

            // The request body is built from PersonalData with the Desktop provider and a fixed
            // profile string, then posted under CreatedAccountInfo.AccountId.
            EscAddCertRequestReq escAddCertRequestReq = EscUtils.GetEscAddRequestReq(PersonalData, ServiceProviders.Desktop, "Q-PE:RS-CZ");
            var createdRequest = _escConnector.PostAddCertRequest(CreatedAccountInfo.AccountId, escAddCertRequestReq);
            ReqPkcs10 = createdRequest.Pkcs10;
        }

        protected override void Dispose(bool disposing)
        {
            // This is the standard designer disposal; the cached step controls are not disposed
            // here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The single MainPanel fills the client area, and every step control is docked to fill it,
        /// so resizing the window between the minimum and maximum sizes resizes the current step.
        /// </summary>
        private void InitializeComponent()
        {
            MainPanel = new Panel();
            SuspendLayout();
            // 
            // MainPanel
            // 
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.Location = new Point(0, 0);
            MainPanel.Name = "MainPanel";
            MainPanel.Size = new Size(982, 553);
            MainPanel.TabIndex = 0;
            // 
            // GetRequestMainDialog
            // 
            AutoScaleDimensions = new SizeF(9F, 18F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(982, 553);
            Controls.Add(MainPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            MaximumSize = new Size(1920, 1080);
            MinimumSize = new Size(1000, 600);
            Name = "GetRequestMainDialog";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
