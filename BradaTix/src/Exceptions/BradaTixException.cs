/*
 * Exception type that carries one of three error codes in its HResult, so COM callers of
 * DialogHelper can tell cancellation, missing data and internal failure apart.
 */
using System;

namespace BradaTix.Exceptions
{
    /// <summary>
    /// BradaTix Exception
    /// </summary>
    public class BradaTixException : Exception
    {
        public enum ErrorCode
        {
            UserCancelled = 1,

            NoData = 2,

            InternallError = 6
        }

        public BradaTixException(ErrorCode errorCode) : base()
        {
            base.HResult = GetHResult(errorCode);
        }
        public BradaTixException(string message, ErrorCode errorCode) : base(message)
        {
            base.HResult = GetHResult(errorCode);
        }

        public BradaTixException(string message, Exception innerException, ErrorCode errorCode) : base(message, innerException)
        {
            base.HResult = GetHResult(errorCode);
        }

        private static int GetHResult(ErrorCode code)
        {
            // The code is added to 0xA0000000; for example, NoData yields 0xA0000002, which is
            // negative as an int because the top bit is set, hence unchecked.
            return unchecked((int)0xA0000000 + (int)code);
        }
    }
}
