/*
 * A UTF-16 copy of a managed string in unmanaged memory, freed on Dispose; a null string gives a
 * null pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace DORTELOR.NET.Interop
{
    public sealed class WideString : IDisposable
    {
        private IntPtr _ptr;

        public WideString(string value)
        {
            _ptr = value == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(value);
        }

        public static explicit operator WideString(string value) => new WideString(value);

        public static explicit operator IntPtr(WideString value) => value._ptr;

        public static string PtrToString(IntPtr ptr) => ptr == IntPtr.Zero ? null : Marshal.PtrToStringUni(ptr);

        public void Dispose()
        {
            if (_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ptr);
                _ptr = IntPtr.Zero;
            }
        }
    }
}
