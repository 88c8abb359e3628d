/*
 * Defines the COM-visible surface of the main component. Callers set account, person, billing and
 * reader properties and call the initialization and logging methods, which take endpoint URLs,
 * credentials, language and log settings. The remaining methods request and add certificates, add
 * attributes, read account details, report activation and create a drive for the user. Results
 * come back through read-only properties such as the certificate request and the user certificate.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("A9F6C4CB-3867-4D80-9270-DB283D0C6A7C")]
    [ComVisible(true)]
    public interface ITelviLix
    {
        string AccountId { get; set; }
        AccountStatus AccountStatus { get; }
        string WorldId { get; set; }
        string PersonId { get; set; }
        PersonalData PersonalData { get; set; }
        /// <summary>
        /// This property is read-only and holds the PKCS#10 certificate request that the request
        /// methods produce.
        /// </summary>
        string CertRequestPkcs10 { get; }
        int RaNumCode { get; set; }
        string CaClient { get; set; }
        string HelpdeskEmail { get; set; }
        IAccountDetails AccountDetails { get; set; }
        string BillingType { get; set; }
        string UserActivationFile { get; set; }
        int AuthUserId { get; set; }
        int DriveSize { get; set; }
        string PreferedReaderName { get; set; }
        /// <summary>
        /// This property is read-only, so callers can read the user certificate but cannot set it.
        /// </summary>
        string UserCert { get; }
        SamTypes SamType { get; set; }

        void Init(string urlEsc, string urlCa, string operatorCert, string langId, string urlRds);
        void InitTalvoZoSettings(string urlTalvoZo, string username, string password, string companyIdToBillingType);
        void SetLogLevelOnDebug();
        void InitLog(string logFile);
        /// <summary>
        /// The request-building methods take a native window handle as nint.
        /// </summary>
        void GetCertRequest(nint hWnd, ServiceProviders serviceProvider);
        void AddCertificate(string cert, string certReqNumber, string agreement);
        void GetAccountDetail();
        void GetCertRequestForScaWin(nint hwnd, string issuerSKIDs, ApplicantType applicantType);
        void AddAttribute(string attributeName, string attributeValue);
        void PutActivationInfoToTalvoZo(string userId, bool activated);
        void GetCertRequestGeneral(nint hwnd, ApplicantType applicant);
        void GetLantevanSkMandateCertRequest(nint hwnd);
        void CreateDriveForUser();
    }
}
