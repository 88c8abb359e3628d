/*
 * Drives DialogHelper's open, save and folder dialogs end to end. Each test first arms WhenShown
 * with a window title and the clicks to make, then calls the blocking Show method; the dialog's
 * message loop lets the timer fire, find the window and answer it. Parallel runs are disabled
 * because Application.OpenForms is process-wide, so two tests could otherwise answer each other's
 * dialogs. xUnit builds a new instance per test, so every test starts in its own fresh directory
 * holding a.txt and c.txt.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradaTix.Exceptions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BradaTix.Tests
{
    // Runs the WinForms dialogs under a display (xvfb-run) and answers them from a timer, as a user would.
    public class DialogHelperTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps concurrent or leftover runs from sharing a directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bradatix-" + Guid.NewGuid().ToString("N"));

        public DialogHelperTests()
        {
            Directory.CreateDirectory(_dir);
            File.WriteAllText(Path.Combine(_dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(_dir, "c.txt"), "c");
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Polls every 200 ms and answers the first open form whose Text matches the title exactly.
        /// That is why the folder tests look for "Browse For Folder" rather than the description
        /// they pass. If no such form appears, the timer keeps ticking.
        /// </summary>
        private static void WhenShown(string title, Action<Form> answer)
        {
            // This is the WinForms timer, so Tick runs on the UI thread while the modal dialog
            // pumps messages.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (form == null)
                    return;
                // The timer is stopped before answering, so a later tick cannot answer the same
                // form again while it closes.
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// First throws if no button has that exact text, which fails the test.
        /// </summary>
        private static void Click(Form form, string button) => form.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();

        /// <summary>
        /// The editable combo box is the file-name field. Several quoted names separated by spaces
        /// select several files.
        /// </summary>
        private static void Type(Form form, string fileName) =>
            form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;

        /// <summary>
        /// Gives 0xA0000000 plus the code value, so code n yields 0xA0000000 + n as a negative int.
        /// The unchecked is needed because that constant exceeds int.
        /// </summary>
        private static int Code(BradaTixException.ErrorCode code) => unchecked((int)0xA0000000 + (int)code);

        [Fact]
        public void OpenFileDialogReturnsTheChosenFilesOneALine()
        {
            WhenShown("Pick", f => { Type(f, "\"a.txt\" \"c.txt\""); Click(f, "Open"); });
            // Picking two files returns both full paths joined by Environment.NewLine.
            string chosen = new DialogHelper().ShowOpenFileDialog(IntPtr.Zero, "Pick", true, "Text|*.txt", _dir);
            Assert.Equal(Path.Combine(_dir, "a.txt") + Environment.NewLine + Path.Combine(_dir, "c.txt"), chosen);
        }

        [Fact]
        public void SaveFileDialogReturnsTheTypedPath()
        {
            WhenShown("Store", f => { Type(f, "b.txt"); Click(f, "Save"); });
            // A name that does not exist yet comes back as its full path inside the start
            // directory.
            string chosen = new DialogHelper().ShowSaveFileDialog(IntPtr.Zero, "Store", "Text|*.txt", true, null, _dir);
            Assert.Equal(Path.Combine(_dir, "b.txt"), chosen);
        }

        [Fact]
        public void FolderDialogReturnsTheChosenFolder()
        {
            WhenShown("Browse For Folder", f => Click(f, "OK"));
            // Accepting without navigating returns the start directory unchanged.
            Assert.Equal(_dir, new DialogHelper().ShowFolderBrowserDialog(IntPtr.Zero, "Folder", false, _dir));
        }

        [Fact]
        public void CancelledDialogsAnswerUserCancelled()
        {
            // One helper serves all three dialogs, and each one is armed just before its own call.
            var helper = new DialogHelper();
            WhenShown("Pick", f => Click(f, "Cancel"));
            var open = Assert.Throws<BradaTixException>(() => helper.ShowOpenFileDialog(IntPtr.Zero, "Pick", false, "Text|*.txt", _dir));
            WhenShown("Store", f => Click(f, "Cancel"));
            var save = Assert.Throws<BradaTixException>(() => helper.ShowSaveFileDialog(IntPtr.Zero, "Store", "Text|*.txt", true, null, _dir));
            WhenShown("Browse For Folder", f => Click(f, "Cancel"));
            var folder = Assert.Throws<BradaTixException>(() => helper.ShowFolderBrowserDialog(IntPtr.Zero, null, false, _dir));
            Assert.All(new[] { open, save, folder }, ex => Assert.Equal(Code(BradaTixException.ErrorCode.UserCancelled), ex.HResult));
        }
    }
}
