// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog (WindowsAPICodePack Shell package, not served).
// The Windows shell dialog is not here: the folder picker BradaTix asks for hands on to the WinForms folder dialog,
// which Mono draws.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog() => Show(null);

        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle) => Show(new Owner { Handle = ownerWindowHandle });

        private CommonFileDialogResult Show(IWin32Window owner)
        {
            string start = string.IsNullOrEmpty(InitialDirectory) ? DefaultDirectory : InitialDirectory;
            using (var dialog = new FolderBrowserDialog { Description = Title, SelectedPath = start ?? "" })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = dialog.SelectedPath;
            }
            return CommonFileDialogResult.Ok;
        }

        public void Dispose()
        {
        }

        private sealed class Owner : IWin32Window
        {
            public IntPtr Handle { get; set; }
        }
    }
}
