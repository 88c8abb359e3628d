/*
 * Account state read as the currentState of an account reply. Deserialization fails if state,
 * notBefore or authorizationSourceId is absent or null, while reason may be missing.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscAccountState
    {
        [JsonProperty("reason")] public string Reason { get; set; }

        [JsonProperty("state", Required = Required.Always)] public string State { get; set; }

        [JsonProperty("notBefore", Required = Required.Always)]
        public string NotBefore { get; set; }

        [JsonProperty("authorizationSourceId", Required = Required.Always)]
        public string AuthorizationSourceId { get; set; }
    }
}
