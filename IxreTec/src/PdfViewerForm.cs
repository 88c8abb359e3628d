/*
 * Modal window that shows a PDF held in memory, with either a Yes/No pair for confirmation or a
 * single OK button. The constructor keeps the bytes and applies localized captions, and the viewer
 * loads the document only once the form is shown. The clicked button sets DialogResult, which the
 * caller reads after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfiumViewer;

namespace IxreTec
{
    public partial class PdfViewerForm : Form
    {
        private bool _confirmMode;
        private byte[] _pdf;

        public PdfViewerForm(byte[] pdf, bool confirmMode)
        {
            _pdf = pdf;
            _confirmMode = confirmMode;
            InitializeComponent();
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            // Overrides the designer size with 60% of the primary screen's width and 80% of its
            // height, so 1920x1080 gives 1152x864.
            Size = new Size((int)(screen.Width * 0.6), (int)(screen.Height * 0.8));
            this.Text = Txt.Get(Msg.ViewDocumentTitle);
            pdfViewer.Language = (PdfiumViewer.Lang) Txt.Language;
            _noButton.Text = _confirmMode ? Txt.Get(Msg.ButtonNo) : Txt.Get(Msg.ButtonOk);
            _yesButton.Text = Txt.Get(Msg.ButtonYes);
            _yesButton.Visible = _confirmMode;
            // With only the OK button visible, focusing it lets Enter close the dialog.
            if (!_confirmMode)
                _noButton.Select();
        }

        private void _yesButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Yes;
            Close();
        }

        private void _noButton_Click(object sender, EventArgs e)
        {
            // Runs after the button applies its designer Cancel result, so this overwrites it with
            // No in confirm mode and OK otherwise.
            DialogResult = _confirmMode ? System.Windows.Forms.DialogResult.No : System.Windows.Forms.DialogResult.OK;
            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees keys first. Masking with KeyCode drops modifiers,
            // so Ctrl+End also counts, and paging keys move focus to the viewer instead of a
            // button.
            Keys key = e.KeyData & Keys.KeyCode;
            if ((key == Keys.PageUp || key == Keys.PageDown || key == Keys.End || key == Keys.Home) && !pdfViewer.Focused)
                pdfViewer.Focus();
            base.OnKeyDown(e);
        }

        private void PdfViewerForm_Shown(object sender, EventArgs e)
        {
            // Loading in Shown rather than in the constructor makes the window appear before
            // parsing. Null bytes leave the viewer empty.
            if (_pdf != null)
            {
                var stream = new MemoryStream(_pdf);
                pdfViewer.Document = PdfDocument.Load(stream);
            }
        }
    }
}
