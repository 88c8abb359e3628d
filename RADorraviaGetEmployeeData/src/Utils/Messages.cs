using RADorraviaGetEmployeeData.Properties;
using System.Windows;

namespace RADorraviaGetEmployeeData.Utils
{
    /// <summary>
    /// Pomocné statické metody pro pokládání a vykreslování dotazů a chybových hlášek uživateli.
    /// </summary>
    internal class Messages
    {
        /// <summary>
        /// Výstražná zpráva
        /// </summary>
        /// <param name="text"></param>
        public static void MsgWarning(string text)
        {
            MessageBox.Show(
                text,
                Resources.Messages_Warning,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// Chybová hláška
        /// </summary>
        /// <param name="text"></param>
        public static void MsgError(string text)
        {
            MessageBox.Show(
                text,
                Resources.Messages_Error,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        /// <summary>
        /// Zeptá se na něco uživatele - Ano / Ne
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool MsgYesNo(string text)
        {
            return (MessageBox.Show(
                text,
                Resources.Messages_Question,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Informační hláška
        /// </summary>
        /// <param name="text"></param>
        public static void MsgInfo(string text)
        {
            MessageBox.Show(
                text,
                Resources.Messages_Info,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
        /// <summary>
        /// Zeptá se na něco uživatele - OK / Storno
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool MsgOkCancel(string text)
        {
            return (MessageBox.Show(
                   text,
                   Resources.Messages_Info,
                   MessageBoxButton.OKCancel,
                   MessageBoxImage.Information) == MessageBoxResult.OK);
        }
    }
}
