/*
 * Collects applicant data and an envelope ID in a modal dialog whose two-column layout is built in
 * code. The caller sets PersonalData and WorldId before showing it, and Load copies PersonalData
 * into the fields. OK runs CheckFields, looks the account up in ESC inside a WaitForm and refuses
 * SDAS accounts. Only then does it write the trimmed input back into PersonalData, set AccountId
 * and close with DialogResult.OK. Each failed step shows a message and leaves the dialog open.
 */
using log4net;
using TelviLix.Properties;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs
{
    /// <summary>
    /// Údaje žadatele a ID obálky nového účtu RemoteSign. OK zkontroluje pole a obálku v ESC (účet musí existovat
    /// a nesmí být SDAS); ID účtu je ID obálky bez kontrolní číslice.
    /// </summary>
    public class CertificateRequestForm : Form
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CertificateRequestForm));
        private readonly ServiceProviders _serviceProvider;
        private readonly EscRaRestApiConnector _escConnector;
        private readonly ApplicantType _applicantType;
        /// <summary>
        /// Labels go in column 0 and inputs in column 1; rows appear in the order of the
        /// constructor's Add calls, and AutoScroll keeps them reachable in the fixed-size dialog.
        /// </summary>
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(8) };
        internal readonly TextBox TbEnvelopeId, TbTitleBefore, TbGivenName, TbSurname, TbTitleAfter, TbBirthNumber, TbBirthDate,
            TbDocumentNumber, TbEmail, TbCompanyName, TbOrgId, TbOrgUnit;
        internal readonly ComboBox CbDocumentType, CbCountry;
        /// <summary>
        /// DialogResult.None keeps a click from closing the dialog by itself; BtnOk_Click sets
        /// DialogResult.OK only after every check passes.
        /// </summary>
        internal readonly Button BtnOk = new Button { Text = "OK", DialogResult = DialogResult.None, Width = 90 };
        internal readonly Button BtnCancel = new Button { Text = "Storno", DialogResult = DialogResult.Cancel, Width = 90 };

        public CheckBox CbCertForSkCommunication = new CheckBox { Text = "Certifikát pro komunikaci se slovenskými úřady", AutoSize = true };

        public CertificateRequestForm(ServiceProviders serviceProvider, string billingType, EscRaRestApiConnector escConnector, ApplicantType applicantType)
        {
            _serviceProvider = serviceProvider;
            _escConnector = escConnector;
            _applicantType = applicantType;

            Text = $"Žádost o certifikát RemoteSign ({serviceProvider.GetDisplayName()}, {billingType})";
            ClientSize = new Size(560, 470);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowIcon = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            _fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190));
            _fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            TbEnvelopeId = AddTextBox(Resources.GetMandateCertReqVM_EnvelopeID);
            TbTitleBefore = AddTextBox(Resources.AccountWizardForm_TitleBefore);
            TbGivenName = AddTextBox(Resources.AccountWizardForm_GivenName);
            TbSurname = AddTextBox(Resources.AccountWizardForm_Surname);
            TbTitleAfter = AddTextBox(Resources.AccountWizardForm_TitleAfter);
            TbBirthNumber = AddTextBox(Resources.AccountWizardForm_BirthNumber);
            TbBirthDate = AddTextBox(Resources.AccountWizardForm_BirthDate);
            // Items follow Enum.GetValues order, and the selected index is cast straight to
            // DocumentType in LoadPersonalData, CheckFields and BtnOk_Click, so the mapping holds
            // only while the enum values run 0, 1, 2 without gaps.
            CbDocumentType = AddComboBox(Resources.GetMandateCertReqVM_PrimDocType,
                Enum.GetValues(typeof(DocumentType)).Cast<DocumentType>().Select(d => (object)d.GetDisplayName()));
            TbDocumentNumber = AddTextBox(Resources.GetApplicantInfoForm_PrimaryDocNumber);
            CbCountry = AddComboBox(Resources.AccountWizardForm_Country, CountriesUtils.Countries);
            TbEmail = AddTextBox(Resources.AccountWizardForm_Email);
            TbCompanyName = AddTextBox(Resources.GetApplicantInfoForm_CompanyName);
            TbOrgId = AddTextBox(Resources.GetApplicantInfoForm_OrgId);
            TbOrgUnit = AddTextBox(Resources.GetApplicantInfoForm_OrgUnit1);
            // Organization fields stay visible but disabled for a physical person, and BtnOk_Click
            // does not save them in that case.
            foreach (var organizationField in new[] { TbCompanyName, TbOrgId, TbOrgUnit })
            {
                organizationField.Enabled = _applicantType != ApplicantType.PhysicalPerson;
            }
            CbCertForSkCommunication.Visible = _serviceProvider == ServiceProviders.General;
            _fields.Controls.Add(CbCertForSkCommunication, 1, _fields.RowCount++);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.AddRange(new Control[] { BtnCancel, BtnOk });
            // The Fill panel is added before the Bottom button strip; docking lays out later-added
            // controls first, so the fields take only the space above the buttons.
            Controls.Add(_fields);
            Controls.Add(buttons);
            AcceptButton = BtnOk;
            CancelButton = BtnCancel;
            BtnOk.Click += BtnOk_Click;
            // Filling waits for Load so that PersonalData, set by the caller after construction,
            // is already in place.
            Load += (s, e) => LoadPersonalData();
        }

        /// <summary>WorldID of the subject; the envelope ID is checked with it</summary>
        public string WorldId { get; set; }

        /// <summary>
        /// Read on Load to prefill the fields; after a successful OK it holds the entered values,
        /// and a non-null object from the caller is updated in place, not replaced.
        /// </summary>
        public PersonalData PersonalData { get; set; }

        /// <summary>ID of the account in ESC (the envelope ID without its check digit)</summary>
        public string AccountId { get; private set; }

        private TextBox AddTextBox(string label)
        {
            var textBox = new TextBox { Dock = DockStyle.Fill };
            AddRow(label, textBox);
            return textBox;
        }

        /// <summary>
        /// DropDownList allows picking only the given items; nothing is selected until
        /// LoadPersonalData sets SelectedIndex.
        /// </summary>
        private ComboBox AddComboBox(string label, IEnumerable<object> items)
        {
            var comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(items.ToArray());
            AddRow(label, comboBox);
            return comboBox;
        }

        private void AddRow(string label, Control control)
        {
            // Label and control share the current RowCount, and only the second Add increments it,
            // so each call adds exactly one row.
            _fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, _fields.RowCount);
            _fields.Controls.Add(control, 1, _fields.RowCount++);
        }

        /// <summary>
        /// A null PersonalData is treated as an empty record, so the text fields start blank.
        /// </summary>
        private void LoadPersonalData()
        {
            var pd = PersonalData ?? new PersonalData();
            TbTitleBefore.Text = pd.TitleBefore;
            TbGivenName.Text = pd.GivenName;
            TbSurname.Text = pd.Surname;
            TbTitleAfter.Text = pd.TitleAfter;
            TbBirthNumber.Text = pd.BirthNumber;
            TbBirthDate.Text = pd.BirthDate;
            CbDocumentType.SelectedIndex = (int)pd.DocumentType;
            TbDocumentNumber.Text = pd.DocumentNumber;
            // A missing country falls back to CZ before the index lookup.
            CbCountry.SelectedIndex = CountriesUtils.FindCountryIndex(pd.Country ?? "CZ");
            TbEmail.Text = pd.Email;
            TbCompanyName.Text = pd.OrganizationName;
            TbOrgId.Text = pd.OrganizationIdentifier;
            // Only the first organization unit is shown; BtnOk_Click keeps any further units.
            TbOrgUnit.Text = pd.OrganizationUnits?.FirstOrDefault();
            // T-Mobile: the first organization unit holds the personal number from TalvoZo; entered manually, the operator types it
            TbOrgUnit.ReadOnly = _serviceProvider == ServiceProviders.TalvoZo && TbOrgUnit.TextLength > 0;
            // Focus goes to the envelope ID, the one field never filled from PersonalData.
            TbEnvelopeId.Select();
        }

        /// <summary>
        /// Zkontroluje pole formuláře a vrátí chybové zprávy
        /// </summary>
        internal List<string> CheckFields()
        {
            // Employee makes organization name and ID required; other non-physical types may leave
            // them empty, and PhysicalPerson skips every organization check.
            bool isEmployee = _applicantType == ApplicantType.Employee;
            bool hasOrganization = _applicantType != ApplicantType.PhysicalPerson;
            // Each validator returns an error text or null, and the array order is the order the
            // user sees. The envelope ID is checked without spaces, together with WorldId. The
            // birth number goes to the validator when filled or when both birth fields are empty;
            // the birth date only when filled. Example: empty number and date 1.1.1980 validate
            // the date alone.
            var messages = new[]
            {
                Validator.ValidateEnvelopeId(TbEnvelopeId.Text.Replace(" ", ""), WorldId),
                Validator.ValidateGivenName(TbGivenName.Text),
                Validator.ValidateSurname(TbSurname.Text),
                string.IsNullOrWhiteSpace(TbBirthNumber.Text + TbBirthDate.Text) || TbBirthNumber.Text.Trim().Length > 0
                    ? Validator.ValidateBirthNumberOrDate(TbBirthNumber.Text.Trim()) : null,
                TbBirthDate.Text.Trim().Length > 0 ? Validator.ValidateBirthNumberOrDate(TbBirthDate.Text.Trim()) : null,
                Validator.ValidateDocumentNumber(TbDocumentNumber.Text, (DocumentType)CbDocumentType.SelectedIndex),
                Validator.ValidateCountry((CbCountry.SelectedItem as CountryItem)?.ShortName),
                Validator.ValidateEmailRequired(TbEmail.Text.Trim()),
                !hasOrganization ? null : isEmployee ? Validator.ValidateOrganizationNameRequired(TbCompanyName.Text) : Validator.ValidateOrganizationName(TbCompanyName.Text),
                !hasOrganization ? null : isEmployee ? Validator.ValidateOrgIdRequired(TbOrgId.Text) : Validator.ValidateOrganizationId(TbOrgId.Text),
                !hasOrganization ? null : Validator.ValidateOrganizationPart(TbOrgUnit.Text)
            };
            // Null entries are dropped, so an empty list means every check passed.
            return messages.Where(m => m != null).ToList();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            var errors = CheckFields();
            if (errors.Count > 0)
            {
                Messages.Warning(Resources.GetApplicantInfoForm_InvalidFormFillPart1 + Environment.NewLine + string.Join(Environment.NewLine, errors)
                    + Environment.NewLine + Resources.GetApplicantInfoForm_InvalidFormFillPart2);
                return;
            }

            string envelopeId = TbEnvelopeId.Text.Replace(" ", "");
            // The account ID is the envelope ID without spaces, cut to its first 16 characters:
            // "1234 5678 9012 3456 7" gives "1234567890123456". Substring needs at least 16
            // characters, and this runs only after CheckFields returned no errors.
            string accountId = envelopeId.Substring(0, 16);
            EscGetAccountResp accountDetails = null;
            // The lookup runs as the action handed to WaitForm and stores its result in the
            // captured accountDetails.
            using (WaitForm waitForm = new WaitForm(() => accountDetails = _escConnector.GetAccount(accountId),
                       Resources.CertificateRequestForm_CheckingEnvelope))
            {
                // A WaitForm that did not end with OK and reports an Error is logged, shown to the
                // user and stops the OK handling.
                if (waitForm.ShowDialog(this) != DialogResult.OK && waitForm.Error != null)
                {
                    _log.Error("CertificateRequestForm - envelope check failed", waitForm.Error);
                    Messages.Error(waitForm.Error.Message);
                    return;
                }
            }
            // An SDAS account is refused, with the envelope ID in the warning.
            if (accountDetails.SamType == SamType.Sdas)
            {
                Messages.Warning(string.Format(Resources.CertificateRequestForm_EnvelopeNotSupported, envelopeId));
                return;
            }

            // A caller-supplied PersonalData is changed in place; otherwise a new one is made and
            // assigned below.
            var pd = PersonalData ?? new PersonalData();
            pd.TitleBefore = TbTitleBefore.Text.Trim();
            pd.GivenName = TbGivenName.Text.Trim();
            pd.Surname = TbSurname.Text.Trim();
            pd.TitleAfter = TbTitleAfter.Text.Trim();
            pd.BirthNumber = TbBirthNumber.Text.Trim();
            pd.BirthDate = TbBirthDate.Text.Trim();
            pd.DocumentType = (DocumentType)CbDocumentType.SelectedIndex;
            pd.DocumentNumber = TbDocumentNumber.Text.Trim();
            pd.Country = ((CountryItem)CbCountry.SelectedItem).ShortName;
            pd.Email = TbEmail.Text.Trim();
            // For a PhysicalPerson, organization values already in PersonalData are left
            // untouched.
            if (_applicantType != ApplicantType.PhysicalPerson)
            {
                pd.OrganizationName = TbCompanyName.Text.Trim();
                pd.OrganizationIdentifier = TbOrgId.Text.Trim();
                // The text box replaces only the first unit; later units are kept and empty
                // entries dropped. Example: ["A","B"] with text "X" gives ["X","B"], with empty
                // text ["B"]; no units and empty text give null.
                var units = (pd.OrganizationUnits ?? new string[0]).Skip(1).Prepend(TbOrgUnit.Text.Trim()).Where(ou => ou.Length > 0);
                pd.OrganizationUnits = units.Any() ? units.ToArray() : null;
            }
            PersonalData = pd;
            // AccountId is set only here, so it stays null unless OK got this far.
            AccountId = accountId;
            _log.Info($"CertificateRequestForm - applicant data filled, account ID={AccountId}");
            DialogResult = DialogResult.OK;
        }
    }
}
