/*
 * Holds an error code and message returned by the CA, and formats them as a single text that the
 * CA exceptions use as their message.
 */
using System.Xml.Serialization;

namespace TelviLix.Services.Ca.Errors
{
    /// <summary>
    /// Respuesta de error del CA.
    /// </summary>
    [System.Serializable]
    public class CaErrorResponse
    {
        /// <summary>
        /// Código del error.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Mensaje del error.
        /// </summary>
        public string Message { get; set; }

        public override string ToString()
        {
            string errorString = string.Empty;
            if (!string.IsNullOrEmpty(Code))
            {
                errorString += Code;
            }

            // The colon goes in only when both parts are present: Code "E1" and Message "fail"
            // give "E1:fail", Code alone gives "E1", and neither gives an empty string.
            if (!string.IsNullOrEmpty(Code) && !string.IsNullOrEmpty(Message))
            {
                errorString += ":";
            }

            if (!string.IsNullOrEmpty(Message))
            {
                errorString += Message;
            }
            return errorString;
        }
    }
}
