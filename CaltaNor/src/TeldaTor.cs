using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace CaltaNor
{
    /// <summary>
    /// Spájací objekt pre prezeranie naskenovaného dokumentu do COM typových knižníc.
    /// </summary>
    [Guid("2bddb129-9bfe-4b18-8e4d-aa2f9b29f672")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ITeldaTor
    {
        /// <summary>
        /// Určuje jazyk používaný v informačných správach zobrazovaných používateľovi.
        /// </summary>
        /// <param name="language">
        /// Nastaví aktuálny jazyk používaný v informačných správach.
        /// Zadáva sa hodnota s typu <see cref="Lang"/>.
        /// </param>
        void SetLanguage(Lang language);

        /// <summary>
        /// Zobrazí súbor s duncmentom.
        /// Funkcia vráti True ak používateľ chce skenovaný dokument prijať.
        /// </summary>
        /// <param name="filename">
        /// Názov súboru s dokumentom.
        /// Zadáva sa zatiazec (typu string).
        /// </param>
        /// <param name="hwnd">
        /// Identifikácia "rodičovského" okna. Zadáva sa celočíselná hodnota typu __Int64 / int64_t, wchar_t.
        /// </param>
        /// <param name="confirmMode">
        /// Ak je true, okno pre prezeranie dokumentu obsahuje otázku potvrdzujúcu čitateľnosť dokumentu.
        /// Ak je false, otázka nie je vypísaná.
        /// Zadáva sa pravdivostná hodnota typu Boolean / bool.
        /// </param>
        /// <returns>
        /// Vracia hodnotu true ak používateľ súhlasí s otázkou v ponuke okna prehliadania dokumentu "Potvrdzujem, že naskenovaný dokument je čitateľný,
        /// zodpovedá originálnemu dokumentu a je správnym a požadovaným typom dokumentu." alebo ak confirmMode = false.
        /// </returns>
		bool ShowImageFile(string filename, long hwnd, bool confirmMode);

        /// <summary>
        /// Zobrazí naskenovaný dokument reprezentovaný poľom bajtov.
        /// Funkcia vráti True ak používateľ chce skenovaný dokument prijať.
        /// </summary>
        /// <param name="content">
        /// Bajty obsahujúce skenovaný dokument.
        /// Zadáva sa jednorozmerné pole bajtov.
        /// </param>
        /// <param name="hwnd">
        /// Identifikácia "rodičovského" okna. Zadáva sa celočíselná hodnota typu __Int64 / int64_t, wchar_t.
        /// </param>
        /// <param name="confirmMode">
        /// Ak je true, okno pre prezeranie dokumentu obsahuje otázku potvrdzujúcu čitateľnosť dokumentu.
        /// Ak je false, otázka nie je vypísaná.
        /// Zadáva sa pravdivostná hodnota typu Boolean / bool.
        /// </param>
        /// <returns>
        /// Vracia hodnotu true ak používateľ súhlasí s otázkou v ponuke okna prehliadania dokumentu "Potvrdzujem, že naskenovaný dokument je čitateľný,
        /// zodpovedá originálnemu dokumentu a je správnym a požadovaným typom dokumentu." alebo ak confirmMode = false.
        /// </returns>
        bool ShowImageMemory(byte[] content, long hwnd, bool confirmMode);
    }

    /// <summary>
    /// Spájací objekt pre prezeranie naskenovaného dokumentu do COM typových knižníc.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("27477b7d-22f9-4cd1-8b6a-471dcee495b3")]
    public sealed class TeldaTor : ITeldaTor
    {
        public void SetLanguage(Lang language)
        {
            if (Enum.IsDefined(typeof(Lang), language))
                Txt.Language = language;
            else
                throw new ArgumentOutOfRangeException("language", language, "Unsupported language.");
        }

        public bool ShowImageFile(string filename, long hwnd, bool confirmMode)
        {
            if (filename == null)
                throw new ArgumentNullException("filename");

            byte[] content = File.ReadAllBytes(filename);
            bool ret = ShowImageMemory(content, hwnd, confirmMode);
            return ret;
        }

        public bool ShowImageMemory(byte[] content, long hwnd, bool confirmMode)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            bool? result;
            Size imgSize;
            Vector imgDpi;
            ViewImageWindow wnd = null;

            DetectImageSizeAndDpi(content, out imgSize, out imgDpi);

            try
            {
                wnd = new ViewImageWindow(content, imgSize, imgDpi, confirmMode);
                SetOwnerWindow(wnd, hwnd);
                result = wnd.ShowDialog();
            }
            finally
            {
                if (wnd != null)
                    wnd.Close();
            }

            return (result.HasValue ? result.Value : false);
        }

        private void DetectImageSizeAndDpi(byte[] content, out Size size, out System.Windows.Vector dpi)
        {
            using (var stream = new MemoryStream(content))
            {
                var decoder = System.Windows.Media.Imaging.BitmapDecoder.Create(stream, System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat, System.Windows.Media.Imaging.BitmapCacheOption.None);
                var frame = decoder.Frames[0];
                size = new Size(frame.PixelWidth, frame.PixelHeight);
                dpi = new Vector(frame.DpiX, frame.DpiY);
            }
        }

        private void SetOwnerWindow(Window wnd, long hwnd)
        {
			IntPtr handle;
			if (IntPtr.Size == 4)
            	handle = new IntPtr((int)hwnd);
			else
            	handle = new IntPtr(hwnd);

            if (handle != IntPtr.Zero)
            {
                var wih = new System.Windows.Interop.WindowInteropHelper(wnd);
                wih.Owner = handle;
                wnd.ShowInTaskbar = false;
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();
    }
}
