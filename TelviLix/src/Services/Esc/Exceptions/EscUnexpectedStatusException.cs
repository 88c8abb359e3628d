/*
 * Keeps an unexpected numeric status in Status. The message is either the given text or defaults
 * to "status N", so 502 gives "status 502".
 */
using TelviLix.Exceptions;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscUnexpectedStatusException : TelviLixException
    {
        public int Status { get; }

        public EscUnexpectedStatusException(int status)
            : base($"status {status}", ErrorCode.EscError)
        {
            Status = status;
        }

        public EscUnexpectedStatusException(int status, string message)
            : base(message, ErrorCode.EscError)
        {
            Status = status;
        }
    }
}
