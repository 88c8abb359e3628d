/*
 * Builds a certificate lookup request for a CA endpoint and returns its parsed answer. The request
 * is turned into XML, UTF-8 encoded, and wrapped in PKCS#7 signed data using the operator
 * certificate and the RA number. The signed text is posted as plain text to the configured URL,
 * and the UTF-8 reply is parsed back into a response object.
 */
using log4net;
using TelviLix.Http;
using TelviLix.Services.Ca.Operations;
using TelviLix.Services.Ca.Utils;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace TelviLix.Services.Ca
{
    public class CaRaCgiConnector : TalneVoConnector
    {
        private readonly int _raNumCode;
        private readonly X509Certificate2 _operatorCert;
        private readonly IHttpClient _httpClient;
        private readonly string _url;

        private static readonly ILog Log
            = LogManager.GetLogger(typeof(CaRaCgiConnector));

        public CaRaCgiConnector(int raNumCode, X509Certificate2 operatorCert, IHttpClient httpClient, string url)
        {
            _raNumCode = raNumCode;
            _operatorCert = operatorCert;
            _httpClient = httpClient;
            _url = url;
        }

        private static string ContentType
        {
            get { return HttpConst.ContentTypePlainText; }
        }

        public CaGetUserCertsResp PostGetUserCerts(CaGetUserCertsReq certsReq)
        {
            Log.Debug($"CA connector: {nameof(PostGetUserCerts)}");

            var reqStr = certsReq.ToXmlString();
            Log.Debug($"request: {reqStr}");
            var data = Encoding.UTF8.GetBytes(reqStr);

            // The signed data comes back as a string, so it is ASCII-encoded on the next line
            // before posting.
            var signed = CaUtils.CreatePkcs7SignedData(_operatorCert, data, _raNumCode);
            // .Result makes the caller wait for the HTTP call to finish before the reply is
            // decoded.
            var response = _httpClient.GetResponseAsync(HttpMethod.Post, _url, Encoding.ASCII.GetBytes(signed), ContentType).Result;
            var respStr = Encoding.UTF8.GetString(response.Data);
            return CaGetUserCertsResp.FromXmlString(respStr);
        }
    }
}
