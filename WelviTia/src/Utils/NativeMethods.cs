/*
 * Declares user32 imports for registering a named window message and posting it. WM_SHOWME is
 * registered when the class initializes, and HWND_BROADCAST addresses all top-level windows.
 */
using System;
using System.Runtime.InteropServices;

namespace WelviTia.Utils
{
    class NativeMethods
    {
        public const int HWND_BROADCAST = 0xffff;
        public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);
    }
}
