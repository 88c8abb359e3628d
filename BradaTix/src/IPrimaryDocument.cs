/*
 * Declares a COM-visible contract for a primary document, serialized with Json.NET as
 * attribute-style "@type" and "@country" keys plus "#text".
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    /// <summary>
    /// Interface related to creating primary document
    /// </summary>
    [Guid("6f19f37e-9f90-4164-97ed-7df3a1a7bfb6")]
    [ComVisible(true)]
    public interface IPrimaryDocument
    {
        [JsonProperty("@type")]
        string Type { get; set; }
        [JsonProperty("@country")]
        string Country { get; set; }
        /// <summary>
        /// "#text" and "@" keys follow Json.NET's XML-to-JSON naming for element text and
        /// attributes.
        /// </summary>
        [JsonProperty("#text")]
        string Value { get; set; }
    }
}
