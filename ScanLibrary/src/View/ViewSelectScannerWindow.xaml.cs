/*
 * Creates the scanner-selection window, gives a new view model a reference to this window, and
 * sets it as the data context.
 */
using System.Windows;
using ScanLibrary.ViewModel;

namespace ScanLibrary.View
{
    public partial class ViewSelectScannerWindow
    {
        public ViewSelectScannerWindow()
        {
            InitializeComponent();
            ViewModelSelectScannerWindow vmSelectScanner = new ViewModelSelectScannerWindow(this);
            DataContext = vmSelectScanner;
        }
    }
}
