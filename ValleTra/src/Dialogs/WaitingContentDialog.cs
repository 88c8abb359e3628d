/*
 * ContentDialog whose ShowAsync completes shortly after the dialog has loaded instead of when it
 * closes, so a caller can await its appearance, run work, and then close it by Hide or by
 * disposing it. ShowAsync creates the completion source that the Loaded handler completes, and
 * Hide raises Closed.
 */
using ValleTra.Abstractions.Dialogs;
using ModernWpf.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ValleTra.Dialogs
{
    public class WaitingContentDialog : ContentDialog, IDisposableDialog
    {
        /// <summary>
        /// Replaced on each ShowAsync; the Loaded handler completes it with
        /// ContentDialogResult.None 150 ms after loading.
        /// </summary>
        private TaskCompletionSource<ContentDialogResult> _loadTask;
        public WaitingContentDialog() : base()
        {
            this.Loaded += WaitingContentDialog_Loaded;
        }
        public event EventHandler Closed;

        private async void WaitingContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            await Task.Delay(150);
            _loadTask.TrySetResult(ContentDialogResult.None);
        }

        public bool IsCompleted { get; set; }

        public new Task<ContentDialogResult> ShowAsync()
        {
            try
            {
                // RunContinuationsAsynchronously keeps the awaiting caller's code from running
                // inline inside the Loaded handler's TrySetResult.
                _loadTask = new TaskCompletionSource<ContentDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                // The base task, which finishes when the dialog closes, is not awaited; a
                // synchronous exception from it faults the returned task instead.
                base.ShowAsync();
            }
            catch (Exception ex)
            {
                _loadTask.TrySetException(ex);
            }

            return _loadTask.Task;
        }

        public async Task<IDisposableDialog> ShowDisposableAsync()
        {
            await ShowAsync();
            return this;
        }

        /// <summary>
        /// Declared with new, so only calls made through this type raise Closed; a call through a
        /// ContentDialog reference runs the base Hide alone.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        #region IDisposable Support

        private bool _disposedValue = false;

        /// <summary>
        /// Disposing hides the dialog once; later Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    this.Hide();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
