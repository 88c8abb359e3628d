/*
 * Exception that stores the Esc error response it was given and uses that response's text, or
 * null, as its message.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscUnauthorizedException : TelviLixException
    {
        public EscErrorResponse EscErrorResponse { get; }

        public EscUnauthorizedException(EscErrorResponse error)
            : base(error?.ToString(), ErrorCode.EscError)
        {
            this.EscErrorResponse = error;
        }
    }
}
