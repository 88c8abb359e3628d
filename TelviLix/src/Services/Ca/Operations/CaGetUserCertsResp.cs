using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using TelviLix.Services.Ca.Errors;
using TelviLix.Services.Ca.Exceptions;
using TelviLix.Services.Ca.Utils;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Respuesta ante una petición de obtener certificados del usuario
    /// </summary>
    [XmlRoot("Answer")]
    public class CaGetUserCertsResp
    {
        #region Properties públicas

        /// <summary>Obtiene y establece la cabecera.</summary>
        public CaGetUserCertsRespHeader Header { get; set; }

        /// <summary>Obtiene y establece el cuerpo.</summary>
        public CaGetUserCertsRespBody Body { get; set; }

        #endregion

        #region Métodos públicos
        /// <summary>
        /// Crea una información de certificados a partir de un xml.
        /// </summary>
        /// <param name="xml">Cadena xml.</param>
        /// <returns>Instancia con la Información certificados deserializada.</returns>
        public static CaGetUserCertsResp FromXmlString(string xml)
        {
            string strAnswer;
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                strAnswer = doc.SelectSingleNode("DORTELOR")?.InnerXml;
            }
            catch (System.Exception ex)
            {
                throw new CaFormatAnswerException("Error parsing XML string", ex);
            }
            var answer = CaUtils.DeserializeObject<CaGetUserCertsResp>(strAnswer);
            if (answer.Header.Type != "racom")
            {
                throw new CaFormatAnswerException("Invalid header type");
            }

            // Comprobar error
            if (answer.Body.Status == "error")
            {
                throw new CaErrorAnswerException(answer.Body.Error);
            }

            // Comprobar subtype
            if (answer.Header.SubType != "getusercerts")
            {
                throw new CaFormatAnswerException("Invalid header subtype");
            }
            return answer;
        }
        #endregion

    }

    /// <summary>
    /// Cabecera de la respuesta ante una petición de obtener certificados del usuario
    /// </summary>
    [XmlRoot("Header")]
    public class CaGetUserCertsRespHeader
    {
        #region Properties públicas

        /// <summary>
        /// Obtiene y establece en tipo.
        /// </summary>
        public string Type { get; set; }

        /// <summary>Obtiene y establece el subtipo.</summary>
        public string SubType { get; set; }

        #endregion

    }

    /// <summary>
    /// Contenido correcto de la respuesta ante una petición de obtener certificados del usuario
    /// </summary>
    public class CaGetUserCertsRespOk
    {
        #region Properties públicas

        /// <summary>
        /// Obtiene y establece la lista de usuarios y certificados.
        /// </summary>
        public CaUserList UserList { get; set; }

        #endregion

    }

    /// <summary>
    /// Lista de usuarios y certificados.
    /// </summary>
    [XmlRoot("UserList")]
    public class CaUserList
    {
        #region Constructores públicos

        /// <summary>
        /// Constructor de la clase CaUserList.
        /// </summary>
        public CaUserList()
        {
            Users = new List<CaUser>();
        }
        #endregion

        #region Properties públicas

        /// <summary>Obtiene y establece la lista de usuarios y certificados.</summary>
        [XmlElement("User")]
        public List<CaUser> Users { get; set; }
        #endregion
    }
}
