/*
 * The dialog surface a host program calls; DialogManager implements it. The overloads that end in
 * params object?[] are the ones IDialogManagerExtensions forwards to.
 */
namespace ValleTra.Abstractions.Dialogs
{
    public interface IDialogManager
    {
        /// <summary>Adds valueToIncrement to the progress shown.</summary>
        delegate void UpdateProgress(double valueToIncrement);

        /// <summary>Returns whether the OK button is enabled; handled = true rejects the change.</summary>
        delegate bool OnInputTextChanged(string newText, string oldText, out bool handled);

        bool IsDialogOpen { get; }

        Task ShowInfiniteProgressDialogAsync(string title, object icon, string message, Action? onLoaded = null);
        /// <summary>
        /// The returned UpdateProgress delegate takes increments rather than absolute values, so
        /// callers report each step's amount and not a running total.
        /// </summary>
        Task<UpdateProgress> ShowProgressDialogAsync(string title, double minVal, double maxVal,
                object icon, string message, Action? onLoaded = null);
        void HideProgressDialog();

        Task ShowWaitDialogAsync(string title, string message, Action? onLoaded = null);
        void HideWaitDialog();
        /// <summary>
        /// Disposing the returned IDisposableDialog hides the wait dialog, so the dialog can be
        /// closed by a using block instead of a separate HideWaitDialog call.
        /// </summary>
        Task<IDisposableDialog> ShowDisposableWaitDialogAsync(string title, string message, Action? onLoaded = null);

        Task<bool> ShowDialogWithCheckBoxAsync(string title, string message, string checkBoxMessage, string confirmButtonContent);
        /// <summary>
        /// The two overloads take their arguments in a different order. A call with four plain
        /// strings binds to the string overload, where the second string is the message, because C#
        /// prefers the non-expanded form.
        /// </summary>
        Task<bool> ShowDialogWithCheckBoxAsync(string title, string checkBoxMessage, string confirmButtonContent, params object?[] message);

        Task ShowErrorDialogAsync(string title, string message, string confirmButtonContent);
        /// <summary>
        /// A call with exactly three strings binds to the string overload above. A call with two
        /// strings reaches this one with an empty message array.
        /// </summary>
        Task ShowErrorDialogAsync(string title, string confirmButtonContent, params object?[] message);
        Task ShowErrorDialogAsync(string title, string message, string confirmButtonContent, bool hideErrIcon);
        Task ShowErrorDialogAsync(string title, string confirmButtonContent, bool hideErrIcon, params object?[] message);

        Task ShowInfoDialogAsync(string title, string message, string confirmButtonContent);
        Task ShowInfoDialogAsync(string title, string confirmButtonContent, params object?[] message);

        /// <summary>
        /// The result is nullable, so a null string can come back as well as the entered password.
        /// </summary>
        Task<string?> ShowPasswordDialogAsync(string title, string message, string passwordBoxHeader,
                string passwordBoxPlaceholder, string confirmButtonText, string declineButtonText);
        Task<string?> ShowPasswordDialogAsync(string title, string passwordBoxHeader, string passwordBoxPlaceholder,
                string confirmButtonText, string declineButtonText, params object?[] message);

        Task<bool> ShowQuestionDialogAsync(string title, string message, string acceptButtonContent, string declineButtonContent);
        Task<bool> ShowQuestionDialogAsync(string title, string acceptButtonContent, string declineButtonContent, params object?[] message);

        Task<string?> ShowSimpleInputDialogAsync(string title, string message, string inputName,
                string inputPlaceholder, string confirmButtonText, string declineButtonText);
        /// <summary>
        /// Six plain strings bind to the overload above, because C# prefers a candidate with no
        /// omitted optional parameter. Pass the callback explicitly to reach this one.
        /// </summary>
        Task<string?> ShowSimpleInputDialogAsync(string title, string message, string inputName,
                string inputPlaceholder, string confirmButtonText, string declineButtonText,
                OnInputTextChanged? onInputTextChanged = null);
        /// <summary>
        /// Six plain strings bind to the first overload instead, where the second string is the
        /// message. Pass the message as an object or object array to reach this one.
        /// </summary>
        Task<string?> ShowSimpleInputDialogAsync(string title, string inputName, string inputPlaceholder,
                string confirmButtonText, string declineButtonText, params object?[] message);
        Task<string?> ShowSimpleInputDialogAsync(string title, string inputName, string inputPlaceholder,
                string confirmButtonText, string declineButtonText,
                OnInputTextChanged? onInputTextChanged = null, params object?[] message);

        Task ShowCustomDialogAsync(ICustomContentDialog customContentDialog);
        /// <summary>
        /// The long-running dialog is shown through this call and closed with
        /// HideCustomLongRunningDialog, which takes no dialog argument.
        /// </summary>
        Task ShowCustomLongRunningDialogAsync(ICustomLongRunningContentDialog customContentDialog);
        void HideCustomLongRunningDialog();
        /// <summary>
        /// T comes from the dialog's ICustomContentDialogWithOutput&lt;T&gt;, and the nullable
        /// result follows that dialog's ShowAsync.
        /// </summary>
        Task<T?> ShowCustomDialogWithOutputAsync<T>(ICustomContentDialogWithOutput<T> customContentDialog);
    }
}
