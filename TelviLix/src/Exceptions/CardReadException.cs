/*
 * Parameterless exception for card read failures, carrying no message.
 */
using System;

namespace TelviLix.Exceptions
{
    class CardReadException : Exception
    {
        public CardReadException():base() { }

    }
}
