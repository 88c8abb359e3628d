using System.Collections.Generic;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Модель Subject Alternative Name
/// </summary>
/// <param name="Critical">True если расширение критическое</param>
/// <param name="GeneralNames">GeneralNames</param>
public sealed record SubjectAlternativeNameModel(
    [property: JsonProperty("Critical")]
    bool Critical,
    [property: JsonProperty("GeneralName")]
    List<GeneralNameModel> GeneralNames
);
