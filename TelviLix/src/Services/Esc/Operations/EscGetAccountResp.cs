/*
 * Account reply read by GetAccount: an id and current state, optional name, title and other text
 * fields, and whether the account can sign, with an optional reason. Deserialization fails when
 * accountId, currentState, IsAbleToSign or samType is missing.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscGetAccountResp
    {
        [JsonProperty("accountId", Required = Required.Always)]
        public string AccountId { get; set; }

        [JsonProperty("personId")] public string PersonId { get; set; }

        /// <summary>
        /// A missing currentState, or one lacking its own required fields, fails deserialization of
        /// the whole reply.
        /// </summary>
        [JsonProperty("currentState", Required = Required.Always)] public EscAccountState CurrentState { get; set; }

        [JsonProperty("givenName")] public string GivenName { get; set; }

        [JsonProperty("surname")] public string Surname { get; set; }

        [JsonProperty("titleBefore")] public string TitleBefore { get; set; }

        [JsonProperty("titleAfter")] public string TitleAfter { get; set; }

        [JsonProperty("dortelorSN")] public string DortelorSN { get; set; }

        /// <summary>
        /// The JSON name starts with a capital letter, unlike the other members of this type.
        /// </summary>
        [JsonProperty("IsAbleToSign", Required = Required.Always)]
        public bool IsAbleToSign { get; set; }

        [JsonProperty("isAbleToSignReason")]
        public string IsAbleToSignReason { get; set; }

        [JsonProperty("samType",Required = Required.Always)]
        public SamType SamType { get; set; }
    }
}
