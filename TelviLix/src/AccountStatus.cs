/*
 * Lists the account states exposed to COM callers as a visible enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("B6842203-FEA2-446B-95A0-DE987907EE11")]
    [ComVisible(true)]
    public enum AccountStatus
    {
        New,
        RevokedAndNew,
    }
}
