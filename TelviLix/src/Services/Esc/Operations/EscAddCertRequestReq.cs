/*
 * Body for creating a certificate request: an optional world id, a subject RDN list, a subject
 * alternative name, and key usage and extended key usage settings.
 */
using TelviLix.Services.Esc.Operations.CertRequest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelviLix.Services.Esc.Operations
{
    /// <summary>
    /// ItemNullValueHandling.Ignore drops null properties from the JSON, so unset fields are left
    /// out rather than sent as null.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class EscAddCertRequestReq
    {
        [JsonProperty("worldId")] public int? worldId { get; set; }
        [JsonProperty("subject")] public List<SubjectRdn> Subject { get; set; }

        [JsonProperty("subjectAlternativeName")]
        public SubjectAlternativeNameDto SubjectAlternativeName { get; set; }

        [JsonProperty("keyUsage")]
        public KeyUsageDto KeyUsage { get; set; }

        [JsonProperty("extendedKeyUsage")]
        public ExtendedKeyUsageDto ExtendedKeyUsage { get; set; }
    }
}
