using System.Drawing;
using System.Windows.Forms;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class SealUserDataForm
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
            TbCompanyName = new TextBox();
            TbOrgId = new TextBox();
            TbOrgUnit1 = new TextBox();
            TbOrgUnit2 = new TextBox();
            CbCountry = new ComboBox();
            TbState = new TextBox();
            TbStreet = new TextBox();
            TbZipCode = new TextBox();
            TbCompanyMail = new TextBox();
            TbReader = new TextBox();
            BtnSelectReader = new Button();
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
            AddField(Resources.GetApplicantInfoForm_CompanyName + " *", TbCompanyName, "TbCompanyName");
            AddField(Resources.GetApplicantInfoForm_OrgId + " *", TbOrgId, "TbOrgId");
            AddField(Resources.GetApplicantInfoForm_OrgUnit1, TbOrgUnit1, "TbOrgUnit1");
            AddField(Resources.GetApplicantInfoForm_OrgUnit2, TbOrgUnit2, "TbOrgUnit2");
            AddField("Stát *", CbCountry, "CbCountry");
            AddField("Kraj", TbState, "TbState");
            AddField("Ulice", TbStreet, "TbStreet");
            AddField("PSČ", TbZipCode, "TbZipCode");
            AddField("E-mail organizace *", TbCompanyMail, "TbCompanyMail");
            AddField("Čtečka karet *", TbReader, "TbReader");
            fieldsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            fieldsPanel.RowCount++;
            TbReader.ReadOnly = true;
            CbCountry.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Name = "label1";
            label1.Text = "Údaje pečetě";
            // 
            // hintLabel
            // 
            hintLabel.AutoSize = true;
            hintLabel.Name = "hintLabel";
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(BtnContinue);
            buttonsPanel.Controls.Add(BtnGoBack);
            buttonsPanel.Controls.Add(BtnStorno);
            buttonsPanel.Controls.Add(BtnSelectReader);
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
            // BtnSelectReader
            // 
            BtnSelectReader.Name = "BtnSelectReader";
            BtnSelectReader.Size = new Size(120, 35);
            BtnSelectReader.Text = "Vybrat čtečku";
            BtnSelectReader.Click += BtnSelectReader_Click;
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
            // SealUserDataForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "SealUserDataForm";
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
        private TextBox TbCompanyName;
        private TextBox TbOrgId;
        private TextBox TbOrgUnit1;
        private TextBox TbOrgUnit2;
        private ComboBox CbCountry;
        private TextBox TbState;
        private TextBox TbStreet;
        private TextBox TbZipCode;
        private TextBox TbCompanyMail;
        private TextBox TbReader;
        private Button BtnSelectReader;
    }
}
