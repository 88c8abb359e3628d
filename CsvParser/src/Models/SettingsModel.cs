using System.IO;
using System.Xml.Linq;

namespace CsvParser.Models
{
    internal class SettingsModel
    {
        public static string OutputFile { get; set; } = Path.GetTempPath() + "udajezcsv.txt";

        public static bool IgnoreInvalidData { get; set; }

        public static int? ExitCode { get => _exitCode; set => _exitCode = value; }
        
        private static int? _exitCode;

        public static string Locale { get; set; }

        /// <summary>
        /// Reads IgnoreInvalidData and Locale from the settings file; without the file or an element the default stays.
        /// </summary>
        public static void Load(string path)
        {
            var root = File.Exists(path) ? XElement.Load(path) : new XElement("Settings");
            IgnoreInvalidData = bool.TryParse((string?)root.Element(nameof(IgnoreInvalidData)), out var ignore) && ignore;
            Locale = (string?)root.Element(nameof(Locale)) ?? "";
        }
    }
}
