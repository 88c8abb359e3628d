/*
 * Reads the subject distinguished name of an X.509 certificate and returns its common name.
 * FindCertCommonName parses the subject's raw DER bytes with BouncyCastle and pairs each attribute
 * OID with its value. Each pair goes through ConvertOid, which maps the standard X.520 attribute
 * OIDs under 2.5.4 to short labels such as "CN" or "O". The first pair labelled "CN" supplies the
 * result.
 */
using Org.BouncyCastle.Asn1.X509;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace WelviTia.Utils
{
    public static class CertificateUtils
    {
        /// <summary>
        /// Find CommonName in certificate
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string FindCertCommonName(X509Certificate2 cert)
        {
            // BouncyCastle exposes the parsed name as two parallel lists, one of OIDs and one of
            // values, in the order the attributes appear in the encoded subject.
            X509Name x509Name = X509Name.GetInstance(cert.SubjectName.RawData);
            IList oidList = x509Name.GetOidList();
            IList valList = x509Name.GetValueList();

            ICollection<Tuple<string, string>> tupleList = new List<Tuple<string, string>>();

            // Entry i of the OID list belongs to entry i of the value list, so both lists are
            // walked by the same index. Every attribute is converted, not just the common name.
            for (int i = 0; i < oidList.Count; i++)
            {
                tupleList.Add(ConvertOid(oidList[i].ToString(), valList[i].ToString()));
            }

            // Finds right tuple and return only CommonName member  
            return tupleList?.FirstOrDefault(t => t.Item1 == "CN")?.Item2;
        }
        private static Tuple<string, string> ConvertOid(string oid, string value)
        {
            switch (oid)
            {
                case "2.5.4.3":
                    return new Tuple<string, string>("CN", value);
                case "2.5.4.4":
                    return new Tuple<string, string>("SN", value);
                case "2.5.4.5":
                    return new Tuple<string, string>("serialNumber", value);
                case "2.5.4.6":
                    return new Tuple<string, string>("C", value);
                case "2.5.4.7":
                    return new Tuple<string, string>("L", value);
                case "2.5.4.8":
                    return new Tuple<string, string>("ST", value);
                case "2.5.4.9":
                    return new Tuple<string, string>("streetAddress", value);
                case "2.5.4.10":
                    return new Tuple<string, string>("O", value);
                case "2.5.4.11":
                    return new Tuple<string, string>("OU", value);
                case "2.5.4.12":
                    return new Tuple<string, string>("T", value);
                case "2.5.4.17":
                    return new Tuple<string, string>("postalCode", value);
                case "2.5.4.42":
                    return new Tuple<string, string>("GN", value);
                case "2.5.4.43":
                    return new Tuple<string, string>("initials", value);
                case "2.5.4.44":
                    return new Tuple<string, string>("generation", value);
                case "2.5.4.97":
                    return new Tuple<string, string>("organizationIdentifier", value);
                default:
                    return new Tuple<string, string>("", value);
            }
        }
    }
}
