using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalneVo;
using TelviLix.Model;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    partial class SelectScannerForm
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
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            label1 = new System.Windows.Forms.Label();
            scannerDataGrid = new System.Windows.Forms.DataGridView();
            ScannerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            selectScannerButton = new System.Windows.Forms.Button();
            backButton = new System.Windows.Forms.Button();
            refreshButton = new System.Windows.Forms.Button();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)scannerDataGrid).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            tableLayoutPanel1.Controls.Add(refreshButton, 0, 2);
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(scannerDataGrid, 0, 1);
            tableLayoutPanel1.Controls.Add(selectScannerButton, 2, 2);
            tableLayoutPanel1.Controls.Add(backButton, 1, 2);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(659, 609);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label1, 3);
            label1.Dock = System.Windows.Forms.DockStyle.Fill;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(653, 25);
            label1.TabIndex = 0;
            label1.Text = "Zvolte čtečku karet";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // scannerDataGrid
            // 
            scannerDataGrid.AllowUserToAddRows = false;
            scannerDataGrid.AllowUserToDeleteRows = false;
            scannerDataGrid.AllowUserToResizeColumns = false;
            scannerDataGrid.AllowUserToResizeRows = false;
            scannerDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            scannerDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ScannerName });
            tableLayoutPanel1.SetColumnSpan(scannerDataGrid, 3);
            scannerDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            scannerDataGrid.Location = new System.Drawing.Point(3, 28);
            scannerDataGrid.MultiSelect = false;
            scannerDataGrid.Name = "scannerDataGrid";
            scannerDataGrid.RowHeadersWidth = 51;
            scannerDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            scannerDataGrid.Size = new System.Drawing.Size(653, 532);
            scannerDataGrid.TabIndex = 2;
            // 
            // ScannerName
            // 
            ScannerName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            ScannerName.HeaderText = "Název čtečky";
            ScannerName.MinimumWidth = 6;
            ScannerName.Name = "ScannerName";
            ScannerName.ReadOnly = true;
            // 
            // selectScannerButton
            // 
            selectScannerButton.Dock = System.Windows.Forms.DockStyle.Right;
            selectScannerButton.Location = new System.Drawing.Point(561, 566);
            selectScannerButton.Name = "selectScannerButton";
            selectScannerButton.Size = new System.Drawing.Size(95, 40);
            selectScannerButton.TabIndex = 1;
            selectScannerButton.Text = "Vyberte čtečku";
            selectScannerButton.UseVisualStyleBackColor = true;
            selectScannerButton.Click += selectScannerButton_Click;
            // 
            // backButton
            // 
            backButton.Dock = System.Windows.Forms.DockStyle.Right;
            backButton.Location = new System.Drawing.Point(460, 566);
            backButton.Name = "backButton";
            backButton.Size = new System.Drawing.Size(95, 40);
            backButton.TabIndex = 3;
            backButton.Text = "Zpět";
            backButton.UseVisualStyleBackColor = true;
            backButton.Click += backButton_Click;
            // 
            // refreshButton
            // 
            refreshButton.Dock = System.Windows.Forms.DockStyle.Left;
            refreshButton.Location = new System.Drawing.Point(3, 566);
            refreshButton.Name = "refreshButton";
            refreshButton.Size = new System.Drawing.Size(95, 40);
            refreshButton.TabIndex = 4;
            refreshButton.Text = "Obnovit";
            refreshButton.UseVisualStyleBackColor = true;
            refreshButton.Click += refreshButton_Click;
            // 
            // SelectScannerForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SelectScannerForm";
            Size = new System.Drawing.Size(659, 609);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)scannerDataGrid).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button selectScannerButton;
        private System.Windows.Forms.DataGridView scannerDataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn ScannerName;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button refreshButton;
    }
}
