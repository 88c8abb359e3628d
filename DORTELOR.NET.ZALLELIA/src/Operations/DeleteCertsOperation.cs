using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class DeleteCertsOperation : OperationBase<DeleteCertsData>
{
    public DeleteCertsOperation(string method, DeleteCertsData data) : base(method, data)
    {

    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class DeleteCertsData
{
        /// <summary>
        /// Provider name where the key is created. Supported provider types: Microsoft Base Smart Card Crypto Provider.
        /// </summary>
        [JsonProperty("ProviderName")]
        public string? ProviderName { get; set; }

        /// <summary>
        /// Smartcard reader name where the key is created.
        /// </summary>
        [JsonProperty("ReaderName")]
        public string? ReaderName { get; set; }

        /// <summary>
        /// The certificates to be deleted.
        /// </summary>
        [JsonProperty("X509PEM")]
        public List<string>? X509Pems { get; set; }
}
