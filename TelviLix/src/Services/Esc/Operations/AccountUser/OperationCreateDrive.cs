/*
 * JSON request shape for creating a drive, with optional initial file data, and an empty answer
 * type.
 */
using TelviLix.Services.Esc.Utils;
using TelviLix.Http;

namespace TelviLix.Services.Esc.Operations.AccountUser
{
    [Newtonsoft.Json.JsonObject]
    public class CreateDriveReq
    {
        /// <summary>
        /// scaId is an unsigned 64-bit value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("scaId", Required = Newtonsoft.Json.Required.Always)]
        public ulong ScaID { get; set; }

        [Newtonsoft.Json.JsonProperty("auId", Required = Newtonsoft.Json.Required.Always)]
        public int AuID { get; set; }

        /// <summary>
        /// MaxCapacity is not nullable, so an unset value is written as 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("maxCapacity")]
        public int MaxCapacity { get; set; }

        /// <summary>
        /// When no initial data is set, it is written as a JSON null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("initialData")]
        public DriveInitialData InitialData { get; set; }
    }

    [Newtonsoft.Json.JsonObject]
    public class CreateDriveResp
    {
    }
    [Newtonsoft.Json.JsonObject]
    public class DriveInitialData
    {
        [Newtonsoft.Json.JsonProperty("fileName")]
        public string FileName { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public string Content { get; set; }

        [Newtonsoft.Json.JsonProperty("directory")]
        public string Directory { get; set; }
    }

}
