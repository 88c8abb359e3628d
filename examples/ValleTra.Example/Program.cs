// The host's part for ValleTra: a WPF application with a Grid root window that holds the controls,
// then runs every dialog kind and the snack bars, printing what each returns.
// Usage: ValleTra.Example.exe TITLE MESSAGE [ITEM...]
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ModernWpf.Controls;
using ValleTra;
using ValleTra.Abstractions.Dialogs;
using ValleTra.CustomControls;
using ValleTra.Dialogs;
using ValleTra.Helpers;

namespace ValleTra.Example
{
    /// <summary>
    /// Main only checks the arguments. Run builds the WPF application, the window and its controls.
    /// The dialogs and snack bars start from the window's Loaded handler, so they need a live
    /// window and a running dispatcher.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// WPF needs its UI thread to be single-threaded apartment. Without this attribute,
        /// creating the window throws InvalidOperationException.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // With fewer than two arguments, the usage is printed and the exit code is 1. For
            // example, "ValleTra.Example Hi" returns 1 and no window opens.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: ValleTra.Example TITLE MESSAGE [ITEM...]");
                return 1;
            }
            // Every argument after the second becomes a combo item. For example, {"T","M","a","b"}
            // gives title "T", message "M" and items {"a","b"}. With exactly two arguments the
            // item list is empty.
            return Run(args[0], args[1], args.Skip(2).ToArray());
        }

        /// <summary>
        /// The return value is the application's exit code, taken from app.Run once the dispatcher
        /// loop ends.
        /// </summary>
        private static int Run(string title, string message, string[] items)
        {
            // WPF allows one Application per AppDomain, and creating a second one throws. This
            // means Run can be called only once per process.
            var app = new Application();
            // The theme is merged at application level, so its resources are in scope for this
            // window. That covers the snack bars shown later.
            app.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/ValleTra;component/src/Themes/SnackBar.xaml")
            });

            var combo = new MultiSelectComboBox { Watermark = "Items" };
            // Items are checked by the parity of their index. For example, {"a","b","c"} gives a
            // and c checked (i = 0 and 2) and b unchecked (i = 1).
            combo.SourceItems = items.Select((n, i) =>
                new BasicMultiSelectComboBoxSourceModel { ItemName = n, IsChecked = i % 2 == 0 }).ToList();
            var masked = new MaskedTextBox { Mask = "000-000" };
            BaseHelper.SetIsRequired(masked, true);

            var panel = new StackPanel();
            panel.Children.Add(new ThemeSwitch());
            panel.Children.Add(combo);
            panel.Children.Add(masked);
            var grid = new Grid();
            // The grid has a single row. The panel takes row 0, the default of Grid.Row.
            grid.RowDefinitions.Add(new RowDefinition());
            grid.Children.Add(panel);
            var window = new Window { Title = title, Content = grid, Width = 480, Height = 320 };

            // The async lambda runs on the UI thread, and each await resumes there. So the
            // selected-items line, the dialogs, both snack bars and the masked value always come
            // in that order.
            window.Loaded += async (s, e) =>
            {
                Console.WriteLine($"selected items: {combo.SelectedItems}");
                await RunDialogs(new DialogManager(forceCurrentDialogCloseOnNewDialogOpen: true), title, message);
                SnackBarManager.ShowSnackBarInMainWindow(message, "Undo", () => Console.WriteLine("snack bar action"), 2000);
                SnackBarManager.ShowSnackBarWithCrossInMainWindow(message, 2000);
                // The quotes make an empty value show as ''.
                Console.WriteLine($"masked value: '{masked.Value}'");
            };
            // This shows the window and blocks in the dispatcher loop until the application shuts
            // down.
            return app.Run(window);
        }

        /// <summary>
        /// Each call is awaited before the next one starts. The message dialogs run first, then the
        /// progress and wait dialogs, then the custom dialogs.
        /// </summary>
        private static async Task RunDialogs(IDialogManager dm, string title, string message)
        {
            // The array mixes a plain string and a (text, FontWeight) tuple. Both convert to
            // StyleableString implicitly.
            await dm.ShowInfoDialogAsync(title, "OK", new StyleableString[] { message, (" (bold)", FontWeights.Bold) });
            Console.WriteLine($"question: {await dm.ShowQuestionDialogAsync(title, message, "Yes", "No")}");
            // A null result prints "(none)".
            Console.WriteLine($"password: {await dm.ShowPasswordDialogAsync(title, message, "Password", "PIN", "OK", "Cancel") ?? "(none)"}");
            Console.WriteLine($"input: {await dm.ShowSimpleInputDialogAsync(title, message, "Name", "your name", "OK", "Cancel",
                (string newText, string oldText, out bool handled) => { handled = newText.Any(char.IsDigit); return !handled; }) ?? "(none)"}");
            Console.WriteLine($"check box: {await dm.ShowDialogWithCheckBoxAsync(title, message, "Do not ask again", "OK")}");
            await dm.ShowErrorDialogAsync(title, message, "Close");

            // The cast to ImageSource picks the overload that a bare null would leave ambiguous.
            // The returned delegate is called five times, 200 ms apart, about one second in all.
            var update = await dm.ShowProgressDialogAsync(title, 0, 5, (ImageSource)null, message);
            for (int i = 0; i < 5; i++)
            {
                await Task.Delay(200);
                update(1);
            }
            // The same hide call is used for both the determinate and the infinite progress
            // dialog.
            dm.HideProgressDialog();
            await dm.ShowInfiniteProgressDialogAsync(title, null, message);
            await Task.Delay(500);
            dm.HideProgressDialog();
            await dm.ShowWaitDialogAsync(title, message);
            await Task.Delay(500);
            dm.HideWaitDialog();
            // Dispose of the returned object runs when the block ends, after the 500 ms delay,
            // even if the delay throws.
            using (await dm.ShowDisposableWaitDialogAsync(title, message))
                await Task.Delay(500);
            Console.WriteLine($"dialog open: {dm.IsDialogOpen}");

            await dm.ShowCustomDialogAsync(new HostDialog(message));
            Console.WriteLine($"custom dialog: {await dm.ShowCustomDialogWithOutputAsync(new HostDialog(message))}");
            // The task is not awaited, so the method goes on while this dialog is showing. After
            // 500 ms it is hidden explicitly.
            _ = dm.ShowCustomLongRunningDialogAsync(new HostDialog(message));
            await Task.Delay(500);
            dm.HideCustomLongRunningDialog();
        }

        // A dialog of the host's own, for the custom-dialog calls.
        private sealed class HostDialog : ContentDialog, ICustomContentDialog, ICustomLongRunningContentDialog, ICustomContentDialogWithOutput<string>
        {
            public HostDialog(string text) => Content = text;

            /// <summary>
            /// Both interfaces declare the same ShowAsync signature, so each needs its own explicit
            /// implementation. Each one drops the ContentDialogResult of the base ShowAsync.
            /// </summary>
            Task ICustomContentDialog.ShowAsync() => ShowAsync();

            Task ICustomLongRunningContentDialog.ShowAsync() => ShowAsync();

            /// <summary>
            /// The output is the enum name of the ContentDialogResult: "None", "Primary" or
            /// "Secondary".
            /// </summary>
            async Task<string> ICustomContentDialogWithOutput<string>.ShowAsync() => (await ShowAsync()).ToString();
        }
    }
}
