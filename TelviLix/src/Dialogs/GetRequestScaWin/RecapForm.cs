/*
 * Shows a read-only summary of the wizard's data and creates the account user on Continue. Whether
 * the flow is a seal or a signature is decided once in the constructor from WorldID. That choice
 * drives the summary lines, whether the certificate picker is shown and filled from the card in
 * SelectedScanner, the request fields and the next page. CreateUser runs inside a WaitForm. For a
 * seal it also creates the account and posts the certificate request, leaving the activation file,
 * PEM certificate and PKCS#10 on the dialog. Failures are turned into messages by exception type
 * and keep the user on this page.
 */
using log4net;
using DalneVo;
using TelviLix.Properties;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Exceptions;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Utils;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Rekapitulace údajů. Pokračovat založí uživatele účtu: pro RemoteSign ("01") ověřovaného SMS kódem,
    /// pro RemoteSeal ("02") autentizačním certifikátem z karty ve zvolené čtečce; pro pečeť pak založí účet a žádost.
    /// </summary>
    public partial class RecapForm : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecapForm));
        private readonly GetRequestMainDialog _mainWin;
        private readonly EscRaRestApiConnector _escConnector;
        private readonly bool _isSeal;

        public RecapForm(GetRequestMainDialog mainWin, EscRaRestApiConnector escConnector)
        {
            InitializeComponent();

            _mainWin = mainWin;
            _escConnector = escConnector;
            // Characters 1–2 of WorldID decide the flow: for "A02…", Substring gives "02", which
            // means seal. A null WorldID compares as null and selects the signature flow.
            _isSeal = _mainWin.WorldID?.Substring(1, 2) == "02";

            // PersonalData is dereferenced without a check, so an earlier page must have filled
            // it.
            var pd = _mainWin.PersonalData;
            var recap = new StringBuilder();
            recap.AppendLine($"Account parent: {_mainWin.SelectedAccountParent?.Name}");
            recap.AppendLine($"Account ACL: {_mainWin.SelectedAccountAcl?.Name}");
            if (_isSeal)
            {
                recap.AppendLine($"Organizace: {pd.OrganizationName} ({pd.OrganizationIdentifier})");
                recap.AppendLine($"Organizační jednotky: {string.Join(", ", pd.OrganizationUnits ?? new string[0])}");
                // Blank parts are skipped: Street "Main 1", a null ZipCode and Country "CZ" give
                // "Main 1, CZ".
                recap.AppendLine($"Adresa: {string.Join(", ", new[] { pd.Street, pd.ZipCode, pd.StateOrProvinceName, pd.Country }.Where(s => !string.IsNullOrWhiteSpace(s)))}");
                recap.AppendLine($"E-mail: {pd.CompanyMail}");
                recap.AppendLine($"Čtečka karet: {_mainWin.SelectedScanner}");
            }
            else
            {
                // Titles and names are joined by spaces with blanks skipped, e.g. null, "Jan",
                // "Novák", "" gives "Jan Novák".
                recap.AppendLine($"Jméno: {string.Join(" ", new[] { pd.TitleBefore, pd.GivenName, pd.Surname, pd.TitleAfter }.Where(s => !string.IsNullOrWhiteSpace(s)))}");
                recap.AppendLine($"Stát: {pd.Country}");
                recap.AppendLine($"E-mail: {pd.Email}");
                recap.AppendLine($"Telefon: {_mainWin.PhoneNumber}");
                if (!string.IsNullOrWhiteSpace(pd.OrganizationName))
                {
                    recap.AppendLine($"Organizace: {pd.OrganizationName} ({pd.OrganizationIdentifier}) {string.Join(", ", pd.OrganizationUnits ?? new string[0])}");
                }
            }
            TbRecap.Text = recap.ToString();

            LblAuthCert.Visible = CbAuthCert.Visible = _isSeal;
            if (_isSeal)
            {
                LoadCardCertificates();
            }
        }

        public void FocusContinueButton()
        {
            BtnContinue.Select();
        }

        /// <summary>
        /// Načte certifikáty z karty ve zvolené čtečce
        /// </summary>
        private void LoadCardCertificates()
        {
            try
            {
                // Only public certificates are read from the card. If reading fails, the combo
                // stays empty and is marked, so Continue then stops with the no-certificate
                // message.
                var certs = ISCardCryptoFactory.GetInstance(null, _mainWin.SelectedScanner).GetCertificatesWithoutPrivateKey();
                CbAuthCert.Items.AddRange(certs.Cast<X509Certificate2>().Select(c => (object)new CertItem(c)).ToArray());
                if (CbAuthCert.Items.Count > 0)
                {
                    CbAuthCert.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error("RecapForm - reading certificates from the card FAILED: " + ex.Message, ex);
                errorProvider.SetError(CbAuthCert, Resources.RecapForm_ErrorWhileChoosingCert);
            }
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            var pd = _mainWin.PersonalData;
            var userReq = new CreateAccountUserReq
            {
                AccountAclId = _mainWin.SelectedAccountAcl.AccountAclId,
                SamType = _mainWin.SamType
            };

            if (_isSeal)
            {
                // The pattern also rejects a null SelectedItem, which is the case when the card
                // yielded no certificates.
                if (!(CbAuthCert.SelectedItem is CertItem selected))
                {
                    MessageBox.Show(_mainWin, Resources.RecapForm_NoAuthCertSelected, Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The certificate and its serial are stored on the dialog before
                // CheckAuthCertificate runs, and they remain set even when the check rejects the
                // certificate.
                _mainWin.AuthCertificate = selected.Certificate;
                _mainWin.AuthCertificateSN = selected.Certificate.SerialNumber;
                if (!_mainWin.CheckAuthCertificate())
                {
                    MessageBox.Show(_mainWin, Resources.RecapForm_UnsupportedCert, Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                userReq.ActivationType = ActivationTypes.AuthCert;
                userReq.Verification = VerificationTypes.None;
                userReq.EmailAddress = pd.CompanyMail;
                userReq.Name = pd.OrganizationName;
                userReq.AuthCertSN = _mainWin.AuthCertificateSN;
                userReq.AuthCertPem = PemCertificate(_mainWin.AuthCertificate);
            }
            else
            {
                userReq.ActivationType = ActivationTypes.M_S;
                userReq.Verification = VerificationTypes.TelephoneNumber;
                userReq.EmailAddress = pd.Email;
                // The leading '+' is removed before parsing, so "+420777123456" becomes
                // 420777123456.
                userReq.PhoneNumber = long.Parse(_mainWin.PhoneNumber.TrimStart('+'));
                userReq.Name = pd.GivenName + " " + pd.Surname;
            }

            try
            {
                // The WaitForm's Error is rethrown so the catch below shows it through
                // ErrorMessage; the wait text depends on the flow.
                using (var wait = new WaitForm(() => CreateUser(userReq), _isSeal ? Resources.SealUserDataForm_GenerateUser : Resources.InsertSmsCodeForm_CreatingNewAccount))
                {
                    if (wait.ShowDialog() != DialogResult.OK && wait.Error != null)
                    {
                        throw wait.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("RecapForm - creating account user FAILED: " + ex.Message, ex);
                MessageBox.Show(_mainWin, ErrorMessage(ex), Resources.Messages_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A seal is already complete after CreateUser and goes straight to DisplayFinish. A
            // signature still needs its phone number verified on the SMS page, which then calls
            // GoUcFinish.
            if (_isSeal)
            {
                _mainWin.DisplayFinish();
            }
            else
            {
                _mainWin.GoUcInsertSmsCode();
            }
        }

        /// <summary>
        /// Založí uživatele účtu; pro pečeť i účet (aktivační soubor) a žádost o certifikát pečetě
        /// </summary>
        private void CreateUser(CreateAccountUserReq userReq)
        {
            // Only this step runs for the signature flow. The steps run in order, and each result
            // is stored on the dialog before the next call, so a later failure leaves earlier
            // results in place.
            _mainWin.CreatedAccountInfo = _escConnector.CreateAccount(userReq);
            _log.Info($"RecapForm - account user {_mainWin.CreatedAccountInfo.AccountUserId} created");
            if (!_isSeal)
            {
                return;
            }

            // This is a second CreateAccount call with an account request, using the new user's
            // string ID parsed as an int.
            var account = _escConnector.CreateAccount(new CreateAccountReq
            {
                AccountType = AccountTypes.AuthCert,
                AccountUserId = int.Parse(_mainWin.CreatedAccountInfo.AccountUserId)
            });
            _mainWin.UserActivationFile = account.ActívationFile;
            _mainWin.UserCert = userReq.AuthCertPem;

            // The certificate request goes to the AccountId from the user-creation response, with
            // the body built from PersonalData by EscUtils.
            var request = _escConnector.PostAddCertRequest(_mainWin.CreatedAccountInfo.AccountId, EscUtils.GetEscSealAddRequestReq(_mainWin.PersonalData));
            _mainWin.ReqPkcs10 = request.Pkcs10;
        }

        /// <summary>
        /// Maps the ESC exception types to specific texts; any other exception falls back to the
        /// generic prefix plus its message.
        /// </summary>
        private static string ErrorMessage(Exception ex)
        {
            switch (ex)
            {
                case EscNotFoundException _:
                    return Resources.RecapForm_AccountAclNotExist;
                case EscConflictException _:
                    return Resources.RecapForm_AuthCertAlreadyRegistered;
                case EscFormatAnswerException format:
                    return Resources.RecapForm_RequestBadData + Environment.NewLine + format.EscErrorResponse?.Message;
                default:
                    return Resources.RecapForm_RequestErrorPrefix + ex.Message;
            }
        }

        private static string PemCertificate(X509Certificate2 cert)
        {
            // Base64FormattingOptions.InsertLineBreaks wraps the text at 76 characters with
            // "\r\n", which is replaced by Environment.NewLine to match the header and footer
            // lines.
            return "-----BEGIN CERTIFICATE-----" + Environment.NewLine
                + Convert.ToBase64String(cert.RawData, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", Environment.NewLine) + Environment.NewLine
                + "-----END CERTIFICATE-----";
        }

        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            // Back returns to the data page of the current flow.
            if (_isSeal)
            {
                _mainWin.ShowSealApplicantData();
            }
            else
            {
                _mainWin.GoUcGetInfoAboutApplicant();
            }
        }

        private void BtnStorno_Click(object sender, EventArgs e)
        {
            _mainWin.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Lets the combo show the subject and serial through ToString while keeping the
        /// certificate itself for Continue.
        /// </summary>
        private sealed class CertItem
        {
            public CertItem(X509Certificate2 certificate)
            {
                Certificate = certificate;
            }

            public X509Certificate2 Certificate { get; }

            public override string ToString() => $"{Certificate.Subject} ({Certificate.SerialNumber})";
        }
    }
}
