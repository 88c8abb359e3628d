/*
 * Declares two cdecl entry points of an unmanaged library: one takes a reader name and a pointer
 * and returns an unsigned integer, the other takes only the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace DalneVo.Minidriver
{
    class DortelorSsMinidriverx64
    {
        const string DllName = "DORTELORSecureStoreMinidriver_64.dll";
        /// <summary>
        /// MarshalAs overrides CharSet.Unicode here, so the reader name reaches native code as a
        /// null-terminated ANSI string.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint DORTELORSecureStoreMinidriver_GetCardContext([MarshalAs(UnmanagedType.LPStr)] string readerName, IntPtr cardData);

        [DllImport(DllName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DORTELORSecureStoreMinidriver_DestoryContext(IntPtr cardData);
    }
}
