/*
 * Holds the JSON error body returned by the Esc service and turns it into the text used as the
 * message of the Esc exceptions.
 */
using System;

namespace TelviLix.Services.Esc.Errors
{
    [Newtonsoft.Json.JsonObject]
    public class EscErrorResponse
    {
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }

        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("additionalInfo")]
        public string AdditionalInfo { get; set; }

        [Newtonsoft.Json.JsonProperty("requestUUID")]
        public string RequestUUID { get; set; }

        /// <summary>
        /// Joins the non-empty parts with colons. For example, "409", "busy" and "x" give
        /// "409:busy:x", and an empty Message gives "409:x". When every part is empty the result is
        /// "". RequestUUID is never included.
        /// </summary>
        public override string ToString()
        {
            var result = String.Empty;

            if (!String.IsNullOrEmpty(this.Code))
                result += this.Code;
            if (!String.IsNullOrEmpty(this.Code) && !String.IsNullOrEmpty(this.Message))
                result += ":";
            if (!String.IsNullOrEmpty(this.Message))
                result += this.Message;
            if (!String.IsNullOrEmpty(result) && !String.IsNullOrEmpty(this.AdditionalInfo))
                result += ":";
            if (!String.IsNullOrEmpty(this.AdditionalInfo))
                result += this.AdditionalInfo;

            return result;
        }
    }
}
