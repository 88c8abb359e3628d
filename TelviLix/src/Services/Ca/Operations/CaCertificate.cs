using System.Xml.Serialization;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Información del certificado
    /// </summary>
    [XmlRoot("Certificate")]
    public class CaCertificate
    {
        #region Properties publicas

        /// <summary>Obtiene y establece el número de serie del certificado.</summary>
        [XmlAttribute("sn")]
        public string SerialNumber { get; set; }

        /// <summary>Obtiene y establece la propiedad X509.</summary>
        public X509Standard X509 { get; set; }

        /// <summary>Obtiene y establece la propiedad Billing type.</summary>
        public string BillingType { get; set; }

        #endregion

        #region CaGetUserCertsRespCertificateX509Standard

        /// <summary>Información del certificado en X509 estándar</summary>
        public class X509Standard
        {

            #region Properties públicas

            /// <summary>
            /// Obtiene y establece el PEM.
            /// </summary>
            [XmlElement("PEM")]
            public string Pem { get; set; }
            #endregion
        }
        #endregion
    }

}
