using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Сертификат в кодировке Base64DER
/// </summary>
public sealed class ZalleliaCertificate
{
    /// <summary>
    ///     Идентификатор сертификата (HEX SHA1 отпечаток всего сертификата)
    /// </summary>
    [JsonProperty("IdString")]
    public string IdString { get; set; } = null!;

    /// <summary>
    ///     Pem сертификат
    /// </summary>
    [JsonProperty("X509PEM")]
    public string X509Pem { get; set; } = null!;

    /// <summary>
    ///     Свойства сертификата
    /// </summary>
    [JsonProperty("Property")]
    public PropertyModel Properties { get; set; } = null!;
}
