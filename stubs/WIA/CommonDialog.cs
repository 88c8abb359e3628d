// Stand-in for WIA.CommonDialog / CommonDialogClass and the image it transfers (WIA 2.0 interop). The virtual
// scanner "scans" a page: an image of the extent and resolution set on the item, drawn in colour, grey or
// black and white after the item's intent, and handed back as JPEG.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace WIA
{
    public class Vector
    {
        internal Vector(byte[] data) => BinaryData = data;

        public object BinaryData { get; }
    }

    public class ImageFile
    {
        internal ImageFile(byte[] data) => FileData = new Vector(data);

        public Vector FileData { get; }
    }

    public class CommonDialog
    {
        private const string wiaFormatJPEG = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// No progress dialog is shown and CancelError is ignored. WIA's ShowTransfer displays a
        /// progress dialog during the transfer, while this stub only draws the page in memory.
        /// </summary>
        public object ShowTransfer(Item Item, string FormatID, bool CancelError)
        {
            // Any format other than JPEG throws here. WIA's ShowTransfer also takes other format
            // IDs, with BMP as its default.
            if (!string.Equals(FormatID, wiaFormatJPEG, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Unsupported WIA format: " + FormatID);
            var p = Item.Properties;
            int intent = p[6146], dpi = p[6147], width = p[6151], height = p[6152];
            if (dpi <= 0 || width <= 0 || height <= 0)
                throw new ArgumentException("Bad WIA scan settings.");

            using (var page = new Bitmap(width, height))
            using (var g = Graphics.FromImage(page))
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(6f, dpi / 8f), GraphicsUnit.Pixel))
            {
                page.SetResolution(dpi, p[6148]);
                var ink = intent == (int)WiaImageIntent.ColorIntent ? Color.DarkBlue
                        : intent == (int)WiaImageIntent.GrayscaleIntent ? Color.Gray : Color.Black;
                g.Clear(Color.White);
                using (var pen = new Pen(ink, Math.Max(1, dpi / 50)))
                    g.DrawRectangle(pen, dpi / 4, dpi / 4, width - dpi / 2, height - dpi / 2);
                using (var brush = new SolidBrush(ink))
                {
                    g.DrawString($"{Item.Device.Properties.get_Item(ref NameKey).get_Value()}, {dpi} DPI, intent {intent}", font, brush, dpi / 2f, dpi / 2f);
                    if (intent == (int)WiaImageIntent.ColorIntent)
                        brush.Color = Color.Firebrick;
                    g.FillRectangle(brush, dpi / 2, dpi, dpi, dpi / 2);
                }
                using (var ms = new MemoryStream())
                {
                    page.Save(ms, ImageFormat.Jpeg);
                    return new ImageFile(ms.ToArray());
                }
            }
        }

        private static object NameKey = "Name";
    }

    public class CommonDialogClass : CommonDialog
    {
    }
}
