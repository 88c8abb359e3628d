/*
 * Adds typed overloads to IDialogManager. Message parts can be passed as StyleableString values
 * and the icon as an ImageSource. Each overload forwards to the interface method with the same
 * name, widening its arguments to object. The StyleableString[] is cast to object[] through array
 * covariance, which reuses the same array rather than copying it. The icon is upcast to object,
 * and DialogManager casts it back to ImageSource.
 */
using System.Windows;
using System.Windows.Media;
using ValleTra.Abstractions.Dialogs;
using ValleTra.Dialogs;

namespace ValleTra
{
    public static class IDialogManagerExtensions
    {
        public static Task<bool> ShowDialogWithCheckBoxAsync(this IDialogManager m,
                string title, string checkBoxMessage, string confirmButtonContent,
                params StyleableString[] message)
        {
            // The cast is a reference conversion, so the implementation receives the caller's own
            // array.
            return m.ShowDialogWithCheckBoxAsync(title, checkBoxMessage, confirmButtonContent, (object[])message);
        }

        public static Task ShowErrorDialogAsync(this IDialogManager m, string title,
                string confirmButtonContent, params StyleableString[] message)
        {
            return m.ShowErrorDialogAsync(title, confirmButtonContent, (object[])message);
        }

        public static Task ShowInfoDialogAsync(this IDialogManager m, string title,
                string confirmButtonContent, params StyleableString[] message)
        {
            return m.ShowInfoDialogAsync(title, confirmButtonContent, (object[])message);
        }

        public static Task<string?> ShowPasswordDialogAsync(this IDialogManager m, string title,
                string passwordBoxHeader, string passwordBoxPlaceholder,
                string confirmButtonText, string declineButtonText, params StyleableString[] message)
        {
            return m.ShowPasswordDialogAsync(title, passwordBoxHeader, passwordBoxPlaceholder,
                    confirmButtonText, declineButtonText, (object[])message);
        }

        public static Task<bool> ShowQuestionDialogAsync(this IDialogManager m,
                string title, string acceptButtonContent, string declineButtonContent, params StyleableString[] message)
        {
            return m.ShowQuestionDialogAsync(title, acceptButtonContent, declineButtonContent, (object[])message);
        }

        public static Task<string> ShowSimpleInputDialogAsync(this IDialogManager m, string title,
                string inputName, string inputPlaceholder,
                string confirmButtonText, string declineButtonText, params StyleableString[] message)
        {
            return m.ShowSimpleInputDialogAsync(title, inputName, inputPlaceholder,
                    confirmButtonText, declineButtonText, (object[])message);
        }

        /// <summary>
        /// The callback is forwarded unchanged, and a null callback means none is attached to the
        /// input.
        /// </summary>
        public static Task<string> ShowSimpleInputDialogAsync(this IDialogManager m, string title,
                string inputName, string inputPlaceholder,
                string confirmButtonText, string declineButtonText, IDialogManager.OnInputTextChanged? onInputTextChanged = null,
                params StyleableString[] message)
        {
            return m.ShowSimpleInputDialogAsync(title, inputName, inputPlaceholder,
                    confirmButtonText, declineButtonText, onInputTextChanged, (object[])message);
        }

        public static Task<IDialogManager.UpdateProgress> ShowProgressDialogAsync(this IDialogManager m, string title,
                double minVal, double maxVal, ImageSource icon, string message, Action? onLoaded = null)
        {
            // The explicit upcast to object makes the call bind to the interface method that takes
            // object rather than to this extension again.
            return m.ShowProgressDialogAsync(title, minVal, maxVal, (object)icon, message, onLoaded);
        }

        public static Task ShowInfiniteProgressDialogAsync(this IDialogManager m, string title,
                ImageSource icon, string message, Action? onLoaded = null)
        {
            // The cast to object binds the call to the interface method, which receives the icon
            // as object.
            return m.ShowInfiniteProgressDialogAsync(title, (object)icon, message, onLoaded);
        }
    }
}
