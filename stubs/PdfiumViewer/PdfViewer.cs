// Stand-in for PdfiumViewer.PdfViewer (PdfiumViewer package, not served): a scrolling panel that shows the
// document's pages one under another at 96 dpi; PageUp, PageDown, Home and End scroll it. It has no toolbar.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public class PdfViewer : Panel
    {
        private PdfDocument _document;

        public PdfViewer()
        {
            AutoScroll = true;
            BackColor = Color.Gray;
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        public Lang Language { get; set; }

        public PdfDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                Controls.Clear();
                int top = 8;
                // Setting the document renders every page at once, at a fixed 96 dpi, into picture
                // boxes. The library's viewer draws pages as they are painted and can zoom.
                for (int page = 0; value != null && page < value.PageCount; page++)
                {
                    var image = new PictureBox { Image = value.Render(page, 96), Location = new Point(8, top) };
                    image.Size = image.Image.Size;
                    Controls.Add(image);
                    top += image.Height + 8;
                }
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.PageUp || key == Keys.PageDown || key == Keys.Home || key == Keys.End || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int y = -AutoScrollPosition.Y;
            switch (e.KeyCode)
            {
                case Keys.PageUp: y -= ClientSize.Height; break;
                case Keys.PageDown: y += ClientSize.Height; break;
                case Keys.Home: y = 0; break;
                case Keys.End: y = DisplayRectangle.Height; break;
            }
            AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, y));
            base.OnKeyDown(e);
        }
    }
}
