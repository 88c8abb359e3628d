using ModernWpf.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Linq;

namespace ValleTra.Dialogs
{
    /// <summary>
    /// Interakční logika pro QuestionDialogView.xaml
    /// </summary>
    public partial class QuestionDialogView : UserControl
    {
        /// <summary>
        /// Parent <see cref="ContentDialog"/>
        /// </summary>
        private readonly ContentDialog _cd;

        /// <summary>
        /// Zápis, zdali je odpověď na otázku <see cref="DialogManager.ShowQuestionDialogAsync(string, string, string, string)"/> akceptována
        /// </summary>
        public bool IsAccepted { get; private set; }

        /// <summary>
        /// Konstruktor pro <see cref="QuestionDialogView"/>
        /// </summary>
        /// <param name="cd"><see cref="ContentDialog"/> představující rodičovský dialog</param>
        /// <param name="title">Nadpis dialogu</param>
        /// <param name="message">Zpráva/dotaz dialogu</param>
        /// <param name="positiveBtnText">Text pro tlačítko představující akceptaci otázky</param>
        /// <param name="negativeBtnText">Text pro tlačítko představující zamítnutí otázky</param>
        public QuestionDialogView(ContentDialog cd, string title, string message, string positiveBtnText, string negativeBtnText)
        {
            InitializeComponent();
            _cd = cd;
            tbTitle.Text = title;
            tbMessage.Text = message;
            btnAccept.Content = positiveBtnText;
            tbDecline.Text = negativeBtnText;
        }

        public QuestionDialogView(ContentDialog cd, string title, string positiveBtnText, string negativeBtnText, params StyleableString[] message)
        {
            InitializeComponent();
            _cd = cd;
            tbTitle.Text = title;
            btnAccept.Content = positiveBtnText;
            tbDecline.Text = negativeBtnText;
            tbMessage.Inlines.AddRange(message.Select(x => (Run)x));
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            IsAccepted = true;
            _cd?.Hide();
        }

        private void btnDecline_Click(object sender, RoutedEventArgs e)
        {
            IsAccepted = false;
            _cd?.Hide();
        }
    }
}
