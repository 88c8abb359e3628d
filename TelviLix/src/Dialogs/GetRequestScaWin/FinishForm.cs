/*
 * Displays a completion message naming the account ID from the main dialog's CreatedAccountInfo,
 * and its finish button sets that dialog's DialogResult to OK.
 */
using System;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Poslední krok průvodce: účet a žádost o certifikát jsou založeny
    /// </summary>
    public partial class FinishForm : UserControl
    {
        private readonly GetRequestMainDialog _mainWin;

        public FinishForm(GetRequestMainDialog mainWin)
        {
            InitializeComponent();

            _mainWin = mainWin;
            // A null CreatedAccountInfo leaves the ID blank instead of throwing.
            LblInfo.Text = $"Účet {_mainWin.CreatedAccountInfo?.AccountId} byl založen a žádost o certifikát byla vytvořena. Průvodce ukončíte tlačítkem \"Dokončit\".";
        }

        public void FocusFinishButton()
        {
            BtnFinish.Select();
        }

        private void BtnFinish_Click(object sender, EventArgs e)
        {
            _mainWin.DialogResult = DialogResult.OK;
        }
    }
}
