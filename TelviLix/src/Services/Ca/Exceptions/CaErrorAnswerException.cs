using TelviLix.Exceptions;

using TelviLix.Services.Ca.Errors;
using TelviLix.Services.Ca.Operations;


namespace TelviLix.Services.Ca.Exceptions
{
    /// <summary>
    /// Excepción relativa a respuestas de error de la Red
    /// </summary>
    public class CaErrorAnswerException : TelviLixException
    {
        #region Propiedades públicas

        /// <summary>Obtiene la respuesta de error.</summary>
        public CaErrorResponse CaErrorResponse { get; }
        #endregion
        #region Constructores

        /// <summary>
        /// Constructor de la clase CaErrorAnswerException.
        /// </summary>
        /// <param name="error">Error.</param>
        public CaErrorAnswerException(CaErrorResponse error) : base(error?.ToString(), ErrorCode.CaError)
        {
            CaErrorResponse = error;
        }
        #endregion

    }
}
