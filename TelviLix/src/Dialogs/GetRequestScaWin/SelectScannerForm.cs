/*
 * Lists card reader names in a one-column grid and hands the chosen one back to the calling
 * dialog. Selecting writes the name to SelectedScanner and returns to the seal applicant view.
 * Back returns there without changing the selection. Refresh asks SmartCardHelper for the current
 * readers and refills the grid, showing an empty list when the query fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalneVo;
using TelviLix.Model;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Formulář pro výběr čtečky
    /// </summary>
    public partial class SelectScannerForm : UserControl
    {
        private GetRequestMainDialog _callingForm;
        private PersonalData _personalData;
        private SmartCardHelper _smartCardHelper;

        /// <summary>
        /// Konstruktor Formuláře pro výběr čtečky
        /// </summary>
        /// <param name="scanners">Seznam dostupných čteček</param>
        public SelectScannerForm(string[] scanners, GetRequestMainDialog callingForm, PersonalData personalData)
        {
            this._callingForm = callingForm;
            this._personalData = personalData;
            // The helper is created before the controls exist and is only used by Refresh.
            this._smartCardHelper = new SmartCardHelper(ISCardCryptoFactory.GetInstance(null, null));
            InitializeComponent();
            // This must run after InitializeComponent, which creates scannerDataGrid.
            InitDataGrid(scanners);
        }

        /// <summary>
        /// Seznam dostupných čteček
        /// </summary>
        public string[] Scanners { get; set; }

        /// <summary>
        /// Přidá čtečky do tabulky dostupných čteček
        /// </summary>
        /// <param name="scanners">Seznam dostupných čteček</param>
        private void InitDataGrid(string[] scanners)
        {
            // Existing rows are cleared first, then all new rows are added in one AddRange. An
            // empty array leaves the grid empty.
            scannerDataGrid.Rows.Clear();
            var dataGridRows = new DataGridViewRow[scanners.Length];
            for (int i = 0; i < scanners.Length; i++)
            {
                var cell = new DataGridViewTextBoxCell();
                cell.Value = scanners[i];
                dataGridRows[i] = new DataGridViewRow();
                dataGridRows[i].Cells.Add(cell);
            }

            scannerDataGrid.Rows.AddRange(dataGridRows);
        }

        /// <summary>
        /// Výběr čtečky. Kontroluje, zda byla čtečka zvolena, a uloží ji
        /// </summary>
        private void selectScannerButton_Click(object sender, EventArgs e)
        {
            if (scannerDataGrid.SelectedRows.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Nebyla zvolena žádná čtečka");
                return;
            }

            // The name comes from the single cell that InitDataGrid built for each row.
            _callingForm.SelectedScanner = scannerDataGrid.SelectedRows[0].Cells[0].Value.ToString();
            _callingForm.ShowSealApplicantData();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            _callingForm.ShowSealApplicantData();
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            string[] readerNames = new string[]{};
            try
            {
                // Any exception from listing readers is swallowed, so the grid is cleared and
                // shown empty instead of reporting an error.
                readerNames = _smartCardHelper.GetReaders();
            }
            catch
            {
            }

            InitDataGrid(readerNames);
        }
    }
}
