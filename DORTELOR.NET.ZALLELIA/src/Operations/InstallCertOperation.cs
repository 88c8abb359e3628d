using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class InstallCertOperation : OperationBase<InstallCertData>
{
    public InstallCertOperation(InstallCertData data) : base("InstallCert", data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class InstallCertData
{
    /// <summary>
    /// Provider name where the certificate is to be installed. Currently ZALLELIA supports smart cards with “Microsoft Base Smart Card Crypto Provider” only.
    /// </summary>
    [JsonProperty("ProviderName")]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the certificate is to be installed.
    /// </summary>
    [JsonProperty("ReaderName")]
    public string? ReaderName { get; set; }

    /// <summary>
    /// A certificate of public key overwritten.
    /// </summary>
    [JsonProperty("X509PEM")]
    public string? X509Pem { get; set; }

    /// <summary>
    /// CA certificates of CMFs received by the requestor.
    /// </summary>
    [JsonProperty("CaCMF")]
    public List<string>? CaCmfs { get; set; }

    /// <summary>
    /// CA certificates installation files received by the requestor.
    /// </summary>
    [JsonProperty("CaICF")]
    public List<string>? CaIcfs { get; set; }

    /// <summary>
    /// Indicates the certificate is intend to system store. default is false.
    /// </summary>
    [JsonProperty]
    public bool ToSysStore { get; set; }
}
