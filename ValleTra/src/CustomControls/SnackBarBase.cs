/*
 * Hosts the content of one notification bar and times how long it stays up. DisplaySnackBar starts
 * a timer when Duration is positive and sets IsDisplayed. When the timer fires, the handler is
 * moved onto the UI thread, stops the timer and clears IsDisplayed. Clearing IsDisplayed collapses
 * the bar and sets IsFinished; showing it again clears IsFinished. When IsFinished turns true,
 * the handlers subscribed to SnackBarDisappear run once and are then dropped, which is how the
 * next queued bar gets shown.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace ValleTra.CustomControls;

public delegate void OnSnackbarDisappearCallback();
[ContentProperty("Content")]
public class SnackBarBase : UserControl
{
    public event OnSnackbarDisappearCallback SnackBarDisappear;
    public static readonly DependencyProperty IsDisplayedProperty = DependencyProperty.Register("IsDisplayed", typeof(bool), typeof(SnackBarBase), new PropertyMetadata(false));
    public bool IsDisplayed
    {
        get { return (bool)GetValue(IsDisplayedProperty); }
        set
        {
            // Hiding the bar stops a pending timer, so no tick arrives after the bar is already
            // hidden.
            if (!value && _timer.Enabled)
            {
                _timer.Stop();
            }
            SetValue(IsDisplayedProperty, value);
            Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            // Last, because finishing may already show the next queued bar.
            IsFinished = !value;
        }
    }

    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SnackBarBase), new PropertyMetadata(new CornerRadius(8)));
    public CornerRadius CornerRadius
    {
        get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        set { SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>
    /// This is the display time in milliseconds, since it feeds Timer.Interval. Zero or less starts
    /// no timer, so the bar stays up until IsDisplayed is cleared.
    /// </summary>
    public double Duration { get; set; }

    public static readonly DependencyProperty IsFinishedProperty = DependencyProperty.Register("IsFinished", typeof(bool), typeof(SnackBarBase), new PropertyMetadata(false, NotifySnackBarFinished));
    public bool IsFinished
    {
        get { return (bool)GetValue(IsFinishedProperty); }
        set { SetValue(IsFinishedProperty, value); }
    }



    private System.Timers.Timer _timer = new System.Timers.Timer();
    public SnackBarBase()
    {
        _timer.Elapsed += (object o, ElapsedEventArgs e) =>
        {
            // Timer ticks arrive on a pool thread, but dependency properties must be set on the UI
            // thread, so the work is sent through the application's Dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                StoryboardCompleted(o, e);
            });
        };
    }

    public void DisplaySnackBar()
    {
        if (this.Duration > 0)
        {
            _timer.Interval = this.Duration;
            _timer.Start();
        }
        this.IsDisplayed = true;
    }
    private void StoryboardCompleted(object sender, ElapsedEventArgs e)
    {
        if (sender is not System.Timers.Timer)
        {
            return;
        }
        (sender as System.Timers.Timer).Stop();
        IsDisplayed = false;
    }

    public static void NotifySnackBarFinished(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not bool || o is not SnackBarBase || !(bool)e.NewValue)
        {
            return;
        }
        SnackBarBase val = (SnackBarBase)o;
        if ((bool)e.NewValue)
        {
            // The handlers are copied and the event is cleared before they run, so each
            // subscription fires for one bar only. Handlers added while they run, such as the
            // manager's next ShowSnackBar subscribing again, go into a fresh list.
            OnSnackbarDisappearCallback snackBarDisappear = val.SnackBarDisappear;
            val.SnackBarDisappear = null;
            if (snackBarDisappear != null)
            {
                snackBarDisappear();
            }
        }
    }
}
