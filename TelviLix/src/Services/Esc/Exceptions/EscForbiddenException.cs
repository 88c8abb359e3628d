/*
 * Exception that keeps the Esc error response it is built from; its message is that response's
 * text, or null when the response is null.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscForbiddenException : TelviLixException
    {
        public EscErrorResponse EscErrorResponse { get; }

        public EscForbiddenException(EscErrorResponse error)
            : base(error?.ToString(), ErrorCode.EscError)
        {
            this.EscErrorResponse = error;
        }
    }
}
