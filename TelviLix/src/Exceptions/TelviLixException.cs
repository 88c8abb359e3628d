/*
 * Base exception that pairs a message, and optionally an inner exception, with an ErrorCode, and
 * derives the HResult from that code in both constructors.
 */
using System;

namespace TelviLix.Exceptions
{
    /// <summary>
    /// Base <see cref="TelviLix"/> exception
    /// </summary>
    public class TelviLixException : Exception
    {
        public TelviLixException(string message, ErrorCode code) : base(message)
        {
            ErrorCode = code;
            HResult = GetHResult(code);
        }

        public TelviLixException(string message, Exception innerException, ErrorCode code) : base(message, innerException)
        {
            ErrorCode = code;
            HResult = GetHResult(code);
        }

        /// <summary>
        /// Error code
        /// </summary>
        public ErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// Maps a code to an HResult by subtracting one fixed constant, so distinct codes give
        /// distinct HResults.
        /// </summary>
        private static int GetHResult(ErrorCode code) =>  ((int) code) - 1610612736;

    }
}
