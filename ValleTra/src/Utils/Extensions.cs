/*
 * Converts each message part to a StyleableString with the TypeConverter for that type, which the
 * static constructor looks up once. The result always has the input's length. Null parts, and
 * parts whose type the converter rejects, stay null.
 */
using System.ComponentModel;
using ValleTra.Dialogs;

namespace ValleTra.Utils
{
    internal static class Extensions
    {
        private static Type _styleableStringType;
        private static TypeConverter? _tc;

        public static StyleableString[] ToStyleableStringArray(this object?[] array)
        {
            var s_array = new StyleableString[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] is not null && _tc!.CanConvertFrom(array[i]!.GetType()))
                {
                    // The conversion passes no context or culture. For example, an input of [a,
                    // null] gives [converted a, null].
                    s_array[i] = (StyleableString)_tc.ConvertFrom(null, null, array[i]!)!;
                }
            }
            return s_array;
        }

        static Extensions()
        {
            _styleableStringType = typeof(StyleableString);
            _tc = TypeDescriptor.GetConverter(_styleableStringType);
        }
    }
}
