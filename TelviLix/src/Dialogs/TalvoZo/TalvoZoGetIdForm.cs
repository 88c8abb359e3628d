/*
 * A small dialog asks for an employee's personal number and looks that employee up through the
 * TalvoZo connector. OK validates the number and runs the lookup inside a WaitForm, which keeps
 * the window responsive. It closes with OK only when data came back, and stores that data in
 * TalvoZoUserData. An invalid number, a lookup error or an empty result shows a message and keeps
 * the dialog open. The other two buttons close the dialog through their preset DialogResult
 * values, Ignore and Cancel, with no lookup.
 */
using log4net;
using TelviLix.Properties;
using TelviLix.Services.TalvoZo;
using TelviLix.Services.TalvoZo.Employee;
using TelviLix.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelviLix.Dialogs.TalvoZo
{
    /// <summary>
    /// Osobní číslo zaměstnance T-Mobile: OK načte jeho údaje z TalvoZo (OK), "Zadat údaje ručně" zavře dialog
    /// s Ignore a údaje se vyplní až v dalším dialogu, Storno zruší žádost (Cancel).
    /// </summary>
    public class TalvoZoGetIdForm : Form
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TalvoZoGetIdForm));
        private readonly RaTalvoZoConnector _talvoZoConnector;
        internal readonly TextBox TbPersonalNumber = new TextBox { Width = 200 };
        internal readonly Button BtnOk = new Button { Text = "OK", AutoSize = true };
        /// <summary>
        /// A preset DialogResult makes a click close the modal dialog with Ignore, with no handler
        /// needed.
        /// </summary>
        internal readonly Button BtnManually = new Button { Text = Resources.TalvoZoGetIdForm_InputDataManually, DialogResult = DialogResult.Ignore, AutoSize = true };
        internal readonly Button BtnCancel = new Button { Text = "Storno", DialogResult = DialogResult.Cancel, AutoSize = true };

        public TalvoZoGetIdForm(RaTalvoZoConnector talvoZoConnector)
        {
            _talvoZoConnector = talvoZoConnector;

            Text = ServiceProviders.TalvoZo.GetDisplayName();
            ClientSize = new Size(440, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowIcon = ShowInTaskbar = false;
            var fields = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            fields.Controls.Add(new Label { Text = "Osobní číslo", AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            fields.Controls.Add(TbPersonalNumber);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            // With right-to-left flow the first control added sits at the right edge, so from left
            // to right the buttons read OK, manual entry, Storno.
            buttons.Controls.AddRange(new Control[] { BtnCancel, BtnManually, BtnOk });
            Controls.Add(fields);
            Controls.Add(buttons);
            // Enter runs the OK handler, which has no preset result, so Enter starts the lookup
            // instead of closing the dialog; Escape cancels.
            AcceptButton = BtnOk;
            CancelButton = BtnCancel;
            BtnOk.Click += BtnOk_Click;
        }

        /// <summary>Employee data from TalvoZo</summary>
        public GetEmployeeDataResp TalvoZoUserData { get; private set; }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            string personalNumber = TbPersonalNumber.Text.Trim();
            // The trimmed number is validated, and a non-null return is the warning text to show.
            string invalid = Validator.ValidateTalvoZoPersonalNunber(personalNumber);
            if (invalid != null)
            {
                Messages.Warning(invalid);
                return;
            }

            GetEmployeeDataResp userData = null;
            // The lambda sets userData on the worker thread; the value is read only after
            // ShowDialog has returned.
            using (WaitForm waitForm = new WaitForm(() => userData = _talvoZoConnector.GetTmUserInfo(personalNumber),
                       Resources.TalvoZoGetIdForm_GettingDataFromTalvozo))
            {
                // WaitForm closes with OK and no Error, or with Abort and an Error, so this branch
                // is taken only when the lookup threw.
                if (waitForm.ShowDialog(this) != DialogResult.OK && waitForm.Error != null)
                {
                    _log.Error("TalvoZoGetIdForm - getting employee data failed", waitForm.Error);
                    // Connector exceptions carry the server's error code and message, and both are
                    // shown; any other exception shows only its own message.
                    if (waitForm.Error is RaTalvoZoConnectorException talvoZoEx)
                    {
                        Messages.Error($"{Resources.TalvoZoGetIdForm_ServerRreturnedError}\n{Resources.TalvoZoGetIdForm_ErrorCode}: {talvoZoEx.ErrorResp.ErrorCode}\n"
                            + $"{Resources.TalvoZoGetIdForm_ErrorMessage}: {talvoZoEx.ErrorResp.ErrorMessage}");
                    }
                    else
                    {
                        Messages.Error(waitForm.Error.Message);
                    }
                    return;
                }
            }
            // A lookup that succeeded but returned null is reported as no employee with that
            // number.
            if (userData == null)
            {
                Messages.Warning($"{Resources.TalvoZoGetIdForm_UserNotFoundPart1} {personalNumber} {Resources.TalvoZoGetIdForm_UserNotFoundPart2}");
                return;
            }

            _log.Info($"TalvoZoGetIdForm - employee {personalNumber} found");
            TalvoZoUserData = userData;
            // Setting DialogResult closes the modal dialog; callers read TalvoZoUserData after
            // that.
            DialogResult = DialogResult.OK;
        }
    }
}
