/*
 * Shows an error with an optional icon, a title, a message and a confirm button that hides the
 * owning ContentDialog. One overload takes the message as plain text; the others build it from
 * styled runs.
 */
using ModernWpf.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ValleTra.Dialogs;

/// <summary>
/// Interaction logic for ErrorDialogView.xaml
/// </summary>
public partial class ErrorDialogView : UserControl
{
    private readonly ContentDialog _cd;

    /// <summary>
    /// The icon is shown unless hideErrIcon is true; the title is always shown, even if blank.
    /// </summary>
    public ErrorDialogView(ContentDialog cd, string title, string message, string confirmBtnText, bool hideErrIcon = false)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;
        tbMessage.Text = message;
        btnHide.Content = confirmBtnText;

        imgIcon.Visibility = hideErrIcon ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// A blank or whitespace title is collapsed, and the icon keeps the visibility set in the XAML.
    /// </summary>
    public ErrorDialogView(ContentDialog cd, string title, string confirmBtnText, params StyleableString[] message)
    {
        InitializeComponent();
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;
		tbTitle.Visibility = string.IsNullOrWhiteSpace(title) ? Visibility.Collapsed : Visibility.Visible;
		btnHide.Content = confirmBtnText;

        tbMessage.Inlines.AddRange(message.Select(x => (Run)x));
    }

    /// <summary>
    /// Chains to the styled overload, then sets the icon visibility, because that overload leaves
    /// the icon alone.
    /// </summary>
    public ErrorDialogView(ContentDialog cd, string title, string confirmBtnText, bool hideErrIcon, params StyleableString[] message)
        : this(cd, title, confirmBtnText, message)
    {
        imgIcon.Visibility = hideErrIcon ? Visibility.Collapsed : Visibility.Visible;
    }

    private void btnHide_Click(object sender, RoutedEventArgs e)
    {
        _cd.Hide();
    }
}
