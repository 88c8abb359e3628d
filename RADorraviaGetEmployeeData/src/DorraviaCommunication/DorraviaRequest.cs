/*
 * Base class for requests to the DORRAVIA server. Send wraps a header and body into request XML,
 * signs its UTF-8 bytes as CMS/PKCS#7 with the operator certificate, and posts the PEM text over
 * HTTP. Signing computes a SHA-256 signature with SignedCms, then reopens the encoding with
 * BouncyCastle to attach the RA code, as an integer, in an unsigned attribute on the signer. The
 * response text is returned only on HTTP 200; any other outcome is logged and thrown as a plain
 * Exception.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using log4net;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;

namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    /// <summary>
    /// Request to DORRAVIA server: xml signed by operator certificate (PKCS#7 PEM with RA code) posted to server url
    /// </summary>
    public abstract class DorraviaRequest
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DorraviaRequest));

        // OIDs
        private static readonly string sha256OID = "2.16.840.1.101.3.4.2.1";
        private static readonly string dortelorRAOID = "1.3.6.1.4.1.23624.4.4";

        protected DorraviaRequest(string url, string client, string language, string codeRA)
        {
            Url = url;
            Client = client;
            Language = language;
            CodeRA = codeRA;
        }

        public string Url { get; private set; }
        public string Client { get; private set; }
        public string Language { get; private set; }
        public string CodeRA { get; private set; }

        /// <summary>
        /// Creates request xml, signs it and posts it to DORRAVIA, returns the answer
        /// </summary>
        protected string Send(HeaderObject.SubTypes subType, string body, X509Certificate2 cert)
        {
            log.Info(subType + " - creating request xml");
            string xml = XmlUtils.GetRequestXml(new HeaderObject(subType, Client, Language).ToString(), body);

            log.Info(subType + " - signing request");
            string signedData = CreatePKCS7SignedData(cert, Encoding.UTF8.GetBytes(xml), EncodeCodeRAToInt32(CodeRA));

            log.Info(subType + " - sending request on server. Server url - " + Url);
            return PostCARequest(Url, Encoding.UTF8.GetBytes(signedData));
        }

        private static string CreatePKCS7SignedData(X509Certificate2 certificate, byte[] data, int raId)
        {
            // detached is false, so the XML is embedded and the server gets content and signature
            // in one blob.
            SignedCms signedCms = new SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(data), false);
            // EndCertOnly includes only the signer's certificate, not its chain.
            CmsSigner cmsSigner = new CmsSigner(certificate)
            {
                DigestAlgorithm = new Oid(sha256OID),
                IncludeOption = X509IncludeOption.EndCertOnly,
                Certificate = certificate
            };
            // silent false lets Windows prompt, for example for a PIN, when the key needs it.
            signedCms.ComputeSignature(cmsSigner, false);

            // The RA attribute is added after signing and as unsigned, so the signature does not
            // cover it and is not changed by it.
            var attributes = new Asn1EncodableVector();
            attributes.Add(new Org.BouncyCastle.Asn1.Cms.Attribute(new DerObjectIdentifier(dortelorRAOID), new DerSet(new DerInteger(raId))));

            CmsSignedData signedD = new CmsSignedData(signedCms.Encode());
            SignerInformation signer = null;
            // SignedCms was given one signer, so the first signer is the only one.
            foreach (object o in signedD.GetSignerInfos().GetSigners())
            {
                signer = (SignerInformation)o;
                break;
            }

            IList signerInfos = new ArrayList();
            // ReplaceUnsignedAttributes returns a new signer and leaves signedD unchanged;
            // ReplaceSigners below puts the new signer into the message.
            signerInfos.Add(SignerInformation.ReplaceUnsignedAttributes(signer, new AttributeTable(attributes)));

            byte[] encodedMessage = CmsSignedData.ReplaceSigners(signedD, new SignerInformationStore(signerInfos)).GetEncoded();
            // InsertLineBreaks wraps the Base64 text every 76 characters.
            string base64Data = Convert.ToBase64String(encodedMessage, Base64FormattingOptions.InsertLineBreaks);

            return "-----BEGIN PKCS7-----" + '\n' + base64Data + '\n' + "-----END PKCS7-----";
        }

        private static string PostCARequest(string url, byte[] content)
        {
            string errMsg;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.ContentType = "text/plain";
                // ContentLength is set before GetRequestStream, and the bytes written must match
                // it.
                req.ContentLength = content.Length;
                req.Method = "POST";
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    // GetResponse throws for 4xx and 5xx, but another status it returns, such as
                    // 204, falls through to the error.
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader rdr = new StreamReader(resp.GetResponseStream()))
                        {
                            string respText = rdr.ReadToEnd();
                            log.Debug("Response from DORRAVIA: \n" + respText);
                            return respText;
                        }
                    }
                    errMsg = "DORRAVIA returned status: " + resp.StatusCode.ToString();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including WebException from GetResponse, is rethrown as a plain
                // Exception carrying only the message text.
                log.Error("Exception occurred while trying to communicate with DORRAVIA: " + ex.Message);
                throw new Exception("Exception occurred while trying to communicate with DORRAVIA: " + ex.Message);
            }

            log.Error(errMsg);
            throw new Exception(errMsg);
        }

        /// <summary>
        /// Encode from ASCII chars to Int32 value (char codes joined, with "0" between them for two-char code)
        /// </summary>
        private static int EncodeCodeRAToInt32(string codeRA)
        {
            // Encoding.ASCII turns each non-ASCII character into '?' (63).
            byte[] values = Encoding.ASCII.GetBytes(codeRA);
            string result = string.Empty;
            for (int i = 0; i < values.Length; i++)
            {
                result += values[i].ToString();
                // Example: 'AB' gives bytes 65 and 66, joined as "65066"; a three-character code
                // 'ABC' gets no separators and gives "656667".
                if (i != values.Length - 1 && codeRA.Length == 2)
                    result += "0";
            }
            // Empty input gives "" and a FormatException; five characters such as 'ABCDE' give
            // 6566676869, which exceeds Int32.MaxValue and throws OverflowException.
            return Convert.ToInt32(result);
        }
    }
}
