/*
 * Wraps a raw window handle as an IWin32Window, the owner type that Windows Forms dialog methods
 * such as ShowDialog accept.
 */
using System;
using System.Windows.Forms;

namespace TelviLix.Utils
{
    internal static class WinUtils
    {
        public static IWin32Window GetIWin32Window(IntPtr handle)
        {
            return new Win32Window(handle);
        }

        private class Win32Window : IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
