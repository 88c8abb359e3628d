/*
 * HTTP client for an employee-data service. Each public call builds a GET request with Basic
 * credentials and a userid header, sends it synchronously on the shared HttpClient, and hands the
 * response to DeserializeAnswer. DeserializeAnswer rejects non-success status codes, then tries to
 * read the body as a list of ErrorResp and throws RaTalvoZoConnectorException if that works.
 * Otherwise it reads the body as a list of the expected type and returns the first element. Each
 * public method wraps any other failure in TelviLixException with
 * ErrorCode.RaTalvoZoConnectorError and passes a few exception types through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using log4net;
using Newtonsoft.Json;
using TelviLix.Exceptions;
using TelviLix.Properties;
using TelviLix.Services.TalvoZo.Employee;
using TelviLix.Services.TalvoZo.Error;

namespace TelviLix.Services.TalvoZo
{
    public class RaTalvoZoConnector
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RaTalvoZoConnector));

        private readonly string _baseUrl;
        /// <summary>
        /// One client per connector instance, reused for every request that instance sends.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Credentials are stored as given and Base64-encoded into each request by GetRequest.
        /// </summary>
        private readonly string _username;
        private readonly string _pwd;

        private const string JsonMimeType = "application/json";
        private const string UserIdHeaderName = "userid";
        private const string SignedHeaderName = "signed";
        private const string BasicAuthHeaderName = "Basic";


        public RaTalvoZoConnector(string baseUrl, string username, string pwd)
        {
            // Guarantees a trailing slash so endpoint names can be appended directly, e.g.
            // ".../api" becomes ".../api/". A null baseUrl throws here.
            if (baseUrl.EndsWith("/"))
            {
                _baseUrl = baseUrl;
            }
            else
            {
                _baseUrl = baseUrl + "/";
            }

            _username = username;
            _pwd = pwd;

            // The handler allows TLS 1.2 only and uses manual client-certificate selection, and no
            // certificate is added in this code.
            var handler = new HttpClientHandler
            {
                SslProtocols = SslProtocols.Tls12,
                ClientCertificateOptions = ClientCertificateOption.Manual
            };
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Blocks on SendAsync with GetAwaiter().GetResult(), so a failed send throws its own
        /// exception rather than an AggregateException.
        /// </summary>
        public GetEmployeeDataResp GetTmUserInfo(string userId)
        {
            try
            {
                var url = _baseUrl + "DORTELOR_GetEmployeeData";
                var request = GetRequest(HttpMethod.Get, url, userId);
                _log.Info("Sending request to Talvozo - GET " + url);

                var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
                _log.Info(string.Format("Response from Talvozo received. Response status - {0}", (int)response.StatusCode));
                return DeserializeAnswer<GetEmployeeDataResp>(response);
            }
            catch (Exception e)
            {
                // Here an error body reaches callers as RaTalvoZoConnectorException.
                // PutActivatedFlagToTalvoZoUser instead converts that case into a
                // TelviLixException.
                if (e is RaTalvoZoConnectorException || e is TelviLixException)
                {
                    throw e;
                }

                // When the inner exception is a WebException, its message is appended to the
                // generic service error text.
                if (e.InnerException is System.Net.WebException)
                {
                    throw new TelviLixException(Resources.RaTalvoZoConnector_TalvozoErrorGeneric + " - " + e.InnerException.Message, e, ErrorCode.RaTalvoZoConnectorError);
                }

                throw new TelviLixException(e.Message, e, ErrorCode.RaTalvoZoConnectorError);
            }
        }

        /// <summary>
        /// Sends a GET request to the update endpoint and carries the flag in the signed header as
        /// Y or N. The response body is logged at Info level.
        /// </summary>
        public UpdateEmployeeInfoResp PutActivatedFlagToTalvoZoUser(string userId, bool activated)
        {
            try
            {
                var url = _baseUrl + "DORTELOR_UpdateEmployeeSign";
                var request = GetRequest(HttpMethod.Get, url, userId);
                request.Headers.Add(SignedHeaderName, activated ? "Y" : "N");
                _log.Info("Sending request to Talvozo - GET " + url);

                var response = _httpClient.SendAsync(request).Result;
                _log.Info(string.Format("Response from Talvozo received. Response status - {0}", (int)response.StatusCode));
                return DeserializeAnswer<UpdateEmployeeInfoResp>(response, true);
            }
            catch (Exception ex)
            {
                if (ex is TelviLixException)
                {
                    throw ex;
                }

                // An error list from the service becomes a message carrying its error number and
                // error text.
                if (ex is RaTalvoZoConnectorException raTmEx)
                {
                    throw new TelviLixException(Resources.RaTalvoZoConnector_TalvozoErrorWithDetails + " - " + raTmEx.ErrorResp.ErrorCode + ", Informace o chybě - " + raTmEx.ErrorResp.ErrorMessage, ex, ErrorCode.RaTalvoZoConnectorError);
                }

                if (ex.InnerException is System.Net.WebException)
                {
                    throw new TelviLixException(Resources.RaTalvoZoConnector_TalvozoErrorGeneric + " - " + ex.InnerException.Message, ex, ErrorCode.RaTalvoZoConnectorError);
                }

                throw new TelviLixException(Resources.RaTalvoZoConnector_TalvozoErrorGeneric + " - " + ex.Message, ex, ErrorCode.RaTalvoZoConnectorError);
            }
        }

        /// <summary>
        /// The status check runs before the body is read, and the error probe runs before the real
        /// deserialization. Because of that order, an error list in a 2xx response is still raised
        /// as an error.
        /// </summary>
        private T DeserializeAnswer<T>(HttpResponseMessage response, bool logToInfoLevel = false)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The message carries the numeric status and the HttpStatusCode name, e.g. "= 404;
                // ReasonPhrase = NotFound".
                throw new TelviLixException(
                    $"{Resources.RaTalvoZoConnector_TalvozoErrorWithDetails} = {(int)response.StatusCode}; " +
                    $"ReasonPhrase = {response.StatusCode}", ErrorCode.RaTalvoZoConnectorError);
            }

            var receivedMsg = response.Content.ReadAsStringAsync().Result;
            if (logToInfoLevel)
            {
                _log.Info("TalvoZoResponse - " + receivedMsg);
            }
            else
            {
                _log.Debug("TalvoZoResponse - " + receivedMsg);
            }
            try
            {
                // ErrorResp marks both fields Required.Always, so a normal payload fails here and
                // that exception is swallowed. An empty array makes First() throw, and that is
                // swallowed too. Only a successful parse raises RaTalvoZoConnectorException.
                var tmErrorInfo = JsonConvert.DeserializeObject<List<ErrorResp>>(receivedMsg).First();
                throw new RaTalvoZoConnectorException(tmErrorInfo);
            }
            catch (Exception jse)
            {
                if (jse is RaTalvoZoConnectorException)
                {
                    throw jse;
                }
            }

            // Success bodies must be a JSON array, and only the first element is returned. An
            // empty array throws InvalidOperationException, which the public callers wrap as
            // TelviLixException.
            return JsonConvert.DeserializeObject<List<T>>(receivedMsg).First();
        }

        /// <summary>
        /// Builds a new HttpRequestMessage for every call, because a message cannot be sent twice.
        /// The Authorization value is Base64 of "username:password" in UTF-8; e.g. user "a" with
        /// password "b" gives "YTpi".
        /// </summary>
        private HttpRequestMessage GetRequest(HttpMethod method, string url, string userId)
        {
            var request = new HttpRequestMessage(method, url);

            var authText = Convert.ToBase64String(Encoding.UTF8.GetBytes(_username + ":" + _pwd));
            request.Headers.Authorization = new AuthenticationHeaderValue(BasicAuthHeaderName, authText);
            request.Headers.Add(UserIdHeaderName, userId);

            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMimeType));
            return request;
        }
    }
}
