using System.Collections.Generic;

using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.GetPresentCardProviders(GetPresentCardProvidersData)"/>
/// </summary>
public sealed class GetPresentCardProvidersResult
{
    /// <summary>
    /// Список провайдеров [наименование провайдера]
    /// </summary>
    [JsonProperty("Provider")]
    public List<CardProvider> Providers { get; set; }
}
