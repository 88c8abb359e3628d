/*
 * Wraps an HTTP client as a connector to a REST service: each public method builds a resource URL,
 * serializes any request object to UTF-8 JSON, sends it and turns the reply into a typed response
 * object. Every call goes through GetResourceUrl for the address and DeserializeAnswer for the
 * reply, and DeserializeAnswer runs EscUtils.CheckHttpResponse before deserializing. Most methods
 * block on the client's task with .Result; only the two Async methods await it. The instance holds
 * no mutable state, only the three readonly values set in the constructor.
 */
using log4net;
using Newtonsoft.Json;
using TelviLix.Http;
using TelviLix.Services.Esc.Errors;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Operations.Attributes;
using TelviLix.Services.Esc.Utils;
using System;
using System.Text;
using System.Threading.Tasks;

namespace TelviLix.Services.Esc
{
    public class EscRaRestApiConnector : IEscRaConnector
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EscRaRestApiConnector));

        /// <summary>
        /// Shared by every call; all requests go through it, and nothing in this class disposes it.
        /// </summary>
        private readonly IHttpClient _httpClient;
        /// <summary>
        /// Base URL for every resource except drives. Resource paths start with a slash and are
        /// joined to it by plain string concatenation, so a trailing slash here would produce a
        /// doubled one.
        /// </summary>
        private readonly string _url;
        /// <summary>
        /// Base URL used only when GetResourceUrl gets isDriveResource true, which in this class
        /// happens only in CreateDrive.
        /// </summary>
        private readonly string _driveUrl;

        public EscRaRestApiConnector(IHttpClient httpClient, string url, string driveUrl)
        {
            _httpClient = httpClient;
            _url = url;
            _driveUrl = driveUrl;
        }

        /// <summary>
        /// JSON content type sent with every POST body.
        /// </summary>
        private static string ContentType => HttpConst.ContentTypeJson;

        /// <summary>
        /// Chooses the base URL, appends the path and normalizes the result through UriBuilder; for
        /// example, a base ending in /api with path /me gives a URL ending in /api/me. Callers
        /// append query strings after this call, so those strings are not passed through
        /// UriBuilder.
        /// </summary>
        private string GetResourceUrl(string resourcePath, bool isDriveResource = false)
        {
            return new UriBuilder((isDriveResource? _driveUrl : _url) + resourcePath).ToString();
        }

        /// <summary>
        /// Every public method gets its result here. The reply is checked by
        /// EscUtils.CheckHttpResponse first, and only then are its raw Data bytes deserialized into
        /// T. The text the callers decode for logging is not reused.
        /// </summary>
        private static T DeserializeAnswer<T>(HttpResponse httpResponse)
        {
            EscUtils.CheckHttpResponse(httpResponse);
            return EscUtils.DeserializeObject<T>(httpResponse.Data);
        }

        /// <summary>
        /// Posts a certificate request for the account; the reply holds a key pair id and a PKCS#10
        /// string.
        /// </summary>
        public EscAddCertRequestResp PostAddCertRequest(string accountId, EscAddCertRequestReq certRequestReq)
        {
            Log.Debug("ESC connector: PostAddCertRequest");
            var jsonReq = EscUtils.SerializeObject(certRequestReq);
            Log.Debug("request: " + jsonReq);
            var url = GetResourceUrl("/accounts/" + accountId + "/certificateRequests");
            // Unlike the other methods, the client call is started through Task.Run, so the task
            // begins on a thread-pool thread. .Result then blocks the caller, and any failure
            // arrives wrapped in an AggregateException.
            var httpResponse = Task.Run(() => { return _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(jsonReq), ContentType); })
                .Result;
            // Decoded only for the debug log. A missing or empty body is logged as null, and
            // DeserializeAnswer reads the raw bytes again.
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<EscAddCertRequestResp>(httpResponse);
        }

        public EscAddCertResp PostAddCert(string accountId, EscAddCertReq certReq)
        {
            Log.Debug("ESC connector: PostAddCert");
            var jsonReq = EscUtils.SerializeObject(certReq);
            Log.Debug("request: " + jsonReq);
            var url = GetResourceUrl("/accounts/" + accountId + "/certificates");
            // Blocks the calling thread until the response arrives; a faulted task surfaces as an
            // AggregateException rather than the original exception.
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(jsonReq), ContentType).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data): null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<EscAddCertResp>(httpResponse);
        }

        public EscAddAccountStateResp PostAddAccountState(string accountId, EscAddAccountStateReq accountReq)
        {
            Log.Debug("ESC connector: PostAddAccountState");
            var jsonReq = EscUtils.SerializeObject(accountReq);
            Log.Debug("request: " + jsonReq);
            // Posts to the account's state history; the body carries only the new state and an
            // optional reason.
            var url = GetResourceUrl("/accounts/" + accountId + "/stateHistory");
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(jsonReq), ContentType).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<EscAddAccountStateResp>(httpResponse);
        }

        public EscGetAccountResp GetAccount(string accountId)
        {
            Log.Debug("ESC connector: GetAccount");
            var url = GetResourceUrl("/accounts/" + accountId);
            // A plain GET with no body or content type.
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<EscGetAccountResp>(httpResponse);
        }

        public EscGetExtCertDetailResp GetExtCertDetail(string certSerialNumberDec)
        {
            Log.Debug("ESC connector: GetExtCertDetail");
            // The serial number string is inserted into the path unchanged.
            var url = GetResourceUrl("/certificates/" + certSerialNumberDec);
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<EscGetExtCertDetailResp>(httpResponse);
        }

        public Operations.UserInfo.GetMeResp GetInfoAboutLoggedUser()
        {
            Log.Debug("ESC connector: GetInfoAboutLoggedUser");
            // The path has no identifier; the reply gives the name, auth user id and roles
            // described by GetMeResp.
            var url = GetResourceUrl("/me");
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<Operations.UserInfo.GetMeResp>(httpResponse);
        }

        public GetAccountParentsResp GetAccountParents(GetAccountParentsQueryParams queryParams = null)
        {
            Log.Debug("ESC connector: GetAccountParents");
            var url = GetResourceUrl("/accountParents");
            // Without query parameters the unfiltered endpoint is called. Otherwise the
            // ToQueryString output is appended verbatim after the path, so it must carry its own
            // leading separator.
            if (queryParams != null)
            {
                url += queryParams.ToQueryString();
            }
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<GetAccountParentsResp>(httpResponse);
        }

        /// <summary>
        /// Same request as GetAccountParents, but awaited: the calling thread is not blocked and
        /// exceptions propagate unwrapped.
        /// </summary>
        public async Task<GetAccountParentsResp> GetAccountParentsAsync(GetAccountParentsQueryParams queryParams = null)
        {
            Log.Debug("ESC connector: GetAccountParentsAsync");
            var url = GetResourceUrl("/accountParents");
            if (queryParams != null)
            {
                url += queryParams.ToQueryString();
            }
            var httpResponse = await _httpClient.GetResponseAsync(HttpMethod.Get, url);
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<GetAccountParentsResp>(httpResponse);
        }

        /// <summary>
        /// Builds the URL in the same way as GetAccountParents, using the accountAcls path.
        /// </summary>
        public GetAccountAclResp GetAccountAcls(GetAccountAclQueryParams queryParams = null)
        {
            Log.Debug("ESC connector: GetAccountAcls");
            var url = GetResourceUrl("/accountAcls");
            if (queryParams != null)
            {
                url += queryParams.ToQueryString();
            }
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<GetAccountAclResp>(httpResponse);
        }

        /// <summary>
        /// Awaited twin of GetAccountAcls with identical URL building.
        /// </summary>
        public async Task<GetAccountAclResp> GetAccountAclsAsync(GetAccountAclQueryParams queryParams = null)
        {
            Log.Debug("ESC connector: GetAccountAclsAsync");
            var url = GetResourceUrl("/accountAcls");
            if (queryParams != null)
            {
                url += queryParams.ToQueryString();
            }
            var httpResponse = await _httpClient.GetResponseAsync(HttpMethod.Get, url);
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<GetAccountAclResp>(httpResponse);
        }

        /// <summary>
        /// One of two CreateAccount overloads, chosen by argument type; this one posts to
        /// /accountUsers. Its JSON is indented and omits null properties, and the response body is
        /// not logged before deserialization.
        /// </summary>
        public CreateAccountUserResp CreateAccount(CreateAccountUserReq reqObj)
        {
            Log.Debug("ESC connector: GetAccountAclsAsync");
            var url = GetResourceUrl("/accountUsers");
            var req = JsonConvert.SerializeObject(reqObj, Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            Log.Debug("Request - " + req);
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(req), ContentType).Result;
            return DeserializeAnswer<CreateAccountUserResp>(httpResponse);
        }

        public VerifySmsCodeResp VerifySmsCode(string accountUserId, VerifySmsCodeReq reqObj)
        {
            Log.Debug("ESC connector: VerifySmsCode");
            var partUrl = "/accountUsers/" + accountUserId + "/verifyVerificationSms";
            var url = GetResourceUrl(partUrl);
            var req = JsonConvert.SerializeObject(reqObj);
            // Only a placeholder line is logged instead of the body, so the verification code it
            // carries stays out of the log.
            Log.Debug("Request - verification code hidden");
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(req), ContentType).Result;
            return DeserializeAnswer<VerifySmsCodeResp>(httpResponse);
        }

        public GetNewSmsCodeResp GetNewSmsCode(string accountUserId)
        {
            Log.Debug("ESC connector: GetNewSmsCode");
            var partUrl = "/accountUsers/" + accountUserId + "/sendVerificationSms";
            var url = GetResourceUrl(partUrl);
            // A GET with no body; the reply is deserialized without being logged.
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Get, url).Result;
            return DeserializeAnswer<GetNewSmsCodeResp>(httpResponse);
        }

        /// <summary>
        /// The other CreateAccount overload posts to /accounts. It uses default JsonConvert
        /// settings, so null properties are written as null.
        /// </summary>
        public CreateAccountResp CreateAccount(CreateAccountReq reqObj)
        {
            Log.Debug("ESC connector: CreateAccount");
            var partUrl = "/accounts";
            var url = GetResourceUrl(partUrl);
            var req = JsonConvert.SerializeObject(reqObj);
            Log.Debug("Request - " + req);
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(req), ContentType).Result;
            return DeserializeAnswer<CreateAccountResp>(httpResponse);
        }

        public AddNewAttributeResp AddAttributeToPerson(string personId, AddNewAttributeReq reqObj)
        {
            Log.Debug("ESC connector: AddAttributeToPerson");
            // The person id becomes a path segment as given.
            var partUrl = "/persons/" + personId + "/attributes";
            var url = GetResourceUrl(partUrl);
            var req = JsonConvert.SerializeObject(reqObj);
            Log.Debug("Request - " + req);
            HttpResponse httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(req), ContentType).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<AddNewAttributeResp>(httpResponse);
        }

        public CreateDriveResp CreateDrive(CreateDriveReq request, string guid)
        {
            Log.Debug("ESC connector: CreateDrive");
            var partUrl = "/drives/" + guid;
            // The only call that uses the drive base URL; the guid forms the last path segment.
            var url = GetResourceUrl(partUrl, true);
            var req = JsonConvert.SerializeObject(request);
            Log.Debug("Request - " + req);
            var httpResponse = _httpClient.GetResponseAsync(HttpMethod.Post, url, Encoding.UTF8.GetBytes(req), ContentType).Result;
            var responseJson = (httpResponse.Data != null && httpResponse.Data.Length > 0) ? Encoding.UTF8.GetString(httpResponse.Data) : null;
            Log.Debug(responseJson != null ? "response: " + responseJson : "response: null");
            return DeserializeAnswer<CreateDriveResp>(httpResponse);
        }
    }
}
