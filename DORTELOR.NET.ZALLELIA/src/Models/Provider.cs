using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Провайдер
/// </summary>
/// <param name="Name"></param>
/// <param name="Type"></param>
public record Provider(
    [property: JsonProperty("ProviderName")]
    string Name,
    [property: JsonProperty("ProviderType")]
    ProviderType Type);
