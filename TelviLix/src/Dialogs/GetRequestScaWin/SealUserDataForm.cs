/*
 * A wizard page that collects the seal data of an organisation and the card reader holding the
 * authentication certificate, then hands control back to the main dialog that owns it. The
 * constructor fills the fields from the given PersonalData and takes the reader from the main
 * dialog's SelectedScanner. SaveFields writes the trimmed values back into the main dialog's
 * PersonalData before the page moves to reader selection, back, or the recap. Entries therefore
 * survive a round trip to the reader list. Continue runs CheckFields first and moves on only when
 * no message comes back. Storno saves nothing and only sets the main dialog's result to Cancel.
 */
using log4net;
using DalneVo;
using TelviLix.Model;
using TelviLix.Properties;
using TelviLix.Services.Ca;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Údaje pečetě pro službu RemoteSeal ("02") a čtečka s kartou, na které je autentizační certifikát
    /// </summary>
    public partial class SealUserDataForm : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SealUserDataForm));
        private readonly GetRequestMainDialog _mainWin;
        /// <summary>
        /// Kept only for its AllowedEmailRegex, which CheckFields passes to the e-mail validator;
        /// when no ACL is given, null is passed as the pattern.
        /// </summary>
        private readonly AccountAcl _accountAcl;

        public SealUserDataForm(GetRequestMainDialog mainWin, CaRaCgiConnector caConnector, EscRaRestApiConnector escConnector,
                                AccountParent accountParent, AccountAcl accountAcl, PersonalData personalData)
        {
            InitializeComponent();

            _mainWin = mainWin;
            _accountAcl = accountAcl;

            hintLabel.Text = $"Account parent: {accountParent?.Name}, Account ACL: {accountAcl?.Name}. Vyplňte údaje pečetě (pole označená * jsou povinná) a zvolte čtečku s kartou, na které je autentizační certifikát.";
            // Items must be in the list before SelectedIndex is set below, because the index
            // refers to this list.
            CbCountry.Items.AddRange(CountriesUtils.Countries.ToArray());

            // A null personalData is replaced by an empty instance, so the assignments below just
            // leave the fields empty instead of throwing.
            var pd = personalData ?? new PersonalData();
            TbCompanyName.Text = pd.OrganizationName;
            TbOrgId.Text = pd.OrganizationIdentifier;
            // Only the first two organisation units are shown; ElementAtOrDefault gives null past
            // the end, so a one-element array leaves TbOrgUnit2 empty.
            TbOrgUnit1.Text = pd.OrganizationUnits?.ElementAtOrDefault(0);
            TbOrgUnit2.Text = pd.OrganizationUnits?.ElementAtOrDefault(1);
            // With no stored country, CZ is looked up instead.
            CbCountry.SelectedIndex = CountriesUtils.FindCountryIndex(pd.Country ?? "CZ");
            TbState.Text = pd.StateOrProvinceName;
            TbStreet.Text = pd.Street;
            TbZipCode.Text = pd.ZipCode;
            TbCompanyMail.Text = pd.CompanyMail;
            // TbReader is read-only, so its text comes only from the main dialog's remembered
            // reader and never from typing.
            TbReader.Text = _mainWin.SelectedScanner;
        }

        public void SetFocus()
        {
            // Focuses the first blank required text field in the order company name, organisation
            // ID, e-mail; when all three have text, Continue gets the focus instead.
            Control first = new[] { TbCompanyName, TbOrgId, TbCompanyMail }.FirstOrDefault(t => string.IsNullOrWhiteSpace(t.Text));
            (first ?? BtnContinue).Select();
        }

        /// <summary>
        /// Zkontroluje pole formuláře, chybná označí a vrátí jejich chybové zprávy
        /// </summary>
        internal List<string> CheckFields()
        {
            // Each pair joins a control with its validator's message, where null means valid. For
            // the e-mail, the allowed-pattern check runs only when the required check returns
            // null, because of the ?? operator. The reader only has to be non-blank.
            var checks = new List<(Control, string)>
            {
                (TbCompanyName, Validator.ValidateOrganizationNameRequired(TbCompanyName.Text)),
                (TbOrgId, Validator.ValidateOrgIdRequired(TbOrgId.Text)),
                (TbOrgUnit1, Validator.ValidateOrganizationPart(TbOrgUnit1.Text)),
                (TbOrgUnit2, Validator.ValidateOrganizationPart(TbOrgUnit2.Text)),
                (CbCountry, Validator.ValidateOrgCountry(CbCountry.Text)),
                (TbCompanyMail, Validator.ValidateEmailRequired(TbCompanyMail.Text) ?? Validator.ValidateEmail(TbCompanyMail.Text.Trim(), _accountAcl?.AllowedEmailRegex)),
                (TbReader, string.IsNullOrWhiteSpace(TbReader.Text) ? Resources.NoCardScannerSelectedText : null)
            };

            foreach (var (control, message) in checks)
            {
                // An empty string removes the error icon, so a field fixed since the last check
                // loses its marker.
                errorProvider.SetError(control, message ?? string.Empty);
            }
            // Returns the non-null messages in the order of the list above; an empty list means
            // every check passed.
            return checks.Where(c => c.Item2 != null).Select(c => c.Item2).ToList();
        }

        private void BtnSelectReader_Click(object sender, EventArgs e)
        {
            // Starts empty so that a failed reader lookup still opens the selection page, just
            // with no readers.
            string[] readers = new string[] { };
            try
            {
                readers = new SmartCardHelper(ISCardCryptoFactory.GetInstance(null, null)).GetReaders();
            }
            catch (Exception ex)
            {
                _log.Error("SealUserDataForm - listing readers FAILED: " + ex.Message, ex);
            }
            // Saved before switching pages so that edits are still there when the user comes back
            // from reader selection.
            SaveFields();
            _mainWin.ShowReaderSelection(readers);
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            var errors = CheckFields();
            if (errors.Count > 0)
            {
                // The dialog shows the fixed opening text, one line per message, and the closing
                // text.
                MessageBox.Show(_mainWin, Resources.GetApplicantInfoForm_InvalidFormFillPart1 + Environment.NewLine + string.Join(Environment.NewLine, errors)
                    + Environment.NewLine + Resources.GetApplicantInfoForm_InvalidFormFillPart2, Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                SetFocus();
                return;
            }

            SaveFields();
            _log.Info("SealUserDataForm - seal data filled");
            _mainWin.GoUcRecap();
        }

        /// <summary>
        /// Uloží údaje pečetě do PersonalData hlavního okna (zůstanou i po návratu z výběru čtečky)
        /// </summary>
        private void SaveFields()
        {
            // Reuses the main dialog's existing object so that fields this page does not show,
            // such as names or birth data, are kept; a new one is made only when it is null.
            var pd = _mainWin.PersonalData ?? new PersonalData();
            pd.OrganizationName = TbCompanyName.Text.Trim();
            pd.OrganizationIdentifier = TbOrgId.Text.Trim();
            // Blank units are dropped. An empty first unit with text in the second gives a
            // one-element array, which shows up in TbOrgUnit1 the next time the page is built.
            pd.OrganizationUnits = new[] { TbOrgUnit1.Text.Trim(), TbOrgUnit2.Text.Trim() }.Where(ou => ou.Length > 0).ToArray();
            // With no selection, or an item that is not a CountryItem, the country becomes null.
            pd.Country = (CbCountry.SelectedItem as CountryItem)?.ShortName;
            pd.StateOrProvinceName = TbState.Text.Trim();
            pd.Street = TbStreet.Text.Trim();
            pd.ZipCode = TbZipCode.Text.Trim();
            pd.CompanyMail = TbCompanyMail.Text.Trim();
            _mainWin.PersonalData = pd;
        }

        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            SaveFields();
            _mainWin.GoUcSelectAccountAcl(false);
        }

        private void BtnStorno_Click(object sender, EventArgs e)
        {
            // Setting the result on the main dialog ends the request; no field is saved first.
            _mainWin.DialogResult = DialogResult.Cancel;
        }
    }
}
