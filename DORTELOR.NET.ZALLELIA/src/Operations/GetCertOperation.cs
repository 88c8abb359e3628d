using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetCertOperation : OperationBase<GetCertData>
{
    public GetCertOperation(GetCertData data) : base("GetCert", data)
    {
    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetCertData
{
    /// <summary>
    /// Provider name where the key is created. Microsoft Base Smart Card Crypto Provider is the only one supported.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is created.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// The zero based index of the certificate to be retrieved.
    /// </summary>
    [JsonProperty]
    public int? Index { get; set; }

    /// <summary>
    /// Valid only when pChain provided. CAX509PEM list is used by ZALLELIA to build certificate chain. There should be only one pChain element for each CAX509PEM element.
    /// </summary>
    [JsonProperty("CaX509PEM")]
    public List<string> CaX509Pem { get; set; }

    /// <summary>
    /// Indicates whether the method should return the identifier of the certificate or the certificate data in PEM format.
    /// </summary>
    [JsonProperty("IdString")]
    public bool ReturnIdString { get; set; }

    /// <summary>
    /// Specifies which property to retrieve when pChain and pCA are provided. ZALLELIA will locate the smart card end certificate in the pChain, search for issuer match in CAX509PEM or pCA. The method will return the value specified in the optional input “Property” such as subject, issuer etc.
    /// </summary>
    [JsonProperty("Property")]
    public CertProperties Properties { get; set; }
}
