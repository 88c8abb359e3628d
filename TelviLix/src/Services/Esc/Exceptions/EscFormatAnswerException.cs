/*
 * Esc exception with two constructors. One wraps an inner exception with a given message and
 * leaves EscErrorResponse null. The other takes an error response and uses the response's text as
 * its message.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;
using System;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscFormatAnswerException : TelviLixException
    {
        public EscErrorResponse EscErrorResponse { get; }

        public EscFormatAnswerException(string message, Exception innerException)
            : base(message, innerException, ErrorCode.EscError)
        {
        }

        public EscFormatAnswerException(EscErrorResponse error)
            : base(error?.ToString(), ErrorCode.EscError)
        {
            EscErrorResponse = error;
        }
    }
}
