/*
 * Holds a certificate count, a master-certificate marker stored as an int rather than a bool, and
 * an optional request ID under the JSON key ID.
 */
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models
{
    public sealed record CertInterconModel(
         [property: JsonProperty("CertCount")] int CertCount,
         [property: JsonProperty("MasterCert")] int IsMasterCert,
         [property: JsonProperty("ID")] string? MasterCertRequestId = null);
}
