// Stand-in for WPFLocalizeExtension.Providers.ResxLocalizationProvider of the WPFLocalizeExtension
// package: the attached DefaultAssembly and DefaultDictionary name the .resx that Loc keys are read
// from. Here the last value set holds for the whole application.
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    public class ResxLocalizationProvider
    {
        internal static string DefaultAssemblyName;
        internal static string DefaultDictionaryName;

        public static readonly DependencyProperty DefaultAssemblyProperty = DependencyProperty.RegisterAttached(
            "DefaultAssembly", typeof(string), typeof(ResxLocalizationProvider), new PropertyMetadata(null, (d, e) => DefaultAssemblyName = (string)e.NewValue));

        public static readonly DependencyProperty DefaultDictionaryProperty = DependencyProperty.RegisterAttached(
            "DefaultDictionary", typeof(string), typeof(ResxLocalizationProvider), new PropertyMetadata(null, (d, e) => DefaultDictionaryName = (string)e.NewValue));

        public static string GetDefaultAssembly(DependencyObject obj) => (string)obj.GetValue(DefaultAssemblyProperty);

        public static void SetDefaultAssembly(DependencyObject obj, string value) => obj.SetValue(DefaultAssemblyProperty, value);

        public static string GetDefaultDictionary(DependencyObject obj) => (string)obj.GetValue(DefaultDictionaryProperty);

        public static void SetDefaultDictionary(DependencyObject obj, string value) => obj.SetValue(DefaultDictionaryProperty, value);
    }
}
