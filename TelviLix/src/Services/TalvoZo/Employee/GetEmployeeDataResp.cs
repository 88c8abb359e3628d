/*
 * Employee record returned by the employee-data endpoint, taken as the first element of the
 * response array. Each JsonProperty name must match the service's key exactly, including spaces
 * and spelling, e.g. 'Personal number' and 'PesonIDExternal'. No key is required, so a missing key
 * leaves its property null.
 */
using System;
using Newtonsoft.Json;

namespace TelviLix.Services.TalvoZo.Employee
{
    [JsonObject]
    public class GetEmployeeDataResp
    {
        [JsonProperty("Personal number")]
        public String PersonalNumber { get; set; }

        [JsonProperty("PesonIDExternal")]
        public string PersonalNumberExternal { get; set; }

        [JsonProperty("Company")]
        public string Company { get; set; }

        [JsonProperty("First name")]
        public string FirstName { get; set; }

        [JsonProperty("Last name")]
        public string LastName { get; set; }

        [JsonProperty("Country")]
        public string Country { get; set; }

        [JsonProperty("Street")]
        public string Street { get; set; }

        [JsonProperty("House number")]
        public string StreetNumber { get; set; }

        [JsonProperty("City")]
        public string City { get; set; }

        [JsonProperty("Zip code")]
        public string ZipCode { get; set; }

        [JsonProperty("Email address")]
        public string Email { get; set; }

        [JsonProperty("OU1")]
        public string CertOrgUnit { get; set; }
    }
}
