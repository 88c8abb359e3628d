/*
 * Lays out the progress content: an optional icon, a title, an optional message and a ProgressBar.
 * One constructor sets a fixed range starting at its minimum; the other makes the bar run without
 * a range. ProgressContentDialog reads the range and value through the properties below and
 * forwards increments to UpdateProgress.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ValleTra.Dialogs;

/// <summary>
/// Interaction logic for ProgressDialogView.xaml
/// </summary>
public partial class ProgressDialogView : UserControl
{
    public ProgressDialogView(string title, double minValue, double maxValue, ImageSource? icon, string? message)
    {
        InitializeComponent();
        tbTitle.Text = title;

        // Value starts at minValue so CurrentValue reports the start of the range before any
        // update.
        pbProgress.Minimum = minValue;
        pbProgress.Value = minValue;
        pbProgress.Maximum = maxValue;

        if (string.IsNullOrWhiteSpace(message))
        {
            tbMessage.Visibility = Visibility.Collapsed;
		}
        else
        {
            tbMessage.Text = message;
        }

        if (icon is not null)
            imgIcon.Source = icon;
        else
            imgIcon.Visibility = Visibility.Collapsed;
    }

	/// <summary>
	/// A running bar, with no range given; the bar's default range and value stay in place.
	/// </summary>
	public ProgressDialogView(string title, ImageSource? icon, string? message)
	{
		InitializeComponent();
		tbTitle.Text = title;

		if (string.IsNullOrWhiteSpace(message))
		{
			tbMessage.Visibility = Visibility.Collapsed;
		}
		else
		{
			tbMessage.Text = message;
		}

		if (icon is not null)
			imgIcon.Source = icon;
		else
			imgIcon.Visibility = Visibility.Collapsed;

        pbProgress.IsIndeterminate = true;
	}

	public double Minimum => pbProgress.Minimum;
    public double Maximum => pbProgress.Maximum;
    public double CurrentValue => pbProgress.Value;

    /// <summary>
    /// Adds to the current value instead of setting it; zero or negative increments are ignored.
    /// With range 0–100 at 95, adding 10 is capped by the bar at 100.
    /// </summary>
    public void UpdateProgress(double updateValue)
    {
        if (pbProgress is not null && updateValue > 0)
        {
            pbProgress.Value += updateValue;
        }
    }
}
