/*
 * Exception type with the usual four constructors and no members of its own. Because it is marked
 * Serializable, its protected constructor lets the runtime rebuild it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace TelviLix.Dialogs.PersonIdent
{
    [Serializable]
    internal class UserGenerateException : Exception
    {
        public UserGenerateException()
        {
        }

        public UserGenerateException(string message) : base(message)
        {
        }

        public UserGenerateException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UserGenerateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
