using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class CreateSignOperation : OperationBase<CreateSignData>
{
    public CreateSignOperation(CreateSignData data) : base("CreateSign", data)
    {
    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class CreateSignData
{
    /// <summary>
    /// Provider name where the key is located.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// Smartcard reader name where the key is located.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }

    /// <summary>
    /// Signing certificate.
    /// </summary>
    [JsonProperty("X509PEM")]
    public string SigningCertificatePem { get; set; }

    /// <summary>
    /// The data to be signed.
    /// </summary>
    [JsonProperty]
    public string? Data { get; set; }

    /// <summary>
    /// Specifies whether <see cref="Data"/> is base64 formated.
    /// </summary>
    [JsonProperty("Base64")]
    public bool DataInBase64 { get; set; }

    /// <summary>
    /// Specifies the padding to use in the signature operation. Valid only when the signing key is RSA type. When not specified, cptPadPKCS1 is used.
    /// </summary>
    [JsonProperty("Padding")]
    public Padding? SignaturePadding { get; set; }
}
