/*
 * Wraps WPF MessageBox calls into one-line helpers for warning, error, question, info and
 * OK/Cancel dialogs, with titles taken from localized resources. Most helpers pass
 * Application.Current.MainWindow as the owner when one exists, so the box stays over the main
 * window; with no main window the box is shown unowned. MsgYesNo and MsgOkCancel return true only
 * for Yes or OK, so closing the dialog any other way counts as false.
 */
using WelviTia.Properties;
using System.Windows;

namespace WelviTia.Utils
{
    class Messages
    {
        #region Static methods

        public static void MsgWarning(string text)
        {
            // MainWindow is null until a main window has been set, so this branch covers messages
            // shown before that point.
            if (Application.Current.MainWindow == null)
            {
                MessageBox.Show(text, Resources.Messages_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, text, Resources.Messages_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        public static void MsgError(string text)
        {
            if (Application.Current.MainWindow == null)
            {
                MessageBox.Show(text, Resources.Messages_Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, text, Resources.Messages_Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public static bool MsgYesNo(string text)
        {
            if (Application.Current.MainWindow == null)
            {
                return (MessageBox.Show(text, Resources.Messages_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
            }
            else
            {
                return (MessageBox.Show(Application.Current.MainWindow, text, Resources.Messages_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
            }
        }

        public static void MsgInfo(string text)
        {
            // MsgInfo never passes an owner, so its box is shown unowned even when a main window
            // exists.
            MessageBox.Show(text, Resources.Messages_Info, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Reuses the info title and icon; only the OK result gives true.
        /// </summary>
        public static bool MsgOkCancel(string text)
        {
            if (Application.Current.MainWindow == null)
            {
                return (MessageBox.Show(text, Resources.Messages_Info, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK);
            }
            else
            {
                return (MessageBox.Show(Application.Current.MainWindow, text, Resources.Messages_Info, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK);
            }
            
        }


        #endregion
    }
}
