using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class InstallRequestOperation : OperationBase<InstallRequestData>
{
    public InstallRequestOperation(InstallRequestData data) : base("InstallRequest", data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class InstallRequestData
{
    /// <summary>
    /// Provider name where the key resides. Optional when PKCS10 created with pGenkey.
    /// </summary>
    [JsonProperty("ProviderName")]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is created.
    /// </summary>
    [JsonProperty("ReaderName")]
    public string? ReaderName { get; set; }

    /// <summary>
    /// PKCS10 to get key ID.
    /// </summary>
    [JsonProperty("PKCS10PEM")]
    public string? Pkcs10Pem { get; set; }
}
