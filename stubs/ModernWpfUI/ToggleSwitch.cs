// Stand-in for ModernWpf.Controls.ToggleSwitch of the ModernWpfUI package: a toggle button whose
// IsOn follows IsChecked and which raises Toggled whenever IsOn changes.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ModernWpf.Controls
{
    public class ToggleSwitch : ToggleButton
    {
        public ToggleSwitch()
        {
            DefaultStyleKey = typeof(ToggleButton);
        }

        public bool IsOn
        {
            get => IsChecked == true;
            set => IsChecked = value;
        }

        public event RoutedEventHandler Toggled;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            Toggled?.Invoke(this, new RoutedEventArgs());
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            Toggled?.Invoke(this, new RoutedEventArgs());
        }
    }
}
