// Stand-in for ModernWpf.Controls.ContentDialog, ContentDialogButton and ContentDialogResult of the
// ModernWpfUI package. ShowAsync shows the content in a window owned by the application's main
// window and completes with the result when Hide is called or the window closes.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    public enum ContentDialogButton
    {
        None = 0
    }

    public enum ContentDialogResult
    {
        None = 0
    }

    public class ContentDialog : ContentControl
    {
        private Window _host;
        private TaskCompletionSource<ContentDialogResult> _result;

        public ContentDialogButton DefaultButton { get; set; }
        public bool IsPrimaryButtonEnabled { get; set; } = true;
        public bool IsSecondaryButtonEnabled { get; set; } = true;

        public Task<ContentDialogResult> ShowAsync()
        {
            _result = new TaskCompletionSource<ContentDialogResult>();
            var owner = Application.Current?.MainWindow;
            _host = new Window
            {
                Content = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = owner is null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow
            };
            if (owner is not null && owner.IsLoaded)
                _host.Owner = owner;
            var result = _result;
            _host.Closed += (s, e) =>
            {
                // The window lets go of the dialog, so it can be shown again.
                ((Window)s).Content = null;
                if (ReferenceEquals(_host, s))
                    _host = null;
                result.TrySetResult(ContentDialogResult.None);
            };
            _host.Show();
            return result.Task;
        }

        public void Hide()
        {
            _host?.Close();
        }
    }
}
