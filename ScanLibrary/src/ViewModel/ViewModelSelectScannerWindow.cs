/*
 * Backs the scanner selection window. The constructor clears GlobalVar.OutputScannerID, wires the
 * Yes and No commands and calls GetScanners. Either command closes the window, but only Yes stores
 * the chosen name in OutputScannerID.
 */
using ScanLibrary.Other;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ScanLibrary.ViewModel
{
    /// <summary>
    /// Trieda pre obsluhu okna kde sa vyberá skener
    /// </summary>
    internal partial class ViewModelSelectScannerWindow : PageViewModelBase
    {
        private Window _window;

        public ViewModelSelectScannerWindow(Window window)
        {
            _window = window;

            CommandYes = new CommandGeneric(ConfirmDevice);
            CommandNo = new CommandGeneric(StornoDevice);
            // Clearing the ID first means that cancelling leaves an empty scanner ID.
            GlobalVar.OutputScannerID = "";

            GetScanners();
        }

        public int IndexOfSelectedScanner { get; set; }

        public List<string> ListOfScannersName { get; private set; }

        public ICommand CommandYes { get; set; }

        /// <summary>
        /// potvrdenie zvoleného skenera
        /// </summary>
        public void ConfirmDevice()
        {
            // IndexOfSelectedScanner must be a valid index into the list. When the list is empty,
            // nothing is stored and the ID stays empty.
            if (ListOfScannersName.Count > 0)
                GlobalVar.OutputScannerID = ListOfScannersName[IndexOfSelectedScanner];

            _window.Close();
        }

        public ICommand CommandNo { get; set; }

        /// <summary>
        /// Storno, vybrať skener neskôr
        /// </summary>
        public void StornoDevice()
        {
            _window.Close();
        }

    }

}
