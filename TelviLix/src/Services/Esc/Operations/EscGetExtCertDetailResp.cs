/*
 * Certificate detail reply read by GetExtCertDetail. Every property except revokedSince is
 * Required.Always, so a reply that omits any of them, or gives null, fails deserialization;
 * revokedSince stays null when absent. All dates are kept as unparsed strings.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscGetExtCertDetailResp
    {
        /// <summary>
        /// Filled from the JSON field certSN.
        /// </summary>
        [JsonProperty("certSN", Required = Required.Always)]
        public string SerialNumberDec { get; set; }

        [JsonProperty("keyPairId", Required = Required.Always)]
        public string KeyPairId { get; set; }

        [JsonProperty("notBefore", Required = Required.Always)]
        public string NotBefore { get; set; }

        [JsonProperty("notAfter", Required = Required.Always)]
        public string NotAfter { get; set; }

        [JsonProperty("notForSigningAfter", Required = Required.Always)]
        public string NotForSigningAfter { get; set; }

        [JsonProperty("revokedSince")] public string RevokedSince { get; set; }

        [JsonProperty("state", Required = Required.Always)]
        public string State { get; set; }

        [JsonProperty("subject", Required = Required.Always)]
        public string Subject { get; set; }

        [JsonProperty("x509Pem", Required = Required.Always)]
        public string X509Pem { get; set; }

        [JsonProperty("accountId", Required = Required.Always)]
        public string AccountId { get; set; }

        [JsonProperty("personId", Required = Required.Always)]
        public string PersonId { get; set; }
    }
}
