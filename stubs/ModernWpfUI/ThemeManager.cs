// Stand-in for ModernWpf.ThemeManager and ModernWpf.ApplicationTheme of the ModernWpfUI package.
// It keeps the chosen theme; it swaps no theme resources.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.modernwpf.com/2019", "ModernWpf")]
[assembly: XmlnsDefinition("http://schemas.modernwpf.com/2019", "ModernWpf.Controls")]

namespace ModernWpf
{
    public enum ApplicationTheme
    {
        Light = 0,
        Dark = 1
    }

    public class ThemeManager
    {
        public static ThemeManager Current { get; } = new ThemeManager();

        /// <summary>The theme the application asked for; null follows the default (Light).</summary>
        public ApplicationTheme? ApplicationTheme { get; set; }

        public ApplicationTheme ActualApplicationTheme => ApplicationTheme ?? ModernWpf.ApplicationTheme.Light;
    }
}
