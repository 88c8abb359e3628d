/*
 * JSON request and answer shapes for creating an account and an account user. Enum fields are
 * written as their names by StringEnumConverter. Properties marked Required.Always must be
 * non-null both when writing a request and when reading an answer, or Json.NET throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TelviLix.Http;
using TelviLix.Services.Esc.Utils;

namespace TelviLix.Services.Esc.Operations.AccountUser
{
    /// <summary>
    /// Object members that are null are left out when this request is written.
    /// </summary>
    [Newtonsoft.Json.JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class CreateAccountReq
    {
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AccountTypes AccountType { get; set; }

        [Newtonsoft.Json.JsonProperty("accountUserId", Required = Newtonsoft.Json.Required.Always)]
        public int AccountUserId { get; set; }
    }

    [Newtonsoft.Json.JsonObject]
    public class CreateAccountResp
    {
        /// <summary>
        /// The activation file arrives as a single string under activationFile.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("activationFile")]
        public string ActívationFile { get; set; }
    }

    /// <summary>
    /// Ids are declared as strings here, while CreateAccountReq sends accountUserId as an int.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class CreateAccountUserResp
    {
        [Newtonsoft.Json.JsonProperty("accountUserId", Required = Newtonsoft.Json.Required.Always)]
        public string AccountUserId { get; set; }

        [Newtonsoft.Json.JsonProperty("accountId", Required = Newtonsoft.Json.Required.Always)]
        public string AccountId { get; set; }

        /// <summary>
        /// The JSON name smsSent maps to SmsSend.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("smsSent", Required = Newtonsoft.Json.Required.Always)]
        public bool SmsSend { get; set; }

        [Newtonsoft.Json.JsonProperty("authUserId", Required = Newtonsoft.Json.Required.Always)]
        public int AuthUserId { get; set; }
    }

    /// <summary>
    /// This class does not ignore nulls, so optional members left null are written as explicit JSON
    /// nulls.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class CreateAccountUserReq
    {
        [Newtonsoft.Json.JsonProperty("activationType", Required = Newtonsoft.Json.Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ActivationTypes ActivationType { get; set; }

        [Newtonsoft.Json.JsonProperty("accountAclId", Required = Newtonsoft.Json.Required.Always)]
        public int AccountAclId { get; set; }

        /// <summary>
        /// AccountParentID is written under the JSON name accountId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("accountId")]
        public int? AccountParentID { get; set; }

        [Newtonsoft.Json.JsonProperty("samType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SamTypes? SamType { get; set; }

        /// <summary>
        /// A null EmailAddress makes serialization throw because the property is Required.Always.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("emailAddress", Required = Newtonsoft.Json.Required.Always)]
        public string EmailAddress { get; set; }

        /// <summary>
        /// The number is written as a JSON number, so a leading zero such as in 0123 is not kept.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("telephoneNumber")]
        public long? PhoneNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("verification", Required = Newtonsoft.Json.Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public VerificationTypes Verification { get; set; }

        [Newtonsoft.Json.JsonProperty("authCertSN")]
        public string AuthCertSN { get; set; }

        [Newtonsoft.Json.JsonProperty("authCertPem")]
        public string AuthCertPem { get; set; }

        [Newtonsoft.Json.JsonProperty("basicRole")]
        public string BasicRole { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
    }

}
