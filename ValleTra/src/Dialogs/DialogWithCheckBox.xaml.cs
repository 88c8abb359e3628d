/*
 * Shows a titled message, a checkbox and a close button inside a ModernWpf ContentDialog, whose
 * Hide the button calls. Callers read IsCheckBoxChecked after the dialog closes.
 */
using ModernWpf.Controls;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;

namespace ValleTra.Dialogs;

/// <summary>
/// Interaction logic for DialogWithCheckBox.xaml
/// </summary>
public partial class DialogWithCheckBox : UserControl
{
    private readonly ContentDialog _cd;
    /// <summary>
    /// An indeterminate checkbox (null) counts as unchecked.
    /// </summary>
    public bool IsCheckBoxChecked => checkBox.IsChecked.GetValueOrDefault();

	/// <summary>
	/// Moves the plain message to the final params position as a single styled run, so both
	/// overloads build the text the same way.
	/// </summary>
	public DialogWithCheckBox(ContentDialog contentDialog, string title,
		string message, string checkBoxMessage, string hideBtnContent) : this(contentDialog, title, checkBoxMessage, hideBtnContent, (StyleableString)message) { }

	public DialogWithCheckBox(ContentDialog cd, string title, string checkBoxMessage, string hideBtnContent, params StyleableString[] message)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;

        checkBox.Content = checkBoxMessage;

        btnHide.Content = hideBtnContent;


        // Runs are appended in array order; an empty array leaves the message blank.
        tbMessage.Inlines.AddRange(message.Select(x => (Run)x));
    }

    public void btnHide_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        _cd.Hide();
    }
}
