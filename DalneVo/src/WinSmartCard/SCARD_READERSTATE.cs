/*
 * Mirrors the native reader-state record, whose two state fields hold SCARD_CARD_STATE bitmasks.
 */
using System;
using System.Runtime.InteropServices;

namespace DalneVo.WinSmartCard
{
    public struct SCARD_READERSTATE
    {
        #region Public Fields

        public string m_szReader;
        public IntPtr m_pvUserData;
        public uint m_dwCurrentState;
        public uint m_dwEventState;
        public uint m_cbAtr;

        /// <summary>
        /// Marshalled inline as exactly 36 bytes, with m_cbAtr saying how many of them hold the
        /// ATR.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] m_rgbAtr;

        #endregion Public Fields
    }
}
