/*
 * Stand-in for the CA's RA CGI that TelviLix's CaRaCgiConnector calls (one project holds the four server
 * stand-ins of 008; see StandInServer.cs). Plain HTTP on 127.0.0.1, any path. It reads the PEM PKCS#7 the code
 * posts, checks the signature against the signer certificate in it and the RA number in the unsigned attribute
 * 1.3.6.1.4.1.23624.4.4 (the registry's raNumbers), reads the "racom/getusercerts" request inside and answers
 * DORTELOR/Answer with the registry's persons that match and their valid certificates of the asked billing types.
 * MatchType: 1 document, 2 birth number, 3 name, surname and birth date. Errors: Body/Status "error" and
 * Body/Error{Code, Message}, with HTTP 200.
 */
using System;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;

namespace TelviLixServers
{
    public sealed class CaServer : StandInServer
    {
        private const string RaNumberOid = "1.3.6.1.4.1.23624.4.4";
        private readonly Registry _reg;

        public CaServer(int port, Registry registry) : base(port)
        {
            _reg = registry;
        }

        private static Reply Answer(string subType, string body) => new Reply
        {
            Status = 200, ContentType = "text/xml",
            Body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><DORTELOR><Answer><Header><Type>racom</Type><SubType>"
                   + subType + "</SubType></Header><Body>" + body + "</Body></Answer></DORTELOR>"
        };

        private static Reply Error(string subType, string code, string message) =>
            Answer(subType, $"<Status>error</Status><Error><Code>{code}</Code><Message>{SecurityElement.Escape(message)}</Message></Error>");

        protected override Reply Handle(HttpListenerRequest request, string body)
        {
            byte[] content;
            try
            {
                var der = Convert.FromBase64String(string.Concat(body.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim())));
                var signed = new CmsSignedData(der);
                var signer = signed.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                var cert = signed.GetCertificates("Collection").GetMatches(signer.SignerID).Cast<X509Certificate>().Single();
                if (!signer.Verify(cert))
                    return Error("getusercerts", "SIGNATURE", "The signature does not verify");
                var raAttr = signer.UnsignedAttributes?[new DerObjectIdentifier(RaNumberOid)];
                var raNumber = raAttr == null ? (int?)null : DerInteger.GetInstance(raAttr.AttrValues[0]).Value.IntValue;
                if (raNumber == null || !_reg.RaNumbers.Contains(raNumber.Value))
                    return Error("getusercerts", "RA", $"RA number {raNumber} is not known");
                var stream = new System.IO.MemoryStream();
                signed.SignedContent.Write(stream);
                content = stream.ToArray();
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                return Error("getusercerts", "FORMAT", "The request is not a signed PKCS#7: " + e.Message);
            }
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(content));
            var req = doc.SelectSingleNode("DORTELOR/Request");
            var subType = req?.SelectSingleNode("Header/SubType")?.InnerText;
            if (req?.SelectSingleNode("Header/Type")?.InnerText != "racom" || subType != "getusercerts")
                return Error(subType ?? "", "UNSUPPORTED", "Only racom/getusercerts is served");
            if (string.IsNullOrEmpty(req.SelectSingleNode("Header/Client")?.InnerText))
                return Error(subType, "CLIENT", "Header/Client is empty");
            var billingTypes = req.SelectNodes("Body/CertificateProperties/BillingType").Cast<XmlNode>().Select(n => n.InnerText).ToList();
            string Field(string path) => req.SelectSingleNode("Body/UserData/" + path)?.InnerText;

            var users = new StringBuilder();
            lock (_reg)
            {
                foreach (var person in _reg.Persons)
                {
                    var matchType =
                        Field("Document/Number") != null && Field("Document/Number") == person.DocumentNumber && Field("Document/Type") == person.DocumentType ? "1"
                        : Field("BirthNumber") != null && Field("BirthNumber") == person.BirthNumber ? "2"
                        : Field("Name") == person.GivenName && Field("Surname") == person.Surname && Field("BirthDate") == person.BirthDate ? "3"
                        : null;
                    if (matchType == null)
                        continue;
                    var certs = _reg.Certificates.Where(c => c.PersonId == person.PersonId && c.State == "Valid"
                                                             && (billingTypes.Count == 0 || billingTypes.Contains(c.BillingType)));
                    users.Append("<User><CertificateList>");
                    foreach (var c in certs)
                        users.Append($"<Certificate sn=\"{c.Sn}\"><X509><PEM>{SecurityElement.Escape(c.Pem)}</PEM></X509>"
                                     + $"<BillingType>{c.BillingType}</BillingType></Certificate>");
                    users.Append($"</CertificateList><MatchType>{matchType}</MatchType></User>");
                }
            }
            return Answer(subType, $"<Status>ok</Status><Ok><UserList>{users}</UserList></Ok>");
        }
    }
}
