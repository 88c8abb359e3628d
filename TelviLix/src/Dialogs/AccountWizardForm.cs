/*
 * Runs a three-page wizard: choose one of the caller's existing account certificates or none,
 * check that certificate against the applicant's personal data, then confirm the action. The
 * caller sets AccountCertificates and PersonalData before showing the form, and reads
 * AccountStatus, DialogResult and the selection properties afterwards. Selecting a row in the
 * certificate list stores its account id, and every later lookup goes through that id. Page
 * changes fill the check page from the current selection. The radio buttons decide which page may
 * finish the wizard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelviLix.Accounts;
using TelviLix.Properties;

namespace TelviLix.Dialogs
{
    public class AccountWizardForm : Form
    {
        /// <summary>
        /// Chosen at construction and read only by InitTextsForProvider to swap in
        /// provider-specific texts.
        /// </summary>
        private readonly ServiceProviders _serviceProvider;

        /// <summary>
        /// Holds designer components so that Dispose can release them; it stays null unless
        /// InitializeComponent assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AdvancedWizardControl.Wizard.AdvancedWizard advancedWizardAccount;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage advancedWizardPageCert;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage advancedWizardPageConfirm;
        private System.Windows.Forms.ListView listViewCertificates;
        private System.Windows.Forms.ColumnHeader columnCertSubject;
        private System.Windows.Forms.ColumnHeader columnCertValidTo;
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.ColumnHeader columnMatchType;
        private System.Windows.Forms.Label labelCertIssuer;
        private System.Windows.Forms.Button buttonViewCert;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage advancedWizardPageCheck;
        private System.Windows.Forms.RadioButton radioButtonDisagreeWithAction;
        private System.Windows.Forms.RadioButton radioButtonAgreeWithAction;
        private System.Windows.Forms.Label labelAction;
        private System.Windows.Forms.RadioButton radioButtonNoCert;
        private System.Windows.Forms.RadioButton radioButtonCert;
        private System.Windows.Forms.ColumnHeader columnCertSerialNumber;
        private System.Windows.Forms.ListView listViewPersonalData;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.GroupBox groupBoxAccountCert;
        private System.Windows.Forms.ListView listViewAccountCert;
        private System.Windows.Forms.ColumnHeader columnHeaderCertData;
        private System.Windows.Forms.ColumnHeader columnHeaderCertValue;
        private System.Windows.Forms.GroupBox groupBoxPersonalData;

        public AccountWizardForm(ServiceProviders serviceProviders = ServiceProviders.Desktop)
        {
            // Must run first, because every following line touches controls that it creates.
            InitializeComponent();
            listViewCertificates.FullRowSelect = true;
            listViewCertificates.MultiSelect = false;
            listViewAccountCert.Scrollable = true;
            listViewAccountCert.AllowColumnReorder = false;
            listViewAccountCert.MultiSelect = false;
            listViewPersonalData.Scrollable = true;
            listViewPersonalData.AllowColumnReorder = false;
            listViewPersonalData.MultiSelect = false;
            // Makes "disagree" the default answer, so that finishing after choosing a certificate
            // returns Cancel unless the user actively agrees.
            radioButtonDisagreeWithAction.Checked = true;
            _serviceProvider = serviceProviders;
            // Reads _serviceProvider, so it must come after the assignment above.
            InitTextsForProvider();
        }
        
        /// <summary>
        /// Fills the certificate list when the form loads, so AccountCertificates must already be
        /// assigned. With no rows it forces the "no certificate" choice. Otherwise it selects the
        /// first row, which raises SelectedIndexChanged and sets SelectedAccountId before
        /// radioButtonCert is checked.
        /// </summary>
        private void LoadCertificates()
        {
            foreach (var c in AccountCertificates)
            {
                // Columns follow the designer order: subject, decimal serial number, expiry date
                // and match type. The expiry date is always formatted with the Czech culture,
                // whatever the UI culture is.
                var lvi = new ListViewItem(new[]
                {
                    c.X509.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false),
                    c.SerialNumberDec,
                    c.X509.NotAfter.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("cs-CZ")),
                    c.GetMatchTypeStr()
                })
                {
                    // The row's Name carries the account id, and
                    // listViewCertificates_SelectedIndexChanged copies it into SelectedAccountId
                    // as the lookup key.
                    Name = c.AccountId
                };
                listViewCertificates.Items.Add(lvi);
            }

            if (listViewCertificates.Items.Count <= 0)
            {
                // Checking this radio button raises its CheckedChanged handler, which makes the
                // first page the finish page.
                radioButtonNoCert.Checked = true;
            }
            else
            {
                listViewCertificates.Items[0].Focused = true;
                listViewCertificates.Items[0].Selected = true;
                listViewCertificates.Select();
                listViewCertificates.EnsureVisible(0);
                radioButtonCert.Checked = true;
            }
        }

        /// <summary>
        /// Rebuilds the four-row summary of the selected certificate for the check page. It relies
        /// on SelectedAccountId matching an entry in AccountCertificates, because the result of the
        /// lookup is used without a null check.
        /// </summary>
        private void LoadAccountCertificate()
        {
            var cert = GetSelectedAccountCertificate();
            var accountCert = listViewAccountCert.Items;
            if (accountCert.Count > 0)
            {
                accountCert.Clear();
            }
            accountCert.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_AccountId, cert.AccountId
            }));
            accountCert.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_FullName, cert.X509.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false)
            }));
            accountCert.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_CertSubject, cert.Subject
            }));
            accountCert.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_CertSerialNumber, cert.SerialNumberDec
            }));
        }
        
        /// <summary>
        /// Rebuilds the applicant's data rows for the check page. Given name, surname and country
        /// always get a row. Titles, birth number, birth date and email get a row only when they
        /// are non-empty. The identity document gets one row labelled by its type.
        /// </summary>
        private void LoadPersonalData()
        {
            var personalDataCollection = listViewPersonalData.Items;
            if (personalDataCollection.Count > 0)
            {
                personalDataCollection.Clear();
            }
            ListView.ListViewItemCollection personalData = listViewPersonalData.Items;
            if (personalData.Count > 0)
            {
                personalData.Clear();
            }
            if (!string.IsNullOrEmpty(this.PersonalData.TitleBefore))
            {
                personalData.Add(new ListViewItem(new []
                {
                    Resources.AccountWizardForm_TitleBefore, this.PersonalData.TitleBefore
                }));
            }
            if (!string.IsNullOrEmpty(this.PersonalData.TitleAfter))
            {
                personalData.Add(new ListViewItem(new []
                {
                    Resources.AccountWizardForm_TitleAfter, this.PersonalData.TitleAfter
                }));
            }
            personalData.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_GivenName, this.PersonalData.GivenName
            }));
            personalData.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_Surname, this.PersonalData.Surname
            }));
            if (!string.IsNullOrEmpty(this.PersonalData.BirthNumber))
            {
                personalData.Add(new ListViewItem(new []
                {
                    Resources.AccountWizardForm_BirthNumber, this.PersonalData.BirthNumber
                }));
            }
            if (!string.IsNullOrEmpty(this.PersonalData.BirthDate))
            {
                personalData.Add(new ListViewItem(new []
                {
                    Resources.AccountWizardForm_BirthDate, this.PersonalData.BirthDate
                }));
            }
            personalData.Add(new ListViewItem(new []
            {
                Resources.AccountWizardForm_Country, this.PersonalData.Country
            }));
            if (!string.IsNullOrEmpty(this.PersonalData.Email))
            {
                personalData.Add(new ListViewItem(new []
                {
                    Resources.AccountWizardForm_Email, this.PersonalData.Email
                }));
            }
            // A DocumentType that is not listed here adds no document row at all.
            switch (this.PersonalData.DocumentType)
            {
                case DocumentType.IdentityCard:
                    personalData.Add(new ListViewItem(new []
                    {
                        Resources.AccountWizardForm_IdentityCard, this.PersonalData.DocumentNumber
                    }));
                    break;
                case DocumentType.Passport:
                    personalData.Add(new ListViewItem(new []
                    {
                        Resources.AccountWizardForm_Passport, this.PersonalData.DocumentNumber
                    }));
                    break;
                case DocumentType.PermanentResidencePermit:
                    personalData.Add(new ListViewItem(new []
                    {
                        Resources.AccountWizardForm_PermanentResidencePermit, this.PersonalData.DocumentNumber
                    }));
                    break;
                case DocumentType.VisaSticker:
                    personalData.Add(new ListViewItem(new []
                    {
                        Resources.DocumentType_VisaSticker, this.PersonalData.DocumentNumber
                    }));
                    break;
                case DocumentType.BridgingVisaSticker:
                    personalData.Add(new ListViewItem(new []
                    {
                        Resources.DocumentType_BridgingVisaSticker, this.PersonalData.DocumentNumber
                    }));
                    break;
            }
        }
        
        /// <summary>
        /// Output of the wizard, set only in advancedWizardAccount_Finish.
        /// </summary>
        public AccountStatus AccountStatus { get; set; }

        /// <summary>
        /// Input list that the certificate list and every selection lookup read from.
        /// </summary>
        public List<AccountCertificate> AccountCertificates { get; set; }
        
        /// <summary>
        /// Set from the selected row's Name and used as the key for GetSelectedAccountCertificate.
        /// </summary>
        public string SelectedAccountId { get; set; }
        /// <summary>
        /// Copied from the selected certificate each time the selection changes.
        /// </summary>
        public string SelectedPersonId { get; set; }
        /// <summary>
        /// Applicant data that must be set before the selection changes or the check page opens.
        /// Its Country affects whether the "no certificate" option stays available.
        /// </summary>
        public PersonalData PersonalData { get; set; }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 GetSelectedCertificate()
        {
            // Returns null when no certificate matches SelectedAccountId.
            return GetSelectedAccountCertificate()?.X509;
        }
        
        public AccountCertificate GetSelectedAccountCertificate()
        {
            // List.Find returns the first certificate with a matching AccountId, or null when none
            // matches. If ids repeat, only the first one can ever be selected.
            return AccountCertificates.Find(cert => cert.AccountId == SelectedAccountId);
        }

        private void AccountWizardForm_Load(object sender, EventArgs e)
        {
            LoadCertificates();
        }

        private void listViewCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when a selection is cleared. With nothing selected, the
            // previous SelectedAccountId and labels are kept.
            if (listViewCertificates.SelectedItems.Count > 0)
            {
                var selectedItem = listViewCertificates.SelectedItems[0];

                this.SelectedAccountId = selectedItem.Name;
                labelSubject.Text = selectedItem.SubItems[0].Text;
                var certificate = GetSelectedAccountCertificate();
                this.SelectedPersonId = certificate.PersonId;
                // Match type "1" or "2" for an applicant whose country is "CZ" disables the "no
                // certificate" option. For example, match type "2" with Country "CZ" disables it,
                // while "2" with another country, or match type "3", leaves it enabled.
                if (certificate.MatchType == "1" || certificate.MatchType == "2")
                {
                    if (this.PersonalData.Country == "CZ")
                    {
                        radioButtonNoCert.Enabled = false;
                    }
                    else
                    {
                        radioButtonNoCert.Enabled = true;
                    }
                }
                else
                {
                    radioButtonNoCert.Enabled = true;
                }

                // If that option was checked when it became disabled, the choice is moved to the
                // certificate option so that no disabled choice stays selected.
                if (!radioButtonNoCert.Enabled && radioButtonNoCert.Checked)
                {
                    radioButtonCert.Checked = true;
                }
                // Passing true to GetNameInfo returns the issuer's simple name rather than the
                // subject's.
                var issuerStr = certificate.X509.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, true);
                labelCertIssuer.Text = $"{Resources.AccountWizardForm_Issuer}: {issuerStr}";
            }
        }

        private void buttonViewCert_Click(object sender, EventArgs e)
        {
            var selectedCertificate = GetSelectedCertificate();
            if (selectedCertificate != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(selectedCertificate);
            }
        }

        private void advancedWizardAccount_Cancel(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Certificate chosen with "agree" gives RevokedAndNew and OK. Certificate chosen with
        /// "disagree" gives New and Cancel. The "no certificate" option gives New and OK, whatever
        /// the confirm page shows.
        /// </summary>
        private void advancedWizardAccount_Finish(object sender, EventArgs e)
        {
            this.AccountStatus = (radioButtonCert.Checked && radioButtonAgreeWithAction.Checked) 
                ? AccountStatus.RevokedAndNew 
                : AccountStatus.New;
            this.DialogResult = (radioButtonCert.Checked && radioButtonDisagreeWithAction.Checked)
                ? DialogResult.Cancel
                : DialogResult.OK;
        }

        /// <summary>
        /// Page indexes follow the order in which InitializeComponent adds the pages to
        /// WizardPages: 0 is the certificate choice, 1 is the check, 2 is the confirmation.
        /// </summary>
        private void advancedWizardAccount_PageChanged(object sender, AdvancedWizardControl.EventArguments.WizardPageChangedEventArgs e)
        {
            switch (e.PageIndex)
            {
                case 0: // první stránka
                    this.advancedWizardAccount.FinishButtonEnabled = false;
                    break;
                case 1:
                    // Reloads on every visit, so going back and picking another certificate
                    // refreshes the check page.
                    LoadAccountCertificate();
                    LoadPersonalData();
                    break;
                case 2: // poslední stránka
                    this.advancedWizardAccount.FinishButtonEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Runs on every change of Checked, including when the button is cleared. Choosing a
        /// certificate sends the user through the check and confirm pages before Finish is allowed.
        /// </summary>
        private void radioButtonCert_CheckedChanged(object sender, EventArgs e)
        {
            this.advancedWizardAccount.CurrentPageIsFinishPage = false;
            this.advancedWizardAccount.FinishButtonEnabled = false;
        }

        /// <summary>
        /// Without a certificate there is nothing to check, so the first page itself becomes the
        /// finish page and Finish is enabled at once.
        /// </summary>
        private void radioButtonNoCert_CheckedChanged(object sender, EventArgs e)
        {
            this.advancedWizardAccount.CurrentPageIsFinishPage = true;
            this.advancedWizardAccount.FinishButtonEnabled = true;
        }

        /// <summary>
        /// Only the General provider changes texts; any other provider keeps the texts set in
        /// InitializeComponent.
        /// </summary>
        private void InitTextsForProvider()
        {
            if (_serviceProvider == ServiceProviders.General)
            {
                radioButtonNoCert.Text = Resources.AccountWizardForm_GeneralNoCert;
                labelAction.Text = Resources.AccountWizardForm_GeneralLabelAction;
            }
        }

        /// <summary>
        /// Releases the designer components only on explicit disposal, then defers to Form.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the wizard, its three pages and their controls, and wires the event handlers
        /// used above; the Load handler calls LoadCertificates.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountWizardForm));
            this.advancedWizardAccount = new AdvancedWizardControl.Wizard.AdvancedWizard();
            this.advancedWizardPageCert = new AdvancedWizardControl.WizardPages.AdvancedWizardPage();
            this.radioButtonNoCert = new System.Windows.Forms.RadioButton();
            this.radioButtonCert = new System.Windows.Forms.RadioButton();
            this.buttonViewCert = new System.Windows.Forms.Button();
            this.labelCertIssuer = new System.Windows.Forms.Label();
            this.labelSubject = new System.Windows.Forms.Label();
            this.listViewCertificates = new System.Windows.Forms.ListView();
            this.columnCertSubject = new System.Windows.Forms.ColumnHeader();
            this.columnCertSerialNumber = new System.Windows.Forms.ColumnHeader();
            this.columnCertValidTo = new System.Windows.Forms.ColumnHeader();
            this.columnMatchType = new System.Windows.Forms.ColumnHeader();
            this.advancedWizardPageCheck = new AdvancedWizardControl.WizardPages.AdvancedWizardPage();
            this.groupBoxAccountCert = new System.Windows.Forms.GroupBox();
            this.listViewAccountCert = new System.Windows.Forms.ListView();
            this.columnHeaderCertData = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCertValue = new System.Windows.Forms.ColumnHeader();
            this.groupBoxPersonalData = new System.Windows.Forms.GroupBox();
            this.listViewPersonalData = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.advancedWizardPageConfirm = new AdvancedWizardControl.WizardPages.AdvancedWizardPage();
            this.radioButtonDisagreeWithAction = new System.Windows.Forms.RadioButton();
            this.radioButtonAgreeWithAction = new System.Windows.Forms.RadioButton();
            this.labelAction = new System.Windows.Forms.Label();
            this.advancedWizardAccount.SuspendLayout();
            this.advancedWizardPageCert.SuspendLayout();
            this.advancedWizardPageCheck.SuspendLayout();
            this.groupBoxAccountCert.SuspendLayout();
            this.groupBoxPersonalData.SuspendLayout();
            this.advancedWizardPageConfirm.SuspendLayout();
            this.SuspendLayout();
            // 
            // advancedWizardAccount
            // 
            this.advancedWizardAccount.BackButtonEnabled = true;
            this.advancedWizardAccount.BackButtonText = "< Zpět";
            this.advancedWizardAccount.ButtonLayout = AdvancedWizardControl.Enums.ButtonLayoutKind.Default;
            this.advancedWizardAccount.ButtonsVisible = true;
            this.advancedWizardAccount.CancelButtonText = "&Storno";
            this.advancedWizardAccount.Controls.Add(this.advancedWizardPageConfirm);
            this.advancedWizardAccount.Controls.Add(this.advancedWizardPageCheck);
            this.advancedWizardAccount.Controls.Add(this.advancedWizardPageCert);
            this.advancedWizardAccount.CurrentPageIsFinishPage = false;
            this.advancedWizardAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedWizardAccount.FinishButton = true;
            this.advancedWizardAccount.FinishButtonEnabled = true;
            this.advancedWizardAccount.FinishButtonText = "&Dokončit";
            this.advancedWizardAccount.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.advancedWizardAccount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.advancedWizardAccount.HelpButton = false;
            this.advancedWizardAccount.HelpButtonText = "&Nápověda";
            this.advancedWizardAccount.Location = new System.Drawing.Point(0, 0);
            this.advancedWizardAccount.Name = "advancedWizardAccount";
            this.advancedWizardAccount.NextButtonEnabled = false;
            this.advancedWizardAccount.NextButtonText = "Další >";
            this.advancedWizardAccount.ProcessKeys = false;
            this.advancedWizardAccount.Size = new System.Drawing.Size(681, 474);
            this.advancedWizardAccount.TabIndex = 0;
            this.advancedWizardAccount.TouchScreen = false;
            this.advancedWizardAccount.WizardPages.Add(this.advancedWizardPageCert);
            this.advancedWizardAccount.WizardPages.Add(this.advancedWizardPageCheck);
            this.advancedWizardAccount.WizardPages.Add(this.advancedWizardPageConfirm);
            this.advancedWizardAccount.Cancel += new System.EventHandler(this.advancedWizardAccount_Cancel);
            this.advancedWizardAccount.Finish += new System.EventHandler(this.advancedWizardAccount_Finish);
            this.advancedWizardAccount.PageChanged += new System.EventHandler<AdvancedWizardControl.EventArguments.WizardPageChangedEventArgs>(this.advancedWizardAccount_PageChanged);
            // 
            // advancedWizardPageCert
            // 
            this.advancedWizardPageCert.Controls.Add(this.radioButtonNoCert);
            this.advancedWizardPageCert.Controls.Add(this.radioButtonCert);
            this.advancedWizardPageCert.Controls.Add(this.buttonViewCert);
            this.advancedWizardPageCert.Controls.Add(this.labelCertIssuer);
            this.advancedWizardPageCert.Controls.Add(this.labelSubject);
            this.advancedWizardPageCert.Controls.Add(this.listViewCertificates);
            this.advancedWizardPageCert.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedWizardPageCert.Header = true;
            this.advancedWizardPageCert.HeaderBackgroundColor = System.Drawing.Color.White;
            this.advancedWizardPageCert.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.advancedWizardPageCert.HeaderImage = ((System.Drawing.Image)(resources.GetObject("advancedWizardPageCert.HeaderImage")));
            this.advancedWizardPageCert.HeaderImageVisible = false;
            this.advancedWizardPageCert.HeaderTitle = "Žadatel již disponuje účtem RemoteSign.";
            this.advancedWizardPageCert.Location = new System.Drawing.Point(0, 0);
            this.advancedWizardPageCert.Name = "advancedWizardPageCert";
            this.advancedWizardPageCert.PreviousPage = 0;
            this.advancedWizardPageCert.Size = new System.Drawing.Size(681, 434);
            this.advancedWizardPageCert.SubTitle = "Vyberte certifikát ze seznamu certifikátů, který se shoduje s údaji žadatele.";
            this.advancedWizardPageCert.SubTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.advancedWizardPageCert.TabIndex = 0;
            // 
            // radioButtonNoCert
            // 
            this.radioButtonNoCert.Location = new System.Drawing.Point(14, 388);
            this.radioButtonNoCert.Name = "radioButtonNoCert";
            this.radioButtonNoCert.Size = new System.Drawing.Size(653, 39);
            this.radioButtonNoCert.TabIndex = 4;
            this.radioButtonNoCert.TabStop = true;
            this.radioButtonNoCert.Text = "Certifikát nelze použít (např. z důvodu shody jména, příjmení, data narození).\r\nBude vytvořen nový účet služby RemoteSign.";
            this.radioButtonNoCert.UseVisualStyleBackColor = true;
            this.radioButtonNoCert.CheckedChanged += new System.EventHandler(this.radioButtonNoCert_CheckedChanged);
            // 
            // radioButtonCert
            // 
            this.radioButtonCert.Location = new System.Drawing.Point(14, 98);
            this.radioButtonCert.Name = "radioButtonCert";
            this.radioButtonCert.Size = new System.Drawing.Size(526, 20);
            this.radioButtonCert.TabIndex = 1;
            this.radioButtonCert.TabStop = true;
            this.radioButtonCert.Text = "Stávající certifikát:";
            this.radioButtonCert.UseVisualStyleBackColor = true;
            this.radioButtonCert.CheckedChanged += new System.EventHandler(this.radioButtonCert_CheckedChanged);
            // 
            // buttonViewCert
            // 
            this.buttonViewCert.Location = new System.Drawing.Point(547, 98);
            this.buttonViewCert.Name = "buttonViewCert";
            this.buttonViewCert.Size = new System.Drawing.Size(120, 31);
            this.buttonViewCert.TabIndex = 3;
            this.buttonViewCert.Text = "Zobrazit &certifikát";
            this.buttonViewCert.UseVisualStyleBackColor = true;
            this.buttonViewCert.Click += new System.EventHandler(this.buttonViewCert_Click);
            // 
            // labelCertIssuer
            // 
            this.labelCertIssuer.Location = new System.Drawing.Point(34, 141);
            this.labelCertIssuer.Name = "labelCertIssuer";
            this.labelCertIssuer.Size = new System.Drawing.Size(506, 20);
            this.labelCertIssuer.TabIndex = 4;
            this.labelCertIssuer.Text = "Vydavatel certifikátu";
            // 
            // labelSubject
            // 
            this.labelSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelSubject.Location = new System.Drawing.Point(34, 119);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Size = new System.Drawing.Size(506, 20);
            this.labelSubject.TabIndex = 3;
            this.labelSubject.Text = "Vystaveno pro";
            // 
            // listViewCertificates
            // 
            this.listViewCertificates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnCertSubject,
            this.columnCertSerialNumber,
            this.columnCertValidTo,
            this.columnMatchType});
            this.listViewCertificates.HideSelection = false;
            this.listViewCertificates.Location = new System.Drawing.Point(37, 168);
            this.listViewCertificates.Name = "listViewCertificates";
            this.listViewCertificates.Size = new System.Drawing.Size(629, 212);
            this.listViewCertificates.TabIndex = 2;
            this.listViewCertificates.UseCompatibleStateImageBehavior = false;
            this.listViewCertificates.View = System.Windows.Forms.View.Details;
            this.listViewCertificates.SelectedIndexChanged += new System.EventHandler(this.listViewCertificates_SelectedIndexChanged);
            // 
            // columnCertSubject
            // 
            this.columnCertSubject.Tag = "Pole";
            this.columnCertSubject.Text = "Vystaveno pro";
            this.columnCertSubject.Width = 213;
            // 
            // columnCertSerialNumber
            // 
            this.columnCertSerialNumber.Text = "Sériové číslo";
            this.columnCertSerialNumber.Width = 97;
            // 
            // columnCertValidTo
            // 
            this.columnCertValidTo.Tag = "Hodnota";
            this.columnCertValidTo.Text = "Platnost do";
            this.columnCertValidTo.Width = 120;
            // 
            // columnMatchType
            // 
            this.columnMatchType.Text = "Shoda údajů";
            this.columnMatchType.Width = 106;
            // 
            // advancedWizardPageCheck
            // 
            this.advancedWizardPageCheck.Controls.Add(this.groupBoxAccountCert);
            this.advancedWizardPageCheck.Controls.Add(this.groupBoxPersonalData);
            this.advancedWizardPageCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedWizardPageCheck.Header = true;
            this.advancedWizardPageCheck.HeaderBackgroundColor = System.Drawing.Color.White;
            this.advancedWizardPageCheck.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.advancedWizardPageCheck.HeaderImage = ((System.Drawing.Image)(resources.GetObject("advancedWizardPageCheck.HeaderImage")));
            this.advancedWizardPageCheck.HeaderImageVisible = false;
            this.advancedWizardPageCheck.HeaderTitle = "Ověření totožnosti držitele certifikátu";
            this.advancedWizardPageCheck.Location = new System.Drawing.Point(0, 0);
            this.advancedWizardPageCheck.Name = "advancedWizardPageCheck";
            this.advancedWizardPageCheck.PreviousPage = 0;
            this.advancedWizardPageCheck.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.advancedWizardPageCheck.Size = new System.Drawing.Size(681, 434);
            this.advancedWizardPageCheck.SubTitle = "Ověřte totožnost držitele certifikátu podle níže uvedených údajů.";
            this.advancedWizardPageCheck.SubTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.advancedWizardPageCheck.TabIndex = 3;
            // 
            // groupBoxAccountCert
            // 
            this.groupBoxAccountCert.Controls.Add(this.listViewAccountCert);
            this.groupBoxAccountCert.Location = new System.Drawing.Point(14, 90);
            this.groupBoxAccountCert.Name = "groupBoxAccountCert";
            this.groupBoxAccountCert.Size = new System.Drawing.Size(653, 148);
            this.groupBoxAccountCert.TabIndex = 3;
            this.groupBoxAccountCert.TabStop = false;
            this.groupBoxAccountCert.Text = "Certifikát stávajícího účtu";
            // 
            // listViewAccountCert
            // 
            this.listViewAccountCert.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCertData,
            this.columnHeaderCertValue});
            this.listViewAccountCert.HideSelection = false;
            this.listViewAccountCert.Location = new System.Drawing.Point(10, 21);
            this.listViewAccountCert.Name = "listViewAccountCert";
            this.listViewAccountCert.Size = new System.Drawing.Size(632, 114);
            this.listViewAccountCert.TabIndex = 0;
            this.listViewAccountCert.UseCompatibleStateImageBehavior = false;
            this.listViewAccountCert.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderCertData
            // 
            this.columnHeaderCertData.Text = "Název";
            this.columnHeaderCertData.Width = 178;
            // 
            // columnHeaderCertValue
            // 
            this.columnHeaderCertValue.Text = "Hodnota";
            this.columnHeaderCertValue.Width = 359;
            // 
            // groupBoxPersonalData
            // 
            this.groupBoxPersonalData.Controls.Add(this.listViewPersonalData);
            this.groupBoxPersonalData.Location = new System.Drawing.Point(14, 241);
            this.groupBoxPersonalData.Name = "groupBoxPersonalData";
            this.groupBoxPersonalData.Size = new System.Drawing.Size(653, 187);
            this.groupBoxPersonalData.TabIndex = 2;
            this.groupBoxPersonalData.TabStop = false;
            this.groupBoxPersonalData.Text = "Osobní údaje žadatele";
            // 
            // listViewPersonalData
            // 
            this.listViewPersonalData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderValue});
            this.listViewPersonalData.HideSelection = false;
            this.listViewPersonalData.Location = new System.Drawing.Point(10, 21);
            this.listViewPersonalData.Name = "listViewPersonalData";
            this.listViewPersonalData.Size = new System.Drawing.Size(632, 153);
            this.listViewPersonalData.TabIndex = 1;
            this.listViewPersonalData.UseCompatibleStateImageBehavior = false;
            this.listViewPersonalData.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Název";
            this.columnHeaderName.Width = 178;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Hodnota";
            this.columnHeaderValue.Width = 359;
            // 
            // advancedWizardPageConfirm
            // 
            this.advancedWizardPageConfirm.Controls.Add(this.radioButtonDisagreeWithAction);
            this.advancedWizardPageConfirm.Controls.Add(this.radioButtonAgreeWithAction);
            this.advancedWizardPageConfirm.Controls.Add(this.labelAction);
            this.advancedWizardPageConfirm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedWizardPageConfirm.Header = true;
            this.advancedWizardPageConfirm.HeaderBackgroundColor = System.Drawing.Color.White;
            this.advancedWizardPageConfirm.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.advancedWizardPageConfirm.HeaderImage = ((System.Drawing.Image)(resources.GetObject("advancedWizardPageConfirm.HeaderImage")));
            this.advancedWizardPageConfirm.HeaderImageVisible = false;
            this.advancedWizardPageConfirm.HeaderTitle = "Potvrzení akce s existujícím účtem RemoteSign";
            this.advancedWizardPageConfirm.Location = new System.Drawing.Point(0, 0);
            this.advancedWizardPageConfirm.Name = "advancedWizardPageConfirm";
            this.advancedWizardPageConfirm.PreviousPage = 1;
            this.advancedWizardPageConfirm.Size = new System.Drawing.Size(681, 434);
            this.advancedWizardPageConfirm.SubTitle = "Potvrďte uvedenou akci.";
            this.advancedWizardPageConfirm.SubTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.advancedWizardPageConfirm.TabIndex = 1;
            // 
            // radioButtonDisagreeWithAction
            // 
            this.radioButtonDisagreeWithAction.AutoSize = true;
            this.radioButtonDisagreeWithAction.Location = new System.Drawing.Point(34, 215);
            this.radioButtonDisagreeWithAction.Name = "radioButtonDisagreeWithAction";
            this.radioButtonDisagreeWithAction.Size = new System.Drawing.Size(98, 19);
            this.radioButtonDisagreeWithAction.TabIndex = 3;
            this.radioButtonDisagreeWithAction.TabStop = true;
            this.radioButtonDisagreeWithAction.Text = "Nesouhlasím";
            this.radioButtonDisagreeWithAction.UseVisualStyleBackColor = true;
            // 
            // radioButtonAgreeWithAction
            // 
            this.radioButtonAgreeWithAction.AutoSize = true;
            this.radioButtonAgreeWithAction.Location = new System.Drawing.Point(34, 175);
            this.radioButtonAgreeWithAction.Name = "radioButtonAgreeWithAction";
            this.radioButtonAgreeWithAction.Size = new System.Drawing.Size(84, 19);
            this.radioButtonAgreeWithAction.TabIndex = 2;
            this.radioButtonAgreeWithAction.TabStop = true;
            this.radioButtonAgreeWithAction.Text = "Souhlasím";
            this.radioButtonAgreeWithAction.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioButtonAgreeWithAction.UseVisualStyleBackColor = true;
            // 
            // labelAction
            // 
            this.labelAction.AutoSize = true;
            this.labelAction.Location = new System.Drawing.Point(30, 123);
            this.labelAction.Name = "labelAction";
            this.labelAction.Size = new System.Drawing.Size(362, 15);
            this.labelAction.TabIndex = 1;
            this.labelAction.Text = "Zrušit stávající účet a založit nový účet služby RemoteSign?";
            // 
            // AccountWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(681, 474);
            this.ControlBox = false;
            this.Controls.Add(this.advancedWizardAccount);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountWizardForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Průvodce správou účtu RemoteSign";
            this.Load += new System.EventHandler(this.AccountWizardForm_Load);
            this.advancedWizardAccount.ResumeLayout(false);
            this.advancedWizardPageCert.ResumeLayout(false);
            this.advancedWizardPageCheck.ResumeLayout(false);
            this.groupBoxAccountCert.ResumeLayout(false);
            this.groupBoxPersonalData.ResumeLayout(false);
            this.advancedWizardPageConfirm.ResumeLayout(false);
            this.advancedWizardPageConfirm.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
