using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TelviLix.Dialogs
{
    /// <summary>
    /// Modal window that shows its caption while the action runs on a worker thread. It closes with OK when the
    /// action is done; when the action throws, it closes with Abort and keeps the exception in <see cref="Error"/>.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly Action _action;

        public Exception Error { get; private set; }

        public WaitForm(Action action, string caption)
        {
            _action = action;

            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = caption ?? string.Empty,
                TextAlign = ContentAlignment.MiddleCenter
            });
            ClientSize = new Size(360, 90);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = caption ?? string.Empty;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Task.Run(_action).ContinueWith(t =>
            {
                Error = t.Exception?.InnerException;
                BeginInvoke(new Action(() => DialogResult = Error == null ? DialogResult.OK : DialogResult.Abort));
            });
        }
    }
}
