/*
 * Pairs a critical flag with a list of KeyUsage enum values, which go into JSON under the key
 * KeyUseVals.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORTELOR.NET.ZALLELIA.Models
{
    public sealed record KeyUsageModel(
        [property: JsonProperty("Critical")] bool Critical,
        [property: JsonProperty("KeyUseVals")] List<KeyUsage> Values);
}
