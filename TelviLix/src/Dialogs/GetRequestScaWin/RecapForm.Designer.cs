using System.Drawing;
using System.Windows.Forms;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class RecapForm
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
            TbRecap = new TextBox();
            LblAuthCert = new Label();
            CbAuthCert = new ComboBox();
            buttonsPanel = new FlowLayoutPanel();
            BtnContinue = new Button();
            BtnGoBack = new Button();
            BtnStorno = new Button();
            errorProvider = new ErrorProvider(components);
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Name = "label1";
            label1.Text = "Rekapitulace";
            // 
            // TbRecap
            // 
            TbRecap.Dock = DockStyle.Fill;
            TbRecap.Multiline = true;
            TbRecap.Name = "TbRecap";
            TbRecap.ReadOnly = true;
            // 
            // LblAuthCert
            // 
            LblAuthCert.AutoSize = true;
            LblAuthCert.Name = "LblAuthCert";
            LblAuthCert.Text = Resources.RecapForm_ChooseAuthCert;
            // 
            // CbAuthCert
            // 
            CbAuthCert.DropDownStyle = ComboBoxStyle.DropDownList;
            CbAuthCert.Name = "CbAuthCert";
            CbAuthCert.Dock = DockStyle.Fill;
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
            rootPanel.Controls.Add(TbRecap, 0, 1);
            rootPanel.Controls.Add(LblAuthCert, 0, 2);
            rootPanel.Controls.Add(CbAuthCert, 0, 3);
            rootPanel.Controls.Add(buttonsPanel, 0, 4);
            rootPanel.Dock = DockStyle.Fill;
            rootPanel.Name = "rootPanel";
            rootPanel.RowCount = 5;
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // RecapForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "RecapForm";
            Size = new Size(982, 553);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel rootPanel;
        private Label label1;
        private TextBox TbRecap;
        private Label LblAuthCert;
        private ComboBox CbAuthCert;
        private FlowLayoutPanel buttonsPanel;
        private Button BtnContinue;
        private Button BtnGoBack;
        private Button BtnStorno;
        private ErrorProvider errorProvider;
    }
}
