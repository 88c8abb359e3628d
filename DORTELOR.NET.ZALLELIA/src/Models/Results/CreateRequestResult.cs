using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.CreateRequest(BaseData)"/>
/// </summary>
public sealed class CreateRequestResult
{
    /// <summary>
    /// Данные в формате PEM, содержащие запрос PKCS10
    /// </summary>
    [JsonProperty("PKCS10PEM")]
    public string Pem { get; init; }
}
