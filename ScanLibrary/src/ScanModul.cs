using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ScanLibrary
{
    /// <summary>
    /// Modul ktorý zariaduje scanovanie a skenova polí podľa požadaviek scanRequests ktorý mu dá Client
    /// Scanovnie = bude preberať rôzne public príkazy
    /// Skenovanie = pri skenovaní KONKRÉTNEHO formulára/ /dokumentu-1-žiadosti/
    /// Po oskenovaní/ vykonaní operácie z scanRequests dostane client result.. (ako)
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("450A899C-A07E-4F33-BDE8-3F73B758DA7E")]
    public class ScanModul : IScanModul
    {
        private Scanning _scann;
        private List<ScanRequest> _requestList;
        private List<string> _preferredScanners;

        public ScanModul()
        {
            _requestList = new List<ScanRequest>();
            _preferredScanners = new List<string>();

            GlobalVar.ErrMessage = ""; // lastErrormessage.

            GlobalVar.OutputScannerID = "";
        }

        /// <summary>
        /// Inštancia skenovania, vytvorí sa pri prvom použití
        /// </summary>
        private Scanning Scann
        {
            get
            {
                if (_scann == null)
                    MakeInstanceOfScanning();
                return _scann;
            }
        }

        /// <summary>
        /// -- OutPut
        /// VRATI ID SKENERA , PRIPADNE ZMENI ID SKENERA, LEBO JE TO OUT PUT PREMENNA V KLUDE, ZHODNE s GlobalVar.outputScannerID
        /// inak je to v ram, ale mame globalvar na ne
        /// </summary>
        public string ScannerID
        {
            get { return GlobalVar.OutputScannerID; }
        }

        /// <summary>
        /// -- OutPut
        /// Posledná chyba ktorá nastala
        /// </summary>
        public string LastErrorMessage
        {
            get { return GlobalVar.ErrMessage; }
        }

        /// <summary>
        /// Adds name of preferred scanner
        /// </summary>
        public void AddPreferredScanner(string scannerName)
        {
            try
            {
                _preferredScanners.Add(scannerName);
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// Clears list of preferred scanners
        /// </summary>
        public void ClearPreferredScanners()
        {
            try
            {
                _preferredScanners.Clear();
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// Adds request for scanning of one document
        /// </summary>
        public void AddRequest(ScanRequest request)
        {
            try
            {
                _requestList.Add(request);
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// Clears list of requests
        /// </summary>
        public void ClearRequestList()
        {
            try
            {
                _requestList.Clear();
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// Detects, if any scanner is available
        /// </summary>
        public bool DetectScanner()
        {
            return Scann.ScannerDetection();
        }

        /// <summary>
        /// Sets language of application
        /// </summary>
        /// <param name="lang">Requested language</param>
        public void SetLanguage(Lang lang)
        {
            try
            {
                if (lang == Lang.English)
                {
                    System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
                    System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture; 
                }
                else
                    if (lang == Lang.Slovak)
                    {
                        System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("sk-SK");
                        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
                    }
                    else
                    {
                        System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("");
                        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
                    }
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }
       

        /// <summary>
        /// Scanning of all documents according prepared method AddRequest
        /// </summary>
        /// <param name="scannerID">Identification of scanner</param>
        /// <param name="hwnd">When scann is requested from .NET WindowsForms, hwnd parameter will be Handle property of calling Form. If it is not using WindowsForms type, use 0.</param>
        /// <returns>Result of scanning</returns>
        public ScanResult[] ScanDocuments(string scannerID, long hwnd)
        {
            ScanResult[] results = null;
            ScanRequest[] scanRequests = new ScanRequest[_requestList.Count];
            for (int i = 0; i < _requestList.Count; i++)
                scanRequests[i] = _requestList[i];

            if (!CheckInput(scanRequests))
                return null;

            GlobalVar.OutputScannerID = scannerID;
            GlobalVar.PreferredScanners = _preferredScanners;

            View.ViewScanWindow win = null;
            try
            {
                win = new View.ViewScanWindow(scanRequests, scannerID);
                SetOwnerWindow(win,hwnd);
                win.ShowDialog();    
            }
            finally
            {
                if (win != null) win.Close();
            }
            ClearRequestList();
            results = GlobalVar.Results; 

            return results;

        }

        private void SetOwnerWindow(Window wnd, long hwnd)
        {
            IntPtr intPtr = (IntPtr.Size == 4 ? new IntPtr((int)hwnd) : new IntPtr(hwnd));

            if (intPtr != IntPtr.Zero)
            {
                WindowInteropHelper helper = new WindowInteropHelper(wnd);
                helper.Owner = intPtr;
                wnd.ShowInTaskbar = false; 
            }
        }

        /// <summary>
        /// Checks list of requests, throws exception if it is not valid
        /// </summary>
        private bool CheckInput(ScanRequest[] requests)
        {
            if (requests == null || requests.Length == 0)
            {
                GlobalVar.ErrMessage = "Input is empty..";
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.BAD_PARAM);
            }

            foreach (ScanRequest request in requests)
            {
                if (string.IsNullOrWhiteSpace(request.Name) || request.NumOfPages < 1 || request.NumOfPages > 2 ||
                    request.DPI < 100 || request.DPI > 650 || request.MaxSize < 50)
                {
                    GlobalVar.ErrMessage = "Request (list of scanned documents) is not valid.. ";
                    throw new ScanLibraryException(ScanLibraryException.HResultCodes.BAD_PARAM);
                }
            }

            return true;
        }

        private void MakeInstanceOfScanning()
        {
            try
            {
                _scann = new Scanning();
            }
            catch (Exception ex)
            {
                GlobalVar.ErrMessage = ex.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.INTERNAL_ERROR);
            }
        }
    }
}
