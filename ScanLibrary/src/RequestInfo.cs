namespace ScanLibrary
{
    /// <summary>
    /// Object used as parameter, for scanning documents
    /// </summary>
    public class RequestInfo
    {
        public byte[] FrontSide;
        public byte[] BackSide;
        public bool ReadAbility ;
        public int ReqID;

        /// <summary>
        /// Constructor - nacitanie poziadavky .. z rozhrania/
        /// </summary>
        public RequestInfo(string name, int numOfPages, int color, int dpi, int maxSize,int width, int height, int reqID, int qualityOfJpeg)
        {
            Name = name;
            NumOfPages = numOfPages;
            Color = color;
            DPI = dpi;
            MaxSize = maxSize;
            Width = width;
            Height = height;
            QualityOfJpeg = qualityOfJpeg;

            FrontSide = null;
            BackSide = null;
            ReadAbility = false;
            ReqID = reqID; 
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property NumOfPages
        /// </summary>
        public int NumOfPages { get; set; }      

        /// <summary>
        /// Property Color
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// Property DPI
        /// </summary>
        public int DPI { get; set; }

        /// <summary>
        /// Property MaxSize
        /// </summary>
        public int MaxSize { get; set; }

        /// <summary>
        /// Property Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Property Height
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Quality of JPEG, if Color type is 2 (gray scale) or 3 (color) 
        /// </summary>
        public int QualityOfJpeg { get; set; }

    }
}
