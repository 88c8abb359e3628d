/*
 * Issuance agreement attached to an added certificate: a request number and a document to be
 * signed, both required whenever the object is present.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscCertIssuanceAgreement
    {
        [JsonProperty("certificateRequestNumber", Required = Required.Always)]
        public string CertificateRequestNumber { get; set; }

        [JsonProperty("documentToBeSigned", Required = Required.Always)]
        public string DocumentToBeSigned { get; set; }
    }
}
