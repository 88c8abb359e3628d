/*
 * Defines an IsRequired attached property, false by default, with the static Get and Set accessors
 * that XAML uses to read and set it on any UIElement.
 */
using System.Windows;

namespace ValleTra.Helpers;

public static class BaseHelper
{
    public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.RegisterAttached(
        "IsRequired", typeof(bool), typeof(BaseHelper), new PropertyMetadata(false));

    public static bool GetIsRequired(UIElement control)
    {
        return (bool)control.GetValue(IsRequiredProperty);
    }

    public static void SetIsRequired(UIElement control, bool value)
    {
        control.SetValue(IsRequiredProperty, value);
    }
}
