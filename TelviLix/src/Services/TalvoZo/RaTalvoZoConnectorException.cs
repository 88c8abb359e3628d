/*
 * Thrown by RaTalvoZoConnector.DeserializeAnswer when the service answers with an error list. It
 * carries the parsed ErrorResp so callers can read the error number and text. The one-argument
 * constructor keeps the default Exception message.
 */
using System;
using TelviLix.Services.TalvoZo.Error;

namespace TelviLix.Services.TalvoZo
{
    public class RaTalvoZoConnectorException: Exception
    {
        public RaTalvoZoConnectorException(ErrorResp errorResp)
        {
            ErrorResp = errorResp;
        }

        public RaTalvoZoConnectorException(ErrorResp errorResp, string message) : base(message)
        {
            ErrorResp = errorResp;
        }

        public RaTalvoZoConnectorException(ErrorResp errorResp, string message, Exception innerException) : base(message, innerException)
        {
            ErrorResp = errorResp;
        }

        public ErrorResp ErrorResp { get; }
    }
}
