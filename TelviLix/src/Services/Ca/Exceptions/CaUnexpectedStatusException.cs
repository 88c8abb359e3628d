using TelviLix.Exceptions;

namespace TelviLix.Services.Ca.Exceptions
{
    /// <summary>
    /// Excepción relativa a respuestas con status inesperado desde la red
    /// </summary>
    public class CaUnexpectedStatusException : TelviLixException
    {
        /// <summary>Obtiene el estado de la respuesta.</summary>
        public int Status { get; }

        /// <summary>Initializes a new instance of the CaUnexpectedStatusException class.</summary>
        /// <param name="status">Estado de la respuesta http.</param>
        public CaUnexpectedStatusException(int status) : base($"status {status}", ErrorCode.CaError)
        {
            Status = status;
        }

        /// <summary>Initializes a new instance of the CaUnexpectedStatusException class.</summary>
        /// <param name="status">Estado de la respuesta http.</param>
        /// <param name="message">Mensaje.</param>
        public CaUnexpectedStatusException(int status, string message) : base(message, ErrorCode.CaError)
        {
            Status = status;
        }
    }
}
