using System.Runtime.InteropServices;

namespace ScanLibrary
{
    /// <summary>
    /// Object which contains parameters for scanning documents
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2DBE5230-ABB6-4E6C-BD8F-801FAAEB7725")]
    [ComVisible(true)]
    public class ScanRequest : IScanRequest
    {
        /// <summary>
        /// Set scan request properties
        /// </summary>
        /// <param name="name">Arbitrary name of document</param>
        /// <param name="numOfPages">Number of pages</param>
        /// <param name="color">Type of colour</param>
        /// <param name="dpi">Scanning resolution</param>
        /// <param name="maxSize">Allowed maximal size of image in kB</param>
        /// <param name="width">Optionally width of image (forR18 detect)</param>
        /// <param name="height">Optionally height of image (for R18 detect)</param>
        /// <param name="qualityOfJpeg">JPEG quality set (from 40 to 100)</param>
        public void SetProperties(string name, int numOfPages, ColorType color, int dpi, int maxSize, int width, int height, int qualityOfJpeg)
        {
            Name = name;
            NumOfPages = numOfPages;
            Color = (int)color;
            DPI = dpi;
            MaxSize = maxSize;
            Width = width;
            Height = height;
            QualityOfJpeg = qualityOfJpeg; 
        }

        /// <summary>
        ///Name of document which will be part of file name (also Image ID for IS)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Number of required pages of document (for example 1 - if front page is required - crepova stran ak staci len crepova stran Y/N)
        /// Can be 0 (none side - optional) and 2 (both sides must be confirmed)
        /// </summary>
        public int NumOfPages { get; set; }

        /// <summary>
        /// Required colour type, must be correct value of ColorType enum
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// Required resolution for scanning (recommended values between 250 and 400, for bigger documents lower value - better speed, for small documents bigger values = better quality
        /// </summary>
        public int DPI { get; set; }

        /// <summary>
        ///Maximal allowed size of each scanned image in kB, for example 100 (it means that image (image can be compressed - in dependence from color type and dpi - maxsize will be allways smaller than required (off course, if is it possible)
        /// </summary>
        public int MaxSize { get; set; }

        /// <summary>
        /// Width in pixels (only for R18 detect - illitterate documents) 
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height in pixels (only for R18 detect - illitterate documents)
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Quality of JPEG, if Color type is 2 (gray scale) or 3 (color) 
        /// </summary>
        public int QualityOfJpeg { get; set; }

  }
}
