/*
 * Result of the employee update call, read from the first array element. ToString joins the status
 * and the message into one line.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.TalvoZo.Employee
{
    [JsonObject]
    public class UpdateEmployeeInfoResp
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public override string ToString()
        {
            return "Status = " + Status + "; Message = " + Message;   
        }
    }
}
