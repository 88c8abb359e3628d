using System.Text;
using TelviLix.Services.Ca.Utils;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Cuerpo para extracción de certificados de usuario desde embedded
    /// </summary>
    public class CaGetUserCertsReqBody 
    {
        #region Constructores públicos

        /// <summary>
        /// Constructor de la clase CaGetUserCertsReqBody.
        /// </summary>
        /// <param name="certProperties">Propiedades del certificado.</param>
        /// <param name="userData">Datos del titular.</param>
        public CaGetUserCertsReqBody(CaCertificateProperties certProperties, CaUserData userData)
        {
            CertificateProperties = certProperties;
            UserData = userData;
        }
        #endregion

        #region Properties Públicas

        /// <summary>Obtiene y establece las Propiedades de certificado.</summary>
        public CaCertificateProperties CertificateProperties { get; set; }

        /// <summary>Obtiene y establece el Datos del titular.</summary>
        public CaUserData UserData { get; set; }
        #endregion

        #region Métodos públicos
        /// <summary>
        /// Devuelve una cadena con las propiedades del objeto en xml.
        /// </summary>
        public string ToXmlString()
        {
            var xmlCertProperties = CaUtils.SerializeObject(CertificateProperties);
            var xmlUserData = CaUtils.SerializeObject(UserData);
            StringBuilder builder = new StringBuilder();
            builder.Append("<Body>")
                .Append(xmlCertProperties)
                .Append(xmlUserData)
                .Append("</Body>");

            return builder.ToString();
        }
        #endregion
    }
    /// <summary>
    /// Cabecera para extracción de certificados de usuario desde embedded
    /// </summary>
    public class CaGetUserCertsReqHeader
    {
        #region Atributos Privados
        private const string SubType = "getusercerts";
        #endregion
        #region Constructores públicos

        /// <summary>
        /// Constructor de la clase CaGetUserCertsReqHeader.
        /// </summary>
        /// <param name="client">Client.</param>
        /// <param name="language">Language.</param>
        public CaGetUserCertsReqHeader(string client, string language = null)
        {
            Client = client;
            Language = language;
        }

        #endregion

        #region Propiedades Públicas

        /// <summary>Obtiene el Language.</summary>
        public string Language {get;}

        /// <summary>Obtiene el Client.</summary>
        public string Client { get; }
        #endregion


        #region Métodos públicos
        /// <summary>
        /// Devuelve una cadena con las propiedades del objeto en xml.
        /// </summary>
        public string ToXmlString()
        {

            StringBuilder builder = new StringBuilder();
            builder.Append("<Header><Type version=\"1\">racom</Type><SubType>")
                .Append(SubType)
                .Append("</SubType><Client>")
                .Append(System.Security.SecurityElement.Escape(Client))
                .Append("</Client>");


            if (!string.IsNullOrEmpty(Language))
            {
                builder.Append("<AnswerFormat><Language>")
                    .Append(System.Security.SecurityElement.Escape(Language))
                    .Append("</Language></AnswerFormat>");
            }


            builder.Append("</Header>");

            return builder.ToString();
        }
        #endregion

    }
    /// <summary>
    /// Petición para descargar los datos de un certificado.
    /// </summary>
    public class CaGetUserCertsReq
    {
        #region Propiedades Públicas
        /// <summary>Obtiene o establece el header.</summary>
        public CaGetUserCertsReqHeader Header {get;set;}
        /// <summary>Obtiene o establece el body.</summary>
        public CaGetUserCertsReqBody Body { get; set; }
        #endregion


        #region Métodos públicos
        /// <summary>
        /// Devuelve una cadena con las propiedades del objeto en xml.
        /// </summary>
        public string ToXmlString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>")
                .Append("<DORTELOR>");
            builder.Append("<Request product_version=\"9.8\" product_name=\"Certification Authority\">");

            builder.Append(Header.ToXmlString())
                .Append(Body.ToXmlString());

            builder.Append("</Request></DORTELOR>");
            return builder.ToString();
        }
        #endregion


    }
}
