/*
 * Exception that keeps the given Esc error response and takes its message from that response's
 * text, or null when there is none.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscNotFoundException : TelviLixException
    {
        public EscErrorResponse EscErrorResponse { get; }

        public EscNotFoundException(EscErrorResponse error)
            : base(error?.ToString(), ErrorCode.EscError)
        {
            this.EscErrorResponse = error;
        }
    }
}
