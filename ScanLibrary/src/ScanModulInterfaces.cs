/*
 * Declares the COM-visible contract of the scanning module: enums for interface language and
 * colour mode, an interface for queuing scan requests, choosing preferred scanners and running a
 * scan, and interfaces for a request's settings and a scanned result's page images. The Guid
 * attributes pin fixed COM identities for these types. IScanRequest is exposed as IUnknown-only,
 * so COM callers reach it through its vtable rather than late-bound IDispatch calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

using WIA;

namespace ScanLibrary
{
    /// <summary>
    /// Changing any of these Guids breaks COM clients and registrations bound to the old
    /// identifier.
    /// </summary>
    [Guid("6B5F196F-08AB-4A66-8DBA-60AA9B155552"), ComVisible(true)]
    public enum Lang { Czech, Slovak, English };

    [Guid("DAC4834C-1A8E-4545-A84F-C0F9BF947695"), ComVisible(true)]
    public enum ColorType { Color, GrayScale, BlackWhite };

    public enum PageStatus { Empty, Active, Check, Skip };

    public enum BackgroundAction { None, Scanning }

    [Guid("F275D306-59F4-4667-9432-6DACCF5E8370")]
    [ComVisible(true)]
    public interface IScanModul
    {

        string ScannerID { get; }
        string LastErrorMessage { get; }

        void AddRequest(ScanRequest request);

        void ClearRequestList();

        void AddPreferredScanner(string scannerName);
        void ClearPreferredScanners();

        bool DetectScanner();

        void SetLanguage(Lang lang);

        ScanResult[] ScanDocuments(string scannerID, long hwnd);
    }

    [Guid("A77218EB-9E2F-4B6F-B8A5-4B703C7D8B72")]
    [ComVisible(true)]
    public interface IScanResult
    {
        byte[] FrontSide { get; set; }
        byte[] BackSide { get; set; }
        bool ReadAbility { get; set; }
    }

    [Guid("4325D812-DE2E-4C5F-BB03-2E91B6C9497D"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScanRequest
    {
        void SetProperties(string name, int numOfPages, ColorType color, int dpi, int maxSize, int width, int height, int qualityOfJpeg);
        string Name { get; set; }        
        int NumOfPages { get; set; }        
        int Color { get; set; } 
        int DPI { get; set; }
        int MaxSize { get; set; } 
        int Width { get; set; }
        int Height { get; set; }
        int QualityOfJpeg { get; set; }
    }

    public delegate void ChangedEventHandler();
}
