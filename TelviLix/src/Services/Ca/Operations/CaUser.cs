using System.Xml.Serialization;
using TelviLix.Services.Ca.Errors;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Cuerpo de la respuesta: estado ("ok" o "error"), error o contenido correcto.
    /// </summary>
    public class CaGetUserCertsRespBody
    {
        public string Status { get; set; }

        public CaErrorResponse Error { get; set; }

        public CaGetUserCertsRespOk Ok { get; set; }
    }

    /// <summary>
    /// Usuario encontrado y sus certificados; MatchType dice cómo se encontró.
    /// </summary>
    [XmlRoot("User")]
    public class CaUser
    {
        public CaCertificateList CertificateList { get; set; }

        public string MatchType { get; set; }
    }
}
