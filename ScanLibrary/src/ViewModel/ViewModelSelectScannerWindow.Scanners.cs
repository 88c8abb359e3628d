namespace ScanLibrary.ViewModel
{
    internal partial class ViewModelSelectScannerWindow
    {
        /// <summary>
        /// Fills the list with the names of the connected scanners
        /// </summary>
        private void GetScanners()
        {
            ListOfScannersName = Scanning.GetScannerNames();
            IndexOfSelectedScanner = 0;
        }
    }
}
