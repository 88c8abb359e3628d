/*
 * Defines result codes returned to COM callers, with OK as zero and failures numbered upward.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("4b5c418f-2474-474a-b1b4-c146006019c6")]
    [ComVisible(true)]
    public enum ErrorCode
    {
        /// <summary>
        /// Every value is fixed explicitly, so a new code needs the next free number to keep
        /// existing numbers stable.
        /// </summary>
        OK = 0,
        UserCanceled = 1,
        BadParameter = 2,
        EscError = 3,
        CaError = 4,
        HttpError = 5,
        InternalError = 6,
        CertError = 7,
        UserInfoEmpty = 8,
        OperatorUnsupportedRole = 9,
        NoAccountsParentsAvailable = 10,
        NoAccountAclAvailable = 11,
        RaTalvoZoConnectorError = 12,
        TalvoZoCompanyIdNoBillingTypeFound = 13,
        AccountIdMismatch = 14,
        WrongWorldId = 15,
    }
}
