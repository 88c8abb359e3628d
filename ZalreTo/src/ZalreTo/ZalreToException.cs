/*
 * An exception that carries a ZalreToErrorCodes value alongside the usual message and inner
 * exception; the parameterless constructor sets the code to Undefined, and every other overload
 * takes it from the caller.
 */
using System;

namespace ZalreTo
{
    public class ZalreToException : Exception
    {
        public ZalreToErrorCodes ErrorCode
        {
            get;
            private set;
        }

        public ZalreToException()
        {
            ErrorCode = ZalreToErrorCodes.Undefined;
        }

        /// <summary>
        /// No message is passed to the base class, so Message holds the default text that Exception
        /// generates.
        /// </summary>
        public ZalreToException(ZalreToErrorCodes errorCode)
        {
            ErrorCode = errorCode;
        }

        public ZalreToException(ZalreToErrorCodes errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;

        }

        public ZalreToException(ZalreToErrorCodes errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
