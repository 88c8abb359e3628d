/*
 * Content of an input dialog shown inside a ModernWpf ContentDialog: it fills the labels,
 * placeholder and button texts, focuses the text box once loaded, and hides the parent dialog from
 * either button. While the user types, a validation callback decides whether OK is enabled and
 * whether an edit is refused; the IDialogManager.OnInputTextChanged delegate takes precedence over
 * the obsolete Func callback. OK publishes the typed text in InputText and Cancel sets it to null,
 * so the caller reads InputText after the dialog closes.
 */
using ModernWpf.Controls;
using ModernWpf.Controls.Primitives;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using ValleTra.Abstractions.Dialogs;

namespace ValleTra.Dialogs
{
    /// <summary>
    /// Interakční logika pro SimpleInputDialog.xaml
    /// </summary>
    public partial class SimpleInputDialog : UserControl
    {
        #region private fields
        /// <summary>
        /// Parent dialog hidden by both buttons; when null the buttons only set InputText.
        /// </summary>
        private readonly ContentDialog _cd;
        /// <summary>
        /// Obsolete callback: gets the text box and the pending input before it is applied and
        /// returns whether OK is enabled.
        /// </summary>
        private readonly Func<TextBox, TextCompositionEventArgs, bool> _inputTextChangedCallback;
        /// <summary>
        /// Gets the new and the previous text, returns whether OK is enabled and sets handled to
        /// refuse the edit.
        /// </summary>
        private IDialogManager.OnInputTextChanged _inputTextChanged;
        #endregion
        #region public properties
        /// <summary>
        /// Vstupní text
        /// </summary>
        public string InputText { get; set; }
        #endregion
        #region public methods
        /// <summary>
        /// Konstruktor <see cref="SimpleInputDialog"/>
        /// </summary>
        /// <param name="cd"><see cref="ContentDialog"/> představující rodičovský dialog</param>
        /// <param name="header">Nadpis dialogu</param>
        /// <param name="inputName">Název vstupu (popis textového pole)</param>
        /// <param name="inputPlaceholder">Vynplňovací text textového pole</param>
        /// <param name="buttonOkText">Text tlačítka OK (vrací vyplněný text textového pole)</param>
        /// <param name="buttonCancelText">Text tlačítka Zrušit (dialog je zavřen a žádný vstupní text se nevrací)</param>
        /// <param name="inputTextChangedCallback">Metoda volána při změně textu ve vstupním textovém poli</param>
        [Obsolete("Konstruktor s parametrem 'Func<TextBox, TextCompositionEventArgs, bool> inputTextChangedCallback = null' nepoužívat! Použít místo něj konstruktor s 'IDialogManager.OnInputTextChanged inputTextChangedCallback = null'")]
        public SimpleInputDialog(ContentDialog cd, string header, string text, string inputName, string inputPlaceholder, string buttonOkText, string buttonCancelText, Func<TextBox, TextCompositionEventArgs, bool> inputTextChangedCallback = null)
        {
            _cd = cd;
            InitializeComponent();
            _inputTextChangedCallback = inputTextChangedCallback;
            this.Title.Text = header;
            this.Text.Text = text;
            this.TextBoxControlNameText.Text = inputName;
            ControlHelper.SetPlaceholderText(this.InputTextBox, inputPlaceholder);
            this.ButtonOK.Content = buttonOkText;
            this.ButtonCancel.Content = buttonCancelText;
            this.Loaded += SimpleInputDialog_Loaded;
        }

        [Obsolete("Konstruktor s parametrem 'Func<TextBox, TextCompositionEventArgs, bool> inputTextChangedCallback = null' nepoužívat! Použít místo něj konstruktor s 'IDialogManager.OnInputTextChanged inputTextChangedCallback = null'")]
        public SimpleInputDialog(ContentDialog cd, string header, string inputName, string inputPlaceholder, string buttonOkText, string buttonCancelText, Func<TextBox, TextCompositionEventArgs, bool> inputTextChangedCallback = null, params StyleableString[] message)
        {
            _cd = cd;
            InitializeComponent();
            _inputTextChangedCallback = inputTextChangedCallback;
            this.Title.Text = header;
            // Each StyleableString becomes a Run with its own weight and decorations, so the
            // message can mix styles.
            this.Text.Inlines.AddRange(message.Select(x => (Run)x));
            this.TextBoxControlNameText.Text = inputName;
            ControlHelper.SetPlaceholderText(this.InputTextBox, inputPlaceholder);
            this.ButtonOK.Content = buttonOkText;
            this.ButtonCancel.Content = buttonCancelText;
            this.Loaded += SimpleInputDialog_Loaded;
        }

        public SimpleInputDialog(ContentDialog cd, string header, string inputName, string inputPlaceholder, string buttonOkText, string buttonCancelText, IDialogManager.OnInputTextChanged inputTextChangedCallback = null, params StyleableString[] message)
        {
            _cd = cd;
            InitializeComponent();
            _inputTextChanged = inputTextChangedCallback;
            this.Title.Text = header;
            this.Text.Inlines.AddRange(message.Select(x => (Run)x));
            this.TextBoxControlNameText.Text = inputName;
            ControlHelper.SetPlaceholderText(this.InputTextBox, inputPlaceholder);
            this.ButtonOK.Content = buttonOkText;
            this.ButtonCancel.Content = buttonCancelText;
            this.Loaded += SimpleInputDialog_Loaded;
        }
        #endregion

        #region events handlers
        /// <summary>
        /// Focus moves only once the control is loaded, so typing can start without clicking the
        /// box.
        /// </summary>
        private void SimpleInputDialog_Loaded(object sender, RoutedEventArgs e)
        {
            InputTextBox.Focus();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            InputText = InputTextBox.Text;
            _cd?.Hide();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Null rather than an empty string marks a cancelled dialog.
            InputText = null;
            _cd?.Hide();
        }

        /// <summary>
        /// Last text the callback accepted; restored when the callback refuses a change in
        /// TextChanged.
        /// </summary>
        private string _previousText = "";
        private void Input_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (_inputTextChanged != null)
            {
                var tb = (TextBox)sender;
                // Builds the text as it will be after the input: the selection is removed and the
                // typed text put at its start. Example: 'abcd' with 'bc' selected and '9' typed
                // gives 'a9d'.
                string newText = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
                ButtonOK.IsEnabled = _inputTextChanged.Invoke(newText, tb.Text, out bool handled);
                // handled = true cancels the keystroke, so the box keeps its current text.
                e.Handled = handled;
                return;
            }

            // With neither callback, any non-empty input enables OK; TextChanged still
            // recalculates it from the full text.
            if (_inputTextChangedCallback == null)
            {
                if (e.Text.Length > 0)
                    this.ButtonOK.IsEnabled = true;
                return;
            }
            // The obsolete callback decides only the button state; the input itself is never
            // cancelled here.
            this.ButtonOK.IsEnabled = _inputTextChangedCallback.Invoke(InputTextBox, e);
        }

        /// <summary>
        /// Also runs for changes that raise no text input, such as deletions.
        /// </summary>
        private void InputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_inputTextChanged == null)
            {
                // Without the new callback OK depends only on the text being non-blank, which can
                // override what the input handler set.
                ButtonOK.IsEnabled = !string.IsNullOrWhiteSpace(InputTextBox.Text);
                return;
            }

            var stb = (TextBox)sender;

            // Here the callback sees the text after the change and the last accepted text.
            ButtonOK.IsEnabled = _inputTextChanged.Invoke(stb.Text, _previousText, out bool handled);
            e.Handled = handled;

            if (!handled)
                _previousText = stb.Text;

            if (handled)
            {
                // A refused change is undone by restoring the last accepted text with the caret at
                // its end; this assignment raises TextChanged again with the restored text.
                stb.Text = _previousText;
                stb.CaretIndex = stb.Text.Length;
            }
        }
        #endregion
    }
}
