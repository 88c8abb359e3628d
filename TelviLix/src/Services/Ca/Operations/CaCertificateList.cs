using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Lista de certificados.
    /// </summary>
    [XmlRoot("CertificateList")]
    public class CaCertificateList
    {
        #region Constructores públicos

        /// <summary>
        /// Constructor de la clase CaCertificateList.
        /// </summary>
        public CaCertificateList()
        {
            Certificates = new List<CaCertificate>();
        }
        #endregion

        #region Properties públicas

        /// <summary>Obtiene y establece la lista de certificados.</summary>
        [XmlElement("Certificate")]
        public List<CaCertificate> Certificates { get; set; }
        #endregion
    }
}
