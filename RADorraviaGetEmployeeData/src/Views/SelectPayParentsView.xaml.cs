/*
 * Hosts the pay parent selection step. It sets a SelectPayParentsVM built from the shared
 * MainWinVM as DataContext before the controls are created.
 */
using RADorraviaGetEmployeeData.Utils;
using RADorraviaGetEmployeeData.ViewModels;
using System.Windows.Controls;

namespace RADorraviaGetEmployeeData.Views
{
    public partial class SelectPayParentsView : UserControl
    {
        #region variables
        private SelectPayParentsVM _vmSelectPayParents;
        #endregion

        #region constructors
        public SelectPayParentsView(MainWinVM vmMainWin)
        {
            _vmSelectPayParents = new SelectPayParentsVM(vmMainWin);
            DataContext = _vmSelectPayParents;

            InitializeComponent();
        }
        #endregion
    }
}
