/*
 * Implements the viewer interface: it sets the message language and shows a PDF, read from a file
 * or passed as bytes, in a modal PdfViewerForm. The file path reads the whole file and hands the
 * bytes to the memory path. The memory path builds the form, applies the window state, shows it
 * modally over an optional owner window and returns the clicked result converted to this library's
 * enum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IxreTec
{
    public sealed class VelmeVik : IVelmeVik
    {
        public void SetLanguage(Lang language)
        {
            // Checks the numeric value against the defined Lang members, so a value such as
            // (Lang)7 throws here instead of making later Txt.Get calls fail.
            if (Enum.IsDefined(typeof(Lang), (int) language))
                Txt.Language = language;
            else
                throw new ArgumentOutOfRangeException(nameof(language), language, "Unsupported language.");
        }

        public DialogResult ShowDocumentFile(string filename, long hwnd, bool confirmMode, WindowState windowState)
        {
            Application.EnableVisualStyles();

            if (filename == null)
                throw new ArgumentNullException(nameof(filename));

            // Reads the whole file into memory, so a missing or unreadable file throws before any
            // window appears.
            var f = File.ReadAllBytes(filename);

            return ShowDocumentMemory(f, hwnd, confirmMode, windowState);
        }




        public DialogResult ShowDocumentMemory(byte[] content, long hwnd, bool confirmMode, WindowState windowState)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            Application.EnableVisualStyles();

            DialogResult? dialogResult;
            PdfViewerForm f = null;
            try
            {
                f = new PdfViewerForm(content, confirmMode);
                // A value outside the three cases leaves the form's default Normal state.
                switch (windowState)
                {
                    case WindowState.Normal:
                        f.WindowState = FormWindowState.Normal;
                        break;
                    case WindowState.Minimized:
                        f.WindowState = FormWindowState.Minimized;
                        break;
                    case WindowState.Maximized:
                        f.WindowState = FormWindowState.Maximized;
                        break;
                }

                // A handle of 0 means no owner; any other value is wrapped so the dialog is modal
                // to that window. The cast works by number because the enum order matches Windows
                // Forms, where Yes is 6 in both.
                dialogResult = (DialogResult) f.ShowDialog(hwnd == 0 ? null : new ParentWndWrapper(hwnd));
            }
            finally
            {
                // Disposes the form even when building or showing it throws.
                if (f != null)
                    f.Dispose();
            }

            if (!dialogResult.HasValue)
                return DialogResult.None;

            return dialogResult.GetValueOrDefault();
        }



        /// <summary>
        /// Adapts a numeric window handle to IWin32Window for ShowDialog. The long-to-IntPtr
        /// conversion throws OverflowException in a 32-bit process for values that do not fit in 32
        /// bits.
        /// </summary>
        public class ParentWndWrapper : IWin32Window
        {
            private IntPtr _handle;
            public ParentWndWrapper(long hwnd) { _handle = (IntPtr)hwnd; }
            public IntPtr Handle { get { return _handle; } }
        }
    }
}
