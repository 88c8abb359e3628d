using System.Windows.Controls;
using ModernWpf.Controls;

namespace ValleTra.Dialogs
{
    /// <summary>
    /// Interakční logika pro WaitingDialogView.xaml
    /// </summary>
    public partial class WaitingDialogView : UserControl
    {
        /// <summary>
        /// Parent <see cref="ContentDialog"/>
        /// </summary>
        private readonly ContentDialog _cd;

        /// <summary>
        /// Konstruktor pro <see cref="WaitingDialogView"/>
        /// </summary>
        /// <param name="cd"><see cref="ContentDialog"/> představující rodičovský dialog</param>
        /// <param name="title">Nadpis dialogu</param>
        public WaitingDialogView(ContentDialog cd, string title, string message)
        {
            InitializeComponent();
            _cd = cd;
            tbTitle.Text = title;
            tbMessage.Text = message;
        }
    }
}
