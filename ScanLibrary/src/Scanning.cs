/*
 * Drives one WIA scanner. ScannerDetection checks whether any scanner device can be connected.
 * ScanCustom stores the color and resolution, then runs the transfer on a BackgroundWorker that
 * configures the device's first item and scans into ImgResult. When the worker finishes without
 * cancelling, AsyncWorkCompleted fires so the caller can read ImgResult, for example through
 * InMemoryConvertScannedImage. Failures are reported through GlobalVar.ErrMessage rather than
 * thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;
using WIA;


namespace ScanLibrary
{
    public partial class Scanning
    {
        public Scanning()
        {
            BackgroundWAction = BackgroundAction.None;
        }

        public ImageFile ImgResult { get; private set; }             //vysledny obrazok

        /// <summary>
        /// WIA property IDs passed as strings to SetWIAProperty; the intent property receives the
        /// color value, and the others set resolution and scan area.
        /// </summary>
        const string WIA_CURRENT_INTENT = "6146";
        const string WIA_HORIZONTAL_SCAN_RESOLUTION_DPI = "6147";
        const string WIA_VERTICAL_SCAN_RESOLUTION_DPI = "6148";
        const string WIA_HORIZONTAL_SCAN_START_PIXEL = "6149";
        const string WIA_VERTICAL_SCAN_START_PIXEL = "6150";
        const string WIA_HORIZONTAL_SCAN_SIZE_PIXELS = "6151";
        const string WIA_VERTICAL_SCAN_SIZE_PIXELS = "6152";

        private int _color = 0;
        private int _dpi = 0;
        private WIA.Device _scanDevice;

        public BackgroundAction BackgroundWAction { get; set; }
        public WIA.Device ScanDevice
        {
            get { return _scanDevice; }
            private set { _scanDevice = value; }
        }

        BackgroundWorker _bw;
        public event ChangedEventHandler AsyncWorkCompleted;

        /// <summary>
        /// SCANNER_DETECTION
        /// Pri spustení overí, či je skener k dispozícii
        /// </summary>
        public bool ScannerDetection()
        {
            try
            {
                // Connecting to the first scanner-type device proves it is reachable. A device
                // that throws is skipped and the loop tries the next one; if creating the manager
                // or enumerating the devices fails, the method returns false.
                DeviceManager deviceManager = new DeviceManagerClass();

                foreach (DeviceInfo info in deviceManager.DeviceInfos)
                {
                    try
                    {
                        if (info.Type == WiaDeviceType.ScannerDeviceType)
                        {
                            info.Connect();
                            return true;
                        }
                    }
                    catch { }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }


        /// <summary>
        /// SCANNER SCANNING
        /// Spustí skenovanie na pozadí so zadanou farbou a rozlíšením,
        /// po úspešnom skončení spustí event AsyncWorkCompleted
        /// </summary>        
        public void ScanCustom(int color, int dpi)
        {
            // Without a selected device no work starts and AsyncWorkCompleted never fires, so the
            // caller sees only GlobalVar.ErrMessage.
            if (ScanDevice == null)
            {
                GlobalVar.ErrMessage = "Scanning without selected scanner..";
                return;
            }

            // AdjustScannerSettings reads these fields later on the worker thread, so they must be
            // set before MakeOnBackground is called.
            _color = color;
            _dpi = dpi;
            BackgroundWAction = BackgroundAction.Scanning;
            MakeOnBackground();                       
        }
        

        /// <summary>
        /// Adjust scanner settings
        /// Adjusts an advices initial values
        /// </summary>
        private void AdjustScannerSettings()
        {
            //Set settings
            IItem folder = ScanDevice.Items[1];

            SetWIAProperty(folder.Properties, WIA_CURRENT_INTENT, _color);
            SetWIAProperty(folder.Properties, WIA_HORIZONTAL_SCAN_RESOLUTION_DPI, _dpi);
            SetWIAProperty(folder.Properties, WIA_VERTICAL_SCAN_RESOLUTION_DPI, _dpi);

            // The scan area starts at the top-left pixel and its size scales with resolution. At
            // 300 dpi the extent is 2520 by 3498 pixels (8.4 × 300 and 11.66 × 300, truncated to
            // int).
            SetWIAProperty(folder.Properties, WIA_HORIZONTAL_SCAN_START_PIXEL, 0);
            SetWIAProperty(folder.Properties, WIA_VERTICAL_SCAN_START_PIXEL, 0);

            SetWIAProperty(folder.Properties, WIA_HORIZONTAL_SCAN_SIZE_PIXELS, (int)(8.4 * _dpi));
            SetWIAProperty(folder.Properties, WIA_VERTICAL_SCAN_SIZE_PIXELS, (int)(11.66 * _dpi));
        }

        /// <summary>
        /// Convert image to BitmapSource, without save to file
        /// </summary>
        public BitmapSource InMemoryConvertScannedImage(ImageFile imageFile)
        {
            // Returns a WPF bitmap decoded from the image bytes in memory. It returns null for a
            // null input, for missing data, or after an exception; only the last two cases also
            // set GlobalVar.ErrMessage.
            if (imageFile == null)
                return null;
            try
            {
                Vector vect = imageFile.FileData;

                if (vect != null)
                {
                    byte[] imageData = vect.BinaryData as byte[];

                    if (imageData != null)
                    {
                        MemoryStream memstr = new MemoryStream(imageData);
                        return BitmapFrame.Create(memstr);
                    }
                }

            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                return null;
            }

            GlobalVar.ErrMessage = "Conversion failed in method: InMemoryConvertScannedImage";
            return null;
        }




        /// <summary>
        /// Executing background job
        /// </summary>
        void MakeOnBackground()
        {
            _bw = new BackgroundWorker();
            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            _bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _bw.RunWorkerAsync();
        }



        /// <summary>
        /// Skenovanie dokumentu cez CommonDialog.ShowTransfer
        /// </summary>
        bool bwScanning()
        {
            try
            {
                //adjust scanner settings
                AdjustScannerSettings();

                // Clearing the previous result first means a failed transfer leaves ImgResult null
                // rather than holding the last page.
                ImgResult = null;

                //execute scanning
                CommonDialog wiaCommonDialog = new CommonDialogClass();

                // With the last argument true, a user cancel raises an exception; the catch turns
                // it into a false return and so into a cancelled worker.
                ImgResult = (ImageFile)wiaCommonDialog.ShowTransfer(ScanDevice.Items[1], "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}", true);
                return true;
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                return false;
            }
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Only the Scanning action does any work. Any other value lets the worker finish at
            // once without cancelling, which still fires AsyncWorkCompleted.
            switch (BackgroundWAction)
            {
                case BackgroundAction.Scanning:
                    bool scanOK = bwScanning();
                    // Setting e.Cancel marks the run as cancelled, which is how a failed scan
                    // suppresses AsyncWorkCompleted.
                    if (!scanOK)
                        e.Cancel = true;
                    break;
            }
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)  // neskončila to cancelom
            {
                if(AsyncWorkCompleted != null)
                    AsyncWorkCompleted();
            }
        }

        /// <summary>
        /// Odstráni zloženú zátvorku a vráti prvých 36 znakov GUID
        /// </summary>
        private string TrimGUID(string id)
        {
            // Trim removes only '{' characters from either end, and Substring keeps the first 36
            // characters. For a braced 36-character GUID, this drops both braces. An input shorter
            // than 36 characters after trimming makes Substring throw, and the catch then returns
            // an empty string.
            try
            {
                char[] trimChars = { '{' };
                string idWithoutCurly = id.Trim(trimChars);
                string guid = idWithoutCurly.Substring(0, 36);
                return guid;
            }
            catch
            {
                return "";
            }
        }
    }
}
