// Stand-in for WPFLocalizeExtension.Extensions.LocExtension of the WPFLocalizeExtension package:
// {lex:Loc Key} gives the text of Key from the .resx dictionary that ResxLocalizationProvider names,
// in LocalizeDictionary.Instance.Culture (read once, when the element is created).
using System;
using System.Linq;
using System.Resources;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Providers")]
[assembly: XmlnsPrefix("http://wpflocalizeextension.codeplex.com", "lex")]

namespace WPFLocalizeExtension.Extensions
{
    [MarkupExtensionReturnType(typeof(object))]
    public class LocExtension : MarkupExtension
    {
        public LocExtension() { }

        public LocExtension(string key) => Key = key;

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == ResxLocalizationProvider.DefaultAssemblyName);
            var resource = assembly.GetManifestResourceNames().First(n => n.EndsWith("." + ResxLocalizationProvider.DefaultDictionaryName + ".resources", StringComparison.Ordinal));
            var manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
            // Key is looked up only as a plain resource name. WPFLocalizeExtension also accepts
            // keys in the form Assembly:Dictionary:Key, which this stub does not split.
            return manager.GetString(Key, LocalizeDictionary.Instance.Culture) ?? Key;
        }
    }
}
