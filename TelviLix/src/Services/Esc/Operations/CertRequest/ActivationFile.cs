/*
 * JSON shapes for an activation file: its file type, account numbers, encrypted values and auth
 * certificate ids. These classes have no JsonObject attribute and rely on JsonProperty for their
 * JSON names.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace TelviLix.Services.Esc.Operations.CertRequest
{
    public class ActivationFileAuthCertificate
    {
        [JsonProperty("skid")]
        public string SKID { get; set; }

        [JsonProperty("akid")]
        public string AKID { get; set; }

    }

    public class ActivationFileFileType
    {
        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

    }


    public class ActivationFile
    {
        [JsonProperty("fileType")]
        public ActivationFileFileType FileType { get; set; }

        /// <summary>
        /// accountId is read as a 64-bit number, while acNum and worldId are 32-bit.
        /// </summary>
        [JsonProperty("accountId")]
        public long AccountID { get; set; }

        [JsonProperty("acNum")]
        public int AccountNumber { get; set; }

        [JsonProperty("worldId")]
        public int WorldID { get; set; }

        /// <summary>
        /// The encrypted values stay as strings; nothing here decodes them.
        /// </summary>
        [JsonProperty("encryptedAc")]
        public string EncryptedActivationCode { get; set; }

        /// <summary>
        /// The JSON name encryptedAcek maps to EncryptedEncryptionKey.
        /// </summary>
        [JsonProperty("encryptedAcek")]
        public string EncryptedEncryptionKey { get; set; }

        [JsonProperty("authCert")]
        public ActivationFileAuthCertificate AuthenticationCertificate { get; set; }

    }

}
