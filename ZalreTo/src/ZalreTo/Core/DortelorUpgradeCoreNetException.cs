/*
 * Wraps a dortelor_upgrade_klient result code, kept in ErrorCode; the message names the function
 * and the code's enum name.
 */
using System;

namespace ZalreTo.Core
{
    public class DortelorUpgradeCoreNetException : Exception
    {
        public DORTELORUpgradeResult ErrorCode { get; }

        public DortelorUpgradeCoreNetException(DORTELORUpgradeResult errorCode, string function)
            : base($"dortelor_upgrade_klient: {function} returned {errorCode}.")
        {
            ErrorCode = errorCode;
        }
    }
}
