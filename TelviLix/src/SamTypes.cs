/*
 * Names the SAM variants for COM, each pinned to a fixed number.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("bea4c299-68de-4672-8706-60a2a58b8868")]
    [ComVisible(true)]
    public enum SamTypes
    {
        DortelorSam = 0,
        EntrustSam = 1,
    }
}
