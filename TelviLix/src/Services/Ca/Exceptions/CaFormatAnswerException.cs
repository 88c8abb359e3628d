using System;

using TelviLix.Exceptions;

using TelviLix.Services.Ca.Errors;

namespace TelviLix.Services.Ca.Exceptions
{
    /// <summary>
    /// Excepción relativa a respuestas mal formateadas desde la red
    /// </summary>
    public class CaFormatAnswerException : TelviLixException
    {
        /// <summary>Obtiene el error ante una respuesta incorrecta del servidor.</summary>
        public CaErrorResponse CaErrorResponse { get; }

        /// <summary>Creacion de una nueva instancia de CaFormatAnswerException</summary>
        /// <param name="message">Mensaje.</param>
        public CaFormatAnswerException(string message) : base(message, ErrorCode.CaError)
        {
        }

        /// <summary>Creacion de una nueva instancia de CaFormatAnswerException</summary>
        /// <param name="message">Mensaje.</param>
        /// <param name="innerException">Excepción interna.</param>
        public CaFormatAnswerException(string message, Exception innerException) : base(message, innerException,
            ErrorCode.CaError)
        {
        }

        /// <summary>Creacion de una nueva instancia de CaFormatAnswerException</summary>
        /// <param name="error">Error.</param>
        public CaFormatAnswerException(CaErrorResponse error) : base(error?.ToString(), ErrorCode.CaError)
        {
            CaErrorResponse = error;
        }
    }
}
