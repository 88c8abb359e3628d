/*
 * Backs the employee step. It loads the employees of the pay parent chosen in MainWinVM and shows
 * them as rows filtered by surname. On continue, it hands the full Employee back to MainWinVM and
 * moves to the finish step. Employees keeps the complete response, and EmployeesFilteredColl is
 * rebuilt from it on every refresh or filter change.
 */
using RADorraviaGetEmployeeData.DorraviaCommunication;
using RADorraviaGetEmployeeData.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RADorraviaGetEmployeeData.ViewModels
{
    public class SelectEmployeeVM : BaseViewModel
    {
        #region const, variables, properties
        /// <summary>
        /// View model of main winodow
        /// </summary>
        private readonly MainWinVM _vmMainWin;

        /// <summary>
        /// Complete result of the last Refresh. Filter and Continue both work on this list, never
        /// on the rows shown.
        /// </summary>
        private List<Employee> Employees { get; set; }

        /// <summary>
        /// Collection of employees to be shown in grid
        /// </summary>
        public ObservableCollection<EmployeeModel> EmployeesFilteredColl { get; set; }

        /// <summary>
        /// The selected row is a plain EmployeeModel, so Continue looks up the matching Employee by
        /// its Id.
        /// </summary>
        private EmployeeModel _selectedEmployee;
        /// <summary>
        /// Selected employee
        /// </summary>
        public EmployeeModel SelectedEmployee
        {
            get => _selectedEmployee;
            set
            {
                _selectedEmployee = value;
                OnPropertyChanged("SelectedEmployee");
            }
        }

        private bool _loadingPanelIsVisible;
        /// <summary>
        /// Is visible loading animation of loading employees?
        /// </summary>
        public bool LoadingPanelIsVisible
        {
            get => _loadingPanelIsVisible;
            set
            {
                _loadingPanelIsVisible = value;
                OnPropertyChanged("LoadingPanelIsVisible");
            }
        }

        private string _filterSurname;
        /// <summary>
        /// Filter by Surname
        /// </summary>
        public string FilterSurname
        {
            get => _filterSurname;
            set
            {
                _filterSurname = value;
                OnPropertyChanged("FilterSurname");

                // Each assignment re-filters immediately from the full list.
                Filter();
            }
        }

        private bool _backIsVisible;
        /// <summary>
        /// Is button back visible?
        /// </summary>
        public bool BackIsVisible
        {
            get => _backIsVisible;
            set
            {
                _backIsVisible = value;
                OnPropertyChanged("BackIsVisible");
            }
        }

        /// <summary>
        /// Command for back btn
        /// </summary>
        public ICommand CommandBack { get; set; }

        /// <summary>
        /// Command for refresh from DORRAVIA btn
        /// </summary>
        public ICommand CommandRefresh { get; set; }

        /// <summary>
        /// Command for continue to finish screen btn
        /// </summary>
        public ICommand CommandContinue { get; set; }
        #endregion const, variables, properties

        /// <summary>
        /// Starts with empty lists and the loading panel shown; nothing is fetched here.
        /// </summary>
        public SelectEmployeeVM(MainWinVM vmMainWin)
        {
            this._vmMainWin = vmMainWin;
            // Each step view model overwrites MainWinVM.WinTitle when it is constructed.
            this._vmMainWin.WinTitle = "Výběr zaměstnance";
            InitCommads();

            Employees = new List<Employee>();
            EmployeesFilteredColl = new ObservableCollection<EmployeeModel>();

            LoadingPanelIsVisible = true;
            // The back button is offered only with more than one pay parent, because with exactly
            // one MainWinVM skipped step 1.
            if (_vmMainWin.PayParentsColl.Count > 1)
            {
                this._backIsVisible = true;
            }
            else
            {
                this._backIsVisible = false;
            }
        }

        /// <summary>
        /// Clears the selection both here and in MainWinVM before returning, so a different pay
        /// parent starts without an old employee. Errors here are only logged and shown.
        /// </summary>
        private void Back()
        {
            try
            {
                this.SelectedEmployee = null;
                this._vmMainWin.SelectedEmployee = null;
                _vmMainWin.GoToStep(Steps.ChoosePayParent);
            }
            catch (Exception e)
            {
                log.Error("Go back on step Select PayParent failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectEmployeeVM_GoBackFailed + " - " + e.Message);
            }
        }
        /// <summary>
        /// Replaces Employees with the service's answer for the selected pay parent and shows all
        /// of them, whatever FilterSurname holds. A GetEmployeeException passes through without a
        /// message box; other failures are logged and shown. If the request itself fails, Employees
        /// keeps its previous content.
        /// </summary>
        public void Refresh()
        {
            try
            {
                LoadingPanelIsVisible = true;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                GetPayParentEmployee request = new GetPayParentEmployee(_vmMainWin.StartupData.DorraviaUrl, _vmMainWin.StartupData.ClientInfo, _vmMainWin.StartupData.Language, _vmMainWin.StartupData.CodeRA);
                // Each refresh builds a new request from StartupData and reads SelectedPayParent,
                // which MainWinVM or SelectPayParentsVM must already have set.
                Employees = request.PostRequest(_vmMainWin.SelectedPayParent.Id, _vmMainWin.SelectedPayParent.Name, _vmMainWin.StartupData.OperatorCertificate);
                ConvertListToOC(Employees);

                LoadingPanelIsVisible = false;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
            catch (Exception e)
            {
                LoadingPanelIsVisible = false;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                if (e is Exceptions.GetEmployeeException)
                {
                    throw e;
                }
                log.Error("Get employees from DORRAVIA failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectEmployeeVM_GetEmployeesFailed + " - " + e.Message);
            }
        }

        /// <summary>
        /// Requires a selected row. The lookup by Id returns null if no Employee in the current
        /// list has that Id. Unlike Back, a failure here is shown and then rethrown as
        /// GetEmployeeException with InternallError.
        /// </summary>
        private void Continue ()
        {
            try
            {
                if (this.SelectedEmployee == null)
                {
                    Utils.Messages.MsgInfo(Properties.Resources.SelectEmployeeVM_SelectEmployeeRequired);
                    return;
                }

                this._vmMainWin.SelectedEmployee = Employees.FirstOrDefault(x => x.Id == SelectedEmployee.Id);
                _vmMainWin.GoToStep(Steps.Finish);
            }
            catch (Exception e)
            {
                log.Error("Contiue to finish step failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectEmployeeVM_GoToNextStepFailed + " - " + e.Message);
                throw new Exceptions.GetEmployeeException("Internall app error - " + e.Message, Exceptions.GetEmployeeException.ErrorCode.InternallError);
            }
        }

        #region private methods
        /// <summary>
        /// Initiate commands
        /// </summary>
        private void InitCommads()
        {
            // The casts pick the parameterless CommandGeneric constructor. No canExecute is given,
            // so all three buttons stay enabled.
            CommandBack = new CommandGeneric((ToExecute)Back, null);
            CommandRefresh = new CommandGeneric((ToExecute)Refresh, null);
            CommandContinue = new CommandGeneric((ToExecute)Continue, null);
        }

        /// <summary>
        /// Convert List to ObservableCollection
        /// </summary>
        /// <param name="list"></param>
        private void ConvertListToOC(List<Employee> list)
        {
            // The collection is created only if missing. Otherwise the same instance is cleared
            // and refilled, so the bound grid sees the changes without a property notification.
            if (EmployeesFilteredColl == null)
            {
                EmployeesFilteredColl = new ObservableCollection<EmployeeModel>();
            }

            EmployeesFilteredColl.Clear();
            foreach (var item in list)
            {
                EmployeesFilteredColl.Add(new EmployeeModel(item));
            }
        }

        /// <summary>
        /// Filter by Surname
        /// </summary>
        private void Filter()
        {
            try
            {
                // Null, empty or whitespace filters show every employee.
                if (string.IsNullOrWhiteSpace(this.FilterSurname))
                {
                    // all
                    ConvertListToOC(this.Employees);
                }
                else
                {
                    // Case-insensitive substring match on Surname: the filter "ova" keeps Novak
                    // and Ovar, since both contain it after lowering.
                    var results = Employees.Where(x => x.Surname.ToLower().Contains(FilterSurname.ToLower())).ToList();
                    ConvertListToOC(results);
                }
            }
            catch (Exception e)
            {
                // Any failure while filtering, such as an employee with no surname, falls back to
                // the full list.
                log.Error("Filtering by employee surname failed!!!", e);
                ConvertListToOC(this.Employees);
            }
        }
        #endregion private methods

        #region log4net
        /// <summary>
        /// Log4net
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SelectEmployeeVM));
        #endregion
    }
}
