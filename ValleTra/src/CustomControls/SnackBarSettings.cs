/*
 * Carries one queued notification request: the window and content to show, its display time in
 * milliseconds, its look, and an optional callback that runs when the bar finishes.
 */
using System.Windows;
using System.Windows.Media;

namespace ValleTra.CustomControls;

public class SnackBarSettings
{
    public CornerRadius CornerRadius { get; set; }
    public Thickness BorderThickness { get; set; }
    public OnSnackbarDisappearCallback SnackBarDisappear { get; set; }
    public UIElement Content { get; set; }

    public Brush Background { get; set; }
    public Window Parent { get; set; }

    public double Duration { get; set; }
}
