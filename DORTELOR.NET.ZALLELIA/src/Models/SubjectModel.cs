using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Тема
/// </summary>
public sealed record SubjectModel(
    [property: JsonProperty("OID")]
    string OID,
    [property: JsonProperty("Data")]
    string DataString,
    [property: JsonProperty("DataType")]
    OpenSslDataType DataType);
