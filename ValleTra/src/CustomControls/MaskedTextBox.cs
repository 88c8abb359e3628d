/*
 * TextBox whose real content lives in a System.ComponentModel.MaskedTextProvider and whose base
 * editing is switched off: typed text, Delete, Backspace, Ctrl+V and Ctrl+X are caught in preview
 * handlers, applied to the provider, and then redrawn into Text by SetText. SetText also publishes
 * Value (entered characters only) and ValueWithLiterals (entered characters with the mask's
 * literals), so every edit path ends there. Most provider calls take CaretIndex as their position,
 * which is why callers move the caret before inserting. The Mask, IsMaskVisible and
 * ValueWithLiterals setters rebuild or redraw the provider content.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValleTra.CustomControls
{
    public class MaskedTextBox : TextBox
    {
        /// <summary>
        /// Text is only a rendering of this provider, rebuilt by SetText; it is created in
        /// OnInitialized and replaced whenever the Mask setter runs.
        /// </summary>
        private MaskedTextProvider _maskedTextProvider;

        #region DependencyProperties
        /// <summary>
        /// Dependency property pro masku <see cref="MaskedTextBox"/>
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask),
            typeof(string),
            typeof(MaskedTextBox),
            new PropertyMetadata(""));
        /// <summary>
        /// Maska textového pole <see cref="MaskedTextBox"/>
        /// </summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set
            {
                SetValue(MaskProperty, value);
                // A new provider starts empty, so setting the mask discards any entered characters
                // before the redraw.
                _maskedTextProvider = new MaskedTextProvider(value);
                SetText();
            }
        }

        /// <summary>
        /// Dependency property pro zobrazování masky <see cref="MaskedTextBox"/>
        /// </summary>
        public static readonly DependencyProperty IsMaskVisibleProperty = DependencyProperty.Register(
            name: nameof(IsMaskVisible),
            propertyType: typeof(bool),
            ownerType: typeof(MaskedTextBox),
            typeMetadata: new PropertyMetadata(true));
        /// <summary>
        /// Viditelnost masky - <see langword="true"/>zobrazení masky, <see langword="false"/>schování masky (zobrazení pouze vyplněného textu)
        /// </summary>
        public bool IsMaskVisible
        {
            get { return (bool)GetValue(IsMaskVisibleProperty); }
            // Redraws at once so Text switches between the prompt-filled form and the
            // literals-only form.
            set { SetValue(IsMaskVisibleProperty, value); SetText(); }
        }

        /// <summary>
        /// Dependency property pro hodnotu <see cref="MaskedTextBox"/> reprezentující hodnotu textového pole bez <see cref="Literal"/> znaků
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(string),
                typeof(MaskedTextBox),
                new PropertyMetadata(""));
        /// <summary>
        /// Hodnota představující obsah textového pole bez <see cref="Literal"/> znaků
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
            }
        }


        /// <summary>
        /// Dependency property pro hodnotu <see cref="MaskedTextBox"/> reprezentující hodnotu textového pole včetně <see cref="Literal"/> znaků
        /// </summary>
        public static readonly DependencyProperty ValueWithLiteralsProperty =
            DependencyProperty.Register(
                nameof(ValueWithLiterals),
                typeof(string),
                typeof(MaskedTextBox),
                new PropertyMetadata(""));

        /// <summary>
        /// Hodnota představující obsah textového pole včetně <see cref="Literal"/> znaků
        /// </summary>
        public string ValueWithLiterals
        {
            get { return (string)GetValue(ValueWithLiteralsProperty); }
            set
            {
                // True only while SetText publishes the provider's content; the value is then just
                // stored, otherwise this setter would move the caret to 0 and clear and re-enter
                // the content it was just given.
                if (_valueWLIgnore)
                {
                    SetValue(ValueWithLiteralsProperty, value);
                    return;
                }

                // The value replaces the content, so it is checked and set from the first position.
                CaretIndex = 0;
                // Every character must fit the mask from position 0 on; a value that fails leaves
                // the property and the content unchanged.
                if (!VerifyStringInput(value))
                    return;

                SetValue(ValueWithLiteralsProperty, value);
                _maskedTextProvider.Clear();
                // The returned position is discarded; SetText(true) does not write
                // ValueWithLiterals back, so the raw value assigned above is kept.
                TrySetValue(value, out int _);
                SetText(true);
            }
        }
        #endregion
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // With no context menu, cut and paste reach the control only through the Ctrl+X and
            // Ctrl+V handling below.
            this.ContextMenu = null;
            _maskedTextProvider = new MaskedTextProvider(Mask);
            if (!string.IsNullOrWhiteSpace(Value))
            {
                // An initial Value is loaded into the provider and the caret is put at the end of
                // the redrawn text.
                _maskedTextProvider.Set(Value);
                SetText();
                this.CaretIndex = this.Text.Length;
            }
            // Also covers the case with no initial Value, so an empty field still shows the mask's
            // prompts.
            if (IsMaskVisible)
                this.Text = _maskedTextProvider.ToDisplayString();
            PreviewTextInput += MaskedTextBox_PreviewTextInput;
            PreviewKeyDown += MaskedTextBox_PreviewKeyDown;
        }

        /// <summary>
        /// Catches the keys that change text outside PreviewTextInput; setting Handled stops the
        /// TextBox from applying its own edit, keeping the provider the only source of content.
        /// Ctrl+X acts only on a non-blank selection, and all other keys pass through untouched.
        /// </summary>
        private void MaskedTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    TryDelete(true);
                    e.Handled = true;
                    break;
                case Key.Back:
                    TryDelete(false);
                    e.Handled = true;
                    break;
                case Key.V:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        TryPaste();
                        e.Handled = true;
                    }
                    break;
                case Key.X:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !string.IsNullOrWhiteSpace(SelectedText))
                    {
                        Clipboard.SetText(SelectedText);
                        TryDelete(false);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void MaskedTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typing over a selection first blanks the selected positions, as Backspace would.
            if (this.IsSelectionActive && !string.IsNullOrWhiteSpace(this.SelectedText))
                TryDelete(false);
            // InsertAt puts the text at the first edit position at or after the caret and reports
            // the last position it used; rejected input is swallowed. Example with mask 00/00 and
            // '12' entered: the caret at 2 sits on '/', typing 3 lands at position 3 and the caret
            // moves to 4.
            if (!_maskedTextProvider.InsertAt(e.Text, CaretIndex, out int resultPosition, out var resultHint))
            {
                e.Handled = true;
                return;
            }
            SetText();
            CaretIndex = resultPosition + 1;
            // Handled is always set, so the TextBox never inserts the typed text itself.
            e.Handled = true;
        }

        bool _valueWLIgnore = false;
        /// <summary>
        /// ToString(includePrompt, includeLiterals): with the mask hidden Text shows entered
        /// characters and literals without prompts, while Value always has neither prompts nor
        /// literals.
        /// </summary>
        private void SetText(bool fromValueWithLiteralsSetter = false)
        {
            if (IsMaskVisible)
                this.Text = _maskedTextProvider.ToDisplayString();
            else
                this.Text = _maskedTextProvider.ToString(false, true);
            Value = _maskedTextProvider.ToString(false, false);
            if (!fromValueWithLiteralsSetter)
            {
                _valueWLIgnore = true;
                ValueWithLiterals = _maskedTextProvider.ToString(false, true);
                _valueWLIgnore = false;
            }
        }

        /// <summary>
        /// Rebuilds the content from Value alone, entered from position 0, and leaves the caret
        /// after the last position TrySetValue reached.
        /// </summary>
        public void RefreshText()
        {
            int background;
            // Redrawn from Value alone: the old content goes and Value is set from the first position.
            _maskedTextProvider.Clear();
            CaretIndex = 0;
            TrySetValue(Value, out background);
            this.SetText();
            this.CaretIndex = background;
        }

        /// <summary>
        /// Pokusí se nastavit vstupní hodnotu <paramref name="value"/> textovému poli.
        /// </summary>
        private bool TrySetValue(string value, out int newPos)
        {
            try
            {
                // A null value is treated as empty, which passes the check below and inserts
                // nothing.
                if (value == null)
                {
                    value = "";
                }
                int index;
                // When every character fits the mask at consecutive positions from the caret, each
                // is inserted one-to-one and the new position is the caret plus the value's
                // length.
                if (VerifyStringInput(value))
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        var ch = value[i];
                        _maskedTextProvider.InsertAt(ch, CaretIndex + i);
                    }

                    newPos = CaretIndex + value.Length;
                    return true;
                }
                index = 0;

                int charIndex = 0;
                // Otherwise mask positions are walked from the caret until the value or the mask
                // runs out: at a literal only index advances, so the same character is tried at
                // the next position; at an edit position a rejected character is dropped without
                // moving index, an accepted one is inserted and both advance. Example with mask
                // 000, caret 0 and value '1x2': '1' goes to 0, 'x' is dropped, '2' goes to 1, and
                // newPos is 2.
                while (charIndex < value.Length && index + CaretIndex < _maskedTextProvider.Length)
                {
                    var ch = value[charIndex];
                    var absIndex = index + CaretIndex;
                    if (_maskedTextProvider.IsEditPosition(absIndex))
                    {
                        if (!_maskedTextProvider.VerifyChar(ch, absIndex, out var resultHint))
                        {
                            charIndex++;
                            continue;
                        }
                        _maskedTextProvider.InsertAt(ch, absIndex);
                        charIndex++;
                    }
                    index++;
                }

                newPos = CaretIndex + index;
                return true;
            }
            catch
            {
                // Any exception reports failure with the caret as the position; characters
                // inserted before it stay in the provider.
                newPos = CaretIndex;
                return false;
            }
        }
        /// <summary>
        /// Tests each character against the mask at caret + i without changing the provider; an
        /// empty string passes.
        /// </summary>
        private bool VerifyStringInput(in string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                var chr = value[i];
                if (!_maskedTextProvider.VerifyChar(chr, CaretIndex + i, out var resultHint))
                {
                    return false;
                }
            }
            return true;
        }
        private void TryPaste()
        {
            var clipboard = Clipboard.GetText();
            // Blank clipboard text is ignored before any selection is removed.
            if (string.IsNullOrWhiteSpace(clipboard))
                return;
            if (this.IsSelectionActive && !string.IsNullOrWhiteSpace(this.SelectedText))
                TryDelete(false);
            // Steps past literals and filled positions to the first free edit position, or to the
            // mask's length if none is left, so pasted characters start where they can be placed.
            var background = CaretIndex;
            while ((!_maskedTextProvider.IsEditPosition(background) || !_maskedTextProvider.IsAvailablePosition(background)) && background < _maskedTextProvider.Length)
                background++;
            CaretIndex = background;
            // On failure nothing is redrawn and the caret stays on the found position.
            if (!TrySetValue(clipboard, out var result))
                return;
            SetText();
            CaretIndex = result;

        }

        /// <summary>
        /// Pokusí se smazat znák na místě textového kurzoru/označení textu
        /// </summary>
        /// <param name="isDelete">
        /// <para>True - Delete (vymazání aktuálního/dalšího znaku)</para>
        /// <para>False - Backspace, CTRL+X (vymazání předchozího znaku nebo označeného textu)</para>
        /// </param>
        private void TryDelete(in bool isDelete)
        {
            var b = CaretIndex;
            if (this.IsSelectionActive && !string.IsNullOrWhiteSpace(this.SelectedText))
            {
                // A selection covering the whole text clears all content and puts the caret on the
                // first free edit position.
                if (this.SelectedText == this.Text)
                {
                    _maskedTextProvider.Clear();
                    SetText();
                    b = 0;
                    while ((!_maskedTextProvider.IsEditPosition(b) || !_maskedTextProvider.IsAvailablePosition(b)) && b < _maskedTextProvider.Length)
                        b++;
                    this.CaretIndex = b;
                    return;
                }
                var index = this.SelectionStart;
                // A partial selection puts '_' on each edit position in the selected range,
                // skipping literals, and leaves the caret at the selection start.
                for (int i = index; i < index + this.SelectedText.Length; i++)
                {
                    if (_maskedTextProvider.IsEditPosition(i))
                        _maskedTextProvider.Replace('_', i);
                }
                SetText();
                CaretIndex = index;
                return;
            }
            // Without a selection Backspace targets the position before the caret, stepping over
            // one literal; if the position two back is also not editable, nothing is deleted.
            // Example with mask 00/00: caret 3 gives b = 2, the '/', so position 1 is cleared and
            // the caret goes to 1.
            if(!isDelete)
                b -= 1;
            if (!_maskedTextProvider.IsEditPosition(b) && !isDelete)
            {
                b -= 1;
                if (!_maskedTextProvider.IsEditPosition(b))
                    return;
            }
            // Delete on a literal moves forward to the next edit position.
            if (!_maskedTextProvider.IsEditPosition(b) && isDelete)
            {
                b += 1;
                if (!_maskedTextProvider.IsEditPosition(b))
                {
                    while (b < _maskedTextProvider.Length)
                    {
                        b += 1;
                        if (_maskedTextProvider.IsEditPosition(b))
                            break;
                    }
                }
            }
            // Delete then skips literals and positions that are already empty, so it clears the
            // next filled character; with mask 00/00 and only position 3 filled, caret 0 moves b
            // to 3.
            while (isDelete && ((!_maskedTextProvider.IsEditPosition(b) || _maskedTextProvider.IsAvailablePosition(b)) && b < _maskedTextProvider.Length))
                b++;
            // If Replace rejects the character or the position, content and caret stay as they
            // are.
            if (!_maskedTextProvider.Replace('_', b))
                return;
            SetText();
            CaretIndex = b;

        }
    }
}
