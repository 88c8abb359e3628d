/*
 * Sends requests to a DORRAVIA server as signed CMS messages and returns the server's reply text.
 * Each public method follows the same order: build an XML request string, sign its UTF-8 bytes
 * with CreatePKCS7SignedData, then post the PEM-style result with PostCARequest. Signing embeds
 * the XML in a CMS SignedData with a SHA-256 digest, made with the caller's certificate. It then
 * adds the RA code, turned into an integer by EncodeCodeRAToInt32, as an unsigned attribute.
 * Failures in signing or in the HTTP exchange surface as exceptions; no method returns an error
 * value.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.CodeDom;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using System.Collections;

namespace WelviTia.Utils
{
    /// <summary>
    /// DORRAVIA communication.
    /// </summary>
    public static class DORRAVIACommunication
    {
        /// <summary>
        /// Shared logger named after this class. Request steps are logged at Info level and the raw
        /// server response at Debug level.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // OIDs
        private static readonly string sha256OID = "2.16.840.1.101.3.4.2.1";
        private static readonly string pkcs7DataOID = "1.2.840.113549.1.7.1";
        /// <summary>
        /// Attribute type of the RA code attribute that is added to the signer info after signing.
        /// </summary>
        private static readonly string dortelorRAOID = "1.3.6.1.4.1.23624.4.4";

        /// <summary>
        /// Get consigment stock from DORRAVIA server
        /// </summary>
        /// <param name="cert">Certificate</param>
        /// <param name="dorraviaUrl">DORRAVIA server url</param>
        /// <param name="client">Client</param>
        /// <param name="language">Answer language</param>
        /// <param name="codeRa">RA code</param>
        public static string GetConsigmentStock(X509Certificate2 cert, string dorraviaUrl, string client, string language, string codeRa, string payParentId)
        {
            // The steps run in a fixed order because each one feeds the next: the XML becomes the
            // signed content, and the signed text becomes the request body.
            log.Info("GetConsigmentStock - creating request xml");
            string xmlFile = CreateGetConsigmentStockXmlFile(client, language, payParentId);

            log.Info("GetConsigmentStock - signing request");
            // The XML is signed as UTF-8 bytes, matching the encoding declared in its prolog. The
            // RA code is converted first, so a code that cannot become an Int32 throws here,
            // before any network call.
            string signedData = CreatePKCS7SignedData(cert, Encoding.UTF8.GetBytes(xmlFile), EncodeCodeRAToInt32(codeRa));

            log.Info("GetConsigmentStock - sending request on server. Server url - " + dorraviaUrl);

            // The PEM text is sent as UTF-8. The reply body comes back as text, or an exception is
            // thrown.
            return PostCARequest(dorraviaUrl, Encoding.UTF8.GetBytes(signedData));
        }

        /// <summary>
        /// Sale hardware on PayParent
        /// </summary>
        /// <param name="requestBody">PutSaleHardware request body (with fields like productId, priceType etc.)</param>
        /// <param name="cert">Certificate</param>
        /// <param name="dorraviaUrl">DORRAVIA server url</param>
        /// <param name="client">Client</param>
        /// <param name="codeRa">RA code</param>
        /// <param name="language">Answer language</param>
        public static string PutSaleHardware(string requestBody, X509Certificate2 cert, string dorraviaUrl, string client, string codeRa, string language)
        {
            log.Info("PutSaleHardware - creating request xml");
            // requestBody is placed inside the Body element without escaping, so it must already
            // be well-formed XML content.
            string xmlFile = CreatePutSaleHardwareXmlFile(requestBody, client, language);

            log.Info("PutSaleHardware - signing request");
            string signedData = CreatePKCS7SignedData(cert, Encoding.UTF8.GetBytes(xmlFile), EncodeCodeRAToInt32(codeRa));

            log.Info("PutSaleHardware - sending request on server. Server url " + dorraviaUrl);

            return PostCARequest(dorraviaUrl, Encoding.UTF8.GetBytes(signedData));
        }

        /// <summary>
        /// Get hardware proof of payment from DORRAVIA server
        /// </summary>
        /// <param name="requestBody">SaleHardwareId</param>
        /// <param name="cert">Certificate</param>
        /// <param name="dorraviaUrl">DORRAVIA server url</param>
        /// <param name="client">Client</param>
        /// <param name="codeRa">RA code</param>
        /// <param name="language">Answer language</param>
        public static string GetHardwareProofOfPayment(string requestBody, X509Certificate2 cert, string dorraviaUrl, string client, string codeRa, string language)
        {
            log.Info("GetHardwareProofOfPayment - creating request xml");
            // Here requestBody carries the sale hardware id, which the builder wraps in a
            // SaleHardwareId element.
            string xmlFile = CreateGetProofOfPaymentXmlFile(requestBody, client, language);

            log.Info("GetHardwareProofOfPayment - signing request");
            string signedData = CreatePKCS7SignedData(cert, Encoding.UTF8.GetBytes(xmlFile), EncodeCodeRAToInt32(codeRa));

            log.Info("GetHardwareProofOfPayment - sending request on server. Server url " + dorraviaUrl);

            return PostCARequest(dorraviaUrl, Encoding.UTF8.GetBytes(signedData));
        }
        /// <summary>
        /// Create GetConsigmentStock request
        /// </summary>
        private static string CreateGetConsigmentStockXmlFile(string client, string language, string payParentId)
        {
            // The request is built by string concatenation. client, language and payParentId are
            // inserted verbatim with no XML escaping, so they must not contain markup characters
            // such as < or &.
            StringBuilder request = new StringBuilder();
            request.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            request.Append("<DORTELOR>");
            request.Append(@"<Request product_version=""5.07"" product_name=""Billing Certification Authority"">");
            request.Append("<Header>");
            request.Append(@"<Type version=""1"">DorraviaRaCom</Type>");
            request.Append("<SubType>GetConsignmentStock</SubType>");
            request.Append("<Client>" + client + "</Client>");
            // The AnswerFormat element is written only when language has non-whitespace text;
            // otherwise the request carries no language preference.
            if (!string.IsNullOrWhiteSpace(language))
                request.Append("<AnswerFormat><Language>" + language + "</Language></AnswerFormat>");
            request.Append("</Header>");
            request.Append("<Body>");
            // With a blank payParentId, the Body element is sent empty.
            if (!string.IsNullOrWhiteSpace(payParentId))
                request.Append("<PayParentID>" + payParentId + "</PayParentID>");
            request.Append("</Body>");
            request.Append("</Request>");
            request.Append("</DORTELOR>");

            return request.ToString();
        }
        /// <summary>
        /// Create PutSaleHardware request
        /// </summary>
        private static string CreatePutSaleHardwareXmlFile(string requestBody, string client, string language)
        {
            StringBuilder request = new StringBuilder();
            request.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            request.Append("<DORTELOR>");
            request.Append(@"<Request product_version=""5.07"" product_name=""Billing Certification Authority"">");
            request.Append("<Header>");
            request.Append(@"<Type version=""1"">DorraviaRaCom</Type>");
            request.Append("<SubType>PutSaleHardware</SubType>");
            request.Append("<Client>" + client + "</Client>");
            if (!string.IsNullOrWhiteSpace(language))
                request.Append("<AnswerFormat><Language>" + language + "</Language></AnswerFormat>");
            request.Append("</Header>");
            request.Append("<Body>" + requestBody + "</Body>");
            request.Append("</Request>");
            request.Append("</DORTELOR>");

            return request.ToString();
        }
        /// <summary>
        /// Create GetProofOfPayment request
        /// </summary>
        private static string CreateGetProofOfPaymentXmlFile(string saleHardwareId, string client, string language)
        {
            StringBuilder request = new StringBuilder();
            request.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            request.Append("<DORTELOR>");
            // This request declares product version 5.12 and Type version 2, while the other two
            // builders use 5.07 and 1.
            request.Append(@"<Request product_version=""5.12"" product_name=""Billing Certification Authority"">");
            request.Append("<Header>");
            request.Append(@"<Type version=""2"">DorraviaRaCom</Type>");
            request.Append("<SubType>GetHardwareProofOfPayment</SubType>");
            request.Append("<Client>" + client + "</Client>");
            if (!string.IsNullOrWhiteSpace(language))
                request.Append("<AnswerFormat><Language>" + language + "</Language></AnswerFormat>");
            request.Append("</Header>");
            request.Append("<Body><SaleHardwareId>" + saleHardwareId + "</SaleHardwareId></Body>");
            request.Append("</Request></DORTELOR>");

            return request.ToString();
        }
        /// <summary>
        /// Create PKCS7SignedData.
        /// </summary>
        /// <param name="certificate">Certificate</param>
        private static string CreatePKCS7SignedData(X509Certificate2 certificate, byte[] data, int raId)
        {
            // Passing false for detached embeds the XML content inside the SignedData instead of
            // leaving it outside the message.
            SignedCms signedCms = new SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(data), false);
            
            // The signer uses SHA-256 and includes only the signing certificate in the message,
            // not its issuing chain. The certificate needs an accessible private key for
            // ComputeSignature to succeed.
            CmsSigner cmsSigner = new CmsSigner(certificate)
            {
                DigestAlgorithm = new Oid(sha256OID),
                IncludeOption = X509IncludeOption.EndCertOnly,
                Certificate = certificate
            };

            // silent is false, so the platform may show a prompt when the private key needs user
            // interaction, for example a smart card PIN.
            signedCms.ComputeSignature(cmsSigner, false);

            byte[] encodedMessage = signedCms.Encode();

            // Builds an attribute table holding one attribute: the RA OID with a SET that contains
            // one INTEGER, the encoded RA code.
            var attributes = new Asn1EncodableVector();
            attributes.Add(new Org.BouncyCastle.Asn1.Cms.Attribute(new DerObjectIdentifier(dortelorRAOID), new DerSet(new DerInteger(raId))));

            AttributeTable signedAttributes = new AttributeTable(attributes);
            // The message produced by SignedCms is parsed again with BouncyCastle, whose API
            // allows replacing a signer's unsigned attributes.
            CmsSignedData signedD = new CmsSignedData(encodedMessage);
            SignerInformationStore store = signedD.GetSignerInfos();

            SignerInformation signer = null;

            // Only the first signer is taken. The message has exactly one, since ComputeSignature
            // was called once on a new SignedCms.
            foreach (object o in store.GetSigners())
            {
                signer = (SignerInformation)o;
                break;
            }

            // Unsigned attributes lie outside the signed data, so adding the RA attribute after
            // signing leaves the signature valid. Any existing unsigned attributes are replaced,
            // not merged.
            SignerInformation signer1 = SignerInformation.ReplaceUnsignedAttributes(signer, signedAttributes);

            IList signerInfos = new ArrayList();
            signerInfos.Add(signer1);

            // ReplaceSigners rebuilds the SignedData with the updated signer; the content and the
            // certificate stay as they were encoded before.
            encodedMessage = CmsSignedData.ReplaceSigners(signedD, new SignerInformationStore(signerInfos)).GetEncoded();
            // InsertLineBreaks wraps the base64 text every 76 characters.
            string base64Data = Convert.ToBase64String(encodedMessage, Base64FormattingOptions.InsertLineBreaks);

            // The encoded message is framed with PKCS7 header and footer lines, joined to the body
            // with single line feeds.
            return "-----BEGIN PKCS7-----" + '\n' + base64Data + '\n' + "-----END PKCS7-----";
        }
        /// <summary>
        /// Post request to dorravia server
        /// </summary>
        private static string PostCARequest(string url, byte[] content)
        {
            string errMsg;

            try
            {
                // The body is sent as text/plain with an explicit length. The request stream is
                // closed before GetResponse, so the upload finishes first.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.ContentType = "text/plain";
                req.ContentLength = content.Length;
                req.Method = "POST";
                Stream stream = req.GetRequestStream();
                stream.Write(content, 0, content.Length);
                stream.Close();

                // GetResponse throws a WebException for error statuses such as 4xx and 5xx, so
                // those go to the catch block. Only a non-OK status that does not throw reaches
                // errMsg.
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    using (Stream respStm = resp.GetResponseStream())
                    {
                        using (StreamReader rdr = new StreamReader(respStm))
                        {
                            // The whole body is read as text and returned unparsed.
                            string respText = rdr.ReadToEnd();
                            log.Debug("Response from DORRAVIA: \n" + respText);
                            return respText;
                        }
                    }
                }

                errMsg = "DORRAVIA returned status: " + resp.StatusCode.ToString();
            }
            catch (Exception ex)
            {
                // Every failure, including the WebException for an error status, is logged with
                // its HResult in hex. It is then rethrown as a new Exception that keeps only the
                // message text.
                log.Error("Exception occurred while trying to communicate with DORRAVIA: " + ex.Message + " error code - 0x" + ex.HResult.ToString("X2"));
                throw new Exception("Exception occurred while trying to communicate with DORRAVIA: " + ex.Message);
            }

            // This throw sits after the try block, so the handler above does not catch and rewrap
            // it.
            log.Error(errMsg);
            throw new Exception(errMsg);
        }
        /// <summary>
        /// Encode from ASCII chars to Int32 values
        /// </summary>
        private static string EncodeCodeRA(string codeRA)
        {
            // A null or empty code is returned as it is. EncodeCodeRAToInt32 then turns null into
            // 0, while an empty string makes Convert.ToInt32 throw a FormatException.
            if (string.IsNullOrEmpty(codeRA))
                return codeRA;

            // Each character becomes its ASCII byte value written in decimal, and the values are
            // joined. For "AB" the bytes are 65 and 66, and because the code has two characters a
            // "0" goes between them, giving "65066". A three-character code "ABC" gives "656667"
            // with no separator. Characters outside ASCII encode as 63, the value of "?".
            byte[] values = Encoding.ASCII.GetBytes(codeRA);
            string result = string.Empty;

            for (int i = 0; i < values.Length; i++)
            {
                result += values[i].ToString();

                // The separating zero is added only for codes of exactly two characters, and never
                // after the last value.
                if (i != values.Length - 1 && codeRA.Length == 2)
                    result += "0";
            }

            return result;
        }
        /// <summary>
        /// Encode from ASCII chars to Int32 value
        /// </summary>
        private static int EncodeCodeRAToInt32(string codeRA)
        {
            // The digit string must fit an Int32. Five letters such as "ABCDE" give "6566676869",
            // which exceeds 2147483647 and throws an OverflowException.
            return Convert.ToInt32(EncodeCodeRA(codeRA));
        }
    }
}
