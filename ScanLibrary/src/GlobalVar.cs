/*
 * Holds static state shared by the COM entry class, the scanning code and the view models: the
 * last error text, the scanner ID to report back, the preferred scanners, the scan results, and a
 * selection rectangle kept both at the zoom it was drawn at and scaled to 100 percent. Set the
 * Capture values and CaptureZoomSize before calling Calculate100PercentSize.
 */
using System.Collections.Generic;

namespace ScanLibrary
{
    /// <summary>
    /// Class for managing global variables
    /// </summary>
    class GlobalVar
    {

        public static List<string> PreferredScanners = null;
        public static string ErrMessage { get; internal set; }
        public static ScanResult[] Results;
        public static string OutputScannerID;

        public static bool RectIsEnabled { get; set; }

        public static double RectWidth100 { get; set; }

        public static double RectHeight100 { get; set; }

        public static double RectTop100 { get; set; }

        public static double RectLeft100 { get; set; }

        public static double RectWidthCapture { get; set; }

        public static double RectHeightCapture { get; set; }

        public static double RectTopCapture { get; set; }

        public static double RectLeftCapture { get; set; }

        public static int CaptureZoomSize { get; set; }

        public static int CurrentZoomSize { get; set; }

        public static void Calculate100PercentSize()
        {
            // A zoom of zero or less leaves the 100 percent values unchanged and avoids a division
            // by zero.
            if (CaptureZoomSize > 0)
            {
                double ratio;
                if (CaptureZoomSize == 100)
                    ratio = 1.0;
                else
                    ratio = 100.0 / CaptureZoomSize;

                // Example: a rectangle drawn at zoom 200 with width 400 gives a ratio of 0.5, so
                // RectWidth100 becomes 200.
                RectWidth100 = RectWidthCapture * ratio;
                RectHeight100 = RectHeightCapture * ratio;
                RectTop100 = RectTopCapture * ratio;
                RectLeft100 = RectLeftCapture * ratio;
            }
        }

    }
}
