/*
 * Immutable piece of message text with a font weight and text decorations, convertible from a
 * plain string or from a (string, weight) or (string, decorations) tuple, and back to string. The
 * dialogs turn each instance into a WPF Run through the explicit operator to build mixed-style
 * messages, and the TypeConverter attribute routes other conversions through
 * StyleableStringConverter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;

namespace ValleTra.Dialogs
{
    [TypeConverter(typeof(Utils.StyleableStringConverter))]
    public class StyleableString
    {

        /// <summary>
        /// An unspecified style means normal weight and an empty decoration collection, so these
        /// constructors never pass a null collection on to the Run.
        /// </summary>
        public StyleableString(string text) : this(text, FontWeights.Normal, new TextDecorationCollection()) { }
        public StyleableString(string text, FontWeight fontWeight) : this(text, fontWeight, new TextDecorationCollection()) { }
        public StyleableString(string text, TextDecorationCollection textDecorations) : this(text, FontWeights.Normal, textDecorations) { }
        public StyleableString(string text, FontWeight fontWeight, TextDecorationCollection textDecorations)
        {
            Text = text;
            FontWeight = fontWeight;
            Decorations = textDecorations;
        }

        public string Text { get; }
        public FontWeight FontWeight { get; }
        public TextDecorationCollection Decorations { get; }

        public static implicit operator StyleableString(string s) => new StyleableString(s);
        public static implicit operator StyleableString((string str, FontWeight fw) ss) => new StyleableString(ss.str, ss.fw);
        public static implicit operator StyleableString((string str, TextDecorationCollection tdc) ss) =>
            new StyleableString(ss.str, ss.tdc);
        public static implicit operator string(StyleableString ss) => ss.Text;
        /// <summary>
        /// Builds a new Run on each call.
        /// </summary>
        public static explicit operator Run(StyleableString ss) => new Run(ss.Text) { TextDecorations = ss.Decorations, FontWeight = ss.FontWeight };
    }
}
