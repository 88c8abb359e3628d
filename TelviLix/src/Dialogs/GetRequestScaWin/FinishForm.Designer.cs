using System.Drawing;
using System.Windows.Forms;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class FinishForm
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
            buttonsPanel = new FlowLayoutPanel();
            BtnFinish = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Name = "label1";
            label1.Text = "Hotovo";
            // 
            // LblInfo
            // 
            LblInfo.AutoSize = true;
            LblInfo.Name = "LblInfo";
            LblInfo.MaximumSize = new Size(900, 0);
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(BtnFinish);
            buttonsPanel.Dock = DockStyle.Fill;
            buttonsPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel.AutoSize = true;
            buttonsPanel.Name = "buttonsPanel";
            // 
            // BtnFinish
            // 
            BtnFinish.Name = "BtnFinish";
            BtnFinish.Size = new Size(120, 35);
            BtnFinish.Text = "Dokončit";
            BtnFinish.Click += BtnFinish_Click;
            // 
            // rootPanel
            // 
            rootPanel.ColumnCount = 1;
            rootPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            rootPanel.Controls.Add(label1, 0, 0);
            rootPanel.Controls.Add(LblInfo, 0, 1);
            rootPanel.Controls.Add(buttonsPanel, 0, 3);
            rootPanel.Dock = DockStyle.Fill;
            rootPanel.Name = "rootPanel";
            rootPanel.RowCount = 4;
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootPanel.RowStyles.Add(new RowStyle());
            // 
            // FinishForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "FinishForm";
            Size = new Size(982, 553);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel rootPanel;
        private Label label1;
        private Label LblInfo;
        private FlowLayoutPanel buttonsPanel;
        private Button BtnFinish;
    }
}
