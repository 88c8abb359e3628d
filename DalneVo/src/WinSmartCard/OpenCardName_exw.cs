/*
 * Mirrors the Windows OPENCARDNAME_EX wide-character structure for P/Invoke, so field order and
 * types must match it exactly.
 */
using System;

namespace DalneVo.WinSmartCard
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct OpenCardName_exw
    {
        /// <summary>
        /// Windows requires this to be set to the marshalled structure size before the call.
        /// </summary>
        internal uint dwStructSize;
        internal IntPtr hSCardContext;
        internal IntPtr hwndOwner;
        internal uint dwFlags;
        internal string lpstrTitle;
        internal string lpstrSearchDesc;
        internal IntPtr hIcon;
        internal IntPtr pOpenCardSearchCriteria;
        internal IntPtr lpfnConnect;
        internal IntPtr pvUserData;
        internal uint dwShareMode;
        internal uint dwPreferredProtocols;
        /// <summary>
        /// Reader and card buffers are raw pointers, and their capacities go in nMaxRdr and
        /// nMaxCard.
        /// </summary>
        internal IntPtr lpstrRdr;
        internal uint nMaxRdr;
        internal IntPtr lpstrCard;
        internal uint nMaxCard;
        internal uint dwActiveProtocol;
        internal IntPtr hCardHandle;
    }
}
