/*
 * Wraps System.Net.Http.HttpClient to send requests over TLS 1.2 with an optional client
 * certificate and return the outcome as an HttpResponse. The constructor builds one underlying
 * handler and client that every later call reuses. GetResponseAsync maps the library's own
 * HttpMethod to the framework one, attaches an optional body and content type, and sends the
 * request. A non-success status still yields a response, flagged as an error, while any thrown
 * failure is logged and rethrown as HttpClientException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using log4net;
using TelviLix.Http.Exceptions;

namespace TelviLix.Http
{
    public class HttpClient : IHttpClient
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TelviLix));

        private readonly System.Net.Http.HttpClient _httpClient;

        public HttpClient() : this(null)
        {
        }

        public HttpClient(X509Certificate authCert)
        {
            // ServicePointManager settings are static and process-wide; assigning Tls12 replaces
            // any previously allowed protocols rather than adding to them.
            ServicePointManager.Expect100Continue = true;
            // according to microsoft documenation - SSL must be manually set for what version of SSL to enfore
            // starting with .NET Framework 4.6, the default is SslProtocols.None, instead of SslProtocols.Ssl3
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // With the Manual option only certificates added to ClientCertificates are offered, so
            // a null certificate means none is sent.
            var httpClientHandler = new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual,
                SslProtocols = SslProtocols.Tls12
            };
            if(authCert != null)
            {
                httpClientHandler.ClientCertificates.Add(authCert);
            }
            _httpClient = new System.Net.Http.HttpClient(httpClientHandler);
            // Requests that run past 60 seconds are cancelled, and the resulting exception
            // surfaces as HttpClientException through the catch below.
            _httpClient.Timeout = TimeSpan.FromSeconds(60);
        }

        public async Task<HttpResponse> GetResponseAsync(HttpMethod method, string url)
        {
            return await GetResponseAsync(method, url, null, null);
        }

        public async Task<HttpResponse> GetResponseAsync(HttpMethod method, string url, byte[] body, string contentType)
        {
            Log.Info($"GetResponseAsync:start: {method} {url}");
            HttpResponse response;
            try
            {
                // An unsupported method makes TransformHttpMethod throw inside this try, so
                // callers see that as HttpClientException too.
                var request = new HttpRequestMessage(TransformHttpMethod(method), url);

                if(body != null)
                {
                    request.Content = new ByteArrayContent(body);
                }

                if (!string.IsNullOrEmpty(contentType))
                {
                    // A content type needs content to attach to, so an empty body is created when
                    // none was given.
                    if(body == null)
                    {
                        request.Content = new ByteArrayContent(new byte[] { });
                        var enc = Encoding.UTF8;
                        var content = await request.Content.ReadAsByteArrayAsync();
                        Log.Debug("request: "+enc.GetString(content));
                    }

                    request.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                }
  
                var res = await _httpClient.SendAsync(request);
                // Only the response headers are copied, not content headers such as Content-Type;
                // several values for one header are joined with "; ".
                var respHeaders = res
                    .Headers
                    .ToDictionary(header => header.Key, header => string.Join("; ", header.Value));

                if (res.IsSuccessStatusCode)
                {
                    var statusCode = (int)res.StatusCode;
                    var body2 = await res.Content.ReadAsByteArrayAsync();

                    response = new HttpResponse(false, statusCode, body2, respHeaders);
                }
                else
                {
                    // A non-success status is not thrown: the body and headers are still read and
                    // returned, with IsError set and this exception attached.
                    var exception = new Exception($"failed with status: {res.StatusCode}");
                    var statusCode = (int)res.StatusCode;
                    var body2 = await res.Content.ReadAsByteArrayAsync();


                    response = new HttpResponse(true, statusCode, body2, respHeaders, exception);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Only the message is carried over; the original exception is logged but not
                // attached as the inner exception.
                throw new HttpClientException(ex.Message);
            }
            Log.Info($"GetResponseAsync:finished: {method} {url}, status {response.StatusCode}");
            return response;
        }


        private System.Net.Http.HttpMethod TransformHttpMethod(HttpMethod method)
        {
            switch (method)
            {
                case HttpMethod.Get:
                    return System.Net.Http.HttpMethod.Get;
                case HttpMethod.Post:
                    return System.Net.Http.HttpMethod.Post;
                case HttpMethod.Put:
                    return System.Net.Http.HttpMethod.Put;
                case HttpMethod.Delete:
                    return System.Net.Http.HttpMethod.Delete;
                default:
                    throw new ArgumentOutOfRangeException(nameof(method), method, null);
            }
        }
    }
}
