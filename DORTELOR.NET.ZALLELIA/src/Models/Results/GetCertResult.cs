using System.Collections.Generic;

using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.GetCert(GetCertData)"/>
/// </summary>
public sealed class GetCertResult
{
    /// <summary>
    /// Список Certs
    /// </summary>
    [JsonProperty("Certs")]
    public List<ZalleliaCertificate> Certs { get; set; }
}
