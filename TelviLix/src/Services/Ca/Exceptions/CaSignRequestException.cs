using System;

using TelviLix.Exceptions;

namespace TelviLix.Services.Ca.Exceptions
{
    /// <summary>
    /// Excepción relativa a la creación de petición pkcs#7 para el CA.
    /// </summary>
    public class CaSignRequestException : TelviLixException
    {
        #region Constructores

        /// <summary>
        /// Constructor de la clase CaSignRequestException.
        /// </summary>
        /// <param name="innerException">Error original.</param>
        public CaSignRequestException(Exception innerException) : base(null, innerException, ErrorCode.CaError)
        {
        }
        #endregion
    }
}
