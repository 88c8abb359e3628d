/*
 * Creates the main view model from the given XML configuration file path and binds to it. The
 * window's Closing event is handed to that view model, which can cancel the close through the
 * CancelEventArgs.
 */
using System.ComponentModel;
using System.Windows;
using WelviTia.ViewModels;

namespace WelviTia.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainWindowViewModel _vmMainWin;

        public MainWindow(string xmlConfigFile)
        {
            _vmMainWin = new MainWindowViewModel(this, xmlConfigFile);
            DataContext = _vmMainWin;
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _vmMainWin.OnClosing(sender, e);
        }
    }
}
