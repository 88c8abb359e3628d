// Stand-in for WPFLocalizeExtension.Engine.LocalizeDictionary of the WPFLocalizeExtension package:
// the process-wide culture of the localized texts. Setting it also sets the current thread's culture
// and UI culture, so resource lookups in code follow the same language.
using System.Globalization;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public sealed class LocalizeDictionary
    {
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
