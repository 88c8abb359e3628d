/*
 * Reply of the /me call: the user's name, numeric auth user id and required list of current roles.
 * Each role holds an enum read from its string name, a required start date and an optional end
 * date.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace TelviLix.Services.Esc.Operations.UserInfo
{
    [JsonObject]
    public class GetMeResp
    {
        [JsonProperty("name", Required = Required.Always)] public string Name { get; set; }
        [JsonProperty("authUserId", Required = Required.Always)] public int AuthUserId { get; set; }
        [JsonProperty("currentRoles", Required = Required.Always)] public List<CurrentRole> CurrentRoles { get; set; }
    }

    [JsonObject]
    public class CurrentRole
    {
        /// <summary>
        /// Not required, so it stays 0 when the reply omits it.
        /// </summary>
        [JsonProperty("accountParentId")] public int AccountParentId { get; set; }
        [JsonProperty("authRole", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AuthRoles AuthRole { get; set; }
        /// <summary>
        /// Nullable, so a missing or null notAfter leaves the role with no end date.
        /// </summary>
        [JsonProperty("notAfter")] 
        [JsonConverter(typeof(IsoDateTimeConverter))] 
        public DateTime? NotAfter { get; set; }
        [JsonProperty("notBefore", Required = Required.Always)]
        [JsonConverter(typeof(IsoDateTimeConverter))] 
        public DateTime NotBefore { get; set; }
    }
}
