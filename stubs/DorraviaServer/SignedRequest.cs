// Stand-in for the DORRAVIA server (see DorraviaServer.cs): reads a request as the RA clients send it,
// a PEM "PKCS7" attached signature over the request XML, with the RA code as an unsigned attribute.
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;

namespace DorraviaServer
{
    public class SignedRequest
    {
        public const string RaCodeOid = "1.3.6.1.4.1.23624.4.4";

        /// <summary>Certificate of the operator who signed the request.</summary>
        public X509Certificate Signer { get; private set; }

        /// <summary>RA code as sent: the digits of the unsigned attribute's integer.</summary>
        public string RaCode { get; private set; }

        public XmlDocument Xml { get; private set; }

        public string SubType => Xml.SelectSingleNode("/DORTELOR/Request/Header/SubType")?.InnerText;

        public XmlNode Body => Xml.SelectSingleNode("/DORTELOR/Request/Body");

        /// <summary>Checks the signature and reads the RA code and the XML; throws with a message for the error answer.</summary>
        public static SignedRequest Read(string pem)
        {
            int begin = pem.IndexOf("-----BEGIN PKCS7-----", StringComparison.Ordinal);
            int end = pem.IndexOf("-----END PKCS7-----", StringComparison.Ordinal);
            if (begin < 0 || end < begin)
                throw new FormatException("request is not a PEM PKCS7");
            byte[] der = Convert.FromBase64String(pem.Substring(begin + 21, end - begin - 21));

            var cms = new CmsSignedData(der);
            SignerInformation signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().FirstOrDefault();
            if (signer == null)
                throw new FormatException("request has no signer");
            X509Certificate cert = cms.GetCertificates("Collection").GetMatches(signer.SignerID).Cast<X509Certificate>().FirstOrDefault();
            if (cert == null)
                throw new FormatException("request does not carry the signer's certificate");
            if (cms.SignedContent == null || !signer.Verify(cert))
                throw new FormatException("signature of the request is not valid");

            var attr = signer.UnsignedAttributes?[new DerObjectIdentifier(RaCodeOid)];
            if (attr == null || attr.AttrValues.Count == 0)
                throw new FormatException("request has no RA code");

            var xml = new XmlDocument();
            xml.LoadXml(Encoding.UTF8.GetString((byte[])cms.SignedContent.GetContent()).TrimStart('\uFEFF'));
            return new SignedRequest
            {
                Signer = cert,
                RaCode = DerInteger.GetInstance(attr.AttrValues[0]).Value.ToString(),
                Xml = xml
            };
        }

        /// <summary>The RA code as the clients send it: ASCII codes joined, "0" between them for a two-letter code.</summary>
        public static string EncodeRaCode(string code)
        {
            byte[] values = Encoding.ASCII.GetBytes(code);
            return string.Join(code.Length == 2 ? "0" : "", values.Select(v => v.ToString()));
        }
    }
}
