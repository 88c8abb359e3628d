using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class DeleteKeysOperation : OperationBase<DeleteKeysData>
{
    public DeleteKeysOperation(DeleteKeysData data) : base("DeleteKeys", data)
    {
    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class DeleteKeysData
{
    /// <summary>
    /// Provider name where the key is created. Supported provider types: Microsoft Base Smart Card Crypto Provider.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is created.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// The container name of the key to be deleted.
    /// </summary>
    [JsonProperty("ContainerName")]
    public List<string>? ContainersNames { get; set; }
}
