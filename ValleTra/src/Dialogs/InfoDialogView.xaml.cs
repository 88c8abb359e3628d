/*
 * Shows a title, a message and one button that hides the owning ContentDialog. The message is
 * given either as plain text or as styled runs.
 */
using ModernWpf.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ValleTra.Dialogs;

/// <summary>
/// Interaction logic for InfoDialogView.xaml
/// </summary>
public partial class InfoDialogView : UserControl
{
    private readonly ContentDialog _cd;

    public InfoDialogView(ContentDialog cd, string title, string message, string hideBtnContent)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;
        tbMessage.Text = message;
        btnHide.Content = hideBtnContent;
    }

    public InfoDialogView(ContentDialog cd, string title, string hideBtnContent, params StyleableString[] message)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;
        btnHide.Content = hideBtnContent;
        tbMessage.Inlines.AddRange(message.Select(x => (Run)x));
    }

    private void btnHide_Click(object sender, RoutedEventArgs e)
    {
        // The null-conditional call means the click does nothing when no dialog was passed in.
        _cd?.Hide();
    }
}
