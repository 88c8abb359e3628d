/*
 * Drives the last wizard step. It shows the pay parent and employee already chosen in the shared
 * MainWinVM, offers that employee's organizations and a filtered list of certificate types, and on
 * Finish writes both choices back to MainWinVM and calls its Finish. All values are filled once in
 * the constructor. The properties raise no change notification, so the view sees only what exists
 * when it binds.
 */
using log4net;
using RADorraviaGetEmployeeData.DorraviaCommunication;
using RADorraviaGetEmployeeData.Exceptions;
using RADorraviaGetEmployeeData.Properties;
using RADorraviaGetEmployeeData.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace RADorraviaGetEmployeeData.ViewModels
{
    public class FinishVM : BaseViewModel
    {
        #region Variables
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly MainWinVM _vmMainWin;
        #endregion

        #region constructors
        public FinishVM(MainWinVM vmMainWin)
        {
            _vmMainWin = vmMainWin;
            CommandBack = new CommandGeneric(Back);
            CommandFinish = new CommandGeneric(Finish);
            // InitProperties reads _vmMainWin.SelectedPayParent and SelectedEmployee, so both must
            // already be set when this view model is created.
            InitProperties();
        }
        #endregion

        #region Properties

        public string PayParent { get; set; }
        public string EmployeeName { get; set; }
        public string Email { get; set; }
        public string SanIkMpsv { get; set; }
        public ObservableCollection<Organization> Organizations { get; set; }
        public Organization SelectedOrganization { get; set; }
        public ObservableCollection<Certificate> Certificates { get; set; }
        public Certificate SelectedCertificate { get; set; }
        public ICommand CommandBack { get; set; }
        public ICommand CommandFinish { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Failures here are shown to the user and logged but not rethrown, so the wizard stays on
        /// this step.
        /// </summary>
        private void Back()
        {
            try
            {
                _vmMainWin.GoToStep(Steps.ChooseEmployee);
            }
            catch( Exception e )
            {
                log.Error("Go back to step for employee selection failed!!!", e);
                Messages.MsgError(Resources.FinishVM_GoBackFailed + " - " + e.Message);
            }
        }

        private void Finish()
        {
            try
            {
                // A missing choice only shows a hint and returns. Nothing is written to MainWinVM,
                // and the user stays on this step.
                if(SelectedOrganization == null)
                {
                    Messages.MsgInfo(Resources.FinishVM_OrganizationRequired);
                    return;
                }

                if(SelectedCertificate == null)
                {
                    Messages.MsgInfo(Resources.FinishVM_CertTypeRequired);
                    return;
                }

                // Both selections are copied before _vmMainWin.Finish() runs, so that call sees
                // the final choices.
                _vmMainWin.SelectedOrganization = SelectedOrganization;
                _vmMainWin.SelectedCertificate = SelectedCertificate;
                _vmMainWin.Finish();
            }
            catch(Exception e)
            {
                log.Error("Finish employee selection proccess failed!!!", e);
                Messages.MsgError(Resources.FinishVM_FinishFailed + " - " + e.Message);
                // After the error box, the failure is also rethrown as InternallError out of the
                // command.
                throw new GetEmployeeException("Finish employee selection proccess failed!!! (" + e.Message + ")", GetEmployeeException.ErrorCode.InternallError);
            }
        }

        private void InitProperties()
        {
            // For example, a pay parent with Name "X" and Id "7" is shown as "X (7)".
            PayParent = _vmMainWin.SelectedPayParent.Name + " (" + _vmMainWin.SelectedPayParent.Id + ")";
            EmployeeName = "";

            // Titles are added only when non-blank, each with one space. For example, TitleBefore
            // "Dr.", Name "A", Surname "B" and an empty TitleAfter give "Dr. A B".
            if (!string.IsNullOrWhiteSpace(_vmMainWin.SelectedEmployee.TitleBefore))
            {
                EmployeeName += _vmMainWin.SelectedEmployee.TitleBefore + " ";
            }

            EmployeeName += _vmMainWin.SelectedEmployee.Name + " " + _vmMainWin.SelectedEmployee.Surname;
            
            if (!string.IsNullOrWhiteSpace(_vmMainWin.SelectedEmployee.TitleAfter))
            {
                EmployeeName += " " + _vmMainWin.SelectedEmployee.TitleAfter;
            }

            Email = _vmMainWin.SelectedEmployee.Email;
            SanIkMpsv = _vmMainWin.SelectedEmployee.SanIkMpsv;

            Organizations = ConvertListToOc(_vmMainWin.SelectedEmployee.Organizations);
            // When there is exactly one option it is preselected, so the user can finish without
            // picking. The same rule applies to certificates below.
            if(Organizations.Count == 1)
            {
                SelectedOrganization = Organizations.First();
            }

            // GetAllowedCertificates returns null when the employee has no certificates. The empty
            // list supplied here keeps Certificates non-null, so Count is safe.
            Certificates = ConvertListToOc(GetAllowedCertificates() ?? new List<Certificate>());
            if (Certificates.Count == 1)
            {
                SelectedCertificate = Certificates.First();
            }


        }

        /// <summary>
        /// Copies the items in their original order. A null list gives null, not an empty
        /// collection.
        /// </summary>
        private ObservableCollection<T> ConvertListToOc<T>(List<T> coll)
        {
            if(coll == null)
            {
                return null;
            }
            else
            {
                ObservableCollection<T> res = new ObservableCollection<T>();
                foreach(T item in coll)
                {
                    res.Add(item);
                }

                return res;
            }
        }

        /// <summary>
        /// Filters the employee's certificates in two stages: first by the on-card flag, then by
        /// AllowedReqTypes. When AllowOnlyOnCardCerts is false, the employee's own list object is
        /// passed on without a copy.
        /// </summary>
        private List<Certificate> GetAllowedCertificates()
        {
            List<Certificate> allCertificates = _vmMainWin.SelectedEmployee.Certificates;

            if (allCertificates != null && allCertificates.Count > 0)
            {
                List<Certificate> onCardCerts = new List<Certificate>();
                if (_vmMainWin.StartupData.AllowOnlyOnCardCerts)
                {
                    onCardCerts = allCertificates.Where(x => x.IsOnCard).ToList<Certificate>();
                }
                else
                {
                    onCardCerts = allCertificates;
                }

                if (!string.IsNullOrWhiteSpace(_vmMainWin.StartupData.AllowedReqTypes))
                {
                    // Parts are not trimmed, so "A, B" looks for BillingType " B". The result
                    // follows the order of the list: every match for the first type comes first. A
                    // type listed twice adds its certificates twice.
                    string[] splittedList = _vmMainWin.StartupData.AllowedReqTypes.Split(',');
                    List<Certificate> allowedCerts = new List<Certificate>();

                    if(splittedList != null && splittedList.Length > 0)
                    {
                        foreach (string item in splittedList)
                        {
                            IEnumerable<Certificate> certs = onCardCerts.Where(x => x.BillingType == item);

                            if(certs != null && certs.Count() > 0)
                            {
                                allowedCerts.AddRange(certs);
                            }
                        }

                        return allowedCerts;
                    }
                    else
                    {
                        return onCardCerts;
                    }                    
                }

                return onCardCerts;
            }

            // This is reached when the employee's certificate list is null or empty.
            return null;
        }
        #endregion
    }
}
