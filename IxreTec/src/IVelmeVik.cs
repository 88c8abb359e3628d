/*
 * Public surface for showing a PDF: an interface that sets the message language and shows a
 * document from a file or from bytes, plus the enums its callers pass. Lang values index the
 * message tables and are cast by number to the viewer control's language.
 */
using System.Runtime.InteropServices;

namespace IxreTec
{
    public enum LicenseEnvironment
    {
        production,
        testing,
        development,
    }

    [ComVisible(true)]
    public enum Lang
    {
        Czech,
        Slovak,
        English,
    }

    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
    }

    public interface IVelmeVik
    {
        void SetLanguage(Lang language);

        DialogResult ShowDocumentFile(string filename, long hwnd, bool confirmMode, WindowState windowState);

        DialogResult ShowDocumentMemory(byte[] content, long hwnd, bool confirmMode, WindowState windowState);
    }
}
