/*
 * Modal wizard window. It centers on a native owner window when given a handle, and creates the
 * MainWinVM that drives the steps, handing it this window. GetEmployee reads SelectedEmployeeData
 * once ShowDialog returns true.
 */
using log4net;
using RADorraviaGetEmployeeData.Models;
using RADorraviaGetEmployeeData.ViewModels;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace RADorraviaGetEmployeeData.Views
{
    public partial class MainWinView : Window
    {
        #region Variables

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private MainWinVM _vmMainWin;
        #endregion

        #region Constructors
        public MainWinView(IntPtr hwnd, StartupDataModel startupData)
        {
            // A zero handle means there is no owner, so the window centers on the screen.
            if(hwnd == IntPtr.Zero)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                try
                {
                    // Setting the native handle as owner keeps this window tied to the caller's
                    // window and lets CenterOwner work. If that fails, it is only logged and the
                    // window falls back to centering on the screen.
                    WindowInteropHelper helper = new WindowInteropHelper(this);
                    helper.Owner = (IntPtr)hwnd;
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                catch (Exception e)
                {
                    log.Error("Set payparent using hwnd failed!!!", e);
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            _vmMainWin = new MainWinVM(this, startupData);
            DataContext = _vmMainWin;    
            
            InitializeComponent();            
        }
        #endregion

        #region Properties
        public EmployeeData SelectedEmployeeData { get; set; }
        #endregion
    }
}
