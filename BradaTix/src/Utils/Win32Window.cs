/*
 * Wraps a raw window handle as IWin32Window so WinForms dialogs can take a native host window as
 * their owner.
 */
using System;
using System.Windows.Forms;

namespace BradaTix.Utils
{
    internal class Win32Window : IWin32Window
    {
        internal Win32Window(IntPtr handle)
        {
            this.Handle = handle;
        }

        public IntPtr Handle { get; set; }
    }
}
