/*
 * Defines a library exception root and four subclasses. None adds members; each only forwards the
 * usual three constructor forms to Exception, so catching DalneVoException handles all of them.
 */
namespace DalneVo.Exceptions
{
    using System;

    /// <summary>
    /// The inner-exception constructor keeps the original failure attached for callers that unwrap
    /// it, and the parameterless one leaves Exception's default message.
    /// </summary>
    public class DalneVoException : Exception
    {
        public DalneVoException()
        {
        }

        public DalneVoException(string message) : base(message)
        {
        }

        public DalneVoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Derives from DalneVoException rather than Exception, as do the three classes below, so it
    /// can be caught by its own type or through the base.
    /// </summary>
    public class KeyProofBadFormatException : DalneVoException
    {
        public KeyProofBadFormatException()
        {
        }

        public KeyProofBadFormatException(string message) : base(message)
        {
        }

        public KeyProofBadFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class NoProviderFoundException : DalneVoException
    {
        public NoProviderFoundException()
        {
        }

        public NoProviderFoundException(string message) : base(message)
        {
        }

        public NoProviderFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class NoReaderFoundException : DalneVoException
    {
        public NoReaderFoundException()
        {
        }

        public NoReaderFoundException(string message) : base(message)
        {
        }

        public NoReaderFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class UnsupportedCardVersionException : DalneVoException
    {
        public UnsupportedCardVersionException()
        {
        }

        public UnsupportedCardVersionException(string message) : base(message)
        {
        }

        public UnsupportedCardVersionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
