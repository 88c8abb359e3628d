/*
 * Drives the three-step wizard of the main window: choose a pay parent, choose an employee, then
 * finish. The constructor loads the pay parents at once. SelectPayParentsVM and SelectEmployeeVM
 * then write the Selected* properties and call back into GoToStep, and Finish copies the
 * selections into the window's SelectedEmployeeData. CurrentStep decides what each GoToStep call
 * does, CurrentUserControl is the view shown, and the three IsSelected flags mark the active step.
 */
using System;
using RADorraviaGetEmployeeData.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Reflection;
using RADorraviaGetEmployeeData.Models;
using RADorraviaGetEmployeeData.DorraviaCommunication;

namespace RADorraviaGetEmployeeData.ViewModels
{
    public class MainWinVM : BaseViewModel
    {
        #region consts, variables, properties

        /// <summary>
        /// View hlavního okna
        /// </summary>
        private readonly MainWinView _mainWin;

        /// <summary>
        /// Příznak zda je vybrán krok 1 - výběr plátce
        /// </summary>
        private bool _choosePpIsSelected;

        /// <summary>
        /// Příznak zda je vybrán krok 2 - výběr zaměstnance
        /// </summary>
        private bool _chooseEmployeeIsSelected;

        /// <summary>
        /// Příznak zda je vybrán krok 3 - dokončení
        /// </summary>
        private bool _finishIsSelected;

        /// <summary>
        /// Příznak zobrazení animace při načítání dat
        /// </summary>
        private bool _loadingPanelIsVisible;

        /// <summary>
        /// Reprezentuje aktuálnínío vybraného plátce
        /// </summary>
        public PayParent SelectedPayParent { get; set; }

        /// <summary>
        /// Reprezentuje aktuálnínío vybraného zaměstnance
        /// </summary>
        public Employee SelectedEmployee { get; set; }

        /// <summary>
        /// Reprezentuje aktuálnínío vybranou organizaci
        /// </summary>
        public Organization SelectedOrganization { get; set; }

        /// <summary>
        /// Reprezentuje aktuálnínío vybraný certifikát
        /// </summary>
        public Certificate SelectedCertificate { get; set; }

        private string _winTitle;

        /// <summary>
        /// Pay parents loaded once in InitProperties. SelectPayParentsVM copies this list and
        /// SelectEmployeeVM counts it to decide whether going back is offered. A refresh in
        /// SelectPayParentsVM does not replace this list.
        /// </summary>
        public List<PayParent> PayParentsColl { get; set; }

        /// <summary>
        /// Aktuální krok
        /// </summary>
        private Steps CurrentStep { get; set; }

        /// <summary>
        /// Aktuální UserControl
        /// </summary>
        private UserControl _currentUserControl;
        /// <summary>
        /// The setter raises PropertyChanged, so assigning a new control swaps the content shown by
        /// the window.
        /// </summary>
        public UserControl CurrentUserControl
        {
            get { return _currentUserControl; }
            set
            {
                _currentUserControl = value;
                OnPropertyChanged("CurrentUserControl");
            }
        }
        /// <summary>
        /// Views are cached so that going back reuses them. The pay parent view stays null until it
        /// is first needed when a single pay parent lets InitProperties skip step 1.
        /// </summary>
        private SelectPayParentsView _ucSelectPayParent;
        private SelectEmployeeView _ucSelectEmployee;
        private FinishView _ucFinish;
        #endregion consts, variables, properties
        /// <summary>
        /// StartupData must be assigned before InitProperties, which builds its request from it.
        /// Because loading happens inside the constructor, a failed request leaves it by throwing
        /// GetEmployeeException, and no view model is returned.
        /// </summary>
        public MainWinVM(MainWinView mainWin, StartupDataModel startupData)
        {
            this._mainWin = mainWin;
            this.StartupData = startupData;

            InitProperties();
        }

        #region properties
        public StartupDataModel StartupData { get; set; }

        /// <summary>
        /// Indiciates if step 1 - choose paypaent is selected
        /// </summary>
        public bool ChoosePpIsSelected
        {
            get => _choosePpIsSelected;
            set
            {
                _choosePpIsSelected = value;
                OnPropertyChanged("ChoosePpIsSelected");
            }
        }

        /// <summary>
        /// Indiciates if step 2 - choose employee is selected
        /// </summary>
        public bool ChooseEmployeeIsSelected
        {
            get => _chooseEmployeeIsSelected;
            set
            {
                _chooseEmployeeIsSelected = value;
                OnPropertyChanged("ChooseEmployeeIsSelected");
            }
        }

        /// <summary>
        /// Indiciates if step 3 - Finish is selected
        /// </summary>
        public bool FinishIsSelected
        {
            get => _finishIsSelected;
            set
            {
                _finishIsSelected = value;
                OnPropertyChanged("FinishIsSelected");
            }
        }

        public bool LoadingPanelIsVisible
        {
            get => _loadingPanelIsVisible;
            set
            {
                _loadingPanelIsVisible = value;
                OnPropertyChanged("LoadingPanelIsVisible");
            }
        }

        public string WinTitle
        {
            get { return _winTitle; }
            set
            {
                _winTitle = value;
                OnPropertyChanged("WinTitle");
            }
        }
        #endregion properties

        /// <summary>
        /// Moves relative to CurrentStep, comparing steps by their enum order. From step 1, a
        /// forward move builds a fresh SelectEmployeeView for the newly chosen pay parent. From
        /// step 2, forward builds a new FinishView and back shows the pay parent view. From step 3,
        /// only a backward move is honoured, and forward or same-step calls change nothing.
        /// </summary>
        public void GoToStep(Steps step)
        {
            switch (CurrentStep)
            {
                case Steps.ChoosePayParent:
                    // jdu na výběr zaměstnance
                    if (step > CurrentStep)
                    {
                        _ucSelectEmployee = new SelectEmployeeView(this);
                        CurrentUserControl = _ucSelectEmployee;
                    }
                    // A backward or same-step move from step 1 only changes CurrentStep and keeps
                    // the current view.
                    CurrentStep = step;
                    break;
                // Going back reuses the cached pay parent view, or builds it now if step 1 was
                // skipped at startup.
                case Steps.ChooseEmployee:
                    // jdu na dokončení
                    if (step > CurrentStep)
                    {
                        _ucFinish = new FinishView(this);
                        CurrentUserControl = _ucFinish;
                    }
                    else if (step < CurrentStep)
                    {
                        // jdu zpět na výběr plátce
                        CurrentUserControl = _ucSelectPayParent ?? (_ucSelectPayParent = new SelectPayParentsView(this));
                    }
                    CurrentStep = step;
                    break;
                case Steps.Finish:
                    // jdu zpět na výběr zaměstnance
                    if (step < CurrentStep)
                    {
                        // Returns to the same SelectEmployeeView instance and clears the
                        // organization and certificate selections, so a new FinishView starts
                        // without them.
                        CurrentUserControl = _ucSelectEmployee;
                        SelectedOrganization = null;
                        SelectedCertificate = null;
                        CurrentStep = step;
                    }
                    break;
                // Reached only when CurrentStep holds a value outside the three handled steps.
                default:
                    log.Warn("Destination step is not supported. Supported steps are between 1 to 3");
                    break;
            }

            // Runs after every call, including ignored moves, so the step flags always follow
            // CurrentStep.
            ChangeSelectedStepMarker();
        }


        /// <summary>
        /// Requires all four selections to be set. It copies them into a new EmployeeData on the
        /// window, then reports success.
        /// </summary>
        public void Finish()
        {
            _mainWin.SelectedEmployeeData = new EmployeeData()
            {
                CertificateBillingType = SelectedCertificate.BillingType,
                IsOnCard = SelectedCertificate.IsOnCard,
                EkuClientAuth = SelectedEmployee.EkuClientAuth,
                EkuEmailProtection = SelectedEmployee.EkuEmailProtection,
                EkuMsDocumentSigning = SelectedEmployee.EkuMsDocumentSigning,
                EkuMsSmartCardLogon = SelectedEmployee.EkuMsSmartCardLogon,
                Email = SelectedEmployee.Email,
                EmployeeId = SelectedEmployee.Id,
                Name = SelectedEmployee.Name,
                OrganizationName = SelectedOrganization.Name,
                OrganizationUnit = SelectedOrganization.Unit,
                OrganizationIdentifier = SelectedOrganization.Identifier,
                OrganizationTitle = SelectedOrganization.Title,
                OrganizationEmployeeId = SelectedOrganization.EmployeeId,
                PayParentId = SelectedPayParent.Id,
                SanUpn = SelectedEmployee.SanUpn,
                SanIkMpsv = SelectedEmployee.SanIkMpsv,
                Surname = SelectedEmployee.Surname,
                TitleAfter = SelectedEmployee.TitleAfter,
                TitleBefore = SelectedEmployee.TitleBefore
            };

            // DialogResult true tells the window's caller that the selection completed; Close then
            // ends the dialog.
            _mainWin.DialogResult = true;
            _mainWin.Close();
        }

        #region private methods
        /// <summary>
        /// Loads the pay parents synchronously under a wait cursor and the loading panel, then
        /// chooses the first view. Any failure is logged, shown to the user and rethrown as
        /// GetEmployeeException. An exception that already is one is rethrown as it is; any other
        /// becomes InternallError.
        /// </summary>
        private void InitProperties()
        {
            try
            {
                LoadingPanelIsVisible = true;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                GetPayParentUseEcoe getPayParentsRequest = new GetPayParentUseEcoe(StartupData.DorraviaUrl, StartupData.ClientInfo, StartupData.Language, StartupData.CodeRA);
                PayParentsColl = getPayParentsRequest.PostRequest(StartupData.OperatorCertificate);

                // A null override restores each element's normal cursor.
                System.Windows.Input.Mouse.OverrideCursor = null;
                LoadingPanelIsVisible = false;
            }
            catch (Exception e)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                log.Error("GetPayParentsEcoe from DORRAVIA failed!!!", e);
                Utils.Messages.MsgError(Properties.Resources.SelectPpVM_GetPpFailed + " - " + e.Message);
                if (e is Exceptions.GetEmployeeException)
                {
                    throw e;
                }
                throw new Exceptions.GetEmployeeException("GetPayParentsEcoe from DORRAVIA failed!!! - " + e.Message, Exceptions.GetEmployeeException.ErrorCode.InternallError);
            }

            // Marks step 1 by default; the single-pay-parent branch below overrides it.
            ChoosePpIsSelected = true;
            ChooseEmployeeIsSelected = false;
            FinishIsSelected = false;

            // pokud je v rejstříku pouze jeden plátce, tak ho vypln defaultně a rovnou vyber zamestnance
            if (PayParentsColl.Count == 1)
            {
                // With exactly one pay parent, step 1 is skipped. That entry is selected here
                // before the employee view is built, because SelectEmployeeVM reads
                // SelectedPayParent when it refreshes.
                CurrentStep = Steps.ChooseEmployee;
                SelectedPayParent = PayParentsColl.First();

                _ucSelectEmployee = new SelectEmployeeView(this);
                CurrentUserControl = _ucSelectEmployee;
                ChangeSelectedStepMarker();
            }
            else
            {
                // Zero or several pay parents open step 1; with zero, the list offered there is
                // empty.
                CurrentStep = Steps.ChoosePayParent;
                _ucSelectPayParent = new SelectPayParentsView(this);
                CurrentUserControl = _ucSelectPayParent;
            }

        }

        /// <summary>
        /// Zvýrazní kam se právě přesouvám
        /// </summary>
        private void ChangeSelectedStepMarker()
        {
            // Sets all three flags on every call so exactly one is true; any step other than the
            // first two marks Finish.
            if (CurrentStep == Steps.ChoosePayParent)
            {
                ChoosePpIsSelected = true;
                ChooseEmployeeIsSelected = false;
                FinishIsSelected = false;
            }
            else if (CurrentStep == Steps.ChooseEmployee)
            {
                ChoosePpIsSelected = false;
                ChooseEmployeeIsSelected = true;
                FinishIsSelected = false;
            }
            else
            {
                ChoosePpIsSelected = false;
                ChooseEmployeeIsSelected = false;
                FinishIsSelected = true;
            }
        }
        #endregion private methods

        #region log4net
        /// <summary>
        /// Log4net
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType ?? typeof(MainWinVM));
        #endregion
    }
}
