using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.CreateSign(CreateSignData)"/>
/// </summary>
public sealed class CreateSignResult
{
    /// <summary>
    /// Подпись
    /// </summary>
    [JsonProperty("CmsSignature")]
    public string CmsSignature { get; set; }
}
