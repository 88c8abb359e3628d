using System.Drawing;
using System.Windows.Forms;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class InsertSmsCodeForm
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
            rootPanel = new TableLayoutPanel();
            label1 = new Label();
            LblInfo = new Label();
            TbSmsCode = new TextBox();
            buttonsPanel = new FlowLayoutPanel();
            BtnContinue = new Button();
            BtnNewCode = new Button();
            BtnStorno = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Name = "label1";
            label1.Text = "Ověření SMS kódem";
            // 
            // LblInfo
            // 
            LblInfo.AutoSize = true;
            LblInfo.Name = "LblInfo";
            // 
            // TbSmsCode
            // 
            TbSmsCode.Name = "TbSmsCode";
            TbSmsCode.Width = 200;
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(BtnContinue);
            buttonsPanel.Controls.Add(BtnNewCode);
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
            // BtnNewCode
            // 
            BtnNewCode.Name = "BtnNewCode";
            BtnNewCode.Size = new Size(120, 35);
            BtnNewCode.Text = "Nový SMS kód";
            BtnNewCode.Click += BtnNewCode_Click;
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
            rootPanel.Controls.Add(LblInfo, 0, 1);
            rootPanel.Controls.Add(TbSmsCode, 0, 2);
            rootPanel.Controls.Add(buttonsPanel, 0, 4);
            rootPanel.Dock = DockStyle.Fill;
            rootPanel.Name = "rootPanel";
            rootPanel.RowCount = 5;
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootPanel.RowStyles.Add(new RowStyle());
            // 
            // InsertSmsCodeForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "InsertSmsCodeForm";
            Size = new Size(982, 553);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel rootPanel;
        private Label label1;
        private Label LblInfo;
        private TextBox TbSmsCode;
        private FlowLayoutPanel buttonsPanel;
        private Button BtnContinue;
        private Button BtnNewCode;
        private Button BtnStorno;
    }
}
