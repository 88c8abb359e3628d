/*
 * Drives certificate-request work by combining dialogs with an ESC REST connector, a CA CGI
 * connector and an optional TalvoZo connector. All of these authenticate with an operator
 * certificate looked up in the Windows store. A caller first runs Init, plus InitTalvoZoSettings
 * when TalvoZo is used, then sets properties such as WorldId, CaClient, RaNumCode or PersonalData
 * and calls a request entry point. GetCertRequest, GetCertRequestGeneral and the mandate flow
 * collect personal data, ask the CA for the person's certificates, map them to ESC accounts, let
 * the operator reuse or revoke an account and finally have ESC build a PKCS#10 request.
 * GetCertRequestForScaWin instead checks the operator's role and hands the whole process to one
 * dialog. Results stay in instance properties for later calls such as AddCertificate, AddAttribute
 * or CreateDriveForUser, and network steps run inside WaitForm, whose Error is rethrown.
 */
using log4net;
using TelviLix.Accounts;
using TelviLix.Dialogs;
using TelviLix.Dialogs.Mandate;
using TelviLix.Dialogs.TalvoZo;
using TelviLix.Exceptions;
using TelviLix.Http;
using TelviLix.Model;
using TelviLix.Services.Ca;
using TelviLix.Services.Ca.Operations;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Operations.Attributes;
using TelviLix.Services.Esc.Operations.CertRequest;
using TelviLix.Services.Esc.Operations.UserInfo;
using TelviLix.Services.Esc.Exceptions;
using TelviLix.Services.TalvoZo;
using TelviLix.Services.TalvoZo.Employee;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using TelviLix.Dialogs.GetRequestScaWin;
using TelviLix.Properties;

namespace TelviLix
{
	/// <summary>
	/// Exposed to COM under a fixed GUID; with ClassInterfaceType.None, COM clients reach members
	/// only through ITelviLix, so the GUID and that interface are what registered clients bind to.
	/// </summary>
	[Guid("3A604427-E4D8-4559-A379-97631A0EC3BF")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class TelviLix : ITelviLix
	{
		#region Private members

		/// <summary>
		/// Base URL of the ESC REST API, passed to every EscRaRestApiConnector together with
		/// _urlRds.
		/// </summary>
		private string _urlEsc;
		/// <summary>
		/// Drive URL; CreateDriveForUser refuses to run when it is null or empty.
		/// </summary>
		private string _urlRds;
		/// <summary>
		/// CA URL used by the CaRaCgiConnector in GetUserCerts and GetCertRequestForScaWin.
		/// </summary>
		private string _urlCa;
		/// <summary>
		/// Lookup value handed to CertUtils.FindCertificateInStore each time a connector is built;
		/// if nothing matches, every network step fails with ErrorCode.CertError.
		/// </summary>
		private string _operatorCert;
		private string _langId;
		/// <summary>
		/// Account chosen in the account wizard; it is revoked before the new request when the
		/// wizard returns AccountStatus.RevokedAndNew.
		/// </summary>
		private string _selectedAccountId;
		private static readonly ILog Log = LogManager.GetLogger(typeof(TelviLix));
		/// <summary>
		/// Set by GetCertRequest, GetCertRequestGeneral and the mandate flow, then read by the
		/// forms, the Obelisk/TalvoZo check and EscUtils.GetEscAddRequestReq, so it shapes the
		/// request built at the end.
		/// </summary>
		private ServiceProviders _serviceProvider;
		/// <summary>
		/// CA users matching the entered personal data; filled by GetUserCerts, and only a
		/// non-empty list makes the flows run GetAccountCerts.
		/// </summary>
		private CaUserList _userList;
		/// <summary>
		/// Non-revoked ESC accounts whose certificate equals one from _userList; a non-empty list
		/// sends the flow to the account wizard or, for Obelisk and TalvoZo in GetCertRequest, ends
		/// it.
		/// </summary>
		private List<AccountCertificate> _accountCerts;
		/// <summary>
		/// Null until InitTalvoZoSettings succeeds; the TalvoZo request path and
		/// PutActivationInfoToTalvoZo throw BadParameter while it is null.
		/// </summary>
		private RaTalvoZoConnectorConfigData _talvozoConfig;
		/// <summary>
		/// Applicant type of the last GetCertRequestGeneral call.
		/// </summary>
		private ApplicantType _applicantType;

		#endregion

		#region Properties
		
		/// <summary>ID of Account in ESC (Required for AddCertificate method)</summary>
		public string AccountId { get; set; }
		/// <summary>Auth user Id of user</summary>
		public int AuthUserId { get; set; }
		/// <summary>Status of account (New/Revoked)</summary>
		public AccountStatus AccountStatus { get; private set; }
		/// <summary>ID of WorldId oof subject (Required)</summary>
		public string WorldId { get; set; }
		/// <summary>PersonID from ESC registry</summary>
		public string PersonId { get; set; }
		/// <summary>Personal data of user</summary>
		public PersonalData PersonalData { get; set; }
		/// <summary>PKCS10 request</summary>
		public string CertRequestPkcs10 { get; private set; }		
		/// <summary>Number of Rejstic of ESC</summary>
		public int RaNumCode { get; set; }
		/// <summary>Client from CA</summary>
		public string CaClient { get; set; }
		/// <summary>Email to helpdesk. Is displayed in messages to users</summary>
		public string HelpdeskEmail { get; set; }
		/// <summary>Detail of account</summary>
		public IAccountDetails AccountDetails { get; set; }
		/// <summary>
		/// Billing type of certificate
		/// </summary>
		public string BillingType { get; set; }
		/// <summary>User activation file</summary>
		public string UserActivationFile { get; set; }
		/// <summary>User account details</summary>
		public CreateAccountUserResp CreateAccountInfo { get; set; }
		/// <summary>Capacity of user drive on ESC REST</summary>
		public int DriveSize { get; set; }
		/// <summary>Name of prefferad reader for going ta access smart card</summary>
		public string PreferedReaderName { get; set; }
		/// <summary>Subject key identifier of subordinate CA</summary>
		public string SKID { get; set; }
		/// <summary>Authority key identifier of subordinate CA</summary>
		public string AKID { get; set; }
		/// <summary>Base64 string of personal certificate returned from CA(OnlyLanteVanScaWin and Dalnevio)</summary>
		public string UserCert { get; private set; }
		/// <summary>Type of SAM used for the request</summary>
		public SamTypes SamType { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Initialize TelviLix lib
		/// </summary>
		public void Init(string urlEsc, string urlCa, string operatorCert, string langId, string urlRds)
		{
			// Values are stored without validation; among the shown methods only
			// CreateDriveForUser checks one of them (_urlRds).
			_urlEsc = urlEsc;
			_urlCa = urlCa;
			_operatorCert = operatorCert;
			_langId = langId;
			_urlRds = urlRds;
			// Visual styles only affect windows created after this call, so Init should run before
			// any dialog is shown.
			Application.EnableVisualStyles();
		}

		/// <summary>
		/// Log level set on debug
		/// </summary>
		public void SetLogLevelOnDebug()
		{
			// LogUtils holds this as static state, so it switches debug logging for every instance
			// in the process.
			LogUtils.LogLevelDebug = true;
		}

		/// <summary>
		/// In case use logging you can initialize logging in this method.
		/// </summary>
		/// <param name="logFile">Path to log file assigned in appender in log4net.config file as RollingLogFileAppender.File parameter</param>
		public void InitLog(string logFile)
		{
			LogUtils.InitLogging(logFile);
		}

		/// <summary>
		/// Optional. If TalvoZo needed will init config for TalvoZo connector.
		/// </summary>
		public void InitTalvoZoSettings(string urlTalvoZo, string username, string password, string companyIdToBillingType)
		{
			// The three connection values are required; companyIdToBillingType is passed on
			// unchecked and later decides the billing type per CompanyId in GetCertRequest.
			if (string.IsNullOrWhiteSpace(urlTalvoZo))
				throw new TelviLixException("urlTalvoZo is null or empty", ErrorCode.BadParameter);
			if (string.IsNullOrWhiteSpace(username))
				throw new TelviLixException("username is null or empty", ErrorCode.BadParameter);
			if (string.IsNullOrWhiteSpace(password))
				throw new TelviLixException("password is null or empty", ErrorCode.BadParameter);
		
			// Replaces any earlier configuration, so the last call wins for every TalvoZo
			// connector built afterwards.
			_talvozoConfig = new RaTalvoZoConnectorConfigData(urlTalvoZo, username, password, companyIdToBillingType);

			Log.Info("Talvozo settings initialized");
		}

		/// <summary>
		/// The method generate new key, created request and display whole process of creation request and dialogs for inputting data.
		/// </summary>
		/// <param name="hWnd">Handle of main window</param>
		public void GetCertRequest(IntPtr hWnd, ServiceProviders serviceProvider)
		{
			Log.Info("GetCertRequest()");
			// Recorded first because the forms, the provider check after the account lookup and
			// the final request building all read _serviceProvider.
			_serviceProvider = serviceProvider;
			// An empty BillingType falls back to this default literal; in the TalvoZo branch below
			// it is replaced by the company-specific value.
			if (string.IsNullOrWhiteSpace(BillingType))
			{
				BillingType = "Q-PE:RS-CZ";
			}
			// Reset user cert
			_userList = null;
			_accountCerts = null;

			try
			{
				// When this is null, the TalvoZo dialog centers on the screen instead of on the
				// parent.
				IWin32Window wind = WinUtils.GetIWin32Window(hWnd);
				if (_serviceProvider == ServiceProviders.TalvoZo)
				{
					try
					{
						// ThrowException mode makes exceptions in form event handlers propagate
						// instead of going to the default error dialog; Windows Forms refuses to
						// change the mode once a window exists, so a failure is only logged.
						Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
					}
					catch (Exception e)
					{
						Log.Error("Set exception handle mode for Windows form apps failed", e);
					}
					// Checked only inside this branch, so other providers work without
					// InitTalvoZoSettings.
					if (_talvozoConfig == null)
					{
						throw new TelviLixException("T-Mobile/ST config data are not initialized. Call InitTalvoZoSettings() first", ErrorCode.BadParameter);	
					}
					RaTalvoZoConnector talvoZoConnector = new RaTalvoZoConnector(_talvozoConfig.UrlAddress, _talvozoConfig.Username, _talvozoConfig.Password);
					Log.Info("Displayiing dialog for retrieving user data using T-Mobile/ST Personal number");
					using (TalvoZoGetIdForm frmTgetId = new TalvoZoGetIdForm(talvoZoConnector))
					{
						frmTgetId.StartPosition = wind != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
						// Three outcomes: OK fills PersonalData from the employee record, Cancel
						// ends the whole request, and any other result leaves PersonalData as it
						// was for manual entry in the next form.
						DialogResult confirmData = frmTgetId.ShowDialog(wind);
						if (confirmData == DialogResult.OK)
						{
							Log.Info("Personal data retrieved. Initializing PersonalData property");
							GetEmployeeDataResp userData = frmTgetId.TalvoZoUserData;
							// Each field uses ?. so a null TalvoZoUserData still yields a
							// PersonalData with empty fields; the personal number is carried as
							// the only organization unit.
							PersonalData = new PersonalData
							{
								GivenName = userData?.FirstName,
								Surname = userData?.LastName,
								Country = userData?.Country,
								City = userData?.City,
								Street = userData?.Street,
								StreetNumber = userData?.StreetNumber,
								ZipCode = userData?.ZipCode,
								Email = userData?.Email,
								CompanyId = userData?.Company,
								OrganizationUnits = new string[] { userData?.PersonalNumber }
							};
							// With TalvoZo the billing type comes only from the company mapping;
							// an unmapped CompanyId stops the request rather than keeping the
							// default.
							if (_talvozoConfig.CompanyIdToBillingType.ContainsKey(PersonalData.CompanyId))
							{
								BillingType = _talvozoConfig.CompanyIdToBillingType[PersonalData.CompanyId];
							}
							else
							{
								throw new TelviLixException($"T-Mobile/ST - could not find Certificate BillingType for CompanyId={PersonalData.CompanyId}", ErrorCode.TalvoZoCompanyIdNoBillingTypeFound);
							}
						}
						else if (confirmData == DialogResult.Cancel)
						{
							throw new TelviLixException("User cancelled operation", ErrorCode.UserCanceled);
						}
						else
						{
							Log.Info("Operator aborted dialog. Personal data must be filled manually in next dialog.");
						}
					}
				}

				// This connector serves the form only; later steps build their own through the
				// private helpers, each re-reading the operator certificate.
				EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);

				// This flow fixes the applicant as Employee, while GetCertRequestGeneral passes
				// its caller's value.
				using (CertificateRequestForm frmRequest = new CertificateRequestForm(_serviceProvider, BillingType, escConnector, ApplicantType.Employee))
				{
					frmRequest.CbCertForSkCommunication.Visible = false; // only GetCertRequestGeneral reads it
					frmRequest.WorldId = WorldId;
					// The form works on PersonalData, so a null is replaced first; data supplied
					// by the caller or by TalvoZo is what the form starts from.
					if (PersonalData == null)
					{
						PersonalData = new PersonalData();
					}
					frmRequest.PersonalData = PersonalData;
					// If user pressed [Cancel] will be thrown exception for GUI exit
					if (frmRequest.ShowDialog(wind) != DialogResult.OK)
					{
						throw new TelviLixException("User canceled the request", ErrorCode.UserCanceled);
					}

					// The AccountId chosen in the form is the one the final PostAddCertRequest
					// uses.
					AccountId = frmRequest.AccountId;
					PersonalData = frmRequest.PersonalData;
				}
				// GetUserCerts runs under a wait dialog; a non-OK result with an Error rethrows
				// it, while a non-OK result without one continues with whatever _userList then
				// holds.
				using (WaitForm waitGetUserCerts = new WaitForm(new Action(GetUserCerts),
						Resources.TelviLix_CheckAccountExistence))
				{
					if (waitGetUserCerts.ShowDialog(wind) != DialogResult.OK)
						if (waitGetUserCerts.Error != null)
							throw waitGetUserCerts.Error;
				}

				// When the CA found no users, the ESC lookup is skipped and _accountCerts stays
				// null, which the next checks treat like an empty list.
				if (_userList != null && _userList.Users.Count > 0)
				{
					using (WaitForm waitAccountCerts = new WaitForm(new Action(GetAccountCerts),
						Resources.TelviLix_CheckAccountExistence))
					{
						if (waitAccountCerts.ShowDialog(wind) != DialogResult.OK)
							if (waitAccountCerts.Error != null)
								throw waitAccountCerts.Error;
					}
				}

				if (_accountCerts != null && _accountCerts.Count > 0)
				{
					// Obelisk and TalvoZo do not go through the wizard: the form lists the found
					// certificates, PersonId records the operator's pick, and the request then
					// always ends with UserCanceled.
					if (_serviceProvider == ServiceProviders.Obelisk || _serviceProvider == ServiceProviders.TalvoZo)
                    {
						// Without account wizard
						using (UserCertInDalnevioForm frmCertIsSameAccountExist = new UserCertInDalnevioForm(_accountCerts, _serviceProvider, HelpdeskEmail))
						{
							frmCertIsSameAccountExist.ShowDialog(wind);
							PersonId = frmCertIsSameAccountExist?.SelectedAccountPersonId;
						}
						//Cancel process
						throw new TelviLixException(string.Format("User has certificate for Dalnevio account and service provider is {0}. Cancelling request...", _serviceProvider), ErrorCode.UserCanceled);
					}
				}
				// Reached with existing accounts only for other providers; the wizard's
				// AccountStatus says whether to reuse, create new, or revoke and create.
				if(_accountCerts != null && _accountCerts.Count > 0)
                {
					// This flow opens the wizard as Desktop, while GetCertRequestGeneral and the
					// mandate flow pass _serviceProvider.
					using (AccountWizardForm frmWizzard = new AccountWizardForm(ServiceProviders.Desktop))
					{
						frmWizzard.PersonalData = PersonalData;
						frmWizzard.AccountCertificates = _accountCerts;
						if (frmWizzard.ShowDialog(wind) != DialogResult.OK)
						{
							throw new TelviLixException("User canceled the account wizard", ErrorCode.UserCanceled);
						}
						AccountStatus = frmWizzard.AccountStatus;
						_selectedAccountId = frmWizzard.SelectedAccountId;
						PersonId = frmWizzard.SelectedPersonId;
					}
				}
				else
                {
					// Without matching accounts the request is for a new account and any PersonId
					// from earlier calls is dropped, so a later AddCert sends no PersonId unless
					// the caller sets one.
					AccountStatus = AccountStatus.New;
					PersonId = null;
				}
				// Only RevokedAndNew revokes; the account picked in the wizard is revoked before
				// the new request is created.
				if (AccountStatus == AccountStatus.RevokedAndNew)
				{
					using (WaitForm waitRevoking = new WaitForm(new System.Action(() => RevokeAccount(_selectedAccountId)),
						Resources.TelviLix_RevokingAccount))
					{
						if (waitRevoking.ShowDialog(wind) != DialogResult.OK)
							if (waitRevoking.Error != null)
								throw waitRevoking.Error;
					}
				}
				// Final step: ESC builds the PKCS#10 request for AccountId and it lands in
				// CertRequestPkcs10; this flow adds no serialNumber RDN.
				using (WaitForm wait = new WaitForm(new Action(() => GetCertRequestLanteVan20()),
					Resources.TelviLix_CreatingRequest))
				{
					if (wait.ShowDialog(wind) != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				// A TelviLixException passes through unchanged so callers keep codes such as
				// UserCanceled; anything else becomes InternalError carrying only the message
				// text.
				if (ex is TelviLixException) throw;
				throw new TelviLixException(ex.Message, ErrorCode.InternalError);
			}
		}

		/// <summary>
		/// Create drive for user at ESC REST
		/// </summary>
		public void CreateDriveForUser()
		{
			try
			{
				// Thrown inside the try, so the generic last catch replaces this message with its
				// own.
				if (string.IsNullOrEmpty(_urlRds))
				{
					throw new InvalidOperationException("No ESC Drive URL was specified");
				}
				HttpClient httpClient = new HttpClient(GetOperatorCertificate());
				EscRaRestApiConnector escConnector = new EscRaRestApiConnector(httpClient, _urlEsc, _urlRds);
				// The activation file is sent as its UTF-8 bytes in Base64, under a file name
				// taken from resources.
				DriveInitialData initialData = new DriveInitialData()
				{
					FileName = Resources.SealUserDataForm_ActivationFileName,
					Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(UserActivationFile))
				};
				// ScaID appends four zeros to AccountId: "123" gives 1230000. A non-numeric or too
				// long AccountId makes ulong.Parse throw, which ends in the generic catch.
				CreateDriveReq driveReq = new CreateDriveReq()
				{
					ScaID = ulong.Parse(AccountId + "0000"),
					MaxCapacity = DriveSize,
					AuID = AuthUserId,
					InitialData = initialData
				};
				// The idempotency key is new on every call, so repeating CreateDriveForUser sends
				// a different key each time.
				using (WaitForm waitForm = new WaitForm(new Action(() =>
                {
					// For idempotency key use GUID wich guarantees a sufficiently unique
					escConnector.CreateDrive(driveReq, Guid.NewGuid().ToString());
				}), Resources.SealUserDataForm_GenerateUser))
				{
					// Shown without an owner window, unlike the request flows.
					if(waitForm.ShowDialog() != DialogResult.OK && waitForm.Error != null)
						throw waitForm.Error;
				}
			}
			catch (EscFormatAnswerException formatEx)
			{
				// Each ESC failure type maps to its own localized message for the user, while the
				// details go only to the log.
				Log.Error("SealUserDataForm - Bad request for create drive for user: " + formatEx.Message);
				throw new InvalidOperationException("Při vytváření uživatelského disku nastala chyba.");
			}
			catch (EscForbiddenException forbiddenEx)
			{
				Log.Error("SealUserDataForm - Operator account does not have sufficient rights to create user drive: " + forbiddenEx.Message);
				throw new InvalidOperationException("Při generování disku pro uživatele nastala chyba.");
			}
			catch (EscConflictException conflictEx)
			{
				// A conflict is reported as a drive that already exists for this account.
				Log.Error("SealUserDataForm - Drive for user " + AccountId + " already ecxists.");
				throw new InvalidOperationException("Disk pro uživatele už existuje.");
			}
			catch (Exception ex)
			{
				// Catches everything else, including the missing-URL and number-parsing errors
				// raised above.
				Log.Error("SealUserDataForm - Error while creating user drive: " + ex.Message);
				throw new InvalidOperationException("Při generování dusku pro uživatele nastala chyba.");
			}
		}

		/// <summary>
		/// Send signed self-signed certificate and agreement (Only for DALNEVIO client).
		/// <param name="cert">Base64 encoded signed certificate</param>
		/// <param name="agreement">Base64 encoded signed agreement (optional, use null if no agreement)</param>
		/// </summary>
		public void AddCertificate(string cert, string certReqNumber, string agreement)
		{
			Log.Info("AddCertificate()");
			if (string.IsNullOrWhiteSpace(BillingType))
			{
				BillingType = "Q-PE:RS-CZ";
			}
			// AccountId is normally left by a request flow or set by the caller; cert, the signed
			// certificate, is always required.
			if (string.IsNullOrEmpty(AccountId))
				throw new TelviLixException("AccountId is null or empty", ErrorCode.BadParameter);
			if (string.IsNullOrEmpty(cert))
				throw new TelviLixException("Certificate is null or empty", ErrorCode.BadParameter);
			// An agreement is mandatory once a request number is given; an agreement without a
			// number is allowed and is sent with a null number.
			if (!string.IsNullOrEmpty(certReqNumber) && string.IsNullOrEmpty(agreement))
				throw new TelviLixException("Agreement is null or empty", ErrorCode.BadParameter);
			try
			{
				// The lambda reads BillingType when it runs, so it already sees the default
				// applied above.
				using (WaitForm wait = new WaitForm(new Action(() => AddCert(cert, certReqNumber, agreement, BillingType)),
					null))
				{
					if (wait.ShowDialog() != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}

			}
			catch (Exception ex)
			{
				Log.Error(ex);
				if (ex is TelviLixException) throw;
				throw new TelviLixException(ex.Message, ErrorCode.InternalError);
			}
		}

		public void GetAccountDetail()
		{
			try
			{
				Log.Info("GetPersonalId()");
				// AccountId must already come from a request flow or the property setter.
				if (string.IsNullOrWhiteSpace(AccountId))
				{
					throw new TelviLixException(
						"Account Id is no setted. You can call GetPersonalId() method after AddCertificate() method",
						ErrorCode.BadParameter);
				}
				// Runs GetAccountDetailAction without an owner window; as elsewhere, only a non-OK
				// result carrying an Error is rethrown.
				using (WaitForm waitGetUserCerts = new WaitForm(new Action(GetAccountDetailAction), null))
				{
					if (waitGetUserCerts.ShowDialog() != DialogResult.OK)
					{
						if (waitGetUserCerts.Error != null)
							throw waitGetUserCerts.Error;
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is TelviLixException) throw;
				// The caught exception is kept as inner exception here, unlike the message-only
				// wrapping in GetCertRequest.
				throw new TelviLixException("GetPerstonId failed with internall error", ex, ErrorCode.InternalError);
			}
		}

		public void GetCertRequestForScaWin(IntPtr hwnd, string issuerSKIDs, ApplicantType applicantType)
		{
			// The length check lets Substring(1, 2) below read indexes 1 and 2 safely.
			if (string.IsNullOrEmpty(WorldId) || WorldId.Length < 3)
			{
				throw new TelviLixException("World ID is not in correct format", ErrorCode.WrongWorldId);
			}

			GetRequestMainDialog frmGetRequestScaWinDialog = null;

			Log.Info("TelviLix - GetCertRequestForScaWin");
			try
			{
				if (string.IsNullOrWhiteSpace(BillingType))
				{
					BillingType = "Q-PE:RS-CZ";
				}

				// One certificate and one HttpClient serve both connectors here, while the private
				// helpers build a new client for each call.
				X509Certificate2 opCert = GetOperatorCertificate();
				HttpClient httpClient = new HttpClient(opCert);
				EscRaRestApiConnector escRaRestApiConnector = new EscRaRestApiConnector(httpClient, _urlEsc, _urlRds);
				CaRaCgiConnector caRaCgiConnector = new CaRaCgiConnector(RaNumCode, opCert, httpClient, _urlCa);

				// The operator's identity comes from ESC, and its roles decide whether the request
				// may start.
				GetMeResp infoAboutLoggedUser = escRaRestApiConnector.GetInfoAboutLoggedUser();
				if (infoAboutLoggedUser == null)
				{
					throw new TelviLixException("Info about operator is null", ErrorCode.UserInfoEmpty);
				}

				if (infoAboutLoggedUser.CurrentRoles == null || infoAboutLoggedUser.CurrentRoles?.Count <= 0)
				{
					throw new TelviLixException("Operator has not any role", ErrorCode.OperatorUnsupportedRole);
				}

				//Check operator authorization
				AuthRoles opraRole = WorldId.Substring(1, 2) == "02" ? AuthRoles.OpRA_RSeal : AuthRoles.OpRA_RS;
				// The role needed depends on WorldId characters at index 1 and 2: "X02..." needs
				// OpRA_RSeal, any other pair, such as in "X01...", needs OpRA_RS. The first role
				// with that AuthRole is checked.
				CurrentRole currentRole =
					infoAboutLoggedUser.CurrentRoles.FirstOrDefault(x =>
						x.AuthRole == opraRole);
				if (currentRole == null)
				{
					throw new TelviLixException($"Operator has not {opraRole} role", ErrorCode.OperatorUnsupportedRole);
				}
				// The role must be valid right now; a null NotAfter means it has no end.
				if (currentRole.NotBefore > DateTime.Now)
				{
					throw new TelviLixException($"Role {currentRole} for operator is not valid yet", ErrorCode.OperatorUnsupportedRole);
				}
				if (currentRole.NotAfter != null)
				{
					if (currentRole.NotAfter.Value < DateTime.Now)
					{
						throw new TelviLixException($"Role {currentRole} for operator expired", ErrorCode.OperatorUnsupportedRole);
					}
				}

				Application.EnableVisualStyles();
				try
				{
					// CatchException mode sends UI-thread exceptions to
					// Application.ThreadException, where HandleGUIException is attached below; the
					// mode cannot change after a window exists, so a failure is only logged.
					Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				}
				catch (Exception e)
				{
					Log.Error("Set exception handle mode for Windows form apps failed", e);
				}

				// The dialog runs the whole process itself and exposes the request, account info,
				// activation file, billing type and user certificate as properties.
				using (frmGetRequestScaWinDialog = new GetRequestMainDialog(escRaRestApiConnector,
							   caRaCgiConnector,
							   CaClient,
							   BillingType,
							   infoAboutLoggedUser.AuthUserId,
							   issuerSKIDs,
							   applicantType,
							   PreferedReaderName,
							   WorldId,
							   SamType,
							   PersonalData))
				{
					// ThreadException is a static event, so the handler is detached in finally;
					// otherwise it would keep the disposed dialog referenced and receive later
					// exceptions.
					Application.ThreadException += frmGetRequestScaWinDialog.HandleGUIException;
					DialogResult dialogResult;
					try
					{
						dialogResult = frmGetRequestScaWinDialog.ShowDialog();
					}
					finally
					{
						Application.ThreadException -= frmGetRequestScaWinDialog.HandleGUIException;
					}

					if (dialogResult == DialogResult.Cancel)
					{
						throw new TelviLixException("User cancelled operation",
							ErrorCode.UserCanceled);
					}

					// A result other than OK or Cancel is still accepted when the dialog produced
					// a PKCS#10 request; only an empty request turns it into InternalError.
					if (dialogResult != DialogResult.OK && string.IsNullOrWhiteSpace(frmGetRequestScaWinDialog.ReqPkcs10))
					{
						throw new TelviLixException($"Process was exited with unsupported status {dialogResult}",
							ErrorCode.InternalError);
					}
					//Get request successfully
					CertRequestPkcs10 = frmGetRequestScaWinDialog.ReqPkcs10;
					PersonalData = frmGetRequestScaWinDialog.PersonalData;
					// CreatedAccountInfo must be set by the dialog here; its AccountId and
					// AuthUserId are what CreateDriveForUser later uses.
					AccountId = frmGetRequestScaWinDialog.CreatedAccountInfo.AccountId;
					AuthUserId = frmGetRequestScaWinDialog.CreatedAccountInfo.AuthUserId;
					UserActivationFile = frmGetRequestScaWinDialog.UserActivationFile;
					// The dialog's billing type replaces the one passed in, so a later
					// AddCertificate uses it.
					BillingType = frmGetRequestScaWinDialog.CerBillingType;
					UserCert = frmGetRequestScaWinDialog.UserCert;

					// The full request text is written only at debug level.
					Log.Debug("CertRequest = " + CertRequestPkcs10);

					Log.Info("GetCertRequestForScaWin SUCCESSFULLY finished");
				}
			}
			catch (Exception ex)
			{
				Log.Error("GetCertRequestForScaWin FAILED!!!", ex);
				// Closes the dialog when it was created before the failure; it is still null when
				// the failure happened earlier, such as during the role checks.
				frmGetRequestScaWinDialog?.Close();
				if (ex is TelviLixException) throw;
				throw new TelviLixException("GetCertRequestForScaWin failed with internal error", ex,
					ErrorCode.InternalError);
			}
		}

		/// <summary>
		/// Try add attribute to person stored in ESC. If attribute exist, HttpConflictExcepion is thrown
		/// </summary>
		/// <param name="attributeName">Name of attribute</param>
		/// <param name="attributeValue">Value of attribute</param>
		public void AddAttribute(string attributeName, string attributeValue)
		{
			try
			{
				// PersonId comes from the account wizard, the Obelisk/TalvoZo form or the caller;
				// a new-account flow sets it to null, so this check fails then unless the caller
				// sets it.
				if (string.IsNullOrWhiteSpace(PersonId))
					throw new TelviLixException("PersonId is null or empty", ErrorCode.BadParameter);
				if (string.IsNullOrWhiteSpace(attributeName))
					throw new TelviLixException("attributeName is null or empty", ErrorCode.BadParameter);
				if (string.IsNullOrWhiteSpace(attributeValue))
					throw new TelviLixException("attributeValue is null or empty", ErrorCode.BadParameter);
				using (WaitForm wait = new WaitForm(new Action(() => AddPersonAttribute(attributeName, attributeValue)),
					Resources.TelviLix_ParirPersomalNumToRS))
				{
					if (wait.ShowDialog() != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}
			}
			catch (Exception ex)
			{
				Log.Error("AddPersonAttribute() FAILED!!!", ex);
				if (ex is TelviLixException) throw;
				throw new TelviLixException("AddPersonAttribute failed with internal error", ex,
					ErrorCode.InternalError);
			}
		}

		/// <summary>
		/// Sends activation flag of user to TalvoZo server
		/// </summary>
		/// <param name="userId">ID of user</param>
		/// <param name="activated">Activation flag</param>
		public void PutActivationInfoToTalvoZo(string userId, bool activated)
		{
			try
			{
				Log.Debug("PutActivationInfoToTalvoZo()...");
				if (_talvozoConfig == null)
					throw new TelviLixException("T-Mobile/ST config data are not initialized. Call InitTalvoZoSettings() first", ErrorCode.BadParameter);

				// userId and activated go unchecked to the TalvoZo connector.
				using (WaitForm wait = new WaitForm(new Action(() => PutAcFlagForTalvoZoUser(userId, activated)),
					Resources.TelviLix_SendingAcInfoToTalvozo))
				{
					if (wait.ShowDialog() != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}
			}
			catch (Exception ex)
			{
				Log.Error("PutActivationInfoToTalvoZo() FAILED!!!", ex);
				if (ex is TelviLixException) throw;
				throw new TelviLixException("PutActivationInfoToTalvoZo failed with internal error", ex,
					ErrorCode.InternalError);
			}
		}

		public void GetCertRequestGeneral(IntPtr hwnd, ApplicantType applicant)
		{
			try
			{
				Log.Debug("GetCertRequestGeneral()...");
				if (string.IsNullOrWhiteSpace(BillingType))
				{
					BillingType = "Q-PE:RS-CZ";
				}
				// Always General here, so the forms and EscUtils see this provider whatever an
				// earlier call set.
				_serviceProvider = ServiceProviders.General;
				_applicantType = applicant;
				// Taken from the form's checkbox; when true, GetCertRequestLanteVan20 adds a
				// serialNumber RDN built from the personal data.
				bool useForSkComm = false;
				IWin32Window wind = WinUtils.GetIWin32Window(hwnd);
				EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
				using (CertificateRequestForm frmRequest = new CertificateRequestForm(_serviceProvider, BillingType, escConnector, applicant))
				{
					frmRequest.WorldId = WorldId;
					if (PersonalData == null)
					{
						PersonalData = new PersonalData();
					}
					frmRequest.PersonalData = PersonalData;
					// If user pressed [Cancel] will be thrown exception for GUI exit
					if (frmRequest.ShowDialog(wind) != DialogResult.OK)
					{
						throw new TelviLixException("User canceled the request", ErrorCode.UserCanceled);
					}
					AccountId = frmRequest.AccountId;
					PersonalData = frmRequest.PersonalData;
					useForSkComm = frmRequest.CbCertForSkCommunication.Checked;
				}
				using (WaitForm waitGetUserCerts = new WaitForm(new Action(GetUserCerts),
						Resources.TelviLix_CheckAccountExistence))
				{
					if (waitGetUserCerts.ShowDialog(wind) != DialogResult.OK)
						if (waitGetUserCerts.Error != null)
							throw waitGetUserCerts.Error;
				}

				if (_userList != null && _userList.Users.Count > 0)
				{
					using (WaitForm waitAccountCerts = new WaitForm(new Action(GetAccountCerts),
						Resources.TelviLix_CheckAccountExistence))
					{
						if (waitAccountCerts.ShowDialog(wind) != DialogResult.OK)
							if (waitAccountCerts.Error != null)
								throw waitAccountCerts.Error;
					}
				}

				if (_accountCerts != null && _accountCerts.Count > 0)
				{
					// Unlike GetCertRequest, existing accounts always go to the wizard, opened
					// with General as provider.
					using (AccountWizardForm frmWizzard = new AccountWizardForm(_serviceProvider))
					{
						frmWizzard.PersonalData = PersonalData;
						frmWizzard.AccountCertificates = _accountCerts;
						if (frmWizzard.ShowDialog(wind) != DialogResult.OK)
						{
							throw new TelviLixException("User canceled the account wizard", ErrorCode.UserCanceled);
						}
						AccountStatus = frmWizzard.AccountStatus;
						_selectedAccountId = frmWizzard.SelectedAccountId;
						PersonId = frmWizzard.SelectedPersonId;
					}
				}
				else
				{
					AccountStatus = AccountStatus.New;
					PersonId = null;
				}

				if (AccountStatus == AccountStatus.RevokedAndNew)
				{
					using (WaitForm waitRevoking = new WaitForm(new System.Action(() => RevokeAccount(_selectedAccountId)),
						Resources.TelviLix_RevokingAccount))
					{
						if (waitRevoking.ShowDialog(wind) != DialogResult.OK)
							if (waitRevoking.Error != null)
								throw waitRevoking.Error;
					}
				}
				using (WaitForm wait = new WaitForm(new Action(() => GetCertRequestLanteVan20(useForSkComm)),
					Resources.TelviLix_CreatingRequest))
				{
					if (wait.ShowDialog(wind) != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}
			}
			catch (Exception ex)
			{
				Log.Error("GetLanteVanSkCertRequest() FAILED!!!", ex);
				if (ex is TelviLixException) throw;
				throw new TelviLixException("GetLanteVanSkCertRequest failed with internal error", ex,
					ErrorCode.InternalError);
			}
		}

		public void GetLantevanSkMandateCertRequest(IntPtr hwnd)
		{
			try
			{
				IWin32Window wind = WinUtils.GetIWin32Window(hwnd);
				// Only an empty BillingType gets this mandate default; a value left by an earlier
				// call or set by the caller is kept.
				if (string.IsNullOrWhiteSpace(BillingType))
				{
					BillingType = "Q-MA:RS-SK";
				}
				_serviceProvider = ServiceProviders.General;

				if (PersonalData == null)
				{
					PersonalData = new PersonalData();
				}

				EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
				// The window gets the raw handle, the current PersonalData, WorldId and connector;
				// the mandate details it returns are captured before the later steps.
				GetMandateCertReqWin frmRequest = new GetMandateCertReqWin(hwnd, PersonalData, WorldId, escConnector);
				// A false result counts as cancel.
				if (frmRequest.ShowDialog() == false)
				{
					throw new TelviLixException("User cancelled operation", ErrorCode.UserCanceled);
				}
				MandateData mandateInfo = frmRequest.GetMandateInfo();
				PersonalData = frmRequest.GetPersonalData();
				AccountId = frmRequest.GetAccountId();

				using (WaitForm waitGetUserCerts = new WaitForm(new Action(GetUserCerts),
						Resources.TelviLix_CheckAccountExistence))
				{
					if (waitGetUserCerts.ShowDialog(wind) != DialogResult.OK)
						if (waitGetUserCerts.Error != null)
							throw waitGetUserCerts.Error;
				}

				if (_userList != null && _userList.Users.Count > 0)
				{
					using (WaitForm waitAccountCerts = new WaitForm(new Action(GetAccountCerts),
						Resources.TelviLix_CheckAccountExistence))
					{
						if (waitAccountCerts.ShowDialog(wind) != DialogResult.OK)
							if (waitAccountCerts.Error != null)
								throw waitAccountCerts.Error;
					}
				}

				if (_accountCerts != null && _accountCerts.Count > 0)
				{
					using (AccountWizardForm frmWizzard = new AccountWizardForm(_serviceProvider))
					{
						frmWizzard.PersonalData = PersonalData;
						frmWizzard.AccountCertificates = _accountCerts;
						if (frmWizzard.ShowDialog(wind) != DialogResult.OK)
						{
							throw new TelviLixException("User canceled the account wizard", ErrorCode.UserCanceled);
						}
						AccountStatus = frmWizzard.AccountStatus;
						_selectedAccountId = frmWizzard.SelectedAccountId;
						PersonId = frmWizzard.SelectedPersonId;
					}
				}
				else
				{
					AccountStatus = AccountStatus.New;
					PersonId = null;
				}

				if (AccountStatus == AccountStatus.RevokedAndNew)
				{
					using (WaitForm waitRevoking = new WaitForm(new System.Action(() => RevokeAccount(_selectedAccountId)),
						Resources.TelviLix_RevokingAccount))
					{
						if (waitRevoking.ShowDialog(wind) != DialogResult.OK)
							if (waitRevoking.Error != null)
								throw waitRevoking.Error;
					}
				}

				// The mandate data chosen in the window shapes the subject that
				// GetCertRequestSkMandate adds.
				using (WaitForm wait = new WaitForm(new Action(() => GetCertRequestSkMandate(mandateInfo)),
					Resources.TelviLix_CreatingRequest))
				{
					if (wait.ShowDialog(wind) != DialogResult.OK)
						if (wait.Error != null)
							throw wait.Error;
				}
			}
			catch (Exception ex)
			{
				Log.Error("GetLantevanSkMandateCertRequest() FAILED!!!", ex);
				if (ex is TelviLixException) throw;
				throw new TelviLixException("GetLantevanSkMandateCertRequest() failed with internal error", ex,
					ErrorCode.InternalError);
			}
		}
		#endregion

		#region Private methods

		private void PutAcFlagForTalvoZoUser(string userId, bool activated)
		{
			// A new connector per call, built from the stored config that
			// PutActivationInfoToTalvoZo checked for null.
			RaTalvoZoConnector talvoZoConnector = new RaTalvoZoConnector(_talvozoConfig.UrlAddress, _talvozoConfig.Username, _talvozoConfig.Password);
			UpdateEmployeeInfoResp talvozoUpdateResponse = talvoZoConnector.PutActivatedFlagToTalvoZoUser(userId, activated);
			// Only the exact status text "OK" counts as success; the whole response goes into the
			// exception message.
			if (talvozoUpdateResponse.Status != "OK")
			{
				throw new TelviLixException($"TalvoZo server returned error response - {talvozoUpdateResponse}", ErrorCode.RaTalvoZoConnectorError);
			}
		}

		private X509Certificate2 GetOperatorCertificate()
		{
			Log.Info("GetOperatorCertificate()");
			// Looked up on every call, so each connector built by the helpers reads the store
			// again; a missing certificate stops the step with CertError.
			X509Certificate2 opCertificate = CertUtils.FindCertificateInStore(_operatorCert);
			if (opCertificate == null)
			{
				throw new TelviLixException(
					"Unable to find operator certificate in the current user's Windows certificate store",
					ErrorCode.CertError);
			}
			return opCertificate;
		}

		private void GetUserCerts()
		{
			Log.Info("CA: GetUserCerts()");
			// A new check starts from nothing, so no earlier person's users or accounts are offered.
			_userList = null;
			_accountCerts = null;
			// The CA is asked, across all billing types, for users with this name, surname, birth
			// date and birth number.
			CaGetUserCertsReq caGetUserCertsReq = new CaGetUserCertsReq()
			{
				Header = new CaGetUserCertsReqHeader(CaClient, null),
				Body = new CaGetUserCertsReqBody(new CaCertificateProperties(BillingTypes.GeAllBillingTypes()),
					new CaUserData()
					{
						Name = PersonalData.GivenName,
						Surname = PersonalData.Surname,
						BirthDate = PersonalData.BirthDate,
						BirthNumber = PersonalData.BirthNumber
					})
			};
			// A document is added only when a document number exists; its type and name travel
			// with it.
			if (!string.IsNullOrWhiteSpace(PersonalData.DocumentNumber))
			{
				caGetUserCertsReq.Body.UserData.Document = new CaDocument(PersonalData.DocumentType,
					PersonalData.DocumentNumber, PersonalData.DocumentName);
			}
			// The operator certificate goes to the connector itself while HttpClient is created
			// without one, unlike the ESC connectors.
			CaRaCgiConnector caConnector = new CaRaCgiConnector(RaNumCode, GetOperatorCertificate(), new HttpClient(), _urlCa);
			CaGetUserCertsResp caGetUserCertsResp = caConnector.PostGetUserCerts(caGetUserCertsReq);
			// Body.Ok must be present here; if it is missing, the error surfaces to the caller
			// through WaitForm.Error.
			_userList = caGetUserCertsResp.Body.Ok.UserList;
		}

		private void GetAccountCerts()
		{
			Log.Info("ESC: GetAccountCerts()");
			// A new empty list is set before the loop, so an exception mid-loop leaves only the
			// matches found so far.
			_accountCerts = new List<AccountCertificate>();
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			foreach (var user in _userList.Users)
			{
				foreach (var cert in user.CertificateList.Certificates)
				{
					EscGetExtCertDetailResp certDetail;
					try
					{
						Log.Info($"ESC: Getting account certificate SN={cert.SerialNumber} detail");
						certDetail = escConnector.GetExtCertDetail(cert.SerialNumber);
						Log.Info($"ESC connector: Account certificate SN={certDetail.SerialNumberDec} found");
					}
					catch (EscNotFoundException ex)
					{
						// A not-found carrying an ESC error body means this CA certificate has no
						// ESC record, and it is skipped; without a body the exception is rethrown
						// and ends the lookup.
						if (ex.EscErrorResponse == null)
							throw ;
						Log.Warn($"ESC connector: Account certificate SN={cert.SerialNumber} not found");
						continue;
					}
					Log.Info($"ESC: Getting account ID={certDetail.AccountId} detail");
					EscGetAccountResp accDetail = escConnector.GetAccount(certDetail.AccountId);
					Log.Info($"ESC connector: Account ID={accDetail.AccountId} found");
					if (accDetail.CurrentState == null) { throw new TelviLixException("Unable to get account status", ErrorCode.EscError); }
					// Both PEM texts are trimmed and compared byte for byte, so only surrounding
					// whitespace may differ; a match on a non-Revoked account is kept.
					Binary escPemCert = new Binary(Encoding.ASCII.GetBytes(certDetail.X509Pem.Trim()));
					Binary caPemCert = new Binary(Encoding.ASCII.GetBytes(cert.X509.Pem.Trim()));
					if (escPemCert.Equals(caPemCert) && accDetail.CurrentState.State != "Revoked")
					{
						// MatchType is copied from the CA user, recording how the CA matched that
						// person.
						_accountCerts.Add(
							new AccountCertificate(certDetail.AccountId, certDetail.PersonId, certDetail.Subject, certDetail.SerialNumberDec, escPemCert.ToArray())
							{ MatchType = user.MatchType });
						Log.Info($"Account certificate SN={certDetail.SerialNumberDec} added. (Account ID={accDetail.AccountId}, Person ID={certDetail.PersonId}, State={accDetail.CurrentState.State})");
					}
					else
					{
						Log.Info($"Account certificate SN={certDetail.SerialNumberDec} not included. (Account ID={accDetail.AccountId}, State={accDetail.CurrentState.State})");
					}
				}
			}
		}

		/// <summary>
		/// Builds the base request from PersonalData, _serviceProvider and BillingType via
		/// EscUtils, posts it for AccountId, and stores the PKCS#10 text ESC returns.
		/// </summary>
		private void GetCertRequestLanteVan20(bool addSerialNumToSubj = false)
		{
			Log.Info("ESC: GetCertRequestLanteVan20");
			EscAddCertRequestReq addCertReq = EscUtils.GetEscAddRequestReq(PersonalData, _serviceProvider, BillingType);
			if (addSerialNumToSubj)
			{
				if (PersonalData.Country.ToUpper() == "SK")
				{
					addCertReq.Subject.Add(new SubjectRdn("2.5.4.5", "PNOSK-" + PersonalData.BirthNumber));
				}
				else
				{
					// Other countries get the document type text, country, a dash and document
					// number, all upper-cased: type text "pas", country "cz" and number "ab1" give
					// "PASCZ-AB1".
					addCertReq.Subject.Add(new SubjectRdn("2.5.4.5", (Converter.DocumentTypeToString(PersonalData.DocumentType) + PersonalData.Country + "-" + PersonalData.DocumentNumber).ToUpper()));
				}
			}
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			EscAddCertRequestResp addCertResp = escConnector.PostAddCertRequest(AccountId, addCertReq);
			CertRequestPkcs10 = addCertResp.Pkcs10;
		}

		private void GetCertRequestSkMandate(MandateData mandateInfo)
		{
			Log.Info("ESC: GetCertRequestSkMandate");
			EscAddCertRequestReq addCertReq = EscUtils.GetEscAddRequestReq(PersonalData, _serviceProvider, BillingType);
			 addCertReq.Subject.Add(new SubjectRdn("2.5.4.5", PersonalData.OrganizationIdentifier));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.6", PersonalData.OrganizationIdentifier?.Substring(3, 2)));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.3", PersonalData.GivenName + " " + PersonalData.Surname + " OPRÁVNENIE " + mandateInfo.MandateId));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.5", (Converter.DocumentTypeToString(PersonalData.DocumentType) + PersonalData.Country + "-" + PersonalData.DocumentNumber).ToUpper()));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.10", "MANDANT " + mandateInfo.MandantOrg));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.5", "MANDANT NTRSK-" + mandateInfo.MandantOrgIdentifier));
			addCertReq.Subject.Add(new SubjectRdn("2.5.4.97", "MANDANT NTRSK-" + mandateInfo.MandantOrgIdentifier));
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			EscAddCertRequestResp addCertResp = escConnector.PostAddCertRequest(AccountId, addCertReq);
			CertRequestPkcs10 = addCertResp.Pkcs10;
		}

		/// <summary>
		/// Revokes by posting a "Revoked" state; reason defaults to null, and the callers in this
		/// class pass none.
		/// </summary>
		private void RevokeAccount(string accountId, string reason = null)
		{
			Log.Info($"ESC: RevokeAccount(AccountId={accountId})");
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			EscAddAccountStateReq accountStateReq = new EscAddAccountStateReq()
			{ Reason = reason, State = "Revoked" };
			escConnector.PostAddAccountState(accountId, accountStateReq);
		}

		private void AddCert(string cert, string certReqNumber, string agreement, string billingType)
		{
			Log.Info("ESC: AddCert()");
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			EscCertIssuanceAgreement escCerIssuanceAgreement = null;
			// The agreement object is sent only when agreement text exists; PersonId from the
			// wizard or the caller ties the certificate to a person, and billingType becomes
			// CertType.
			if (!string.IsNullOrEmpty(agreement))
			{
				escCerIssuanceAgreement = new EscCertIssuanceAgreement()
				{
					CertificateRequestNumber = certReqNumber,
					DocumentToBeSigned = agreement
				};
			}
			EscAddCertReq escAddCertReq = new EscAddCertReq()
			{
				X509Pem = cert,
				AgreementOnCertificateIssuance = escCerIssuanceAgreement,
				PersonId = PersonId,
				CertType = billingType
			};
			escConnector.PostAddCert(AccountId, escAddCertReq);
		}

		private void GetAccountDetailAction()
		{
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			EscGetAccountResp escGetAccountResp = escConnector.GetAccount(AccountId);
			// Only a response with a non-blank PersonId replaces AccountDetails; otherwise the
			// previous value stays.
			if (escGetAccountResp != null && !string.IsNullOrWhiteSpace(escGetAccountResp.PersonId))
			{
				AccountDetails = new AccountDetails()
				{
					PersonId = escGetAccountResp.PersonId
				};
			}
		}

		private void AddPersonAttribute(string attributeName, string attributeValue)
		{
			EscRaRestApiConnector escConnector = new EscRaRestApiConnector(new HttpClient(GetOperatorCertificate()), _urlEsc, _urlRds);
			AddNewAttributeReq addNewAttributeReq = new AddNewAttributeReq(attributeName, attributeValue);
			// PersonId must already be set; AddAttribute checks it before starting this action.
			escConnector.AddAttributeToPerson(PersonId, addNewAttributeReq);
		}
		#endregion
	}
}
