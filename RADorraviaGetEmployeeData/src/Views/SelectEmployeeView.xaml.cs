/*
 * Hosts the employee selection step, binding to a SelectEmployeeVM made from the shared MainWinVM.
 */
using RADorraviaGetEmployeeData.ViewModels;
using System.Windows.Controls;

namespace RADorraviaGetEmployeeData.Views
{
    public partial class SelectEmployeeView : UserControl
    {
        #region variables
        
        private readonly SelectEmployeeVM _vmSelectEmployee;
        #endregion

        #region constructors
        public SelectEmployeeView(MainWinVM vmMainWin)
        {
            _vmSelectEmployee = new SelectEmployeeVM(vmMainWin);
            DataContext = _vmSelectEmployee;
            InitializeComponent();

            // Refresh runs after InitializeComponent, so the bindings already exist when the view
            // model loads its data.
            _vmSelectEmployee.Refresh();
        }
        #endregion
    }
}
