using System.Collections.Generic;

using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.GetProviders(GetProvidersData)"/> 
/// </summary>
public class GetProvidersResult
{
    /// <summary>
    /// Список провайдеров [наименование провайдера]
    /// </summary>
    [JsonProperty("Provider")]
    public List<Provider> Providers { get; set; }
}
