/*
 * Hosts a ProgressDialogView in a ContentDialog and exposes its range, current value and increment
 * method. ShowAsync starts showing the dialog without awaiting its close. It returns a task that
 * completes 150 ms after the dialog's Loaded event, so callers can wait until the dialog is on
 * screen before reporting progress. The caller then hides the dialog itself.
 */
using ModernWpf.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ValleTra.Dialogs
{
    public class ProgressContentDialog : ContentDialog
    {
        private readonly ProgressDialogView _progressDialogView;
        /// <summary>
        /// Created fresh by each ShowAsync and completed by the Loaded handler.
        /// </summary>
        private TaskCompletionSource<object?>? _loadTask;

        public ProgressContentDialog(string title, double minVal, double maxVal, ImageSource? icon, string? message)
        {
            Loaded += ProgressContentDialog_Loaded;
            _progressDialogView = new ProgressDialogView(title, minVal, maxVal, icon, message);
            Content = _progressDialogView;
        }

        public ProgressContentDialog(string title, ImageSource? icon, string? message)
        {
            Loaded += ProgressContentDialog_Loaded;
            _progressDialogView = new ProgressDialogView(title, icon, message);
            Content = _progressDialogView;
        }

        /// <summary>
        /// Assumes ShowAsync created _loadTask before the dialog loaded.
        /// </summary>
        private async void ProgressContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            await Task.Delay(150);
            _loadTask!.SetResult(null);
        }

        /// <summary>
        /// True once the value reaches the maximum; a WPF RangeBase never lets Value go above its
        /// Maximum, so increments past the end still count.
        /// </summary>
        public bool IsCompleted => _progressDialogView.CurrentValue >= _progressDialogView.Maximum;

        public double MinimalValue => _progressDialogView.Minimum;
        
        public double MaximalValue => _progressDialogView.Maximum;

        public double CurrentValue => _progressDialogView.CurrentValue;

        public void UpdateProgress(double valueToIncrement)
        {
            _progressDialogView?.UpdateProgress(valueToIncrement);
        }

        /// <summary>
        /// Hides the base ShowAsync; its task (the dialog result) is replaced by the load task,
        /// which also receives the base task's failure. An exception thrown synchronously by the
        /// base call is passed to the returned task instead of being thrown.
        /// </summary>
        public new Task ShowAsync()
        {
            try
            {
                // RunContinuationsAsynchronously keeps awaiting code from running inline inside
                // the Loaded handler's SetResult call.
                _loadTask = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
                var loadTask = _loadTask;
                base.ShowAsync().ContinueWith(t => loadTask.TrySetException(t.Exception!.InnerExceptions),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            catch(Exception ex)
            {
                _loadTask!.SetException(ex);
            }

            return _loadTask.Task;
        }
    }
}
