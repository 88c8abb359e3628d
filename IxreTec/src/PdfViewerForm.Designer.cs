namespace IxreTec
{
    partial class PdfViewerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfViewerForm));
            this._noButton = new System.Windows.Forms.Button();
            this._yesButton = new System.Windows.Forms.Button();
            this.pdfViewer = new PdfiumViewer.PdfViewer();
            this.SuspendLayout();
            // 
            // _noButton
            // 
            this._noButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._noButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._noButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._noButton.Location = new System.Drawing.Point(875, 626);
            this._noButton.Margin = new System.Windows.Forms.Padding(4);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new System.Drawing.Size(100, 32);
            this._noButton.TabIndex = 3;
            this._noButton.Text = "No";
            this._noButton.UseVisualStyleBackColor = true;
            this._noButton.Click += new System.EventHandler(this._noButton_Click);
            // 
            // _yesButton
            // 
            this._yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._yesButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._yesButton.Location = new System.Drawing.Point(767, 626);
            this._yesButton.Margin = new System.Windows.Forms.Padding(4);
            this._yesButton.Name = "_yesButton";
            this._yesButton.Size = new System.Drawing.Size(100, 32);
            this._yesButton.TabIndex = 2;
            this._yesButton.Text = "Yes";
            this._yesButton.UseVisualStyleBackColor = true;
            this._yesButton.Click += new System.EventHandler(this._yesButton_Click);
            // 
            // pdfViewer
            // 
            this.pdfViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pdfViewer.Language = default(PdfiumViewer.Lang);
            this.pdfViewer.Location = new System.Drawing.Point(0, -1);
            this.pdfViewer.Margin = new System.Windows.Forms.Padding(5);
            this.pdfViewer.Name = "pdfViewer";
            this.pdfViewer.Size = new System.Drawing.Size(1004, 618);
            this.pdfViewer.TabIndex = 0;
            // 
            // PdfViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1003, 673);
            this.Controls.Add(this._yesButton);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this.pdfViewer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PdfViewerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PdfViewerForm";
            this.Shown += new System.EventHandler(this.PdfViewerForm_Shown);
            this.ResumeLayout(false);

        }

        private PdfiumViewer.PdfViewer pdfViewer;
        private System.Windows.Forms.Button _noButton;
        private System.Windows.Forms.Button _yesButton;
    }
}
