/*
 * Converts plain strings, string and font-weight tuples, string and decoration tuples, or existing
 * StyleableString values into StyleableString, and converts a StyleableString back to its text or
 * to a WPF Run. CanConvertFrom and CanConvertTo report the same source and target types that
 * ConvertFrom and ConvertTo handle. Any other type goes to the TypeConverter base, which rejects
 * conversions it does not support.
 */
using ValleTra.Dialogs;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;

namespace ValleTra.Utils
{
    internal class StyleableStringConverter : TypeConverter
    {
        /// <summary>
        /// The tuple checks compare exact value-tuple types, so a tuple with a different element
        /// type, such as a nullable FontWeight, is not reported as convertible.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            else if (sourceType == typeof((string, FontWeight)))
                return true;
			else if (sourceType == typeof((string, TextDecorationCollection)))
				return true;
			else if (sourceType == typeof(StyleableString))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override object? ConvertFrom(ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object value)
        {
            // ValueTuples match the ITuple pattern, so ("Warning", FontWeights.Bold) passes the
            // Length 2 and element type tests and becomes a bold StyleableString; ("Note",
            // TextDecorations.Underline) takes the next branch.
            if (value is string stringValue)
                return new StyleableString(stringValue);
            else if (value is ITuple { Length: 2 } tupleValue && tupleValue[0] is string stringValue1 && tupleValue[1] is FontWeight fontWeightValue)
                return new StyleableString(stringValue1, fontWeightValue);
            else if (value is ITuple { Length: 2 } tupleValue1 && tupleValue1[0] is string stringValue2 && tupleValue1[1] is TextDecorationCollection textDecorationCollectionValue)
                return new StyleableString(stringValue2, textDecorationCollectionValue);
            else if (value is StyleableString styleableStringValue)
                return styleableStringValue;

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
        {
            if (destinationType == typeof(string)) 
                return true;
            else if (destinationType == typeof(Run))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Both branches need a StyleableString value; a matching target type with any other value
        /// falls through to the base.
        /// </summary>
        public override object? ConvertTo(ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object? value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is StyleableString stringValue)
                    return stringValue.Text;
            else if (destinationType == typeof(Run) && value is StyleableString styleableStringValue)
                    return new Run(styleableStringValue.Text) { TextDecorations = styleableStringValue.Decorations, FontWeight = styleableStringValue.FontWeight };

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
