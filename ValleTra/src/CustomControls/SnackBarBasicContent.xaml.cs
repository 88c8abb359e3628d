/*
 * Provides the standard bar content: a wrapped message and, depending on ContentType, no button, a
 * close (cross) button, or a button showing ActionButtonContent. Both buttons share one click
 * handler. For the close variant, that handler hides the shared bar through SnackBarManager and
 * then runs ActionCommand if one is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ValleTra.CustomControls;


/// <summary>
/// Interaction logic for SnackBarBasicContent.xaml
/// </summary>
public partial class SnackBarBasicContent : UserControl
{
    public static readonly DependencyProperty ContentTypeProperty = DependencyProperty.Register("ContentType", typeof(SnackBarBasicContentTypes), typeof(SnackBarBasicContent), new PropertyMetadata(SnackBarBasicContentTypes.OnlyText));

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SnackBarBasicContent), new PropertyMetadata(""));
    public static readonly DependencyProperty ActionButtonContentProperty = DependencyProperty.Register("ActionButtonContent", typeof(object), typeof(SnackBarBasicContent), new PropertyMetadata(null));
    public Action? ActionCommand { get; set; }
    public SnackBarBasicContent()
    {
        InitializeComponent();
    }
    public SnackBarBasicContent(string message)
    {
        // Text is a dependency property, so it can be set before InitializeComponent, and the
        // template's binding reads it once the elements are built.
        Text = message;
        InitializeComponent();
    }
    public SnackBarBasicContent(string message, Action buttonAction)
    {
        Text = message;
        ActionCommand = buttonAction;
        InitializeComponent();
    }

    public SnackBarBasicContentTypes ContentType
    {
        get { return (SnackBarBasicContentTypes)GetValue(ContentTypeProperty); }
        set { SetValue(ContentTypeProperty, value); }
    }

    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public object ActionButtonContent
    {
        get { return GetValue(ActionButtonContentProperty); }
        set { SetValue(ActionButtonContentProperty, value); }
    }


    private void actionButton_Click(object sender, RoutedEventArgs e)
    {
        // Only the close variant hides the bar here. An action button leaves the bar up until its
        // timer ends or something else hides it.
        if (ContentType == SnackBarBasicContentTypes.TextAndClose)
        {
            SnackBarManager.HideSnackBar();
        }

        ActionCommand?.Invoke();
    }
}
