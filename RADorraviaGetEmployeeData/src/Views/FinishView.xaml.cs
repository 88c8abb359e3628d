/*
 * Hosts the final wizard step. It builds a FinishVM from the shared MainWinVM and sets it as
 * DataContext before InitializeComponent, so bindings use it from the start.
 */
using RADorraviaGetEmployeeData.Utils;
using RADorraviaGetEmployeeData.ViewModels;
using System.Windows.Controls;

namespace RADorraviaGetEmployeeData.Views
{
    public partial class FinishView : UserControl
    {
        #region variables
        private readonly FinishVM _vmFinish;
        #endregion

        #region constructors
        public FinishView(MainWinVM vmMainWin)
        {
            _vmFinish = new FinishVM(vmMainWin);
            DataContext = _vmFinish;

            InitializeComponent();
        }
        #endregion
    }
}
