using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ZalreTo.Utils
{
    public static class DirectoryUtils
    {
        private static readonly string Separator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Directory of the assembly, ending in a separator.
        /// </summary>
        public static string GetAssemblyDirectory(Assembly assembly) => Path.GetDirectoryName(assembly.Location) + Separator;

        /// <summary>
        /// The application's own folder under the local application data, ending in a separator.
        /// </summary>
        public static string GetAppWorkingDirectory(Assembly assembly) => GetAppDataLocal() + Separator + assembly.GetName().Name + Separator;

        public static string GetExecutePath(Assembly assembly) => assembly.Location;

        /// <summary>
        /// The value of %LocalAppData%.
        /// </summary>
        public static string GetAppDataLocal() => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Directory of the log file that the MSI parameters name (/l*v "path"), or null.
        /// </summary>
        public static string GetMsiLoggingDirectory(string msiParameters)
        {
            var match = Regex.Match(msiParameters, @"(?:^|\s)[/-]l\S*\s+(?:""(?<path>[^""]+)""|(?<path>\S+))", RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            var path = match.Groups["path"].Value;
            var end = path.LastIndexOfAny(new[] { '\\', '/' });
            return end > 0 ? path.Substring(0, end) : null;
        }
    }
}
