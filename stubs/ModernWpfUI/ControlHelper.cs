// Stand-in for ModernWpf.Controls.Primitives.ControlHelper of the ModernWpfUI package: the
// PlaceholderText attached property, kept on the control (the package's theme draws it; this does not).
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls.Primitives
{
    public static class ControlHelper
    {
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.RegisterAttached(
            "PlaceholderText", typeof(string), typeof(ControlHelper), new PropertyMetadata(string.Empty));

        public static void SetPlaceholderText(Control control, string value) => control.SetValue(PlaceholderTextProperty, value);
    }
}
