/*
 * Runs VelmeVik's PDF dialog for real and answers it from a WinForms timer that fires inside the
 * dialog's message loop. WhenShown must be called before ShowDocumentFile or ShowDocumentMemory,
 * because those calls block until the form closes. Values read from the form go into locals and
 * are asserted only after the call returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxreTec.Tests
{
    // Shows the viewer under a display (xvfb-run) and answers it from a timer, as a user would.
    public class VelmeVikTests
    {
        // A PDF of two pages, each with one line of text.
        private static byte[] TwoPagePdf()
        {
            // Objects 1 to 3 are the catalog, the page tree and the font; the page tree lists
            // objects 4 and 6, which the loop below must produce as pages.
            var objects = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [4 0 R 6 0 R] /Count 2 >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" }.ToList();
            foreach (string text in new[] { "one", "two" })
            {
                string content = "BT /F1 24 Tf 72 700 Td (Page " + text + ") Tj ET";
                // Object numbers come from the list position: on the first pass Count is 3, so the
                // page is object 4 and its contents are 5; on the second pass they are 6 and 7.
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                // Length is a character count, which equals the byte count because the whole file
                // is ASCII.
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            // Each object's offset is taken before that object is appended, and ToList forces the
            // appends to run now, in object order.
            var offsets = objects.Select((o, i) => { int at = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(o).Append("\nendobj\n"); return at; }).ToList();
            int xref = pdf.Length;
            // Entry 0 is the free list head, so the section size and /Size are the object count
            // plus one (8 here); each entry line is 20 bytes.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(at => pdf.Append(at.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static Form _seen;

        /// <summary>
        /// Polls every 300 ms. The timer is stopped before answer runs, so the answer runs only
        /// once, and _seen keeps the form for later checks.
        /// </summary>
        private static void WhenShown(Action<Form> answer)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.OfType<PdfViewerForm>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                _seen = form;
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Searches only the form's direct controls by name; the cast throws if that control is not
        /// a Button.
        /// </summary>
        private static Button ButtonOf(Form form, string name) => (Button)form.Controls[name];

        private static PdfiumViewer.PdfViewer ViewerOf(Form form) => form.Controls.OfType<PdfiumViewer.PdfViewer>().Single();

        [Fact]
        public void AFileIsShownWithOkOnly()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, TwoPagePdf());
            var viewer = new VelmeVik();
            viewer.SetLanguage(Lang.English);
            bool yesShown = true, loaded = false;
            string title = null, label = null;
            WhenShown(f =>
            {
                yesShown = ButtonOf(f, "_yesButton").Visible;
                loaded = ViewerOf(f).Document != null;
                title = f.Text;
                label = ButtonOf(f, "_noButton").Text;
                ButtonOf(f, "_noButton").PerformClick();
            });
            try
            {
                // With the flag false the Yes button is hidden, and the remaining button, labelled
                // OK, gives DialogResult.OK.
                Assert.Equal(DialogResult.OK, viewer.ShowDocumentFile(file, 0, false, WindowState.Normal));
            }
            finally
            {
                File.Delete(file);
            }
            Assert.False(yesShown);
            Assert.True(loaded);
            Assert.Equal(new[] { "Document preview", "OK" }, new[] { title, label });
        }

        [Theory]
        [InlineData("_yesButton", DialogResult.Yes)]
        [InlineData("_noButton", DialogResult.No)]
        [InlineData(null, DialogResult.Cancel)]
        public void ConfirmModeAnswersYesNoOrCancelWhenClosed(string button, DialogResult expected)
        {
            var viewer = new VelmeVik();
            viewer.SetLanguage(Lang.Slovak);
            string labels = null;
            WhenShown(f =>
            {
                labels = ButtonOf(f, "_yesButton").Text + "/" + ButtonOf(f, "_noButton").Text;
                if (button == null)
                    f.Close();
                else
                    ButtonOf(f, button).PerformClick();
            });
            Assert.Equal(expected, viewer.ShowDocumentMemory(TwoPagePdf(), 0, true, WindowState.Maximized));
            Assert.Equal("Áno/Nie", labels);
            // The form has been disposed by the time the call has returned.
            Assert.True(_seen.IsDisposed);
        }

        [Fact]
        public void SetLanguageRefusesAnUndefinedLanguage()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new VelmeVik().SetLanguage((Lang)3));
        }
    }
}
