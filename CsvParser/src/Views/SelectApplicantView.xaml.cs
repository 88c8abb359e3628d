/*
 * Hosts the applicant list and hands itself to its view model so commands can close it. When it
 * closes, it turns the recorded exit code into the process exit code.
 */
using CsvParser.Models;
using CsvParser.ViewModels;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CsvParser.Views
{
    /// <summary>
    /// Interaction logic for SelectApplicantView.xaml
    /// </summary>
    public partial class SelectApplicantView : Window
    {
        private ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SelectApplicantView()
        {
            InitializeComponent();
            DataContext = new SelectApplicantViewModel(this);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Null here means no command set a code, as when the user closes the window directly.
            if (SettingsModel.ExitCode == null)
            {
                SettingsModel.ExitCode = 5; // 5 means canceled by user
            }

            _log?.Info($"Setting Environment.ExitCode to {SettingsModel.ExitCode.Value}");
            // Environment.ExitCode becomes the process exit code once the application shuts down.
            Environment.ExitCode = SettingsModel.ExitCode.Value;
            _log?.Info($"Closing with Environment.ExtiCode {Environment.ExitCode}");
        }
    }
}
