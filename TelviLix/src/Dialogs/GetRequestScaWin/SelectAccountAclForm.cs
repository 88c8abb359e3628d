/*
 * Shows one page of account ACLs from an already-fetched GetAccountAclResp in a read-only grid.
 * The arrow buttons fetch neighbouring pages through the connector, always with the page size
 * taken from the first response. Each fetch replaces _accountAcls and rebuilds the grid. Continue
 * looks the selected row's id up in the current page, stores that ACL on the main dialog and picks
 * the next step from WorldID.
 */
using log4net;
using TelviLix.Exceptions;
using TelviLix.Properties;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Operations.AccountAcl;
using System;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    public partial class SelectAccountAclForm : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SelectAccountAclForm));
        /// <summary>
        /// Holds the page currently shown; paging replaces it, so Continue can only find ACLs of
        /// the visible page.
        /// </summary>
        private GetAccountAclResp _accountAcls;
        private readonly GetRequestMainDialog _mainWin;
        private readonly EscRaRestApiConnector _escConnector;
        /// <summary>
        /// Fixed page size used for every later request, so offsets step by the same amount in both
        /// directions.
        /// </summary>
        private readonly int _limit;
        private bool _isSeal;

        public SelectAccountAclForm(
            GetAccountAclResp accountAcls,
            GetRequestMainDialog mainWin,
            EscRaRestApiConnector escConnector,
            bool btnBackVisible,
            bool isSeal
        )
        {
            InitializeComponent();

            _accountAcls = accountAcls;
            // A missing Limit becomes 0, which would make paging requests ask for zero items at an
            // unchanged offset.
            _limit = accountAcls.Limit ?? 0;
            _mainWin = mainWin;
            _escConnector = escConnector;
            _isSeal = isSeal;

            InitAccountAclDataGrid();

            // If everything fits on one page, paging is hidden. With Limit 20 and Total 150 the
            // label reads "1 - 20 z 150"; with Limit 20 and Total 15 it reads "1 - 15 z 15". A
            // null Limit makes this comparison false, so the else branch runs.
            if (accountAcls.Limit >= accountAcls.Total)
            {
                BtnShowNextAcls.Visible = false;
                BtnShowPreviousAcls.Visible = false;
                LblViewedAcls.Text = string.Format("1 - {0} z {1}", _accountAcls.Total, _accountAcls.Total);
            }
            else
            {
                BtnShowNextAcls.Visible = true;
                BtnShowPreviousAcls.Visible = true;
                LblViewedAcls.Text = string.Format("1 - {0} z {1}", _accountAcls.Limit, _accountAcls.Total);
            }
            BtnGoBack.Visible = btnBackVisible;
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            // MultiSelect is off and selection is by full row, so at most one row can be selected.
            if (DgAccountAcls.SelectedRows.Count > 0)
            {
                // Cells[0] is the Id column, which InitAccountAclDataGrid fills with a string, so
                // it is parsed back to an int here.
                int selectedAclId = int.Parse(DgAccountAcls.SelectedRows[0].Cells[0].Value as string);
                AccountAcl selectedAcl = _accountAcls.Content.FirstOrDefault(x => x.AccountAclId == selectedAclId);

                if (selectedAcl != null)
                {
                    _log.Info($"SelectAccountACL - user selected AccountParent with id {selectedAcl.AccountAclId}");

                    _mainWin.SelectedAccountAcl = selectedAcl;
                    // Characters at index 1 and 2 decide the next step, e.g. "X01…" gives "01".
                    // For any other value the ACL is stored but nothing navigates.
                    string adrCastSveta = _mainWin.WorldID.Substring(1, 2);
                    if (adrCastSveta == "01")
                    {
                        _mainWin.GoUcGetInfoAboutApplicant();
                    }
                    else if (adrCastSveta == "02")
                    {
                        _mainWin.ShowSealApplicantData();
                    }
                }
            }
            else
            {
                MessageBox.Show(_mainWin, Resources.SelectAccountAclForm_ChooseAccountACL,
                    Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private async void BtnShowNextAcls_Click(object sender, EventArgs e)
        {
            try
            {
                // With Offset 0, Limit 20 and Total 150, 20 < 150, so offset 20 is requested. At
                // Offset 140, 160 is not below 150 and no request is made.
                if (_accountAcls.Offset + _accountAcls.Limit < _accountAcls.Total)
                {
                    GetAccountAclQueryParams escQueryParams = new GetAccountAclQueryParams
                    {
                        Limit = _limit,
                        Offset = _accountAcls.Offset + _limit
                    };

                    Cursor.Current = Cursors.WaitCursor;
                    _accountAcls = await _escConnector.GetAccountAclsAsync(escQueryParams);
                    Cursor.Current = Cursors.Default;

                    InitAccountAclDataGrid();

                    // Uses the real item count so a short last page shows its true end: offset 140
                    // with 10 items gives "141 - 150 z 150".
                    LblViewedAcls.Text = $"{_accountAcls.Offset + 1} - {_accountAcls.Offset + _accountAcls.Content.Count} z {_accountAcls.Total}";
                }
            }
            catch (Exception ex)
            {
                // The wait cursor is reset before rethrowing, so it does not stay on after a
                // failed request.
                Cursor.Current = Cursors.Default;
                _log.Error($"BtnShowNextAcls_Click FAILED - {ex.Message}", ex);
                // Exceptions of the application's own type pass on unchanged; any other is wrapped
                // with ErrorCode.InternalError.
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                throw new TelviLixException("BtnShowNextAcls_Click FAILED", ex, ErrorCode.InternalError);
            }
        }

        private async void BtnShowPreviousAcls_Click(object sender, EventArgs e)
        {
            try
            {
                // From Offset 20 with a page size of 20 this requests offset 0; at offset 0 the
                // click does nothing.
                if (_accountAcls.Offset > 0)
                {
                    GetAccountAclQueryParams escQueryParams = new GetAccountAclQueryParams
                    {
                        Limit = _limit,
                        Offset = _accountAcls.Offset - _limit
                    };

                    Cursor.Current = Cursors.WaitCursor;
                    _accountAcls = await _escConnector.GetAccountAclsAsync(escQueryParams);
                    Cursor.Current = Cursors.Default;

                    InitAccountAclDataGrid();

                    LblViewedAcls.Text = $"{_accountAcls.Offset + 1} - {_accountAcls.Offset + _accountAcls.Limit} z {_accountAcls.Total}";
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                _log.Error($"BtnShowPreviousAcls_Click FAILED - {ex.Message}", ex);
                if (ex is TelviLixException)
                {
                    throw ex;
                }
                throw new TelviLixException("BtnShowPreviousAcls_Click FAILED", ex, ErrorCode.InternalError);
            }
        }

        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            _log.Info($"SelectAccountACL btn back clicked -> returning to SelectAccountParentForm");

            _mainWin.GoUcSelectAccountParent();
        }

        /// <summary>
        /// Rebuilds the grid from _accountAcls. Cells are added in the column order Id, AclName,
        /// Desc, and the id is stored as a string, which BtnContinue_Click relies on.
        /// </summary>
        private void InitAccountAclDataGrid()
        {
            if (DgAccountAcls.Rows.Count > 0)
            {
                DgAccountAcls.Rows.Clear();
            }

            foreach (AccountAcl accountAcl in _accountAcls.Content)
            {
                DataGridViewRow newDataRow = new DataGridViewRow();

                DataGridViewTextBoxCell idCell = new DataGridViewTextBoxCell();
                idCell.Value = accountAcl.AccountAclId.ToString();
                newDataRow.Cells.Add(idCell);

                DataGridViewTextBoxCell aclNameCell = new DataGridViewTextBoxCell();
                aclNameCell.Value = accountAcl.Name;
                newDataRow.Cells.Add(aclNameCell);

                DataGridViewTextBoxCell descCell = new DataGridViewTextBoxCell();
                descCell.Value = accountAcl.Description;
                newDataRow.Cells.Add(descCell);

                DgAccountAcls.Rows.Add(newDataRow);
            }
        }
    }
}
