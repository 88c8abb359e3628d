/*
 * Sealed exception that adds nothing of its own to Exception: each of its four constructors
 * forwards to the matching base constructor, including the serialization constructor that lets the
 * [Serializable] type be rebuilt from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace ValleTra.CustomControls
{
    [Serializable]
    public sealed class InvalidBindingException : Exception
    {
        public InvalidBindingException()
        {
        }

        public InvalidBindingException(string message) : base(message)
        {
        }

        public InvalidBindingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public InvalidBindingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
