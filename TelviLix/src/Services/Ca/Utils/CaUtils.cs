using System;
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using log4net;
using TelviLix.Exceptions;
using TelviLix.Http;
using TelviLix.Services.Ca.Exceptions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;

namespace TelviLix.Services.Ca.Utils
{
    /// <summary>
    /// Utilidades para peticiones al CA
    /// </summary>
    public static class CaUtils
    {
        #region Constantes privadas

        /// <summary>OID del algoritmo de resumen de la firma (SHA-256).</summary>
        private const string Sha256Oid = "2.16.840.1.101.3.4.2.1";
        /// <summary>OID solicitado para el atributo de firma.</summary>
        private const string TalneVoOid = "1.3.6.1.4.1.23624.4.4";
        #endregion

        #region Constantes privadas estáticas

        /// <summary>
        /// Rererencia a log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CaUtils));
        #endregion

        #region Métodos de creación de peticiones pkcs7 al CA

        /// <summary>
        /// Valida la respuesta HTTP
        /// </summary>
        /// <param name="httpResponse">Respuesta HTTP</param>
        /// <exception cref="TelviLix.Services.Ca.Exceptions.CaUnexpectedStatusException">Si no es una respuesta 2xx.</exception>
        public static void CheckHttpResponse(HttpResponse httpResponse)
        {
            int status = httpResponse.StatusCode;
            if (status >= 200 && status <= 299)
            {
                return;
            }

            throw new CaUnexpectedStatusException(status, $"status {status}");
        }

        /// <summary>
        /// Crear petición en formato PKCS#7.
        /// </summary>
        /// <param name="signerCert">Certificado de firma.</param>
        /// <param name="data">Datos a firmar.</param>
        /// <param name="raNumCode">Código de RA.</param>
        /// <returns>Cadena con la petición firmada en base 64.</returns>
        public static string CreatePkcs7SignedData(X509Certificate2 signerCert, byte[] data, int raNumCode)
        {
            try
            {
                SignedCms req = new SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(data), false);
                CmsSigner cmsSigner = new CmsSigner(signerCert);
                cmsSigner.DigestAlgorithm = new Oid(Sha256Oid);
                cmsSigner.IncludeOption = X509IncludeOption.EndCertOnly;
                cmsSigner.Certificate = signerCert;
                req.ComputeSignature(cmsSigner, true);
                byte[] encoded = req.Encode();

                // Crear atributo extra para guardar el número de RA.
                Asn1EncodableVector vectorUnsigedAttrs = new Asn1EncodableVector();
                vectorUnsigedAttrs.Add(new Attribute(new DerObjectIdentifier(TalneVoOid),
                    new DerSet(new DerInteger(raNumCode))));
                AttributeTable unsigned = new AttributeTable(vectorUnsigedAttrs);

                // Insertar atributo en el mensaje PKCS#7
                CmsSignedData signedData = new CmsSignedData(encoded);
                SignerInformationStore signers = signedData.GetSignerInfos();
                SignerInformation signedPart = null;
                foreach (SignerInformation signerInfo in signers.GetSigners())
                {
                    signedPart = signerInfo;
                    break;
                }

                // Crear nueva información de firma con el atributo a insertar
                SignerInformation signedUnsigned = SignerInformation.ReplaceUnsignedAttributes(signedPart, unsigned);

                // Crear SignedData con la información de firma con el atributo no firmado.
                IList signersList = new ArrayList();
                signersList.Add(signedUnsigned);
                signedData = CmsSignedData.ReplaceSigners(signedData,
                    new SignerInformationStore((ICollection)signersList));
                encoded = signedData.GetEncoded();

                // Convertir la petición a base64
                string b64 = Convert.ToBase64String(encoded, Base64FormattingOptions.InsertLineBreaks);

                // Retornar la cadena PKCS#7 CMS

                return $"-----BEGIN PKCS7-----\n{b64}\n-----END PKCS7-----";
            }
            catch (Exception ex)
            {
                throw new CaSignRequestException(ex);
            }
        }
        #endregion

        #region Métodos de serialización / deserialización

        /// <summary>Deserializa un objeto XML al tipo del objeto.</summary>
        /// <param name="data">Cadena xml.</param>
        /// <typeparam name="T">Tipo base del objeto.</typeparam>
        /// <returns>Objeto deserializado del tipo base.</returns>
        public static T DeserializeObject<T>(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return DeserializeObject<T>("");
            }
            return DeserializeObject<T>(Encoding.UTF8.GetString(data));
        }

        /// <summary>Deserializa un objeto XML al tipo del objeto.</summary>
        /// <param name="xml">Cadena xml.</param>
        /// <typeparam name="T">Tipo base del objeto.</typeparam>
        /// <returns>Objeto deserializado del tipo base.</returns>
        public static T DeserializeObject<T>(string xml)
        {
            try
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    using (XmlReader reader = XmlReader.Create(sr))
                    {
                        return (T)xs.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CaFormatAnswerException(typeof(T).Name, ex);
            }
        }

        /// <summary>Serializa un objeto al formato XML que usa el servidor.</summary>
        /// <param name="obj">Objeto a serializar.</param>        
        /// <typeparam name="T">Tipo base del objeto.</typeparam>
        /// <returns>Cadena xml serializada del objeto.</returns>
        public static string SerializeObject<T>(T obj)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
                // We'll need to remove the XML declaration ("encoding=utf-8") since our strings are Unicode
                XmlWriterSettings ws = new XmlWriterSettings
                {
                    Indent = true,
                    OmitXmlDeclaration = true
                };
                using (StringWriter sw = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sw, ws))
                    {
                        // Serialize the object 
                        xs.Serialize(writer, obj, namespaces);

                        return sw.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CaSerializationException(ex);
            }
        }

        #endregion
    }
}
