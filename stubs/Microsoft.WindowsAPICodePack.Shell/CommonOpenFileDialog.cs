// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog (WindowsAPICodePack Shell package, not served).
// The Windows shell dialog is not here: it hands on to the WinForms folder and file dialogs, which Mono draws.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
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
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { Description = Title, SelectedPath = start ?? "" })
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = dialog.SelectedPath;
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog { Title = Title, InitialDirectory = start, Multiselect = Multiselect })
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = dialog.FileName;
                }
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
