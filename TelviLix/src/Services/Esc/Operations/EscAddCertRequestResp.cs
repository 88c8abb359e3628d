/*
 * Reply to a certificate request: a key pair id and a PKCS#10 string, both required when
 * deserializing.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscAddCertRequestResp
    {
        [JsonProperty("keyPairId", Required = Required.Always)]
        public string KeyPairId { get; set; }

        [JsonProperty("pkcs10", Required = Required.Always)]
        public string Pkcs10 { get; set; }
    }
}
