/*
 * Body for adding a certificate to an account: a required PEM-encoded X.509 certificate, plus an
 * optional issuance agreement, person id, ACL id and certificate type.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscAddCertReq
    {
        [JsonProperty("x509Pem", Required = Required.Always)] public string X509Pem { get; set; }

        [JsonProperty("agreementOnCertificateIssuance")] public EscCertIssuanceAgreement
            AgreementOnCertificateIssuance { get; set; }

        [JsonProperty("personId")] public string PersonId { get; set; }

        [JsonProperty("accountAclId")] public string AccountAclId { get; set; }

        [JsonProperty("certType")] public string CertType { get; set; }
    }
}
