using log4net;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace TelviLix.Utils
{
    internal static class CertUtils
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (CertUtils));

        private const string PemCertRequestBegin = "-----BEGIN CERTIFICATE REQUEST-----";
        private const string PemCertRequestEnd = "-----END CERTIFICATE REQUEST-----";
        /// <summary>
        /// Returns the certificate belonging to the signing certificate.
        /// </summary>
        /// <param name="certPem">Signing certificate.</param>
        /// <returns></returns>
        public static X509Certificate2 FindCertificateInStore(string certPem)
        {
            Log.Debug($"FindCertificateInStore({certPem})..");
            if (string.IsNullOrEmpty(certPem))
            {
                Log.Error("FindCertificateInStore() - certPem is NullOrEmpty.");
                return null;
            }

            using (X509Store store = new X509Store("MY", StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                string findValue;
                using (X509Certificate2 pemCert = new X509Certificate2(System.Text.Encoding.UTF8.GetBytes(certPem)))
                {
                    findValue = pemCert.Thumbprint;
                }
                if (string.IsNullOrEmpty(findValue))
                {
                    Log.Error("FindCertificateInStore() - findValue is NullOrEmpty.");
                    return null;
                }

                return
                    store.Certificates.Find(X509FindType.FindByThumbprint, findValue, true)
                         .OfType<X509Certificate2>()
                         .FirstOrDefault();
            }
        }

        /// <summary>
        /// Checks whether a string has a specified format of PEM certificate.
        /// </summary>
        /// <param name="pkcs10">The string to be examined.</param>
        /// <returns></returns>
        public static bool IsPemCertificateRequest(string pkcs10)
        {
            return !string.IsNullOrEmpty(pkcs10) && 
                  (pkcs10.StartsWith(PemCertRequestBegin)) &&
                  (pkcs10.TrimEnd().EndsWith(PemCertRequestEnd));
        }

        /// <summary>
        /// Packages the data in PEM format.
        /// </summary>
        /// <param name="pkcs10">The string to be packaged.</param>
        /// <returns></returns>
        public static string PemEncodeCertificateRequest(string pkcs10)
        {
            StringBuilder strB = new StringBuilder();

            strB.AppendLine(PemCertRequestBegin);
            for (int i = 0; i < pkcs10.Length; i += 64)
            {
                int length = Math.Min(i + 64, pkcs10.Length) - i;
                strB.AppendLine(pkcs10.Substring(i, length));
            }

            strB.AppendLine(PemCertRequestEnd);

            return strB.ToString();
        }

        /// <summary>
        /// Extracts CommonName field from the certificate subject field.
        /// </summary>
        /// <param name="subject">Certificate subject field.</param>
        /// <returns></returns>
        public static string GetCertificateCommonName(string subject)
        {
            if (string.IsNullOrWhiteSpace(subject))
            {
                return null;
            }

            string[] attributes = subject.Split(new string[]{ ", "}, StringSplitOptions.RemoveEmptyEntries);

            if ((attributes != null) && (attributes.Length > 0))
            {
                foreach (string attribute in attributes)
                {
                    string[] keyValuePair = attribute.Split('=');

                    if ((keyValuePair.Length == 2) &&
                        (keyValuePair[0] == "CN"))
                    {
                        return keyValuePair[1];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check environment value in authority key identified of certificate.
        /// </summary>
        /// <param name="issuerSKIDs">Issuer subject key identifiers to check.</param>
        /// <param name="certificate">X509Certiifcate2 for checking.</param>
        /// <returns>true if process was successfull. false - something is wrong</returns>
        public static bool CheckAuthCertificate(string issuerSKIDs, X509Certificate2 certificate)
        {
            if(string.IsNullOrWhiteSpace(issuerSKIDs) || (certificate == null))
            {
                return true;
            }

            string[] issuerSKIDsArray = issuerSKIDs.Split(new string[] { "\n", System.Environment.NewLine }, 
                                                                          StringSplitOptions.RemoveEmptyEntries);

            X509ExtensionEnumerator extEnumerator = certificate.Extensions.GetEnumerator();

            while(extEnumerator.MoveNext())
            {
                X509Extension certExt = extEnumerator.Current;

                if(certExt.Oid.Value == "2.5.29.35")
                {
					/* 2.5.29.35 - authority key identifier extension */
                    AsnEncodedData extensionData = new AsnEncodedData(certExt.Oid, certExt.RawData);

                    string certFormatedData = extensionData.Format(false);

                    foreach (string skID in issuerSKIDsArray)
                    {
                        if(certFormatedData.Contains(skID))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }

            // no 2.5.29.35 ext (authority key identifier extension) found
            return true;
        }

        /// <summary>
        /// Check that local time is valid
        /// </summary>
        /// <param name="certificate">X509 certificate</param>
        /// <param name="timeToVerify">time to verify</param>
        /// <returns>true if that time is valid for certificate</returns>
        public static bool IsCertificateLocalTimeValid(X509Certificate2 certificate, DateTime timeToVerify)
        {
            return ((timeToVerify <= certificate.NotAfter) && (timeToVerify >= certificate.NotBefore));
        }
    }
}
