/*
 * Exception whose message string is passed to the base as its message and also kept in
 * ErrorMessage, under ErrorCode.EscError.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Errors;

namespace TelviLix.Services.Esc.Exceptions
{
    public class EscInvalidActivationFileException : TelviLixException
    {
        public string ErrorMessage { get; }

        public EscInvalidActivationFileException(string errorMessage)
            : base(errorMessage, ErrorCode.EscError)
        {
            this.ErrorMessage = errorMessage;
        }
    }
}
