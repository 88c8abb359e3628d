/*
 * Exception that carries an Esc error response and uses that response's text as its message, or
 * null if no response is given, under ErrorCode.EscError.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscConflictException : TelviLixException
    {
        public EscErrorResponse EscErrorResponse { get; }

        public EscConflictException(EscErrorResponse error)
            : base(error?.ToString(), ErrorCode.EscError)
        {
            this.EscErrorResponse = error;
        }
    }
}
