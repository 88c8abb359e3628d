/*
 * Keeps the endpoint, CodeRA, client info and language that every request is built from. It
 * resolves OperatorCertificate from the caller's PEM text by matching its serial number in the
 * current user's personal store. If nothing matches, construction fails with an exception that
 * names the certificate subject.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace RADorraviaGetEmployeeData.Models
{
    /// <summary>
    /// Data given by the caller in Init
    /// </summary>
    public class StartupDataModel
    {
        public StartupDataModel(string dorraviaUrl, string codeRA, string clientInfo, string language, string certPem)
        {
            DorraviaUrl = dorraviaUrl;
            CodeRA = codeRA;
            ClientInfo = clientInfo;
            Language = language;

            // the operator certificate with its private key is taken from the current user's store
            var configCert = new X509Certificate2(Encoding.UTF8.GetBytes(certPem));
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            // validOnly is true, so only certificates that pass validation on this machine can
            // match. The first match is used, and the certificate parsed from the PEM is then
            // discarded.
            var certCollection = store.Certificates.Find(X509FindType.FindBySerialNumber, configCert.SerialNumber, true);
            store.Close();
            if (certCollection.Count == 0)
            {
                throw new Exception("Operator certificate " + configCert.Subject + " was not found in the current user's store");
            }
            OperatorCertificate = certCollection[0];
        }

        public string DorraviaUrl { get; private set; }
        public string CodeRA { get; private set; }
        public string ClientInfo { get; private set; }
        public string Language { get; private set; }
        public X509Certificate2 OperatorCertificate { get; private set; }
        public string AllowedReqTypes { get; set; }
        public bool AllowOnlyOnCardCerts { get; set; }
    }
}
