// Stand-in for PdfiumViewer.PdfDocument (PdfiumViewer package, not served): loads, renders and prints a PDF
// through the native pdfium library of the served bblanchon.PDFium.Linux package.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    public enum PdfPrintMode
    {
        /// <summary>
        /// Only CutMargin exists in this stub, while the library's PdfPrintMode also has
        /// AdjustMargin.
        /// </summary>
        CutMargin
    }

    public class PdfDocument : IDisposable
    {
        private static readonly object Sync = new object();
        private static bool _initialized;
        private IntPtr _data;
        private IntPtr _document;

        private PdfDocument(byte[] content)
        {
            lock (Sync)
            {
                if (!_initialized)
                {
                    FPDF_InitLibrary();
                    _initialized = true;
                }
                _data = Marshal.AllocHGlobal(content.Length);
                Marshal.Copy(content, 0, _data, content.Length);
                _document = FPDF_LoadMemDocument(_data, content.Length, null);
                if (_document == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_data);
                    _data = IntPtr.Zero;
                    // This stub throws IOException with pdfium's error number when pdfium cannot
                    // load a document, while the library throws its own PdfException.
                    throw new IOException("pdfium cannot load the document (error " + FPDF_GetLastError() + ").");
                }
            }
        }

        public static PdfDocument Load(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return new PdfDocument(copy.ToArray());
        }

        public static PdfDocument Load(string path) => new PdfDocument(File.ReadAllBytes(path));

        /// <summary>
        /// PageCount, PageSize and Render are internal in this stub and serve only its own printing
        /// and viewer. In the library, PageCount and Render are public, Render takes separate
        /// horizontal and vertical dpi, and page sizes come from the PageSizes list.
        /// </summary>
        internal int PageCount
        {
            get { lock (Sync) return FPDF_GetPageCount(_document); }
        }

        /// <summary>Page size in points (1/72 inch).</summary>
        internal SizeF PageSize(int page)
        {
            lock (Sync)
            {
                FPDF_GetPageSizeByIndex(_document, page, out double width, out double height);
                return new SizeF((float)width, (float)height);
            }
        }

        internal Bitmap Render(int page, float dpi)
        {
            SizeF size = PageSize(page);
            int width = Math.Max(1, (int)(size.Width * dpi / 72)), height = Math.Max(1, (int)(size.Height * dpi / 72));
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            lock (Sync)
            {
                IntPtr target = FPDFBitmap_CreateEx(width, height, 4, bits.Scan0, bits.Stride);
                FPDFBitmap_FillRect(target, 0, 0, width, height, 0xFFFFFFFF);
                IntPtr handle = FPDF_LoadPage(_document, page);
                FPDF_RenderPageBitmap(target, handle, 0, 0, width, height, 0, 0x01);
                FPDF_ClosePage(handle);
                FPDFBitmap_Destroy(target);
            }
            bitmap.UnlockBits(bits);
            return bitmap;
        }

        /// <summary>
        /// The print mode argument is ignored: whatever mode is passed, each page is rendered to a
        /// 150 dpi bitmap and drawn over the whole sheet.
        /// </summary>
        public PrintDocument CreatePrintDocument(PdfPrintMode printMode) => new PdfPrintDocument(this);

        public void Dispose()
        {
            lock (Sync)
            {
                if (_document != IntPtr.Zero)
                    FPDF_CloseDocument(_document);
                if (_data != IntPtr.Zero)
                    Marshal.FreeHGlobal(_data);
                _document = _data = IntPtr.Zero;
            }
        }

        /// <summary>Prints each page over the whole sheet; what falls in the printer's margins is cut.</summary>
        private sealed class PdfPrintDocument : PrintDocument
        {
            private readonly PdfDocument _pdf;
            private int _page, _last;

            public PdfPrintDocument(PdfDocument pdf) => _pdf = pdf;

            protected override void OnBeginPrint(PrintEventArgs e)
            {
                bool some = PrinterSettings.PrintRange == PrintRange.SomePages;
                _page = some ? Math.Max(0, PrinterSettings.FromPage - 1) : 0;
                _last = some ? Math.Min(_pdf.PageCount, PrinterSettings.ToPage) - 1 : _pdf.PageCount - 1;
                base.OnBeginPrint(e);
            }

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                using (Bitmap page = _pdf.Render(_page, 150))
                {
                    e.Graphics.DrawImage(page, new RectangleF(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY,
                        e.PageBounds.Width, e.PageBounds.Height));
                }
                e.HasMorePages = ++_page <= _last;
                base.OnPrintPage(e);
            }
        }

        private const string Pdfium = "pdfium";

        [DllImport(Pdfium)]
        private static extern void FPDF_InitLibrary();

        [DllImport(Pdfium)]
        private static extern IntPtr FPDF_LoadMemDocument(IntPtr data, int size, string password);

        [DllImport(Pdfium)]
        private static extern uint FPDF_GetLastError();

        [DllImport(Pdfium)]
        private static extern int FPDF_GetPageCount(IntPtr document);

        [DllImport(Pdfium)]
        private static extern int FPDF_GetPageSizeByIndex(IntPtr document, int index, out double width, out double height);

        [DllImport(Pdfium)]
        private static extern IntPtr FPDF_LoadPage(IntPtr document, int index);

        [DllImport(Pdfium)]
        private static extern void FPDF_ClosePage(IntPtr page);

        [DllImport(Pdfium)]
        private static extern void FPDF_CloseDocument(IntPtr document);

        [DllImport(Pdfium)]
        private static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr firstScan, int stride);

        [DllImport(Pdfium)]
        private static extern int FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, uint color);

        [DllImport(Pdfium)]
        private static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int x, int y, int width, int height, int rotate, int flags);

        [DllImport(Pdfium)]
        private static extern void FPDFBitmap_Destroy(IntPtr bitmap);
    }
}
