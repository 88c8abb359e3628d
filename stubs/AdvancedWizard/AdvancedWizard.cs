// Stand-in for the AdvancedWizard package (WinForms wizard control, not served), with the members that
// TelviLix's AccountWizardForm uses: a wizard that shows one of its pages at a time above a row of buttons
// (< Back, Next >, Finish, Cancel, Help). Next goes to the following page, Back to the page's PreviousPage;
// both raise PageChanged. Finish and Cancel only raise their events. While CurrentPageIsFinishPage is set,
// Next stays disabled.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AdvancedWizardControl.Enums;
using AdvancedWizardControl.EventArguments;
using AdvancedWizardControl.WizardPages;

namespace AdvancedWizardControl.Enums
{
    public enum ButtonLayoutKind
    {
        Default
    }
}

namespace AdvancedWizardControl.EventArguments
{
    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        public int PageIndex { get; }
    }
}

namespace AdvancedWizardControl.WizardPages
{
    /// <summary>A page of the wizard: a panel whose top shows the header title and subtitle.</summary>
    public class AdvancedWizardPage : Panel
    {
        private const int HeaderHeight = 80;

        public AdvancedWizardPage()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public bool Header { get; set; } = true;
        public Color HeaderBackgroundColor { get; set; } = Color.White;
        public Font HeaderFont { get; set; } = new Font(FontFamily.GenericSansSerif, 10F, FontStyle.Bold);
        public Image HeaderImage { get; set; }
        public bool HeaderImageVisible { get; set; }
        public string HeaderTitle { get; set; }
        public string SubTitle { get; set; }
        public Font SubTitleFont { get; set; } = new Font(FontFamily.GenericSansSerif, 8F);
        /// <summary>Index of the page that Back returns to.</summary>
        public int PreviousPage { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Header)
                return;
            using (var back = new SolidBrush(HeaderBackgroundColor))
                e.Graphics.FillRectangle(back, 0, 0, Width, HeaderHeight);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight, Width, HeaderHeight);
            var textWidth = Width - 30;
            if (HeaderImageVisible && HeaderImage != null)
            {
                e.Graphics.DrawImage(HeaderImage, Width - HeaderImage.Width - 10, (HeaderHeight - HeaderImage.Height) / 2);
                textWidth -= HeaderImage.Width + 10;
            }
            TextRenderer.DrawText(e.Graphics, HeaderTitle, HeaderFont, new Rectangle(15, 12, textWidth, 22), ForeColor, TextFormatFlags.Left);
            TextRenderer.DrawText(e.Graphics, SubTitle, SubTitleFont, new Rectangle(30, 38, textWidth - 15, 36), ForeColor,
                TextFormatFlags.Left | TextFormatFlags.WordBreak);
        }
    }
}

namespace AdvancedWizardControl.Wizard
{
    public class AdvancedWizard : UserControl
    {
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6)
        };
        private readonly Button _back = new Button { Text = "< Back", Width = 90 };
        private readonly Button _next = new Button { Text = "Next >", Width = 90 };
        private readonly Button _finish = new Button { Text = "Finish", Width = 90 };
        private readonly Button _cancel = new Button { Text = "Cancel", Width = 90 };
        private readonly Button _help = new Button { Text = "Help", Width = 90, Visible = false };
        private bool _currentPageIsFinishPage;
        private int _current = -1;

        public AdvancedWizard()
        {
            _buttons.Controls.AddRange(new Control[] { _cancel, _finish, _next, _back, _help });
            Controls.Add(_buttons);
            _next.Click += (s, e) => ShowPage(_current + 1);
            _back.Click += (s, e) => ShowPage(WizardPages[_current].PreviousPage);
            _finish.Click += (s, e) => Finish?.Invoke(this, EventArgs.Empty);
            _cancel.Click += (s, e) => Cancel?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Cancel;
        public event EventHandler Finish;
        public event EventHandler<WizardPageChangedEventArgs> PageChanged;

        public List<AdvancedWizardPage> WizardPages { get; } = new List<AdvancedWizardPage>();

        public string BackButtonText { get => _back.Text; set => _back.Text = value; }
        public string NextButtonText { get => _next.Text; set => _next.Text = value; }
        public string FinishButtonText { get => _finish.Text; set => _finish.Text = value; }
        public string CancelButtonText { get => _cancel.Text; set => _cancel.Text = value; }
        public string HelpButtonText { get => _help.Text; set => _help.Text = value; }
        public bool BackButtonEnabled { get => _back.Enabled; set => _back.Enabled = value; }
        public bool NextButtonEnabled { get => _next.Enabled; set => _next.Enabled = value; }
        public bool FinishButtonEnabled { get => _finish.Enabled; set => _finish.Enabled = value; }
        public bool FinishButton { get => _finish.Visible; set => _finish.Visible = value; }
        public bool HelpButton { get => _help.Visible; set => _help.Visible = value; }
        public bool ButtonsVisible { get => _buttons.Visible; set => _buttons.Visible = value; }
        public ButtonLayoutKind ButtonLayout { get; set; }
        public bool ProcessKeys { get; set; }
        public bool TouchScreen { get; set; }

        public FlatStyle FlatStyle
        {
            get => _next.FlatStyle;
            set
            {
                foreach (Button b in _buttons.Controls)
                    b.FlatStyle = value;
            }
        }

        /// <summary>The current page ends the wizard: Next is disabled.</summary>
        public bool CurrentPageIsFinishPage
        {
            get => _currentPageIsFinishPage;
            set
            {
                _currentPageIsFinishPage = value;
                _next.Enabled = !value && _current < WizardPages.Count - 1;
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            _buttons.SendToBack(); // docked before the pages, which fill the rest
            if (_current < 0 && WizardPages.Count > 0)
            {
                _current = 0;
                UpdatePages();
            }
        }

        private void ShowPage(int index)
        {
            _current = index;
            _currentPageIsFinishPage = false;
            UpdatePages();
            PageChanged?.Invoke(this, new WizardPageChangedEventArgs(index));
        }

        private void UpdatePages()
        {
            for (var i = 0; i < WizardPages.Count; i++)
                WizardPages[i].Visible = i == _current;
            _back.Enabled = _current > 0;
            _next.Enabled = !_currentPageIsFinishPage && _current < WizardPages.Count - 1;
        }
    }
}
