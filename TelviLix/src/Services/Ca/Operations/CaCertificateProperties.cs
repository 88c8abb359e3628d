using System.Collections.Generic;
using System.Xml.Serialization;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Propiedades de certificado para CA
    /// </summary>
    [XmlRoot("CertificateProperties")]
    [System.Serializable]
    public class CaCertificateProperties
    {
        #region Constructores públicos

        public CaCertificateProperties()
        {
        }

        public CaCertificateProperties(List<string> billingType)
        {
            BillingType = billingType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Obtiene y establece los tipos de billing.
        /// </summary>
        [XmlElement(ElementName = "BillingType")]
        public List<string> BillingType { get; set; }

        #endregion
    }
}
