using System;

using TelviLix.Exceptions;

namespace TelviLix.Services.Ca.Exceptions
{
    /// <summary>
    /// Excepción relativa a la serialización de un objeto para el CA.
    /// </summary>
    public class CaSerializationException : TelviLixException
    {
        #region Constructores

        /// <summary>
        /// Constructor de la clase CaSerializationException.
        /// </summary>
        /// <param name="innerException">Error original.</param>
        public CaSerializationException(Exception innerException) : base(null, innerException, ErrorCode.CaError)
        {
        }
        #endregion
    }
}
