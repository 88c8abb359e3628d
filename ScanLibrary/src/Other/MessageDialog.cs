/*
 * Static helpers that show modal MessageBox dialogs, with titles and icons taken from the
 * localized resources. The Yes/No question returns true only on Yes; the warning, error and info
 * boxes are OK-only. The two-string overloads join both texts with a blank line between them.
 */
using System.Windows;

namespace ScanLibrary.Other
{
    public static class MessageDialog
    {
        /// <summary>
        /// Otázka typu Yes/No, vráti true, ak je odpoved Yes
        /// </summary>
        public static bool MessageYesNO(string text)
        {
            MessageBoxResult result = MessageBox.Show(text, Properties.Resources.Warning, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Warning v prípade ak operácia nieje povolená ( toto sa dá len odkontrolovať )  !!
        /// </summary>
        public static void MessageWarning(string text)
        {
            MessageBox.Show(text, Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Chyba ktorá nastala
        /// </summary>
        public static void MessageError(string text)
        {
            // When GlobalVar.ErrMessage holds text, it is appended below the message and the box
            // uses the Warning title and exclamation icon instead of the Error ones. A null or
            // empty ErrMessage shows the plain error box.
            if (string.IsNullOrEmpty(GlobalVar.ErrMessage))
                MessageBox.Show(text, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            else
                MessageBox.Show(text + "\n\n" + GlobalVar.ErrMessage, Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Exclamation); 
        }
       

        /// <summary>
        /// Informácia ktorá nemusí byť chybou
        /// </summary>
        public static void MessageInfo(string text)
        {
            MessageBox.Show(text, Properties.Resources.Info, MessageBoxButton.OK, MessageBoxImage.Information);
        }


        public static void MessageWarning(string text, string text2)
        {
            MessageBox.Show(text + "\n\n" + text2, Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Unlike the one-argument MessageError, this overload does not read GlobalVar.ErrMessage.
        /// </summary>
        public static void MessageError(string text, string text2)
        {
            MessageBox.Show(text + "\n\n" + text2, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void MessageInfo(string text, string text2)
        {
            MessageBox.Show(text + "\n\n" + text2, Properties.Resources.Info, MessageBoxButton.OK, MessageBoxImage.Information);
        }

    }
}
