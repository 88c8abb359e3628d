using System.Drawing;
using System.Windows.Forms;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class GetApplicantInfoForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            rootPanel = new TableLayoutPanel();
            label1 = new Label();
            hintLabel = new Label();
            fieldsPanel = new TableLayoutPanel();
            buttonsPanel = new FlowLayoutPanel();
            BtnContinue = new Button();
            BtnGoBack = new Button();
            BtnStorno = new Button();
            errorProvider = new ErrorProvider(components);
            TbTitleBefore = new TextBox();
            TbGivenName = new TextBox();
            TbLastName = new TextBox();
            TbTitleAfter = new TextBox();
            TbBirthNumber = new TextBox();
            CbDocumentType = new ComboBox();
            TbPrimaryDocNumber = new TextBox();
            CbCountry = new ComboBox();
            TbEmail = new TextBox();
            TbPhoneNumber = new TextBox();
            TbCompanyName = new TextBox();
            TbOrgId = new TextBox();
            TbOrgUnit1 = new TextBox();
            TbOrgUnit2 = new TextBox();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // fieldsPanel
            // 
            fieldsPanel.AutoScroll = true;
            fieldsPanel.ColumnCount = 2;
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220F));
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            fieldsPanel.Dock = DockStyle.Fill;
            fieldsPanel.Name = "fieldsPanel";
            AddField("Titul před jménem", TbTitleBefore, "TbTitleBefore");
            AddField("Jméno *", TbGivenName, "TbGivenName");
            AddField(Resources.GetApplicantInfoForm_LastName + " *", TbLastName, "TbLastName");
            AddField("Titul za jménem", TbTitleAfter, "TbTitleAfter");
            AddField("Rodné číslo / datum narození", TbBirthNumber, "TbBirthNumber");
            AddField("Typ primárního dokladu", CbDocumentType, "CbDocumentType");
            AddField(Resources.GetApplicantInfoForm_PrimaryDocNumber, TbPrimaryDocNumber, "TbPrimaryDocNumber");
            AddField("Stát *", CbCountry, "CbCountry");
            AddField("E-mail *", TbEmail, "TbEmail");
            AddField(Resources.GetApplicantInfoForm_PhoneNumber + " *", TbPhoneNumber, "TbPhoneNumber");
            AddField(Resources.GetApplicantInfoForm_CompanyName, TbCompanyName, "TbCompanyName");
            AddField(Resources.GetApplicantInfoForm_OrgId, TbOrgId, "TbOrgId");
            AddField(Resources.GetApplicantInfoForm_OrgUnit1, TbOrgUnit1, "TbOrgUnit1");
            AddField(Resources.GetApplicantInfoForm_OrgUnit2, TbOrgUnit2, "TbOrgUnit2");
            fieldsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            fieldsPanel.RowCount++;
            CbDocumentType.DropDownStyle = ComboBoxStyle.DropDownList;
            CbCountry.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Name = "label1";
            label1.Text = "Údaje žadatele";
            // 
            // hintLabel
            // 
            hintLabel.AutoSize = true;
            hintLabel.Name = "hintLabel";
            hintLabel.Text = "Vyplňte údaje žadatele o účet RemoteSign (pole označená * jsou povinná). Telefonní číslo zadejte s předvolbou, např. 420601123456.";
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(BtnContinue);
            buttonsPanel.Controls.Add(BtnGoBack);
            buttonsPanel.Controls.Add(BtnStorno);
            buttonsPanel.Dock = DockStyle.Fill;
            buttonsPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel.AutoSize = true;
            buttonsPanel.Name = "buttonsPanel";
            // 
            // BtnContinue
            // 
            BtnContinue.Name = "BtnContinue";
            BtnContinue.Size = new Size(120, 35);
            BtnContinue.Text = "Pokračovat";
            BtnContinue.Click += BtnContinue_Click;
            // 
            // BtnGoBack
            // 
            BtnGoBack.Name = "BtnGoBack";
            BtnGoBack.Size = new Size(120, 35);
            BtnGoBack.Text = "Zpět";
            BtnGoBack.Click += BtnGoBack_Click;
            // 
            // BtnStorno
            // 
            BtnStorno.Name = "BtnStorno";
            BtnStorno.Size = new Size(120, 35);
            BtnStorno.Text = "Storno";
            BtnStorno.Click += BtnStorno_Click;
            // 
            // rootPanel
            // 
            rootPanel.ColumnCount = 1;
            rootPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            rootPanel.Controls.Add(label1, 0, 0);
            rootPanel.Controls.Add(hintLabel, 0, 1);
            rootPanel.Controls.Add(fieldsPanel, 0, 2);
            rootPanel.Controls.Add(buttonsPanel, 0, 3);
            rootPanel.Dock = DockStyle.Fill;
            rootPanel.Name = "rootPanel";
            rootPanel.RowCount = 4;
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootPanel.RowStyles.Add(new RowStyle());
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // GetApplicantInfoForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "GetApplicantInfoForm";
            Size = new Size(982, 553);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
        }

        private void AddField(string text, Control control, string name)
        {
            var row = fieldsPanel.RowCount++;
            fieldsPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            fieldsPanel.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            control.Name = name;
            control.Width = 420;
            fieldsPanel.Controls.Add(control, 1, row);
        }

        #endregion

        private TableLayoutPanel rootPanel;
        private Label label1;
        private Label hintLabel;
        private TableLayoutPanel fieldsPanel;
        private FlowLayoutPanel buttonsPanel;
        private Button BtnContinue;
        private Button BtnGoBack;
        private Button BtnStorno;
        private ErrorProvider errorProvider;
        private TextBox TbTitleBefore;
        private TextBox TbGivenName;
        private TextBox TbLastName;
        private TextBox TbTitleAfter;
        private TextBox TbBirthNumber;
        private ComboBox CbDocumentType;
        private TextBox TbPrimaryDocNumber;
        private ComboBox CbCountry;
        private TextBox TbEmail;
        private TextBox TbPhoneNumber;
        private TextBox TbCompanyName;
        private TextBox TbOrgId;
        private TextBox TbOrgUnit1;
        private TextBox TbOrgUnit2;
    }
}
