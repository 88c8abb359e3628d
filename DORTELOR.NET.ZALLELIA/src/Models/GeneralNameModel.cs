using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Модель GeneralName
/// </summary>
public sealed record GeneralNameModel(
    [property: JsonProperty("Type")] OpenSslGeneralNameType Type,
    [property: JsonProperty("Data")] string Data,
    [property: JsonProperty("DataType")] OpenSslDataType DataType,
    [property: JsonProperty("OID")] string? OID = null
);
