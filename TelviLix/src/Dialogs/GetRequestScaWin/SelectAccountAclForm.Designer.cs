namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class SelectAccountAclForm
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.BtnShowPreviousAcls = new System.Windows.Forms.Button();
            this.LblViewedAcls = new System.Windows.Forms.Label();
            this.BtnShowNextAcls = new System.Windows.Forms.Button();
            this.DgAccountAcls = new System.Windows.Forms.DataGridView();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AclName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.BtnGoBack = new System.Windows.Forms.Button();
            this.BtnContinue = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgAccountAcls)).BeginInit();
            this.flowLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.DgAccountAcls, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(518, 352);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(512, 93);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Margin = new System.Windows.Forms.Padding(10, 10, 3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(193, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Výběr Account ACL";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 44);
            this.label2.Margin = new System.Windows.Forms.Padding(10, 5, 10, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(484, 30);
            this.label2.TabIndex = 1;
            this.label2.Text = "Vyberte Account ACL pro nově vytvářený účet. Po výběru Account ACL můžete pokraču" +
    "vat na další krok pomocí tlačítka \"Pokračovat\".\r\n";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.BtnShowPreviousAcls);
            this.flowLayoutPanel2.Controls.Add(this.LblViewedAcls);
            this.flowLayoutPanel2.Controls.Add(this.BtnShowNextAcls);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(139, 266);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(239, 36);
            this.flowLayoutPanel2.TabIndex = 4;
            // 
            // BtnShowPreviousAcls
            // 
            this.BtnShowPreviousAcls.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BtnShowPreviousAcls.AutoSize = true;
            this.BtnShowPreviousAcls.Location = new System.Drawing.Point(3, 3);
            this.BtnShowPreviousAcls.Name = "BtnShowPreviousAcls";
            this.BtnShowPreviousAcls.Size = new System.Drawing.Size(75, 30);
            this.BtnShowPreviousAcls.TabIndex = 0;
            this.BtnShowPreviousAcls.Text = "<";
            this.BtnShowPreviousAcls.UseVisualStyleBackColor = true;
            this.BtnShowPreviousAcls.Click += new System.EventHandler(this.BtnShowPreviousAcls_Click);
            // 
            // LblViewedAcls
            // 
            this.LblViewedAcls.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LblViewedAcls.AutoSize = true;
            this.LblViewedAcls.Location = new System.Drawing.Point(84, 10);
            this.LblViewedAcls.Name = "LblViewedAcls";
            this.LblViewedAcls.Size = new System.Drawing.Size(71, 15);
            this.LblViewedAcls.TabIndex = 1;
            this.LblViewedAcls.Text = "0 - 20 z 150";
            // 
            // BtnShowNextAcls
            // 
            this.BtnShowNextAcls.AutoSize = true;
            this.BtnShowNextAcls.Location = new System.Drawing.Point(161, 3);
            this.BtnShowNextAcls.Name = "BtnShowNextAcls";
            this.BtnShowNextAcls.Size = new System.Drawing.Size(75, 30);
            this.BtnShowNextAcls.TabIndex = 2;
            this.BtnShowNextAcls.Text = ">";
            this.BtnShowNextAcls.UseVisualStyleBackColor = true;
            this.BtnShowNextAcls.Click += new System.EventHandler(this.BtnShowNextAcls_Click);
            // 
            // DgAccountAcls
            // 
            this.DgAccountAcls.AllowUserToAddRows = false;
            this.DgAccountAcls.AllowUserToDeleteRows = false;
            this.DgAccountAcls.AllowUserToResizeRows = false;
            this.DgAccountAcls.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.DgAccountAcls.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgAccountAcls.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.AclName,
            this.Desc});
            this.DgAccountAcls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DgAccountAcls.Location = new System.Drawing.Point(10, 104);
            this.DgAccountAcls.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.DgAccountAcls.MultiSelect = false;
            this.DgAccountAcls.Name = "DgAccountAcls";
            this.DgAccountAcls.ReadOnly = true;
            this.DgAccountAcls.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgAccountAcls.ShowCellErrors = false;
            this.DgAccountAcls.ShowEditingIcon = false;
            this.DgAccountAcls.ShowRowErrors = false;
            this.DgAccountAcls.Size = new System.Drawing.Size(498, 154);
            this.DgAccountAcls.TabIndex = 5;
            // 
            // Id
            // 
            this.Id.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.Id.HeaderText = "Id";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Width = 42;
            // 
            // AclName
            // 
            this.AclName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.AclName.HeaderText = "Název";
            this.AclName.Name = "AclName";
            this.AclName.ReadOnly = true;
            this.AclName.Width = 66;
            // 
            // Desc
            // 
            this.Desc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Desc.HeaderText = "Popis";
            this.Desc.Name = "Desc";
            this.Desc.ReadOnly = true;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.Controls.Add(this.BtnGoBack);
            this.flowLayoutPanel3.Controls.Add(this.BtnContinue);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(320, 308);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(195, 41);
            this.flowLayoutPanel3.TabIndex = 6;
            // 
            // BtnGoBack
            // 
            this.BtnGoBack.AutoSize = true;
            this.BtnGoBack.Location = new System.Drawing.Point(10, 5);
            this.BtnGoBack.Margin = new System.Windows.Forms.Padding(10, 5, 0, 5);
            this.BtnGoBack.Name = "BtnGoBack";
            this.BtnGoBack.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.BtnGoBack.Size = new System.Drawing.Size(68, 31);
            this.BtnGoBack.TabIndex = 3;
            this.BtnGoBack.Text = "Zpět";
            this.BtnGoBack.UseVisualStyleBackColor = true;
            this.BtnGoBack.Click += new System.EventHandler(this.BtnGoBack_Click);
            // 
            // BtnContinue
            // 
            this.BtnContinue.AutoSize = true;
            this.BtnContinue.Location = new System.Drawing.Point(88, 5);
            this.BtnContinue.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.BtnContinue.Name = "BtnContinue";
            this.BtnContinue.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.BtnContinue.Size = new System.Drawing.Size(97, 31);
            this.BtnContinue.TabIndex = 2;
            this.BtnContinue.Text = "Pokračovat";
            this.BtnContinue.UseVisualStyleBackColor = true;
            this.BtnContinue.Click += new System.EventHandler(this.BtnContinue_Click);
            // 
            // SelectAccountAclForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Name = "SelectAccountAclForm";
            this.Size = new System.Drawing.Size(518, 352);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgAccountAcls)).EndInit();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button BtnShowPreviousAcls;
        private System.Windows.Forms.Label LblViewedAcls;
        private System.Windows.Forms.Button BtnShowNextAcls;
        private System.Windows.Forms.DataGridView DgAccountAcls;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn AclName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Desc;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Button BtnGoBack;
        private System.Windows.Forms.Button BtnContinue;
    }
}
