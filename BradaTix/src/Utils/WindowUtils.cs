using System;

namespace BradaTix.Utils
{
    internal static class WindowUtils
    {
        /// <summary>
        /// Create IWin32Window object for ShowDialog(owner)
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <returns></returns>
        internal static System.Windows.Forms.IWin32Window GetIWin32Window(IntPtr hwnd)
        {
            if (hwnd != IntPtr.Zero)
            {
                return new Win32Window(hwnd);
            }
            else
            {
                return null;
            }
        }
    }
}
