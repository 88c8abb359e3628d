/*
 * Prompts for a password inside a ContentDialog. Accept stays disabled until a PasswordChanged
 * check finds enough characters. Accept copies a non-blank password into Password and hides the
 * dialog; Decline hides it and leaves Password null. Enter acts as Accept when Accept is enabled,
 * and the box takes focus when the control loads.
 */
using ModernWpf.Controls.Primitives;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ValleTra.Dialogs;

/// <summary>
/// Interaction logic for PasswordDialogView.xaml
/// </summary>
public partial class PasswordDialogView : UserControl
{
    private readonly ModernWpf.Controls.ContentDialog _cd;
    /// <summary>
    /// Minimum character count that PwdBoxPwd_PasswordChanged compares against; the styled overload
    /// never changes it from 0.
    /// </summary>
    private int _pwMinLength = 0;

    /// <summary>
    /// A blank message collapses its TextBlock. With the default pwMinLength of 1, Accept is
    /// enabled after the first typed character.
    /// </summary>
    public PasswordDialogView(ModernWpf.Controls.ContentDialog cd, string title, string message, string pwdBoxHeader, string pwdBoxPlaceholder, string acceptBtnText, string declineBtnText, int pwMinLength = 1)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;

        if (string.IsNullOrWhiteSpace(message))
        {
            tbMessage.Visibility = Visibility.Collapsed;
		}
        else
        {
            tbMessage.Text = message;
        }

        tbPwdBoxHeader.Text = pwdBoxHeader;
        ControlHelper.SetPlaceholderText(pwdBoxPwd, pwdBoxPlaceholder);
        pwdBoxPwd.PasswordChanged += PwdBoxPwd_PasswordChanged;

        btnAccept.Content = acceptBtnText;
        // Accept starts disabled, since PasswordChanged fires only on edits and the box starts
        // empty.
        btnAccept.IsEnabled = false;
        btnDecline.Content = declineBtnText;
        _pwMinLength = pwMinLength;
    }

    /// <summary>
    /// Here the message collapses only when no runs are passed. The minimum stays 0, so any edit
    /// enables Accept, even one that empties the box.
    /// </summary>
    public PasswordDialogView(ModernWpf.Controls.ContentDialog cd, string title, string pwdBoxHeader, string pwdBoxPlaceholder, string acceptBtnText, string declineBtnText, params StyleableString[] message)
    {
        InitializeComponent();
        _cd = cd;
        tbTitle.Text = title;

        if (message.Length == 0)
        {
            tbMessage.Visibility = Visibility.Collapsed;
        }
        else
        {
            tbMessage.Inlines.AddRange(message.Select(x => (Run)x));
        }

        tbPwdBoxHeader.Text = pwdBoxHeader;
        ControlHelper.SetPlaceholderText(pwdBoxPwd, pwdBoxPlaceholder);
        pwdBoxPwd.PasswordChanged += PwdBoxPwd_PasswordChanged;

        btnAccept.Content = acceptBtnText;
        btnAccept.IsEnabled = false;
        btnDecline.Content = declineBtnText;
    }

    /// <summary>
    /// Stays null when the dialog is declined or the entered password is whitespace only.
    /// </summary>
    public string? Password { get; set; }

    private void btnDecline_Click(object? sender, RoutedEventArgs e)
    {
        _cd?.Hide();
    }

    private void btnAccept_Click(object? sender, RoutedEventArgs e)
    {
        // A whitespace-only entry can pass the length check but is not stored, so Password remains
        // null.
        if (!string.IsNullOrWhiteSpace(pwdBoxPwd.Password))
        {
            Password = pwdBoxPwd.Password;
        }

        _cd.Hide();
    }

    private void PwdBoxPwd_PasswordChanged(object sender, RoutedEventArgs e)
    {
        // SecurePassword.Length counts characters; with a minimum of 4, "abc" keeps Accept
        // disabled and "abcd" enables it.
        if (pwdBoxPwd.SecurePassword.Length >= _pwMinLength)
        {
            btnAccept.IsEnabled = true;
        }
        else
        {
            btnAccept.IsEnabled = false;
        }
    }

    /// <summary>
    /// Passes null sender and args, which btnAccept_Click never reads.
    /// </summary>
    private void UserControl_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && btnAccept.IsEnabled)
        {
            btnAccept_Click(null, null);
        }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Focusing on Loaded lets the user type at once without clicking into the box.
        pwdBoxPwd.Focus();
    }
}
