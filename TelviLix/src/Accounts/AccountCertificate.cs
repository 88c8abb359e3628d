/*
 * Holds one certificate bound to an account and person, keeping the parsed X.509 object alongside
 * its identifiers. It also turns a numeric match code into a localized label.
 */
using System.Security.Cryptography.X509Certificates;
using TelviLix.Properties;

namespace TelviLix.Accounts
{
    public class AccountCertificate
    {
        /// <summary>
        /// The DER bytes are parsed at once, so malformed certificate data makes construction throw
        /// rather than yield a half-built object.
        /// </summary>
        public AccountCertificate(string accountId, string personId, string subject, string serialNumberDec, byte[] x509Der)
        {
            AccountId = accountId;
            PersonId = personId;
            Subject = subject;
            SerialNumberDec = serialNumberDec;
            X509 = new X509Certificate2(x509Der);
        }

        public string AccountId { get; }
        public string PersonId { get; }
        public string Subject { get; }
        public string SerialNumberDec { get; set; }
        public string MatchType { get; set; }
        public X509Certificate2 X509 { get; }

        /// <summary>
        /// Null or empty MatchType gives an empty string. Known codes map to resource text, so "2"
        /// yields the birth-number label followed by " (2)". Any other code, such as "7", gives the
        /// undefined label followed by " (7)".
        /// </summary>
        public string GetMatchTypeStr()
        {
            if (string.IsNullOrEmpty(MatchType))
            {
                return string.Empty;
            }

            var str = MatchType switch
            {
                "1" => Resources.AccountCertificate_Document,
                "2" => Resources.AccountCertificate_BirthNumber,
                "3" => Resources.AccountCertificate_NameAndBirthDate,
                _ => Resources.AccountCertificate_Undefined,
            };

            return $"{str} ({MatchType})";
        }
    }
}
