/*
 * Picks the localization culture from the first command-line argument at startup, then logs the
 * assembly version and the configured locale before the main window from App.xaml opens.
 */
using CsvParser.Models;
using log4net;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace CsvParser
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(App));

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SettingsModel.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"));
            if (e.Args.Length > 0) 
            {
                // Compared lower-cased, so "CS" also matches; any other first argument leaves the
                // culture untouched, while no arguments select Czech.
                switch (e.Args[0].ToLower())
                {
                    case "cs":
                        WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo("cs-CZ");
                        break;
                    case "sk":
                        WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo("sk-SK");
                        break;
                }
            } 
            else
            {
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo("cs-CZ");
            }

            _log.Info($"CsvParser starting, app version {Assembly.GetExecutingAssembly().GetName().Version}");
            // Logs SettingsModel.Locale, not the culture picked above; an empty locale is reported
            // as the Czech default.
            _log.Info($"Language is set to {(SettingsModel.Locale != "" ? SettingsModel.Locale : "nothing, loading default language (cz)")}");
        }
    }
}
