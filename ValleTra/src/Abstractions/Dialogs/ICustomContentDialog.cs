/*
 * Dialogs a host writes itself and hands to DialogManager: shown and awaited, shown until hidden,
 * or shown and awaited for a value. IDisposableDialog is the handle of a wait dialog; Dispose hides it.
 */
namespace ValleTra.Abstractions.Dialogs
{
    public interface ICustomContentDialog
    {
        Task ShowAsync();
    }

    public interface ICustomLongRunningContentDialog
    {
        Task ShowAsync();
        void Hide();
    }

    public interface ICustomContentDialogWithOutput<T>
    {
        Task<T?> ShowAsync();
    }

    public interface IDisposableDialog : IDisposable
    {
    }
}
