/*
 * Backs the pay parent step. It shows the pay parents loaded by MainWinVM, filters them by Id and
 * Name, and can reload them from the service. On continue, it stores the chosen entry in MainWinVM
 * and advances to the employee step. PayParentsColl holds the full list, and
 * PayParentsFilteredColl is refilled from it on every filter change or refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RADorraviaGetEmployeeData.DorraviaCommunication;
using RADorraviaGetEmployeeData.Views;

namespace RADorraviaGetEmployeeData.ViewModels
{
    internal class SelectPayParentsVM : BaseViewModel
    {
        #region const, variables, properties
        /// <summary>
        /// View model of main winodow
        /// </summary>
        private readonly MainWinVM _vmMainWin;

        /// <summary>
        /// Reprezentuje kolekci načtených plátců
        /// </summary>
        private List<PayParent> PayParentsColl
        {
            // Starts as the same list object as MainWinVM.PayParentsColl; a refresh replaces only
            // this reference.
            get;
            set;
        }

        /// <summary>
        /// Collection of PayParents to be shown in grid
        /// </summary>
        public ObservableCollection<PayParent> PayParentsFilteredColl { get; set; }

        private PayParent _selectedPayParent;
        /// <summary>
        /// Selected PayParent
        /// </summary>
        public PayParent SelectedPayParent
        {
            get => _selectedPayParent;
            set
            {
                _selectedPayParent = value;
                OnPropertyChanged("SelectedPayParent");
            }
        }

        private bool _loadingPanelIsVisible;
        /// <summary>
        /// Is visible loading animation of loading payparents?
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

        private string _filterId;
        /// <summary>
        /// Filter by Id
        /// </summary>
        public string FilterId
        {
            get => _filterId;
            set
            {
                _filterId = value;
                OnPropertyChanged("FilterId");

                // Setting either filter re-runs Filter with both current values, so the two narrow
                // the list together.
                Filter();
            }
        }

        private string _filterName;
        /// <summary>
        /// Filter by Name
        /// </summary>
        public string FilterName
        {
            get => _filterName;
            set
            {
                _filterName = value;
                OnPropertyChanged("FilterName");

                Filter();
            }
        }

        /// <summary>
        /// Command for continue to Employee selection screen btn
        /// </summary>
        public ICommand CommandContinue { get; set; }

        /// <summary>
        /// Command for refresh btn
        /// </summary>
        public ICommand CommandRefreshPayParents { get; set; }
        #endregion const, variables, properties

        /// <summary>
        /// Takes the list MainWinVM already loaded instead of fetching it again.
        /// </summary>
        public SelectPayParentsVM(MainWinVM vmMainWin)
        {
            this._vmMainWin = vmMainWin;
            this._vmMainWin.WinTitle = "Výběr plátce";
            // Both commands are built without canExecute, so both buttons are always enabled.
            CommandContinue = new CommandGeneric((ToExecute)Continue, null);
            CommandRefreshPayParents = new CommandGeneric((ToExecute)RefreshPayParents, null);
            LoadingPanelIsVisible = false;

            PayParentsColl = _vmMainWin.PayParentsColl;
            ConvertListToOc(PayParentsColl);
            // ConvertListToOc creates PayParentsFilteredColl through an auto-property setter that
            // raises nothing. This notification makes the bound grid pick up the new collection.
            OnPropertyChanged("PayParentsFilteredColl");
        }

        /// <summary>
        /// Requires a selection, and MainWinVM.GoToStep then builds a new employee view for it.
        /// Errors are logged and shown, not rethrown.
        /// </summary>
        private void Continue()
        {
            try
            {
                if (this.SelectedPayParent == null)
                {
                    Utils.Messages.MsgInfo(Properties.Resources.SelectPpVM_SelectPpRequired);
                    return;
                }

                // The choice is stored in MainWinVM before the move, because the employee step
                // reads it from there.
                _vmMainWin.SelectedPayParent = SelectedPayParent;
                _vmMainWin.GoToStep(Steps.ChooseEmployee);
            }
            catch (Exception e)
            {
                log.Error("Continue for employee selection failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectPpVM_GoToNextStepFailed + " - " + e.Message);
            }
        }

        /// <summary>
        /// Reloads the list on demand and shows it unfiltered, whatever FilterId and FilterName
        /// hold. On failure the user is told, and the error leaves as GetEmployeeException; an
        /// exception that already is one is rethrown as it is.
        /// </summary>
        public void RefreshPayParents()
        {
            try
            {
                LoadingPanelIsVisible = true;
                // The wait cursor and loading panel cover the synchronous request.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                GetPayParentUseEcoe getPayParentsRequest = new GetPayParentUseEcoe(_vmMainWin.StartupData.DorraviaUrl, _vmMainWin.StartupData.ClientInfo, _vmMainWin.StartupData.Language, _vmMainWin.StartupData.CodeRA);
                PayParentsColl = getPayParentsRequest.PostRequest(_vmMainWin.StartupData.OperatorCertificate);
                ConvertListToOc(PayParentsColl);

                // Clearing the override restores the normal cursor; the error path sets Arrow
                // instead.
                System.Windows.Input.Mouse.OverrideCursor = null;
                LoadingPanelIsVisible = false;
            }
            catch (Exception e)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                LoadingPanelIsVisible = false;
                log.Error("GetPayParentsEcoe from DORRAVIA failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectPpVM_GetPpFailed + " - " + e.Message);
                if (e is Exceptions.GetEmployeeException)
                {
                    throw e;
                }
                throw new Exceptions.GetEmployeeException("GetPayParentsEcoe from DORRAVIA failed!!! - " + e.Message, Exceptions.GetEmployeeException.ErrorCode.InternallError);
            }
        }

        /// <summary>
        /// The same instance is cleared and refilled, so bindings on it see each change. It is
        /// created only while still null.
        /// </summary>
        public void ConvertListToOc(List<PayParent> list)
        {
            if (PayParentsFilteredColl == null)
            {
                PayParentsFilteredColl = new ObservableCollection<PayParent>();
            }

            PayParentsFilteredColl.Clear();
            foreach (PayParent item in list)
            {
                PayParentsFilteredColl.Add(item);
            }
        }

        #region private methods
        /// <summary>
        /// Filter by Id and Name
        /// </summary>
        private void Filter()
        {
            try
            {
                // Blank or whitespace filters count as unset; with both set, an entry must match
                // both.
                if (!string.IsNullOrWhiteSpace(this.FilterId) && !string.IsNullOrWhiteSpace(FilterName))
                {
                    // Id is matched as a case-sensitive substring and Name as a case-insensitive
                    // one. FilterId "12" with FilterName "abc" keeps Id "0123" named "ABC Ltd" but
                    // drops Id "0132".
                    var results = PayParentsColl.Where(x => x.Id.Contains(FilterId) && x.Name.ToLower().Contains(FilterName.ToLower())).ToList();
                    ConvertListToOc(results);
                }
                else if (!string.IsNullOrWhiteSpace(FilterId))
                {
                    // Only Id is set, so this is a case-sensitive substring match on Id alone.
                    var results = PayParentsColl.Where(x => x.Id.Contains(FilterId)).ToList();
                    ConvertListToOc(results);
                }
                else if (!string.IsNullOrWhiteSpace(this.FilterName))
                {
                    var results = PayParentsColl.Where(x => x.Name.ToLower().Contains(FilterName.ToLower())).ToList();
                    ConvertListToOc(results);
                }
                else
                {
                    // No filter set shows the full list.
                    ConvertListToOc(this.PayParentsColl);
                }
            }
            catch (Exception e)
            {
                // Any error while filtering, for example an entry with a null Id or Name, shows
                // the full list instead.
                log.Error("Filtering payparents failed!!!", e);
                ConvertListToOc(this.PayParentsColl);
            }
        }
        #endregion private methods

        #region log4net
        /// <summary>
        /// Log4net
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SelectPayParentsVM));
        #endregion
    }
}
