using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetContainerOperation : OperationBase<GetContainerData>
{
    public GetContainerOperation(GetContainerData data) : base("GetContainer", data)
    {

    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetContainerData
{
    /// <summary>
    /// The container index to be retrieved. The first container has index 0.
    /// <para>
    /// If ProviderName and ReaderName specified then the container name of the container whose index specified in the “Index” JSON property value in the specified provider.
    /// </para>
    /// </summary>
    [JsonProperty]
    public int Index { get; set; }

    /// <summary>
    /// Provider name where the certificate resides. Supported provider types: Microsoft Base Smart Card Crypto Provider.
    /// </summary>
    [JsonProperty]
    public string ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the certificate resides.
    /// </summary>
    [JsonProperty]
    public string ReaderName { get; set; }
}
