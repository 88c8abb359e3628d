/*
 * Error entry from the service. Both keys are required, so a normal payload fails to deserialize
 * as this type.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.TalvoZo.Error
{
    [JsonObject]
    public class ErrorResp
    {
        [JsonProperty("Error number", Required = Required.Always)]
        public string ErrorCode { get; set; }

        [JsonProperty("Error message", Required = Required.Always)]
        public string ErrorMessage { get; set; }
    }
}
