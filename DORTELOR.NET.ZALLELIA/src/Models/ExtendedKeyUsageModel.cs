/*
 * Holds extended key usage as a critical flag plus a list of OID strings, written under the JSON
 * key OID.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORTELOR.NET.ZALLELIA.Models
{
    public sealed record ExtendedKeyUsageModel(
        [property: JsonProperty("Critical")] bool Critical,
        [property: JsonProperty("OID")] List<string> OidValues);
}
