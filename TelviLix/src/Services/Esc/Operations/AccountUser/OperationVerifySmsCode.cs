/*
 * JSON request carrying the SMS verification code, and an empty answer type.
 */
using TelviLix.Http;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Utils;

namespace TelviLix.Services.Esc.Operations.AccountUser
{
    [Newtonsoft.Json.JsonObject]
    public class VerifySmsCodeReq
    {
        /// <summary>
        /// A null code makes serialization throw, because the property is Required.Always.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("verificationCode", Required = Newtonsoft.Json.Required.Always)]
        public string VerificationCode { get; set; }
    }

    [Newtonsoft.Json.JsonObject]
    public class VerifySmsCodeResp
    {
    }
}
