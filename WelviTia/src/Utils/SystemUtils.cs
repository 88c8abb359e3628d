using System;
using System.IO;

namespace InvoiceSenderApp.Utils
{
    public static class SystemUtils
    {
        /// <summary>
        /// Gets the folder of this application in the user's local application data (created when missing).
        /// </summary>
        public static string UserLocalAppDirectory
        {
            get
            {
                string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelviTia");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }
}
