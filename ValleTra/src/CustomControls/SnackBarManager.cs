/*
 * Queues notification requests and shows them one at a time in a single shared SnackBarBase, which
 * is moved from window to window. Each Show or Queue method turns its arguments into a
 * SnackBarSettings and enqueues it; if that request is the only one waiting and nothing is on
 * screen, ShowSnackBar runs at once. ShowSnackBar dequeues the next request, takes the bar out of
 * whatever Grid held it, adds it to the last row of the target window's root Grid, applies the
 * settings and starts it. The bar's SnackBarDisappear event points back at ShowSnackBar, so each
 * finished bar pulls the next request from the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ValleTra.CustomControls;

public class SnackBarManager
{
    /// <summary>
    /// This one bar instance is reused for every request, and its IsDisplayed tells the queueing
    /// methods whether something is on screen.
    /// </summary>
    private static SnackBarBase _snackBar;
    public static SnackBarSettings Settings { get; }

    private static Queue<SnackBarSettings> _snackBarQueue;
    static SnackBarManager()
    {
        _snackBarQueue = new Queue<SnackBarSettings>();
        _snackBar = new SnackBarBase();
    }

    public static void ShowSnackBarInMainWindow(UIElement content, double duration, Brush? backgroundColor = null)
    {
        QueueSnackBar(Application.Current.MainWindow, content, duration, backgroundColor);
    }
    public static void ShowSnackBarInMainWindow(string message, string? actionText, Action actionButtonAction, double duration, Brush? backgroundColor = null)
    {
        // A null or empty action text picks the plain-text layout, so no button appears; otherwise
        // the text becomes the action button's caption.
        QueueSnackBarWithBasicContent(Application.Current.MainWindow, message, actionText, actionButtonAction, duration, backgroundColor, string.IsNullOrEmpty(actionText) ? SnackBarBasicContentTypes.OnlyText : SnackBarBasicContentTypes.TextAndAction);
    }
    public static void ShowSnackBarWithCrossInMainWindow(string message, double duration, Brush? backgroundColor = null)
    {
        QueueSnackBarWithBasicContent(Application.Current.MainWindow, message, "", null, duration, backgroundColor, SnackBarBasicContentTypes.TextAndClose);


    }


    public static void ShowSnackBarInActiveWindow(UIElement content, double duration, Brush? backgroundColor = null)
    {
        // The active window is looked up at call time, and if none is active the request is
        // dropped without being queued.
        Window val = Application.Current.Windows.Cast<Window>().FirstOrDefault((Window w) => w.IsActive);
        if (val == null)
        {
            return;
        }

        QueueSnackBar(val, content, duration, backgroundColor);
    }

    public static void ShowSnackBarInActiveWindow(string message, string? actionText, Action actionButtonAction, double duration, Brush? backgroundColor = null)
    {
        Window? val = Application.Current.Windows.Cast<Window>().FirstOrDefault((Window w) => w.IsActive);
        if (val == null)
        {
            return;
        }
        QueueSnackBarWithBasicContent(val, message, actionText, actionButtonAction, duration, backgroundColor, string.IsNullOrEmpty(actionText) ? SnackBarBasicContentTypes.OnlyText : SnackBarBasicContentTypes.TextAndAction);
    }
    public static void ShowSnackBarWithCrossInActiveWindow(string message, double duration, Brush? backgroundColor = null)
    {
        Window? val = Application.Current.Windows.Cast<Window>().FirstOrDefault((Window w) => w.IsActive);
        if (val == null)
        {
            return;
        }
        QueueSnackBarWithBasicContent(val, message, "", null, duration, backgroundColor, SnackBarBasicContentTypes.TextAndClose);
    }
    public static void QueueSnackBar(Window window, UIElement content, double duration, Brush backgroundColor)
    {
        SnackBarSettings defaultSettings = GetDefaultSettings();
        defaultSettings.Parent = window;
        defaultSettings.Content = content;
        defaultSettings.Duration = duration;
        defaultSettings.Background = backgroundColor;
        _snackBarQueue.Enqueue(defaultSettings);
        // The bar starts right away only when this is the sole queued request and the bar is idle.
        // For example, an empty queue and an idle bar give a count of 1, so the request is shown
        // at once. A request that arrives while a bar is up waits for the finished bar's call to
        // ShowSnackBar.
        if (_snackBarQueue.Count < 2 && !_snackBar.IsDisplayed)
        {
            ShowSnackBar();
        }
    }


    public static void QueueSnackBarWithAction(Window window, string message, string actionText, Action actionButtonAction, double duration, Brush backgroundColor)
    {
        QueueSnackBarWithBasicContent(window, message, actionText, actionButtonAction, duration, backgroundColor, SnackBarBasicContentTypes.TextAndAction);
    }
    public static void QueueSnackBarWithCross(Window window, string message, double duration, Brush backgroundColor)
    {
        QueueSnackBarWithBasicContent(window, message, "", null, duration, backgroundColor, SnackBarBasicContentTypes.TextAndClose);

    }
    public static void QueueSnackBarWithOnlyText(Window window, string message, double duration, Brush backgroundColor)
    {
        QueueSnackBarWithBasicContent(window, message, "", null, duration, backgroundColor, SnackBarBasicContentTypes.OnlyText);
    }
    public static void QueueSnackBarWithBasicContent(Window window, string message, string actionText, Action actionButtonAction, double duration, Brush backgroundColor, SnackBarBasicContentTypes contentType)
    {
        SnackBarSettings defaultSettings = GetDefaultSettings();
        // The constructor sets Text and it is set again here; ContentType decides which button, if
        // any, the content shows.
        SnackBarBasicContent val = new SnackBarBasicContent(message);
        val.Text = message;
        val.ContentType = contentType;
        val.ActionButtonContent = actionText;
        val.ActionCommand = actionButtonAction;

        defaultSettings.Parent = window;
        defaultSettings.Content = val;
        defaultSettings.Duration = duration;
        defaultSettings.Background = backgroundColor;
        _snackBarQueue.Enqueue(defaultSettings);
        if (_snackBarQueue.Count < 2 && !_snackBar.IsDisplayed)
        {
            ShowSnackBar();
        }
    }

    public static void ShowSnackBar()
    {
        if (_snackBarQueue.Count < 1)
        {
            return;
        }
        SnackBarSettings snackBarSettings = _snackBarQueue.Dequeue();
        // A request without a parent window is dequeued and dropped, and the next one is shown.
        if (snackBarSettings.Parent == null)
        {
            ShowSnackBar();
            return;
        }
        // A WPF element can have only one parent, so the bar must leave its previous Grid before
        // it is added to the new one.
        ResetSnackBar();
        CheckRootElement(snackBarSettings.Parent);
        Grid val = snackBarSettings.Parent.Content as Grid;
        // The bar goes into the root Grid's last defined row; for example, three row definitions
        // put it in row 2. Bottom alignment then keeps it along the bottom edge of that row.
        int lastRowFromMainGrid = GetLastRowFromMainGrid(snackBarSettings.Parent, val);
        SetSnackBar(snackBarSettings);
        Grid.SetRow((UIElement)(object)_snackBar, lastRowFromMainGrid);
        ((Panel)snackBarSettings.Parent.Content).Children.Add((UIElement)(object)_snackBar);
        _snackBar.DisplaySnackBar();

    }

    public static void HideSnackBar()
    {
        _snackBar.IsDisplayed = false;
    }
    private static int GetLastRowFromMainGrid(Window window, Grid? rootGrid)
    {
        // A Grid with no RowDefinitions gives -1 here and is rejected with an exception.
        int num = rootGrid.RowDefinitions.Count - 1;
        if (num < 0)
        {
            throw new InvalidOperationException("Parent grid does not have any rows wehere the snack bar could be shown.");
        }
        return num;
    }
    private static void ResetSnackBar()
    {
        if (((FrameworkElement)_snackBar).Parent is not Grid)
        {
            return;
        }
        ((Panel)(((FrameworkElement)_snackBar).Parent as Grid)).Children.Remove((UIElement)(object)_snackBar);
    }
    private static void CheckRootElement(Window window)
    {
        // This throws when the window's content is not a Grid, because the bar is added straight
        // to that Grid's children.
        if (!(((ContentControl)window).Content is Grid))
        {
            throw new InvalidOperationException("Cannot use snack bar in window with root element different from Grid");
        }
    }
    private static SnackBarSettings GetDefaultSettings()
    {
        return new SnackBarSettings
        {
            BorderThickness = new Thickness(1.0),
            CornerRadius = new CornerRadius(8.0)
        };
    }
    private static void SetSnackBar(SnackBarSettings settings)
    {
        ((FrameworkElement)_snackBar).HorizontalAlignment = HorizontalAlignment.Center;
        ((FrameworkElement)_snackBar).VerticalAlignment = VerticalAlignment.Bottom;
        ((ContentControl)(object)_snackBar).Content = settings.Content;
        _snackBar.Background = settings.Background;
        if (settings.Background == null)
        {
            // When no brush is given, the background comes from the SnackBar_Background resource
            // and follows later changes to that resource, such as a theme switch.
            _snackBar.SetResourceReference(Control.BackgroundProperty, "SnackBar_Background");
        }
        _snackBar.Duration = settings.Duration;
        // The request's own callback, if any, and ShowSnackBar are subscribed for this bar only.
        // SnackBarBase clears the event when it fires, so subscriptions don't build up from one
        // bar to the next.
        _snackBar.SnackBarDisappear += settings.SnackBarDisappear;
        _snackBar.SnackBarDisappear += new OnSnackbarDisappearCallback(ShowSnackBar);
        _snackBar.BorderThickness = settings.BorderThickness;
        _snackBar.CornerRadius = settings.CornerRadius;
    }
}
