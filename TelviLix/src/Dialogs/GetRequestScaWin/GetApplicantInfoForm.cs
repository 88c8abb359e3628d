/*
 * Collects the applicant's personal, contact and organisation data on one page of the
 * GetRequestMainDialog wizard. The constructor fills the controls from the dialog's PersonalData
 * and PhoneNumber. Continue runs CheckFields, which marks each invalid control through
 * errorProvider and returns the messages. When there are none, Continue writes the trimmed values
 * back into PersonalData, stores it and the phone number on the dialog, and moves to the recap
 * page. Company name and organisation ID become required only while the dialog's ApplicantType is
 * Employee.
 */
using log4net;
using TelviLix.Properties;
using TelviLix.Services.Ca;
using TelviLix.Services.Esc;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Údaje žadatele o účet RemoteSign ("01"): osobní údaje, e-mail podle ACL účtu a telefon pro SMS kód
    /// </summary>
    public partial class GetApplicantInfoForm : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GetApplicantInfoForm));
        private readonly GetRequestMainDialog _mainWin;

        public GetApplicantInfoForm(GetRequestMainDialog mainWin, bool btnBackVisible, CaRaCgiConnector caConnector, EscRaRestApiConnector escConnector)
        {
            InitializeComponent();

            _mainWin = mainWin;
            BtnGoBack.Visible = btnBackVisible;

            CbCountry.Items.AddRange(CountriesUtils.Countries.ToArray());
            // The combo index and the DocumentType value are cast into each other here, in
            // CheckFields and on save, so each item's position must equal its enum's numeric
            // value.
            CbDocumentType.Items.AddRange(Enum.GetValues(typeof(DocumentType)).Cast<DocumentType>().Select(d => (object)d.GetDisplayName()).ToArray());

            var pd = _mainWin.PersonalData ?? new PersonalData();
            TbTitleBefore.Text = pd.TitleBefore;
            TbGivenName.Text = pd.GivenName;
            TbLastName.Text = pd.Surname;
            TbTitleAfter.Text = pd.TitleAfter;
            // One text box holds either a birth number or a birth date; the birth number wins when
            // both are stored.
            TbBirthNumber.Text = pd.BirthNumber ?? pd.BirthDate;
            CbDocumentType.SelectedIndex = (int)pd.DocumentType;
            TbPrimaryDocNumber.Text = pd.DocumentNumber;
            // With no stored country, "CZ" is looked up, and the found index is used directly as
            // the selection.
            CbCountry.SelectedIndex = CountriesUtils.FindCountryIndex(pd.Country ?? "CZ");
            TbEmail.Text = pd.Email;
            // The dialog's PhoneNumber takes precedence because Continue writes it there, so
            // returning to this page shows the last entered number.
            TbPhoneNumber.Text = _mainWin.PhoneNumber ?? pd.PhoneNumber;
            TbCompanyName.Text = pd.OrganizationName;
            TbOrgId.Text = pd.OrganizationIdentifier;
            // ElementAtOrDefault gives null when there are fewer units, and only the first two
            // units have boxes.
            TbOrgUnit1.Text = pd.OrganizationUnits?.ElementAtOrDefault(0);
            TbOrgUnit2.Text = pd.OrganizationUnits?.ElementAtOrDefault(1);
        }

        /// <summary>
        /// Read from the dialog on each use, so it follows the applicant type currently chosen
        /// there.
        /// </summary>
        private bool IsEmployee => _mainWin.ApplicantType == ApplicantType.Employee;

        /// <summary>
        /// Nastaví fokus na první prázdné povinné pole, jinak na tlačítko Pokračovat
        /// </summary>
        public void SetFocusToFirstRequiredEmptyField()
        {
            // Whitespace-only text counts as empty, and if every listed box is filled, focus goes
            // to BtnContinue.
            var required = new List<TextBox> { TbGivenName, TbLastName, TbEmail, TbPhoneNumber };
            if (IsEmployee)
            {
                required.AddRange(new[] { TbCompanyName, TbOrgId });
            }

            Control first = required.FirstOrDefault(t => string.IsNullOrWhiteSpace(t.Text));
            (first ?? BtnContinue).Select();
        }

        /// <summary>
        /// Zkontroluje pole formuláře, chybná označí a vrátí jejich chybové zprávy
        /// </summary>
        internal List<string> CheckFields()
        {
            // Each pair holds a control and its error message, null meaning valid. Birth number
            // and document number are checked only when non-blank, so both may stay empty. For
            // e-mail, the format check against the ACL's AllowedEmailRegex runs only after the
            // required check returns null; the regex is null when no ACL is selected.
            var checks = new List<(Control, string)>
            {
                (TbGivenName, Validator.ValidateGivenName(TbGivenName.Text)),
                (TbLastName, Validator.ValidateSurname(TbLastName.Text)),
                (TbBirthNumber, string.IsNullOrWhiteSpace(TbBirthNumber.Text) ? null : Validator.ValidateBirthNumberOrDate(TbBirthNumber.Text.Trim())),
                (TbPrimaryDocNumber, string.IsNullOrWhiteSpace(TbPrimaryDocNumber.Text) ? null : Validator.ValidateDocumentNumber(TbPrimaryDocNumber.Text, (DocumentType)CbDocumentType.SelectedIndex)),
                (CbCountry, Validator.ValidateCountry(CbCountry.Text)),
                (TbEmail, Validator.ValidateEmailRequired(TbEmail.Text) ?? Validator.ValidateEmail(TbEmail.Text.Trim(), _mainWin.SelectedAccountAcl?.AllowedEmailRegex)),
                (TbPhoneNumber, Validator.ValidatePhoneNumber(TbPhoneNumber.Text.Trim())),
                (TbCompanyName, IsEmployee ? Validator.ValidateOrganizationNameRequired(TbCompanyName.Text) : Validator.ValidateOrganizationName(TbCompanyName.Text)),
                (TbOrgId, IsEmployee ? Validator.ValidateOrgIdRequired(TbOrgId.Text) : Validator.ValidateOrganizationId(TbOrgId.Text)),
                (TbOrgUnit1, Validator.ValidateOrganizationPart(TbOrgUnit1.Text)),
                (TbOrgUnit2, Validator.ValidateOrganizationPart(TbOrgUnit2.Text))
            };

            foreach (var (control, message) in checks)
            {
                // An empty string clears the control's mark, so a rerun removes marks left by an
                // earlier failed pass.
                errorProvider.SetError(control, message ?? string.Empty);
            }
            // Messages keep the order of the list above, so the message box lists them in form
            // order.
            return checks.Where(c => c.Item2 != null).Select(c => c.Item2).ToList();
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            var errors = CheckFields();
            if (errors.Count > 0)
            {
                MessageBox.Show(_mainWin, Resources.GetApplicantInfoForm_InvalidFormFillPart1 + Environment.NewLine + string.Join(Environment.NewLine, errors)
                    + Environment.NewLine + Resources.GetApplicantInfoForm_InvalidFormFillPart2, Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Focus is chosen by emptiness alone, so a filled but invalid field, for example a
                // malformed e-mail, does not receive it.
                SetFocusToFirstRequiredEmptyField();
                return;
            }

            // The existing object is updated rather than replaced, so fields this page doesn't
            // edit, such as Street or CompanyMail, survive.
            var pd = _mainWin.PersonalData ?? new PersonalData();
            pd.TitleBefore = TbTitleBefore.Text.Trim();
            pd.GivenName = TbGivenName.Text.Trim();
            pd.Surname = TbLastName.Text.Trim();
            pd.TitleAfter = TbTitleAfter.Text.Trim();
            // the field takes a birth number or a birth date (Validator.ValidateBirthNumberOrDate)
            bool isBirthDate = Validator.IsBirthDate(TbBirthNumber.Text.Trim());
            // Exactly one of BirthNumber and BirthDate receives the text and the other becomes
            // null, so a value from an earlier pass does not linger.
            pd.BirthNumber = isBirthDate ? null : TbBirthNumber.Text.Trim();
            pd.BirthDate = isBirthDate ? TbBirthNumber.Text.Trim() : null;
            pd.DocumentType = (DocumentType)CbDocumentType.SelectedIndex;
            pd.DocumentNumber = TbPrimaryDocNumber.Text.Trim();
            pd.Country = ((CountryItem)CbCountry.SelectedItem).ShortName;
            pd.Email = TbEmail.Text.Trim();
            pd.PhoneNumber = TbPhoneNumber.Text.Trim();
            pd.OrganizationName = TbCompanyName.Text.Trim();
            pd.OrganizationIdentifier = TbOrgId.Text.Trim();
            // Blank units are dropped: "" and "Sales" give ["Sales"], so on the next prefill
            // "Sales" appears in the first box.
            pd.OrganizationUnits = new[] { TbOrgUnit1.Text.Trim(), TbOrgUnit2.Text.Trim() }.Where(ou => ou.Length > 0).ToArray();

            _mainWin.PersonalData = pd;
            _mainWin.PhoneNumber = pd.PhoneNumber;
            _log.Info("GetApplicantInfoForm - applicant data filled");

            _mainWin.GoUcRecap();
        }

        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            _mainWin.GoUcSelectAccountAcl(false);
        }

        private void BtnStorno_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on the modally shown dialog closes it.
            _mainWin.DialogResult = DialogResult.Cancel;
        }
    }
}
