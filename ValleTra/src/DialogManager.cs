/*
 * Keeps one manager-wide record of modal dialogs and shows them one after another. Every Show
 * method first sets _openingCustomDialog, which is true only for the custom ones, then calls
 * HideCurrentContentDialog to close any wait, progress or long-running dialog before it builds,
 * records and shows its own. Standard dialogs are built through CreateDialog, which stores them in
 * _contentDialog so a forced close can reach them. Wait, progress and long-running dialogs live in
 * their own fields and are closed by their Hide methods. IsDialogOpen is one flag written by every
 * Show and Hide path, and answers are read from each view after its ShowAsync completes.
 */
using ValleTra.Abstractions.Dialogs;
using ValleTra.Dialogs;
using ModernWpf.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ValleTra.Utils;


namespace ValleTra
{
    public class DialogManager : IDialogManager
    {
        /// <summary>
        /// Holds only the dialog made by CreateDialog. It is also set to null whenever a wait,
        /// progress or long-running dialog is hidden.
        /// </summary>
        protected ContentDialog? _contentDialog;

        /// <summary>
        /// Set by both wait-dialog methods. Only one wait dialog is tracked, and a new one replaces
        /// the reference after HideCurrentContentDialog has hidden the old one.
        /// </summary>
        protected WaitingContentDialog? _waitDialog;

        /// <summary>
        /// Holds the progress dialog of either kind. HideProgressDialog and
        /// HideCurrentContentDialog use it to close that dialog.
        /// </summary>
        protected ProgressContentDialog? _progressDialog;

        /// <summary>
        /// Stored before the awaited ShowAsync, so HideCurrentContentDialog or
        /// HideCustomLongRunningDialog can close the dialog while its show is still pending.
        /// </summary>
        protected ICustomLongRunningContentDialog? _customLongRunningDialog;

        /// <summary>
        /// When true, opening any non-custom dialog also hides the standard dialog in
        /// _contentDialog. Wait, progress and long-running dialogs are hidden either way.
        /// </summary>
        protected readonly bool _forceCurrentDialogCloseOnNewDialogOpen;

        /// <summary>
        /// Automatically hides error icon in ErrorDialog if set to true.
        /// </summary>
        protected readonly bool _autoHideErrorIconInErrorDialog;

        /// <summary>
        /// Info for HideCurrentContentDialog that custom dialog will be opened.
        /// Note that manual reset is needed.
        /// </summary>
        protected bool _openingCustomDialog;

        /// <summary>
        /// Both flags keep their default of false, the same result as calling the other constructor
        /// with no arguments.
        /// </summary>
        public DialogManager() { }

        /// <param name="forceCurrentDialogCloseOnNewDialogOpen">Specify if you want to close current dialog on opening new one.</param>
        /// <param name="autoHideErrorIconInErrorDialog">Specify if the error icon should be hidden in error dialogs.</param>
        public DialogManager(bool forceCurrentDialogCloseOnNewDialogOpen = false,
                bool autoHideErrorIconInErrorDialog = false)
        {
            _forceCurrentDialogCloseOnNewDialogOpen = forceCurrentDialogCloseOnNewDialogOpen;
            _autoHideErrorIconInErrorDialog = autoHideErrorIconInErrorDialog;
        }

        /// <summary>
        /// Every standard dialog is created here, so assigning _contentDialog is what lets
        /// HideContentDialog close it later. An override that does not call the base leaves
        /// _contentDialog unset, and a forced close then cannot reach its dialog.
        /// </summary>
        protected virtual ContentDialog CreateDialog()
        {
            var cd = new ContentDialog { BorderBrush = Brushes.Transparent };
            return _contentDialog = cd;
        }
        /// <summary>
        /// Reads _openingCustomDialog, so every caller sets that flag before calling. For example,
        /// with forced close on, ShowInfoDialogAsync passes false and the open question dialog is
        /// hidden, while ShowCustomDialogAsync passes true and the question dialog stays up.
        /// </summary>
        protected virtual void HideCurrentContentDialog()
        {
            HideWaitDialog();
            HideProgressDialog();
            HideCustomLongRunningDialog();

            if (_forceCurrentDialogCloseOnNewDialogOpen && !_openingCustomDialog)
            {
                HideContentDialog();
            }
        }
        /// <summary>
        /// The null-conditional call makes this a no-op on the dialog when none is recorded, but
        /// IsDialogOpen is still set to false.
        /// </summary>
        private void HideContentDialog()
        {
            _contentDialog?.Hide();
            _contentDialog = null;

            IsDialogOpen = false;
        }

        /// <summary>
        /// One flag shared by all dialog kinds, not a count. Whichever Show or Hide path writes
        /// last decides its value.
        /// </summary>
        public bool IsDialogOpen { get; private set; }

        /// <summary>
        /// The icon is cast to ImageSource, so any other non-null object throws
        /// InvalidCastException. Both buttons are disabled and the ShowAsync task is returned
        /// without being awaited, so the dialog and IsDialogOpen stay set until HideProgressDialog
        /// or the next dialog's HideCurrentContentDialog runs.
        /// </summary>
        public virtual Task ShowInfiniteProgressDialogAsync(string title, object icon, string message, Action? onLoaded = null)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();

            var cd = new ProgressContentDialog(title, (ImageSource)icon, message)
            {
                BorderBrush = Brushes.Transparent,
                DefaultButton = ContentDialogButton.None,
                IsPrimaryButtonEnabled = false,
                IsSecondaryButtonEnabled = false
            };
            _progressDialog = cd;

            if (onLoaded is not null)
            {
                // The callback runs on each Loaded event, which lets the caller start work once
                // the dialog is in the visual tree.
                cd.Loaded += (s, e) => onLoaded();
            }

            IsDialogOpen = true;
            return cd.ShowAsync();
        }

        /// <summary>
        /// Target value between min and max.
        /// </summary>
        public virtual async Task<IDialogManager.UpdateProgress> ShowProgressDialogAsync(
                string title, double minVal, double maxVal,
                object icon, string message, Action? onLoaded = null)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();

            var cd = new ProgressContentDialog(title, minVal, maxVal, (ImageSource)icon, message)
            {
                BorderBrush = Brushes.Transparent,
                DefaultButton = ContentDialogButton.None
            };
            _progressDialog = cd;
            if (onLoaded is not null)
            {
                cd.Loaded += (s, e) => onLoaded();
            }

            IsDialogOpen = true;
            // Not awaited: the caller gets the updater while the dialog is open, and
            // HideProgressDialog closes it.
            _ = cd.ShowAsync();
            // The lambda captures cd, so each call forwards the value to this same dialog instance
            // even after _progressDialog has been cleared. The summary says the value should lie
            // between minVal and maxVal.
            return (v) => cd.UpdateProgress(v);
        }

        /// <summary>
        /// Does nothing when no progress dialog is recorded. Otherwise it also clears
        /// _contentDialog and IsDialogOpen.
        /// </summary>
        public virtual void HideProgressDialog()
        {
            if (_progressDialog is not null)
            {
                _progressDialog.Hide();
                _progressDialog = null;
                _contentDialog = null;

                IsDialogOpen = false;
            }
        }

        /// <summary>
        /// The ShowAsync task is returned, not awaited, so the dialog stays recorded in _waitDialog
        /// until HideWaitDialog or the next dialog's HideCurrentContentDialog hides it.
        /// </summary>
        public virtual Task ShowWaitDialogAsync(string title, string message, Action? onLoaded = null)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = new WaitingContentDialog { BorderBrush = Brushes.Transparent };
            var cdv = new WaitingDialogView(cd, title, message);
            cd.Content = cdv;
            _waitDialog = cd;

            if (onLoaded is not null)
            {
                cd.Loaded += (s, e) => onLoaded();
            }

            IsDialogOpen = true;
            return cd.ShowAsync();
        }

        /// <summary>
        /// Does nothing when no wait dialog is recorded, and leaves the state untouched in that
        /// case.
        /// </summary>
        public virtual void HideWaitDialog()
        {
            if (_waitDialog is not null)
            {
                _waitDialog.Hide();
                SetDialogHidden();
            }
        }

        /// <summary>
        /// Shared by HideWaitDialog and the Closed handler of the disposable wait dialog. It only
        /// assigns fixed values, so running it twice for the same close gives the same result.
        /// </summary>
        private void SetDialogHidden()
        {
            _waitDialog = null;
            _contentDialog = null;
            IsDialogOpen = false;
        }

        /// <summary>
        /// Shows custom dialog which don't wait for user response.
        /// <br></br>
        /// Generally should be used for progress bar (by showing and hiding manually).
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message inside of the dialog.</param>
        public Task<IDisposableDialog> ShowDisposableWaitDialogAsync(string title, string message, Action? onLoaded = null)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();

            var cd = new WaitingContentDialog { BorderBrush = Brushes.Transparent };
            var cdv = new WaitingDialogView(cd, title, message);
            cd.Content = cdv;
            _waitDialog = cd;

            if (onLoaded is not null)
            {
                cd.Loaded += (s, e) => onLoaded();
            }

            IsDialogOpen = true;
            // Resets the wait-dialog state however the dialog closes, including through the
            // returned handle, where HideWaitDialog is never called.
            cd.Closed += (s, e) => SetDialogHidden();
            return cd.ShowDisposableAsync();
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="checkBoxMessage">Message on the checkbox.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual Task<bool> ShowDialogWithCheckBoxAsync(string title, string message,
                string checkBoxMessage, string confirmButtonContent)
        {
            // The message is wrapped in an explicit array on purpose. Passed as a bare string,
            // four string arguments would bind to this same overload and recurse forever.
            return ShowDialogWithCheckBoxAsync(title, checkBoxMessage, confirmButtonContent, new object?[] { message });
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="checkBoxMessage">Message on the checkbox.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual async Task<bool> ShowDialogWithCheckBoxAsync(string title,
                string checkBoxMessage, string confirmButtonContent, params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_with_check_box = new DialogWithCheckBox(cd, title, checkBoxMessage, confirmButtonContent,
                message.ToStyleableStringArray());
            cd.Content = cd_with_check_box;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
            // The checkbox state is read only after ShowAsync completes, so it reflects the box as
            // the user left it.
            return cd_with_check_box.IsCheckBoxChecked;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual Task ShowErrorDialogAsync(string title, string message, string confirmButtonContent)
        {
            // The explicit array is required here too. Three bare strings would match this
            // three-string overload again instead of the params one.
            return ShowErrorDialogAsync(title, confirmButtonContent, new object?[] { message });
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual async Task ShowErrorDialogAsync(string title, string confirmButtonContent, params object?[] message)
        {
            // With the constructor flag on, this call is sent to the hideErrIcon overload with
            // true, so the icon is hidden even though the caller did not ask.
            if (_autoHideErrorIconInErrorDialog)
            {
                await ShowErrorDialogAsync(title, confirmButtonContent, _autoHideErrorIconInErrorDialog, message);
                return;
            }

            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_error = new ErrorDialogView(cd, title, confirmButtonContent, message.ToStyleableStringArray());
            cd.Content = cd_error;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        /// <param name="hideErrIcon">Hide icon if true.</param>
        public virtual Task ShowErrorDialogAsync(string title, string message,
                string confirmButtonContent, bool hideErrIcon)
        {
            // Unlike the other single-message overloads, the bool argument already rules out
            // recursion, so message travels in expanded params form as a one-element array.
            return ShowErrorDialogAsync(title, confirmButtonContent,
                    hideErrIcon, message);
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        /// <param name="hideErrIcon">Hide icon if true.</param>
        public virtual async Task ShowErrorDialogAsync(string title, string confirmButtonContent,
                bool hideErrIcon, params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_error = new ErrorDialogView(cd, title, confirmButtonContent,
                    hideErrIcon, message.ToStyleableStringArray());
            cd.Content = cd_error;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual Task ShowInfoDialogAsync(string title, string message, string confirmButtonContent)
        {
            // The explicit array keeps three string arguments from binding back to this overload.
            return ShowInfoDialogAsync(title, confirmButtonContent, new object?[] { message });
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="confirmButtonContent">Button content.</param>
        public virtual async Task ShowInfoDialogAsync(string title, string confirmButtonContent,
                params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_info = new InfoDialogView(cd, title, confirmButtonContent, message.ToStyleableStringArray());
            cd.Content = cd_info;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="passwordBoxHeader">Password box's header.</param>
        /// <param name="passwordBoxPlaceholder">Password box's placeholder.</param>
        /// <param name="confirmButtonText">Confirm button text.</param>
        /// <param name="declineButtonText">Decline button text.</param>
        public virtual Task<string?> ShowPasswordDialogAsync(string title, string message,
                string passwordBoxHeader, string passwordBoxPlaceholder,
                string confirmButtonText, string declineButtonText)
        {
            // Six bare strings would match this same overload, so the message is wrapped in an
            // array to reach the params version.
            return ShowPasswordDialogAsync(title, passwordBoxHeader, passwordBoxPlaceholder,
                    confirmButtonText, declineButtonText, new object?[] { message });
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="passwordBoxHeader">Password box's header.</param>
        /// <param name="passwordBoxPlaceholder">Password box's placeholder.</param>
        /// <param name="confirmButtonText">Confirm button text.</param>
        /// <param name="declineButtonText">Decline button text.</param>
        public virtual async Task<string?> ShowPasswordDialogAsync(string title,
                string passwordBoxHeader, string passwordBoxPlaceholder,
                string confirmButtonText, string declineButtonText, params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_password = new PasswordDialogView(cd, title, passwordBoxHeader, passwordBoxPlaceholder,
                    confirmButtonText, declineButtonText, message.ToStyleableStringArray());
            cd.Content = cd_password;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
            // Read after the dialog closes. It is typed nullable, and which values it holds after
            // a decline depends on PasswordDialogView.
            return cd_password.Password;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="acceptButtonContent">Accept button content.</param>
        /// <param name="declineButtonContent">Decline button content.</param>
        public virtual Task<bool> ShowQuestionDialogAsync(string title, string message,
                string acceptButtonContent, string declineButtonContent)
        {
            // The explicit array keeps the four string arguments from binding to this overload
            // again.
            return ShowQuestionDialogAsync(title, acceptButtonContent, declineButtonContent, new object?[] { message });
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="acceptButtonContent">Accept button content.</param>
        /// <param name="declineButtonContent">Decline button content.</param>
        public virtual async Task<bool> ShowQuestionDialogAsync(string title,
                string acceptButtonContent, string declineButtonContent, params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_question = new QuestionDialogView(cd, title, acceptButtonContent, declineButtonContent,
                    message.ToStyleableStringArray());
            cd.Content = cd_question;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
            // The answer is read from the view after ShowAsync completes.
            return cd_question.IsAccepted;
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="inputName">Input bar name (first part).</param>
        /// <param name="inputPlaceholder">Input's placeholder (What to input there?).</param>
        /// <param name="confirmButtonText">Confirm button text.</param>
        /// <param name="declineButtonText">Decline button text.</param>
        public virtual Task<string?> ShowSimpleInputDialogAsync(string title, string message, string inputName,
                string inputPlaceholder, string confirmButtonText, string declineButtonText)
        {
            // The null in the callback slot makes the call bind to the overload with both a
            // callback and params message. Null converts more specifically to the delegate type
            // than to object.
            return ShowSimpleInputDialogAsync(title, inputName, inputPlaceholder,
                    confirmButtonText, declineButtonText, null, message);
        }

        /// <summary>
        /// Delegates to the full overload with the caller's callback and the message as a
        /// one-element params array.
        /// </summary>
        public virtual Task<string?> ShowSimpleInputDialogAsync(string title, string message, string inputName,
                string inputPlaceholder, string confirmButtonText, string declineButtonText,
                IDialogManager.OnInputTextChanged? onInputTextChanged = null)
        {
            return ShowSimpleInputDialogAsync(title, inputName, inputPlaceholder,
                    confirmButtonText, declineButtonText, onInputTextChanged, message);
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="inputName">Input bar name (first part).</param>
        /// <param name="inputPlaceholder">Input's placeholder (What to input there?).</param>
        /// <param name="confirmButtonText">Confirm button text.</param>
        /// <param name="declineButtonText">Decline button text.</param>
        public virtual Task<string?> ShowSimpleInputDialogAsync(string title, string inputName, string inputPlaceholder,
                string confirmButtonText, string declineButtonText, params object?[] message)
        {
            // The inserted null moves the call to the callback overload. Passing message alone
            // would bind to this same six-argument signature and recurse.
            return ShowSimpleInputDialogAsync(title, inputName, inputPlaceholder,
                    confirmButtonText, declineButtonText, null, message);
        }

        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">Message of the dialog.</param>
        /// <param name="inputName">Input bar name (first part).</param>
        /// <param name="inputPlaceholder">Input's placeholder (What to input there?).</param>
        /// <param name="confirmButtonText">Confirm button text.</param>
        /// <param name="declineButtonText">Decline button text.</param>
        public virtual async Task<string?> ShowSimpleInputDialogAsync(string title,
                string inputName, string inputPlaceholder, string confirmButtonText, string declineButtonText,
                IDialogManager.OnInputTextChanged? onInputTextChanged = null, params object?[] message)
        {
            _openingCustomDialog = false;
            HideCurrentContentDialog();
            var cd = CreateDialog();
            var cd_input = new SimpleInputDialog(cd, title, inputName, inputPlaceholder,
                confirmButtonText, declineButtonText, onInputTextChanged, message.ToStyleableStringArray());
            cd.Content = cd_input;

            IsDialogOpen = true;
            await cd.ShowAsync();
            IsDialogOpen = false;
            // Read after the dialog closes, so it holds the final text of the input box.
            return cd_input.InputText;
        }


        /// <param name="customContentDialog">Content that will be displayed.</param>
        public virtual async Task ShowCustomDialogAsync(ICustomContentDialog customContentDialog)
        {
            // True tells HideCurrentContentDialog to leave a standard dialog open even under
            // forced close. The custom dialog is not stored in _contentDialog, so a later forced
            // close cannot hide it.
            _openingCustomDialog = true;
            HideCurrentContentDialog();

            IsDialogOpen = true;
            await customContentDialog.ShowAsync();
            // Reset after the show completes. Every other Show method also sets the flag itself
            // before it calls HideCurrentContentDialog.
            _openingCustomDialog = false;
            IsDialogOpen = false;
        }

        /// <param name="customContentDialog">Content that will be displayed.</param>
        public virtual async Task ShowCustomLongRunningDialogAsync(ICustomLongRunningContentDialog customContentDialog)
        {
            _openingCustomDialog = true;
            HideCurrentContentDialog();

            IsDialogOpen = true;
            _customLongRunningDialog = customContentDialog;
            await customContentDialog.ShowAsync();
            // IsDialogOpen is not reset here. It stays true until HideCustomLongRunningDialog
            // runs, either directly or from the next dialog's HideCurrentContentDialog.
            _openingCustomDialog = false;
        }

        /// <summary>
        /// Does nothing when no long-running dialog is recorded. Otherwise it also clears
        /// _contentDialog and IsDialogOpen.
        /// </summary>
        public virtual void HideCustomLongRunningDialog()
        {
            if (_customLongRunningDialog is not null)
            {
                _customLongRunningDialog.Hide();
                _customLongRunningDialog = null;
                _contentDialog = null;

                IsDialogOpen = false;
            }
        }

        /// <summary>
        /// Returns exactly what the custom dialog's ShowAsync yields. The flags are reset before
        /// the value is passed on.
        /// </summary>
        public virtual async Task<T?> ShowCustomDialogWithOutputAsync<T>(ICustomContentDialogWithOutput<T> customContentDialog)
        {
            _openingCustomDialog = true;
            HideCurrentContentDialog();

            IsDialogOpen = true;
            T? rt_val = await customContentDialog.ShowAsync();
            _openingCustomDialog = false;
            IsDialogOpen = false;
            return rt_val;
        }
    }
}
