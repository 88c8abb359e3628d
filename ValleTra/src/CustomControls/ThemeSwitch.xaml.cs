/*
 * Switches the application between the light and dark themes through ModernWpf's ThemeManager and
 * keeps every switch instance in step. Turning a switch on selects dark and shows the moon icon;
 * turning it off selects light and shows the sun. The static ThemeChanged event then tells every
 * instance, and each one sets its own switch from the theme actually in force.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using ModernWpf;

namespace ValleTra.CustomControls;


/// <summary>
/// Interaction logic for ThemeSwitch.xaml
/// </summary>
public partial class ThemeSwitch : UserControl
{

    public delegate void OnThemeChanged(EventArgs e);

    public static event OnThemeChanged ThemeChanged;

    public ThemeSwitch()
    {
        DataContext = this;
        InitializeComponent();
        this.Loaded += ThemeSwitch_Loaded;
        this.Unloaded += ThemeSwitch_Unloaded;
        // Because the event is static, every instance subscribes to it while loaded and is re-synced
        // when any one of them changes the theme.
        ThemeChanged += ThemeSwitch_ThemeChanged;


    }

    private void ThemeSwitch_ThemeChanged(EventArgs e)
    {
        ChangeIsOn();
    }

    private void ChangeIsOn()
    {
        Switch.IsOn = ThemeManager.Current.ActualApplicationTheme == ApplicationTheme.Dark;
    }

    private void ThemeSwitch_Unloaded(object sender, RoutedEventArgs e)
    {
        ThemeChanged -= ThemeSwitch_ThemeChanged;
    }

    private void ThemeSwitch_Loaded(object sender, RoutedEventArgs e)
    {
        ThemeChanged -= ThemeSwitch_ThemeChanged;
        ThemeChanged += ThemeSwitch_ThemeChanged;
        // The switch is synced on load only at run time and only while enabled, so it starts out
        // matching the theme already in force.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            if (IsEnabled)
            {
                ChangeIsOn();
            }
        }
    }


    private void ToggleSwitch_Toggled(object sender, RoutedEventArgs e)
    {
        // Outside the designer only, so toggling the switch at design time leaves the application
        // theme alone.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            if (Switch.IsOn)
            {
                MoonIcon.Visibility = Visibility.Visible;
                SunIcon.Visibility = Visibility.Collapsed;
                ThemeManager.Current.ApplicationTheme = ApplicationTheme.Dark;
            }
            else
            {
                MoonIcon.Visibility = Visibility.Collapsed;
                SunIcon.Visibility = Visibility.Visible;
                ThemeManager.Current.ApplicationTheme = ApplicationTheme.Light;
            }

            NotifyThemeChanged();
        }
    }

    public static void NotifyThemeChanged()
    {
        ThemeChanged?.Invoke(new EventArgs());
    }
}
