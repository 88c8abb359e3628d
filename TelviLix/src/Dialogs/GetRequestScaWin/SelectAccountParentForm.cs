/*
 * Shows one page of account parents in a read-only grid and lets the user page through more or
 * pick one. Only entries whose WorldID matches the main dialog's are shown. Each paging click asks
 * the ESC connector for another page, replaces the stored response, rebuilds the grid and rewrites
 * the range label. Continue reads the id from the chosen row, finds that parent in the current
 * page, hands it to the main dialog and asks it to load account ACLs. Storno cancels the main
 * dialog.
 */
using TelviLix.Services.Esc.Operations.AccountParents;
using System;
using System.Linq;
using System.Windows.Forms;
using TelviLix.Services.Esc;
using TelviLix.Properties;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    public partial class SelectAccountParentForm : UserControl
    {
        /// <summary>
        /// Current page of results. Each paging click replaces it, so Continue only looks up ids
        /// within the page on screen.
        /// </summary>
        private GetAccountParentsResp _accountParents;

        private readonly GetRequestMainDialog _mainWin;

        private readonly EscRaRestApiConnector _escConnector;

        /// <summary>
        /// Page size taken once from the first response. A null Limit gives 0, and paging then
        /// requests the same offset again.
        /// </summary>
        private readonly int _limit;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(SelectAccountParentForm));

        public SelectAccountParentForm(GetAccountParentsResp accountParents, GetRequestMainDialog mainWin, EscRaRestApiConnector escConnector)
        {
            InitializeComponent();
            this._accountParents = accountParents;
            this._mainWin = mainWin;
            _escConnector = escConnector;
            _limit = _accountParents.Limit ?? 0;
            InitAccountParentsListView();
            // Comparisons on nullable ints are false when either side is null, so a missing Limit
            // or Total falls to the paging branch. Example: Limit 20 with Total 12 hides both
            // arrows and shows "1 - 12 z 12"; Limit 20 with Total 150 shows "1 - 20 z 150".
            if ((_accountParents.Limit >= _accountParents.Total) && _accountParents.Limit != null && _accountParents.Total != null)
            {
                BtnShowNextParents.Visible = false;
                BtnShowPreviousParents.Visible = false;
                LblViewedParents.Text =  $"1 - {_accountParents.Total} z {_accountParents.Total}";
            }
            else
            {
                BtnShowNextParents.Visible = true;
                BtnShowPreviousParents.Visible = true;
                LblViewedParents.Text =  $"1 - {_accountParents.Limit} z {_accountParents.Total}";
            }

            
            hintLabel.Text = "Vyberte Account parent pro nově vytvářený účet Certiva RemoteSign. Po výběru můžete pokračovat na další krok pomocí tlačítka \"Pokračovat\"";
            // The seal text is used when the characters at index 1 and 2 of WorldID are "02". A
            // non-null WorldID must be at least three characters long, or Substring throws.
            if (_mainWin?.WorldID?.Substring(1, 2) == "02")
            {
                hintLabel.Text = "Vyberte Account parent pro nově vytvářený účet Certiva RemoteSeal. Po výběru můžete pokračovat na další krok pomocí tlačítka \"Pokračovat\"";
            }
        }

        public AccountParent SelectedAccountParent { get; set; }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            // get first cell of the selected row - it contains the AccountParentId
            if (dgAccountParents.SelectedRows.Count != 1)
            {
                MessageBox.Show(this, Resources.SelectAccountParentForm_ChooseAccountParent, Resources.GetApplicantInfoForm_Info,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // InitAccountParentsListView stored the id as text. A value that does not parse leaves
            // the main dialog untouched.
            var selectedIndex = dgAccountParents.SelectedRows[0].Cells[0].Value as string;
            if (int.TryParse(selectedIndex, out var id))
            {
                // FirstOrDefault yields null if the id is not in the current page; the log line
                // below handles that through the null-conditional.
                _mainWin.SelectedAccountParent = _accountParents.Content
                    .FirstOrDefault(x => x.AccountParentId == id);

                _log.Info($"SelectAccountParent - selected parent with id {_mainWin.SelectedAccountParent?.AccountParentId}");

                _mainWin.GetAccountAcls();
            }
        }

        private async void BtnShowPreviousParents_Click(object sender, EventArgs e)
        {
            // Example: at Offset 40 with page size 20, this requests offset 20 and the label
            // becomes "21 - 40 z 150".
            if (_accountParents.Offset > 0)
            {
                var queryParams = new GetAccountParentsQueryParams()
                {
                    Limit = this._limit,
                    Offset = _accountParents.Offset - this._limit
                };

                this._accountParents = await _escConnector.GetAccountParentsAsync(queryParams);
                InitAccountParentsListView();
                LblViewedParents.Text = $"{this._accountParents.Offset + 1} - {this._accountParents.Offset + this._accountParents.Limit} z {this._accountParents.Total}";
            }
        }

        private async void BtnShowNextParents_Click(object sender, EventArgs e)
        {
            // Example: Offset 0, Limit 20 and Total 150 request offset 20. The label uses
            // Content.Count, so a last page of 10 at offset 140 shows "141 - 150 z 150".
            if ((_accountParents.Offset + _accountParents.Limit) < _accountParents.Total)
            {
                var queryParams = new GetAccountParentsQueryParams()
                {
                    Limit = this._limit,
                    Offset = _accountParents.Offset + this._limit
                };

                this._accountParents = await _escConnector.GetAccountParentsAsync(queryParams);
                InitAccountParentsListView();
                LblViewedParents.Text = $"{this._accountParents.Offset + 1} - {this._accountParents.Offset + this._accountParents.Content.Count} z {this._accountParents.Total}";
            }
        }

        private void stornoButton_Click(object sender, EventArgs e)
        {
            // If the main dialog is shown modally, setting its DialogResult closes it as
            // cancelled.
            _mainWin.DialogResult = DialogResult.Cancel;
        }

        private void InitAccountParentsListView()
        {
            // Rows are rebuilt from scratch for each page. Only parents whose WorldID text equals
            // the main dialog's WorldID are added, so the grid can hold fewer rows than Content.
            // Cell 0 holds the id as text, which BtnContinue_Click parses back.
            if (dgAccountParents.Rows.Count > 0)
                dgAccountParents.Rows.Clear();
            foreach (var ap in _accountParents.Content)
            {
                if (ap.WorldID.ToString() == _mainWin.WorldID)
                {
                    var dataGridRow = new DataGridViewRow();
                    var dgvtc = new DataGridViewTextBoxCell();
                    dgvtc.Value = ap.AccountParentId.ToString();

                    dataGridRow.Cells.Add(dgvtc);
                    var dgvtc2 = new DataGridViewTextBoxCell();
                    dgvtc2.Value = ap.Name;
                    dataGridRow.Cells.Add(dgvtc2);

                    dgAccountParents.Rows.Add(dataGridRow);
                }
            }
        }
    }
}
