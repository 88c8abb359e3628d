/*
 * Turns typed requests into JSON, passes them to the native module through ZALLELIA.ProcessJson,
 * and maps the JSON replies back to models. Every public operation follows the same path: log,
 * wrap the caller's data in an operation object, serialize it in ProcessOperation, check the raw
 * reply with ThrowHelper in most cases, deserialize it, check the field the caller needs, log
 * success and return. Apart from the logger and the serializer settings, the only state is the
 * shared ZALLELIA object, which all calls use in turn. Each Async method runs its synchronous twin
 * on the thread pool through Task.Run, so exceptions surface when the task is awaited.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using DORTELOR.NET.ZALLELIA.Models;
using DORTELOR.NET.ZALLELIA.Models.Results;
using DORTELOR.NET.ZALLELIA.Operations;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA
{
    /// <summary>
    /// Represents main class for executing operations
    /// </summary>
    public class ZalleliaExecutor
    {
        protected readonly ILogger<ZalleliaExecutor> _logger;
        protected readonly ZALLELIA _zallelia;

        /// <summary>
        /// Properties that are null are left out of the outgoing JSON, so optional fields the
        /// caller leaves unset never appear in a request instead of being sent as explicit nulls.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings = new()
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Initializes instance of <see cref="ZalleliaExecutor"/>
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="zallelia"></param>
        public ZalleliaExecutor(ILogger<ZalleliaExecutor> logger, ZALLELIA zallelia)
        {
            _logger = logger;
            _zallelia = zallelia;
        }

        /// <summary>
        /// The single place where operations reach the native module; it is virtual, so a subclass
        /// can change how the serialized operation is processed.
        /// </summary>
        [return: NotNull]
        protected virtual string ProcessOperation<T>(OperationBase<T> operation)
        {
            return _zallelia.ProcessJson(JsonConvert.SerializeObject(operation, _serializerSettings));
        }

        /// <summary>
        /// Creates key in card specified in <paramref name="data"/>
        /// </summary>
        /// <param name="data"></param>
        public void CreateKey(CreateKeyData data)
        {
            _logger.LogInformation($"{nameof(CreateKey)}({nameof(CreateKeyOperation)} operation)");

            // The reply is neither read nor checked here, unlike in CreateRequest; the method
            // finishes as soon as ProcessOperation returns.
            ProcessOperation(new CreateKeyOperation(data));

            _logger.LogInformation($"{nameof(CreateKey)}({nameof(CreateKeyOperation)} operation) - OK");
        }

        /// <inheritdoc cref="CreateKey(CreateKeyData)"/>
        public async Task CreateKeyAsync(CreateKeyData data) => await Task.Run(() => CreateKey(data));

        /// <summary>
        /// Creates certification request
        /// Result is not sent to server in any way, call <see cref="InstallCert"/> to install created certificate
        /// </summary>
        /// <param name="data"></param>
        /// <returns>PEM</returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public string CreateRequest(CreateRequestData data)
        {
            _logger.LogInformation($"{nameof(CreateRequest)}({nameof(CreateRequestOperation)} operation)");

            var jsonStr = ProcessOperation(new CreateRequestOperation(data));
            // The raw reply goes through ThrowIfInvalidOperationResult before any parsing, and the
            // caller name is passed so the report identifies this operation.
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(CreateRequest));

            var resObj = JsonConvert.DeserializeObject<CreateRequestResult>(jsonStr);
            ThrowHelper.ThrowIfNull(resObj, paramName: nameof(resObj),
                message: $"Erorr while converting {nameof(CreateRequest)} JSON response to object");
            // Pem is checked for null or empty before it is returned with the null-forgiving
            // operator below.
            ThrowHelper.ThrowIfStringIsNullOrEmpty(resObj.Pem, paramName: $"{nameof(resObj)}!.{nameof(resObj.Pem)}",
                message: $"No request has been found in ICAPKI's response");

            _logger.LogInformation($"{nameof(CreateRequest)}({nameof(CreateRequestOperation)} operation) - OK");
            return resObj.Pem!;
        }

        /// <inheritdoc cref="CreateRequest(CreateRequestData)"/>
        public async Task<string> CreateRequestAsync(CreateRequestData data) => await Task.Run(() => CreateRequest(data));

        /// <summary>
        /// Create signature
        /// </summary>
        /// <param name="data"></param>
        /// <returns>CMS signature</returns>
        public string CreateSign(CreateSignData data)
        {
            _logger.LogInformation($"{nameof(CreateSign)}({nameof(CreateSignData)} data)");

            var jsonStr = ProcessOperation(new CreateSignOperation(data));
            // Same checks as in CreateRequest: the raw reply first, and then, after
            // deserialization, the object and its CmsSignature field.
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(CreateSign));

            var resObj = JsonConvert.DeserializeObject<CreateSignResult>(jsonStr);
            ThrowHelper.ThrowIfNull(resObj, paramName: nameof(resObj),
                message: $"Erorr while converting {nameof(CreateSign)} JSON response to object");
            ThrowHelper.ThrowIfStringIsNullOrEmpty(resObj.CmsSignature, paramName: $"{nameof(resObj)}!.{nameof(resObj.CmsSignature)}",
                message: $"No request has been found in ICAPKI's response");

            _logger.LogInformation($"{nameof(CreateSign)}({nameof(CreateSignData)} data) - OK");
            return resObj.CmsSignature!;
        }

        /// <inheritdoc cref="CreateSign(CreateSignData)"/>
        public async Task<string> CreateSignAsync(CreateSignData data) => await Task.Run(() => CreateSign(data));

        /// <summary>
        /// Deletes key controlled by provider
        /// </summary>
        /// <param name="data"></param>
        public void DeleteKeys(DeleteKeysData data)
        {
            _logger.LogInformation($"{nameof(DeleteKeys)}({nameof(DeleteKeysData)} data)");

            // As in CreateKey, the reply string is discarded without inspection.
            ProcessOperation(new DeleteKeysOperation(data));

            _logger.LogInformation($"{nameof(DeleteKeys)}({nameof(DeleteKeysData)} data) - OK");
        }

        /// <inheritdoc cref="DeleteKeys(DeleteKeysData)"/>
        public async Task DeleteKeysAsync(DeleteKeysData data) => await Task.Run(() => DeleteKeys(data));

        /// <summary>
        /// Parses certificate extensions
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Certificate values</returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public PropertyModel GetCertVal(GetCertValData data)
        {
            _logger.LogInformation($"{nameof(GetCertVal)}({nameof(GetCertValData)} data)");

            var jsonStr = ProcessOperation(new GetCertValOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(GetCertVal));

            // The whole reply is mapped onto PropertyModel, and no single field is required; only
            // a non-null result is checked.
            var resObj = JsonConvert.DeserializeObject<PropertyModel>(jsonStr);
            ThrowHelper.ThrowIfNull(resObj, paramName: nameof(resObj),
                message: $"Erorr while converting {nameof(GetCertVal)} JSON response to object");

            _logger.LogInformation($"{nameof(GetCertVal)}({nameof(GetCertValData)} data) - OK");
            return resObj;
        }

        /// <inheritdoc cref="GetCertVal(GetCertValData)"/>
        public async Task<PropertyModel> GetCertValAsync(GetCertValData data) => await Task.Run(() => GetCertVal(data));

        /// <summary>
        /// Gets certificate chain for certificate
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<ZalleliaCertificate> GetCert(GetCertData data)
        {
            _logger.LogInformation($"{nameof(GetCert)}({nameof(GetCertData)} data)");

            var jsonStr = ProcessOperation(new GetCertOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(GetCert));

            var resObj = JsonConvert.DeserializeObject<GetCertResult>(jsonStr);
            // The reply can have two shapes. If it carries a non-empty Certs array, that list is
            // returned as is; for example, a reply with three entries in Certs gives a list of
            // three.
            if (resObj?.Certs is not null && resObj.Certs.Count != 0)
            {
                _logger.LogInformation($"{nameof(GetCert)}({nameof(GetCertData)} data) - OK");
                return resObj.Certs;
            }
            else
            {
                // If Certs is missing or empty, the whole reply is read as one certificate and
                // wrapped in a one-element list, so a reply holding a single certificate's fields
                // gives a list with a count of 1.
                var obj = JsonConvert.DeserializeObject<ZalleliaCertificate>(jsonStr);
                _logger.LogInformation($"{nameof(GetCert)}({nameof(GetCertData)} data) - OK");
                return new List<ZalleliaCertificate>() { obj! };
            }
        }

        /// <inheritdoc cref="GetCert(GetCertData)"/>
        public async Task<List<ZalleliaCertificate>> GetCertAsync(GetCertData data) => await Task.Run(() => GetCert(data));

        /// <summary>
        /// Gets ZALLELIA properties
        /// </summary>
        /// <returns></returns>
        public ZalleliaPropertiesModel GetProperties()
        {
            _logger.LogInformation($"{nameof(GetProperties)}()");

            // Each property needs its own round trip that names it. These five calls run in
            // sequence, and none of the replies goes through ThrowIfInvalidOperationResult.
            var jsonErrStr = ProcessOperation(new GetPropertyOperation("Error"));
            var jsonLanStr = ProcessOperation(new GetPropertyOperation("GUILanguage"));
            var jsonVerStr = ProcessOperation(new GetPropertyOperation("Version"));
            var jsonCpStr = ProcessOperation(new GetPropertyOperation("CodePage"));
            var jsonSvStr = ProcessOperation(new GetPropertyOperation("SecureStoreVersion"));

            // Each reply is parsed as an object, and the value is read back below under the same
            // key that was requested.
            var jsonErrObj = JsonConvert.DeserializeObject<JObject>(jsonErrStr);
            var jsonLanObj = JsonConvert.DeserializeObject<JObject>(jsonLanStr);
            var jsonVerObj = JsonConvert.DeserializeObject<JObject>(jsonVerStr);
            var jsonCpObj = JsonConvert.DeserializeObject<JObject>(jsonCpStr);
            var jsonSvObj = JsonConvert.DeserializeObject<JObject>(jsonSvStr);

            // Enum.Parse is case-sensitive and throws ArgumentException when the GUILanguage text
            // matches no Language member; a numeric string is accepted and cast even if it is not
            // a defined value.
            ZalleliaPropertiesModel model = new()
            {
                Error = jsonErrObj!["Error"]!.ToString(),
                GuiLanguage = (Language)Enum.Parse(typeof(Language), jsonLanObj!["GUILanguage"]!.ToString()),
                Version = jsonVerObj!["Version"]!.ToString(),
                CodePage = jsonCpObj!["CodePage"]!.ToString(),
                SecureStoreVersion = jsonSvObj!["SecureStoreVersion"]!.ToString()
            };

            _logger.LogInformation($"{nameof(GetProperties)}() - OK");
            return model;
        }

        /// <inheritdoc cref="GetProperties"/>
        public async Task<ZalleliaPropertiesModel> GetPropertiesAsync() => await Task.Run(GetProperties);

        /// <summary>
        /// Gets hash for public key directly from container
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<PubKeyHashContainerModel> GetPubKeyHashContainer(GetPubKeyHashContainerData data)
        {
            _logger.LogInformation($"{nameof(GetPubKeyHashContainer)}({nameof(GetPubKeyHashContainerData)} data)");

            var jsonStr = ProcessOperation(new GetPubKeyHashContainerOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(GetPubKeyHashContainer));

            // Hashes is returned as deserialized, without an emptiness check, so an empty list in
            // the reply reaches the caller unchanged.
            var resObj = JsonConvert.DeserializeObject<GetPubKeyHashContainerResult>(jsonStr);

            _logger.LogInformation($"{nameof(GetPubKeyHashContainer)}({nameof(GetPubKeyHashContainerData)} data) - OK");
            return resObj!.Hashes;
        }

        /// <inheritdoc cref="GetPubKeyHashContainer(GetPubKeyHashContainerData)"/>
        public async Task<List<PubKeyHashContainerModel>> GetPubKeyHashContainerAsync(GetPubKeyHashContainerData data) => await Task.Run(() => GetPubKeyHashContainer(data));

        /// <summary>
        /// Gets crypto providers
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<Provider> GetProviders(GetProvidersData? data = null)
        {
            _logger.LogInformation($"{nameof(GetProviders)}({nameof(GetProvidersData)} data = null)");

            // data may be null and is passed unchanged to the operation.
            var jsonStr = ProcessOperation(new GetProvidersOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(GetProviders));

            var resObj = JsonConvert.DeserializeObject<GetProvidersResult>(jsonStr);
            // An empty provider list counts as failure instead of being returned to the caller.
            ThrowHelper.ThrowIfCollectionIsEmpty(resObj.Providers,
                paramName: $"{nameof(resObj)}.{nameof(resObj.Providers)}",
                message: $"No providers found!");

            _logger.LogInformation($"{nameof(GetProviders)}({nameof(GetProvidersData)} data = null) - OK");
            return resObj.Providers;
        }

        /// <inheritdoc cref="GetProviders(GetProvidersData?)"/>
        public async Task<List<Provider>> GetProvidersAsync(GetProvidersData? data = null) => await Task.Run(() => GetProviders(data));

        /// <summary>
        /// Gets all providers supporting present card
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public List<CardProvider> GetPresentCardProviders(GetPresentCardProvidersData? data = null)
        {
            _logger.LogInformation($"{nameof(GetPresentCardProviders)}({nameof(GetPresentCardProvidersData)}? data = null)");

            // This reply is not passed to ThrowIfInvalidOperationResult; the emptiness check on
            // Providers below is the only validation.
            var jsonStr = ProcessOperation(new GetPresentCardProvidersOperation(data));
            var resObj = JsonConvert.DeserializeObject<GetPresentCardProvidersResult>(jsonStr);
            ThrowHelper.ThrowIfCollectionIsEmpty(resObj.Providers,
                paramName: $"{nameof(resObj)}.{nameof(resObj.Providers)}",
                message: $"No present card providers found! Most likely no card is inserted.");

            _logger.LogInformation($"{nameof(GetPresentCardProviders)}({nameof(GetPresentCardProvidersData)}? data = null) - OK");
            return resObj.Providers;
        }

        /// <inheritdoc cref="GetPresentCardProviders(GetPresentCardProvidersData)"/>
        public async Task<List<CardProvider>> GetPresentCardProvidersAsync(GetPresentCardProvidersData? data = null) => await Task.Run(() => GetPresentCardProviders(data));

        /// <summary>
        /// Gets card based on <paramref name="data"/> values
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Present card</returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public Card GetPresentCard(GetPresentCardData data)
        {
            _logger.LogInformation($"{nameof(GetPresentCard)}({nameof(GetPresentCardData)} data)");

            var jsonStr = ProcessOperation(new GetPresentCardOperation(data));
            // A card counts as found only when CardName is non-empty. As in
            // GetPresentCardProviders, the raw reply skips ThrowIfInvalidOperationResult.
            var resObj = JsonConvert.DeserializeObject<Card>(jsonStr);
            ThrowHelper.ThrowIfStringIsNullOrEmpty(resObj.CardName, paramName: $"{nameof(resObj)}!.{nameof(resObj.CardName)}",
                message: $"No present card found!");

            _logger.LogInformation($"{nameof(GetPresentCard)}({nameof(GetPresentCardData)} data) - OK");
            return resObj;
        }

        /// <inheritdoc cref="GetPresentCard(GetPresentCardData)"/>
        public async Task<Card> GetPresentCardAsync(GetPresentCardData data) => await Task.Run(() => GetPresentCard(data));

        /// <summary>
        /// Installs certificate signing request (CSR). Result of this method is not certificate!
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public void InstallRequest(InstallRequestData data)
        {
            _logger.LogInformation($"{nameof(InstallRequest)}({nameof(InstallRequestData)} data)");

            // The reply is discarded here, and the same holds for SetProperty and InstallCert
            // below.
            ProcessOperation(new InstallRequestOperation(data));

            _logger.LogInformation($"{nameof(InstallRequest)}({nameof(InstallRequestData)} data) - OK");
        }

        /// <inheritdoc cref="InstallRequest(InstallRequestData)"/>
        public async Task InstallRequestAsync(InstallRequestData data) => await Task.Run(() => InstallRequest(data));

        /// <summary>
        /// Deletes all certificates in store matching key, subject, etc.
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Number of deleted certificates</returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public int DeleteOldCert(DeleteOldCertData data)
        {
            _logger.LogInformation($"{nameof(DeleteOldCert)}({nameof(DeleteOldCertData)} data)");

            var jsonStr = ProcessOperation(new DeleteOldCertOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(DeleteOldCert));

            // Reads the Deleted value as text. For example, a reply of {"Deleted":2} gives "2",
            // which parses to 2, while a reply without that key gives null.
            var deleted = JsonConvert.DeserializeObject<JObject>(jsonStr)?["Deleted"]?.ToString();

            // TryParse rejects null, non-numeric text and values outside the int range, and all of
            // these are reported with the same exception.
            if (!int.TryParse(deleted, out int result))
                throw new ZALLELIAExceptionFromNet($"Could not parse int result of deleted objects.");

            _logger.LogInformation($"{nameof(DeleteOldCert)}({nameof(DeleteOldCertData)} data) - OK");
            return result;
        }

        /// <inheritdoc cref="DeleteOldCert(DeleteOldCertData)"/>
        public async Task<int> DeleteOldCertAsync(DeleteOldCertData data) => await Task.Run(() => DeleteOldCert(data));

        /// <summary>
        /// Sets specified property
        /// </summary>
        /// <param name="data"></param>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public void SetProperty(SetPropertyData data)
        {
            _logger.LogInformation($"{nameof(SetProperty)}({nameof(SetPropertyData)} data)");

            ProcessOperation(new SetPropertyOperation(data));

            _logger.LogInformation($"{nameof(SetProperty)}({nameof(SetPropertyData)} data) - OK");
        }

        /// <inheritdoc cref="SetProperty(SetPropertyData)"/>
        public async Task SetPropertyAsync(SetPropertyData data) => await Task.Run(() => SetProperty(data));

        /// <summary>
        /// Install certificate
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public void InstallCert(InstallCertData data)
        {
            _logger.LogInformation($"{nameof(InstallCert)}({nameof(InstallCertData)} data)");

            ProcessOperation(new InstallCertOperation(data));

            _logger.LogInformation($"{nameof(InstallCert)}({nameof(InstallCertData)} data) - OK");
        }

        /// <inheritdoc cref="InstallCert(InstallCertData)"/>
        public async Task InstallCertAsync(InstallCertData data) => await Task.Run(() => InstallCert(data));

        /// <summary>
        /// Gets and changes the index to the next card's container
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public string GetContainer(GetContainerData data)
        {
            _logger.LogInformation($"{nameof(GetContainer)}({nameof(GetContainerData)} data)");

            var jsonStr = ProcessOperation(new GetContainerOperation(data));
            ThrowHelper.ThrowIfInvalidOperationResult(jsonStr, callerName: nameof(GetContainer));

            // Only ContainerName is read from the reply; if that key is absent, the result is
            // null.
            var resStr = JsonConvert.DeserializeObject<JObject>(jsonStr)?["ContainerName"]?.ToString();

            // The failure message quotes the requested data.Index, so the index the caller asked
            // for shows up in the exception.
            ThrowHelper.ThrowIfNull(resStr, paramName: nameof(resStr), message: $"No container found at index {data.Index}");

            _logger.LogInformation($"{nameof(GetContainer)}({nameof(GetContainerData)} data) - OK");
            return resStr!;
        }

        /// <inheritdoc cref="GetContainer(GetContainerData)"/>
        public async Task<string> GetContainerAsync(GetContainerData data) => await Task.Run(() => GetContainer(data));

        /// <summary>
        /// Reset properties to default values
        /// </summary>
        /// <exception cref="ZALLELIAExceptionFromCAPI"/>
        public void Reset()
        {
            _logger.LogInformation($"{nameof(Reset)}()");

            // Sends a SetPropertyData in which only Reset is set. Because of the serializer
            // settings, any of its properties left null are left out of the JSON request.
            ProcessOperation(new SetPropertyOperation(new SetPropertyData() { Reset = true }));

            _logger.LogInformation($"{nameof(Reset)}() - OK");
        }

        /// <inheritdoc cref="Reset"/>
        public async Task ResetAsync() => await Task.Run(Reset);
    }
}
