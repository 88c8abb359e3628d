/*
 * Wraps an inner exception under ErrorCode.EscError and passes a null message to the base class.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;
using System;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscSerializationException : TelviLixException
    {
        public EscSerializationException(Exception innerException)
            : base(null, innerException, ErrorCode.EscError)
        {
        }
    }
}
