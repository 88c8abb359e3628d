using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Карта
/// </summary>
/// <param name="ReaderName"></param>
/// <param name="CardName"></param>
/// <param name="CardNumber"></param>
/// <param name="ProviderName"></param>
public sealed record Card(
    [property: JsonProperty("ReaderName")]
    string ReaderName,
    [property: JsonProperty("CardName")]
    string CardName,
    [property: JsonProperty("CardNumber")]
    string CardNumber,
    [property: JsonProperty("ProviderName")]
    string ProviderName);
