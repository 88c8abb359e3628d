using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetPubKeyHashContainerOperation : OperationBase<GetPubKeyHashContainerData>
{
    public GetPubKeyHashContainerOperation(GetPubKeyHashContainerData data) : base("GetPubKeyHashContainer", data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetPubKeyHashContainerData
{
    /// <summary>
    /// The provider name of the container.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// The smartcard reader name where the key container resides. This is optional input and can specified instead of ProviderName.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// The name of the key container.
    /// </summary>
    [JsonProperty]
    public string? ContainerName { get; set; }

    /// <summary>
    /// Specifies which key to retrieve. Having been specified cptKeyExchange or cptSignature thw other raw or hex value is expected.
    /// </summary>
    [JsonProperty]
    public KeySpec? KeySpec { get; set; }

    /// <summary>
    /// Specifies which property to retrieve.
    /// </summary>
    [JsonProperty("Property")]
    public CertProperties? Properties { get; set; }
}
