/*
 * Mirrors the other declarations with identical signatures, binding them to a differently named
 * library file.
 */
using System;
using System.Runtime.InteropServices;

namespace DalneVo.Minidriver
{
    internal class DortelorSsMinidriverx86
    {
        const string DllName = "DORTELORSecureStoreMinidriver.dll";
        /// <summary>
        /// cardData crosses as a bare address; the marshaler copies nothing it points to, so the
        /// caller supplies that memory.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint DORTELORSecureStoreMinidriver_GetCardContext([MarshalAs(UnmanagedType.LPStr)] string readerName, IntPtr cardData);

        [DllImport(DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DORTELORSecureStoreMinidriver_DestoryContext(IntPtr cardData);
    }
}
