using System.IO;

namespace CsvParser.Models
{
    internal class SettingsModel
    {
        public static string OutputFile { get; set; } = Path.GetTempPath() + "udajezcsv.txt";

        public static bool IgnoreInvalidData { get; set; }

        public static int? ExitCode { get => _exitCode; set => _exitCode = value; }
        
        private static int? _exitCode;

        public static string Locale { get; set; }
    }
}
