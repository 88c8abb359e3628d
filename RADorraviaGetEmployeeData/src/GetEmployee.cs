/*
 * Exposes the employee picker to COM callers. A caller first calls Init with the connection
 * settings, may then narrow the choices with SetAllowedReqTypes and SetDisplayOnlyOnCardCertTypes,
 * and finally calls GetEmployeData. GetEmployeData shows the modal wizard window and stores the
 * confirmed choice in SelectedEmployeeData. The Init settings are kept in StartupData, which the
 * two setters change and the window receives. Every failure reaches the caller as a
 * GetEmployeeException that carries an error code.
 */
using log4net;
using RADorraviaGetEmployeeData.Exceptions;
using RADorraviaGetEmployeeData.Models;
using RADorraviaGetEmployeeData.Utils;
using RADorraviaGetEmployeeData.Views;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RADorraviaGetEmployeeData
{
    [Guid("7F9AC662-D6E9-49C9-B06E-AC9CB7C2D11E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class GetEmployee : IGetEmployee
    {
        #region Variables
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor
        public GetEmployee()
        {

        }
        #endregion

        #region Properties
        public EmployeeData SelectedEmployeeData { get; set; }
        private StartupDataModel StartupData { get; set; }
        #endregion

        #region Methods

        public void GetEmployeData(IntPtr parentWindowHandle)
        {
            try
            {
                log.Info(string.Format("Starting utility {0}, version {1}", Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Version));

                // StartupData is whatever Init stored. The two setters must have run before this
                // point for their limits to reach the wizard.
                MainWinView win = new MainWinView(parentWindowHandle, StartupData);
                bool? result = win.ShowDialog();

                // ShowDialog returns a nullable bool. Only an explicit true counts as a confirmed
                // selection; both false and null are treated as a cancel.
                if (result.HasValue && result.Value)
                {
                    SelectedEmployeeData = win.SelectedEmployeeData;
                }
                else
                {
                    // This is thrown inside the try, so the catch below sees it. The type check
                    // there passes it on unchanged, keeping the UserCancelled code.
                    throw new GetEmployeeException("User cancelled select employee proccess", GetEmployeeException.ErrorCode.UserCancelled);
                }
            }
            catch(Exception e)
            {
                log.Error("Get Employee data failed!!!", e);

                if(e is GetEmployeeException)
                {
                    throw e;
                }
                else
                {
                    log.Error("Critical unhladled exception cathed", e);
                    // Any other exception is turned into InternallError. Only its message is kept
                    // in the new exception; the full exception goes to the log above.
                    throw new GetEmployeeException(e.Message, GetEmployeeException.ErrorCode.InternallError);
                }
            }
        }

        /// <summary>
        /// The four required strings must each be non-blank, and they are checked in this order, so
        /// only the first missing one is reported. Language is not checked. Every exception raised
        /// here, including the ones from InitLogging and from the StartupDataModel constructor, is
        /// rethrown as BadParameter with the same message.
        /// </summary>
        public void Init(string dorraviaUrl, string clientInfo, string raCode, string language, string certPem, string logFileName, int enableDebugLogging)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(dorraviaUrl))
                {
                    throw new GetEmployeeException("dorraviaUrl is null", GetEmployeeException.ErrorCode.BadParameter);
                }
                if (string.IsNullOrWhiteSpace(clientInfo))
                {
                    throw new GetEmployeeException("clientInfo is null", GetEmployeeException.ErrorCode.BadParameter);
                }
                if (string.IsNullOrWhiteSpace(raCode))
                {
                    throw new GetEmployeeException("raCode is null", GetEmployeeException.ErrorCode.BadParameter);
                }
                if (string.IsNullOrWhiteSpace(certPem))
                {
                    throw new GetEmployeeException("certPem is null", GetEmployeeException.ErrorCode.BadParameter);
                }

                // A blank log file name skips logging setup in this call, and enableDebugLogging
                // is then ignored.
                if (!string.IsNullOrWhiteSpace(logFileName))
                {
                    LogUtils.InitLogging(logFileName, enableDebugLogging);
                }

                StartupData = new StartupDataModel(dorraviaUrl, raCode, clientInfo, language, certPem);
            }
            catch(Exception e)
            {
                throw new GetEmployeeException(e.Message, GetEmployeeException.ErrorCode.BadParameter);
            }
        }

        /// <summary>
        /// This only has an effect after a successful Init. Before that, the value is dropped and
        /// only a warning is logged. FinishVM splits the value on commas and matches each part
        /// against a certificate's BillingType.
        /// </summary>
        public void SetAllowedReqTypes(string reqTypes)
        {
            if(StartupData != null)
            {
                StartupData.AllowedReqTypes = reqTypes;
                log.Debug("Allowed req types limited to " + reqTypes);
            }
            else
            {
                log.Warn("Cannot set AllowedReqTypes because property StartupData is null");
            }
        }

        /// <summary>
        /// Like SetAllowedReqTypes, this needs StartupData from Init. Otherwise the flag is dropped
        /// with a warning.
        /// </summary>
        public void SetDisplayOnlyOnCardCertTypes(bool value)
        {
            if (StartupData != null)
            {
                StartupData.AllowOnlyOnCardCerts = value;
                log.Debug(string.Format("Allow only on card cert types set to {0}", value));
            }
            else
            {
                log.Warn("Cannot set AllowOnlyOnCardCerts because property StartupData is null");
            }
        }

        #endregion
    }
}
