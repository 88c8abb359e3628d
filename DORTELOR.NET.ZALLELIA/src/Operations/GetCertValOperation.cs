using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetCertValOperation : OperationBase<GetCertValData>
{
    public GetCertValOperation(GetCertValData data) : base("GetCertVal", data)
    {
    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetCertValData
{
    /// <summary>
    /// Provider name where the certificate resides. Valid provider name is: Microsoft Base Smart Card Crypto Provider”.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the certificate resides.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// The certificate to be get the value from. The certificate can be specified in an identifier or the PEM format. If input is in base64 format of signing certificate, cmf, certs only ZALLELIA will search for it based on key ID and return value based on the "Property" specified.
    /// </summary>
    [JsonProperty("X509PEM")]
    public string? X509Pem { get; set; }

    /// <summary>
    /// The property of the certificate to be obtained from the given certificate.
    /// </summary>
    [JsonProperty("Property")]
    public CertProperties Properties { get; set; }
}
