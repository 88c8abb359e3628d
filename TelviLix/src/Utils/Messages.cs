/*
 * Wrappers over MessageBox that show a modal OK dialog with a localized caption from resources and
 * an icon for the severity: exclamation, asterisk or error.
 */
using TelviLix.Properties;
using System.Windows.Forms;

namespace TelviLix.Utils
{
    internal static class Messages
    {
        public static void Warning(string text)
        {
            MessageBox.Show(text, Resources.Messages_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void Info(string text)
        {
            MessageBox.Show(text, Resources.Messages_Info, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void Error(string text)
        {
            MessageBox.Show(text, Resources.Messages_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
