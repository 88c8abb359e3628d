/*
 * Groups the alternative name, extended key usage and key usage extensions. Each defaults to null,
 * so a caller sets only those it needs. The KeyUsageModel member maps to the JSON key KeyUsage.
 */
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models
{
    public sealed record RequestedExtensionsModel(
        [property: JsonProperty("SubjectAlternativeName")] SubjectAlternativeNameModel? SubjectAlternativeName = null,
        [property: JsonProperty("ExtendedKeyUsage")] ExtendedKeyUsageModel? ExtendedKeyUsage = null,
        [property: JsonProperty("KeyUsage")] KeyUsageModel? KeyUsageModel = null);
}
