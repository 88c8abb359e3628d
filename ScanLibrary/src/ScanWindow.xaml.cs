/*
 * Builds the scan window. When a scanner ID is given, it first uses WIA to check that a
 * scanner-type device with that ID exists. It records the outcome in GlobalVar.ScannerIsDefined
 * and, on failure, sets GlobalVar.ErrMessage and throws ScanLibraryException. It then hands the
 * requests to ViewModelScanWindow as the DataContext. Two handlers pass UI events to the view
 * model: leaving a group box by touch hides the screen keyboard, and leaving the DPI box raises
 * values under 72 to 72 with a warning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;

using ScanLibrary.Other;
using ScanLibrary.ViewModel;

namespace ScanLibrary
{
    /// <summary>
    /// Interaction logic for ScanWindow.xaml
    /// </summary>
    internal partial class ScanWindow : Window
    {
        public ScanWindow(ScanRequest[] requestArray, String scannerID)
        {
            InitializeComponent();
            //Check if scannerID is empty - scanner name is not defined
            if (scannerID != "")
            { 
                //Scanner ID is defined
                GlobalVar.GetManager = new WIA.DeviceManager();
                if (GlobalVar.GetManager == null)
                {
                    GlobalVar.ErrMessage = "Unable to GetScannerInterface (call to windows service failed)";
                    throw new ScanLibraryException(ScanLibraryException.HResultCodes.FAIL_GET_INTERFACE);
                }

                // The flag is cleared before the search and again after each non-matching device,
                // so it ends true only when the loop breaks on a match.
                GlobalVar.ScannerIsDefined = false;
                foreach (WIA.DeviceInfo devInfo in GlobalVar.GetManager.DeviceInfos)
                {
                    if (devInfo.Type == WIA.WiaDeviceType.ScannerDeviceType)
                    {
                        if (devInfo.DeviceID == scannerID)
                        {
                            GlobalVar.ScannerIsDefined = true;
                            break;
                        }
                    }
                    GlobalVar.ScannerIsDefined = false;
                }
                if (GlobalVar.ScannerIsDefined == false)
                {
                    //Scanner ID is not valid - scanner is not found by WIA 
                    GlobalVar.ErrMessage = "The scanner with the provided ScannerID has not been recognized";
                    throw new ScanLibraryException(ScanLibraryException.HResultCodes.NOT_VALID_ARGUMENT);                
                }
            }

            // An empty scannerID reaches this line with no WIA check at all.
            DataContext = new ViewModelScanWindow(requestArray, scannerID, this);                                
            
        }

        private void _groupBoxTouchLeave(object sender, TouchEventArgs e)
        {
            // hide keyboard
            if (DataContext is ScanLibrary.Other.IPageViewModel)
            {
                ((ScanLibrary.Other.IPageViewModel)DataContext).HideScreenKeyboard();
            }
        }

        
        private void _dpi_LostFocus(object sender, RoutedEventArgs e)
        {
            //Check DPI range for a low value (min DPI is 72)
            int dpi = (DataContext as ViewModelScanWindow).DPI;
            // Only the lower bound is enforced here; for example, 50 becomes 72 and the user is
            // warned.
            if (dpi < 72)
            {
                (DataContext as ViewModelScanWindow).DPI = 72;
                MessageDialog.MessageWarning(Properties.Resources.MessC_DPI_Low_1, Properties.Resources.MessC_DPI_Low_2);
            }
        }        

    }
}
