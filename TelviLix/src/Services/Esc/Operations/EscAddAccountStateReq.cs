/*
 * Body for adding an account state: a required state and an optional reason.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscAddAccountStateReq
    {
        [JsonProperty("reason")] public string Reason { get; set; }

        [JsonProperty("state", Required = Required.Always)] public string State { get; set; }
    }
}
