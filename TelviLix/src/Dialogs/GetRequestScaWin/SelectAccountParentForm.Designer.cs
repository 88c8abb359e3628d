using TelviLix.Services.Esc.Operations.AccountParents;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelviLix.Services.Esc;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class SelectAccountParentForm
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
            flowLayoutPanel1 = new FlowLayoutPanel();
            label1 = new Label();
            hintLabel = new Label();
            dgAccountParents = new DataGridView();
            apId = new DataGridViewTextBoxColumn();
            apName = new DataGridViewTextBoxColumn();
            flowLayoutPanel2 = new FlowLayoutPanel();
            BtnShowPreviousParents = new Button();
            LblViewedParents = new Label();
            BtnShowNextParents = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            BtnContinue = new Button();
            stornoButton = new Button();
            rootPanel.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)dgAccountParents).BeginInit();
            flowLayoutPanel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // rootPanel
            // 
            rootPanel.ColumnCount = 1;
            rootPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            rootPanel.Controls.Add(flowLayoutPanel1, 0, 0);
            rootPanel.Controls.Add(dgAccountParents, 0, 1);
            rootPanel.Controls.Add(flowLayoutPanel2, 0, 2);
            rootPanel.Controls.Add(tableLayoutPanel1, 0, 3);
            rootPanel.Dock = DockStyle.Fill;
            rootPanel.Location = new Point(0, 0);
            rootPanel.Name = "rootPanel";
            rootPanel.RowCount = 4;
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            rootPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            rootPanel.RowStyles.Add(new RowStyle());
            rootPanel.Size = new Size(518, 352);
            rootPanel.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(label1);
            flowLayoutPanel1.Controls.Add(hintLabel);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(3, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(512, 100);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            label1.Location = new Point(10, 10);
            label1.Margin = new Padding(10, 10, 3, 5);
            label1.Name = "label1";
            label1.Size = new Size(274, 29);
            label1.TabIndex = 0;
            label1.Text = "Výběr Account parenta";
            // 
            // hintLabel
            // 
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(10, 49);
            hintLabel.Margin = new Padding(10, 5, 3, 5);
            hintLabel.Name = "hintLabel";
            hintLabel.Size = new Size(0, 18);
            hintLabel.TabIndex = 1;
            // 
            // dgAccountParents
            // 
            dgAccountParents.AllowUserToAddRows = false;
            dgAccountParents.AllowUserToDeleteRows = false;
            dgAccountParents.AllowUserToResizeColumns = false;
            dgAccountParents.AllowUserToResizeRows = false;
            dgAccountParents.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgAccountParents.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dgAccountParents.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgAccountParents.Columns.AddRange(new DataGridViewColumn[] { apId, apName });
            dgAccountParents.Dock = DockStyle.Fill;
            dgAccountParents.Location = new Point(10, 111);
            dgAccountParents.Margin = new Padding(10, 5, 10, 5);
            dgAccountParents.MultiSelect = false;
            dgAccountParents.Name = "DgAccountParents";
            dgAccountParents.ReadOnly = true;
            dgAccountParents.RowHeadersWidth = 51;
            dgAccountParents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgAccountParents.ShowEditingIcon = false;
            dgAccountParents.Size = new Size(498, 147);
            dgAccountParents.TabIndex = 2;
            // 
            // apId
            // 
            apId.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            apId.HeaderText = "Id ";
            apId.MinimumWidth = 6;
            apId.Name = "apId";
            apId.ReadOnly = true;
            apId.Width = 49;
            // 
            // apName
            // 
            apName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            apName.HeaderText = "Název ";
            apName.MinimumWidth = 6;
            apName.Name = "apName";
            apName.ReadOnly = true;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.Anchor = AnchorStyles.None;
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.Controls.Add(BtnShowPreviousParents);
            flowLayoutPanel2.Controls.Add(LblViewedParents);
            flowLayoutPanel2.Controls.Add(BtnShowNextParents);
            flowLayoutPanel2.Location = new Point(132, 266);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new Size(253, 34);
            flowLayoutPanel2.TabIndex = 3;
            // 
            // BtnShowPreviousParents
            // 
            BtnShowPreviousParents.Anchor = AnchorStyles.Left;
            BtnShowPreviousParents.Location = new Point(3, 3);
            BtnShowPreviousParents.Name = "BtnShowPreviousParents";
            BtnShowPreviousParents.Size = new Size(75, 30);
            BtnShowPreviousParents.TabIndex = 0;
            BtnShowPreviousParents.Text = "<";
            BtnShowPreviousParents.UseVisualStyleBackColor = true;
            BtnShowPreviousParents.Click += BtnShowPreviousParents_Click;
            // 
            // LblViewedParents
            // 
            LblViewedParents.Anchor = AnchorStyles.Left;
            LblViewedParents.AutoSize = true;
            LblViewedParents.Location = new Point(84, 9);
            LblViewedParents.Name = "LblViewedParents";
            LblViewedParents.Size = new Size(85, 18);
            LblViewedParents.TabIndex = 1;
            LblViewedParents.Text = "0 - 20 z 150";
            // 
            // BtnShowNextParents
            // 
            BtnShowNextParents.Location = new Point(175, 3);
            BtnShowNextParents.Name = "BtnShowNextParents";
            BtnShowNextParents.Size = new Size(75, 30);
            BtnShowNextParents.TabIndex = 2;
            BtnShowNextParents.Text = ">";
            BtnShowNextParents.UseVisualStyleBackColor = true;
            BtnShowNextParents.Click += BtnShowNextParents_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tableLayoutPanel1.Controls.Add(BtnContinue, 2, 0);
            tableLayoutPanel1.Controls.Add(stornoButton, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(6, 306);
            tableLayoutPanel1.Margin = new Padding(6, 3, 3, 6);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(509, 40);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // BtnContinue
            // 
            BtnContinue.Anchor = AnchorStyles.Right;
            BtnContinue.Location = new Point(385, 5);
            BtnContinue.Margin = new Padding(3, 5, 10, 5);
            BtnContinue.Name = "BtnContinue";
            BtnContinue.Padding = new Padding(10, 3, 10, 3);
            BtnContinue.Size = new Size(114, 34);
            BtnContinue.TabIndex = 1;
            BtnContinue.Text = "Pokračovat";
            BtnContinue.UseVisualStyleBackColor = true;
            BtnContinue.Click += this.BtnContinue_Click;
            // 
            // stornoButton
            // 
            stornoButton.Anchor = AnchorStyles.Right;
            stornoButton.Location = new Point(297, 5);
            stornoButton.Margin = new Padding(3, 5, 10, 5);
            stornoButton.Name = "stornoButton";
            stornoButton.Padding = new Padding(10, 3, 10, 3);
            stornoButton.Size = new Size(75, 34);
            stornoButton.TabIndex = 2;
            stornoButton.Text = "Storno";
            stornoButton.UseVisualStyleBackColor = true;
            stornoButton.Click += stornoButton_Click;
            // 
            // SelectAccountParentForm
            // 
            Controls.Add(rootPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Name = "SelectAccountParentForm";
            Size = new Size(518, 352);
            rootPanel.ResumeLayout(false);
            rootPanel.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ((ISupportInitialize)dgAccountParents).EndInit();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel rootPanel;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        private Label hintLabel;
        private Button BtnContinue;
        private DataGridView dgAccountParents;
        private DataGridViewTextBoxColumn apId;
        private DataGridViewTextBoxColumn apName;
        private FlowLayoutPanel flowLayoutPanel2;
        private Button BtnShowPreviousParents;
        private Label LblViewedParents;
        private Button BtnShowNextParents;
        private TableLayoutPanel tableLayoutPanel1;
        private Button stornoButton;
    }
}
