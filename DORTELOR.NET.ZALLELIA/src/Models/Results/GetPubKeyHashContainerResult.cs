using System.Collections.Generic;

using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models.Results;

/// <summary>
/// Результат выполнения операции <see cref="Zallelia.GetPubKeyHashContainer(GetPubKeyHashContainerData)"/>
/// </summary>
public sealed class GetPubKeyHashContainerResult
{
    /// <summary>
    /// Список хэш-контейров
    /// </summary>
    public List<PubKeyHashContainerModel> Hashes { get; set; }
}
