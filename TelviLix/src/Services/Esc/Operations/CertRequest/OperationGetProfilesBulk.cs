/*
 * JSON shapes for certificate request details: extended key usage, key usage, subject alternative
 * names and subject name parts. The parameterless constructors start every list empty, so a new
 * instance never carries a null list. The other constructors store the list they are given as the
 * same reference.
 */
using TelviLix.Http;
using System;
using System.Collections.Generic;

namespace TelviLix.Services.Esc.Operations.CertRequest
{
    /// <summary>
    /// Extended key usage is written as a critical flag plus a list of OIDs.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class ExtendedKeyUsageDto
    {
        public ExtendedKeyUsageDto()
        {
            Oids = new List<string>();
        }

        public ExtendedKeyUsageDto(bool critical, List<string> oids)
        {
            Critical = critical;
            Oids = oids;
        }

        /// <summary>
        /// Because of DefaultValueHandling.Ignore, a false value is left out of written JSON.
        /// Required.Always still makes a missing value fail when reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("critical", Required = Newtonsoft.Json.Required.Always, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public bool Critical { get; set; }

        /// <summary>
        /// The JSON name oid holds the whole Oids list.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("oid", Required = Newtonsoft.Json.Required.Always)]
        public List<string> Oids { get; set; }
    }
    /// <summary>
    /// Key usage is written as a critical flag plus a list of integer usage values.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class KeyUsageDto
    {
        public KeyUsageDto()
        {
            KeyUseVals = new List<int>();
        }

        public KeyUsageDto(bool critical, List<int> keyUseVals)
        {
            Critical = critical;
            KeyUseVals = keyUseVals;
        }

        /// <summary>
        /// As in ExtendedKeyUsageDto, false is omitted when writing but the field is required when
        /// reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("critical", Required = Newtonsoft.Json.Required.Always, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public bool Critical { get; set; }

        [Newtonsoft.Json.JsonProperty("keyUseVals", Required = Newtonsoft.Json.Required.Always)]
        public List<int> KeyUseVals { get; set; }
    }

    /// <summary>
    /// Holds the critical flag and the list of general names; the list starts empty when no list is
    /// supplied.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class SubjectAlternativeNameDto
    {
        public SubjectAlternativeNameDto()
        {
            GeneralName = new List<GeneralNameDto>();
        }

        public SubjectAlternativeNameDto(bool critical, List<GeneralNameDto> generalName)
        {
            Critical = critical;
            GeneralName = generalName;
        }

        [Newtonsoft.Json.JsonProperty("critical", Required = Newtonsoft.Json.Required.Always, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public bool Critical { get; set; }

        [Newtonsoft.Json.JsonProperty("generalName", Required = Newtonsoft.Json.Required.Always)]
        public List<GeneralNameDto> GeneralName { get; set; }
    }
    /// <summary>
    /// One general name is an integer type paired with a data string, and both are required.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class GeneralNameDto
    {
        public GeneralNameDto()
        {
        }

        public GeneralNameDto(int type, string data)
        {
            Type = type;
            Data = data;
        }

        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Always)]
        public int Type { get; set; }

        [Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.Always)]
        public string Data { get; set; }
    }

    /// <summary>
    /// One subject name part pairs an oid string with its data, and both must be present.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class SubjectRdn
    {
        public SubjectRdn()
        {
        }

        public SubjectRdn(string oid, string data)
        {
            Oid = oid;
            Data = data;
        }

        [Newtonsoft.Json.JsonProperty("oid", Required = Newtonsoft.Json.Required.Always)]
        public string Oid { get; set; }

        [Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.Always)]
        public string Data { get; set; }
    }
}
