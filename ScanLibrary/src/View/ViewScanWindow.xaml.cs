/*
 * Code-behind for the scan window. The constructor builds a ViewModelScanWindow from the request
 * array and scanner ID and makes it the DataContext. On Loaded, the view model's scanner object
 * selects that ID and its name is shown. Ctrl plus mouse wheel over the scroll viewer zooms
 * through the view model when zoom is enabled, while a plain wheel scrolls. A left-button drag on
 * the canvas draws a selection rectangle, recording its origin, size and the zoom at capture time
 * in GlobalVar's shared static state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;
using ScanLibrary.ViewModel;

namespace ScanLibrary.View
{
    /// <summary>
    /// Interaction logic for ViewScanWindow.xaml
    /// </summary>
    public partial class ViewScanWindow : Window
    {
        private ViewModelScanWindow _vmScanWindow;
        private string _scannerID;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copies the delegate to a local so a handler unsubscribing between the null check and
            // the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public ViewScanWindow(ScanRequest [] requestArray,string scannerID)          
        {
            InitializeComponent();
            _scannerID = scannerID;
            _vmScanWindow = new ViewModelScanWindow(requestArray,scannerID ,this);
            this.DataContext = _vmScanWindow;
        }

        /// <summary>
        /// ScannerNameUI is copied only after SelectDeviceByID, because the name is read from the
        /// device that call selected.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // selects the needed scanner
            _vmScanWindow.Scann.SelectDeviceByID(_scannerID);

            // adds the name of the found scanner
            _vmScanWindow.ScannerNameUI = _vmScanWindow.Scann.ScannerName;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (_vmScanWindow.ZoomIsEnabled)
                {
                    if (e.Delta > 0)
                        _vmScanWindow.IncreaseSize();

                    if (e.Delta < 0)
                        _vmScanWindow.DecreaseSize();
                }

                // Ctrl+wheel is marked handled even when zoom is off, so the ScrollViewer never
                // scrolls on it; a Delta of zero changes nothing.
                e.Handled = true;
            }

            else
                e.Handled = false;
        }

        #region Rectangle selection

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GlobalVar.RectIsEnabled)
            {
                // deleting
                selectionRectangle.Width = 0;
                selectionRectangle.Height = 0;

                Point p = e.GetPosition(sender as Canvas);

                // placing the rectangle on a current position
                Canvas.SetLeft(selectionRectangle, p.X);
                Canvas.SetTop(selectionRectangle, p.Y);

                selectionRectangle.Visibility = Visibility.Visible;

                // setting up properties values
                GlobalVar.RectLeftCapture = p.X;
                GlobalVar.RectTopCapture = p.Y;
                // Records the zoom level the captured coordinates belong to, since they are canvas
                // units at that zoom.
                GlobalVar.CaptureZoomSize = GlobalVar.CurrentZoomSize;
            }
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if ((GlobalVar.RectIsEnabled) && (e.LeftButton == MouseButtonState.Pressed))
            {
          
                Point p = e.GetPosition(sender as Canvas);

                // setting width and height of the rectangle
                double width = p.X - Canvas.GetLeft(selectionRectangle);
                double height = p.Y - Canvas.GetTop(selectionRectangle);

                // Dragging left of or above the start collapses the rectangle to 0×0: start
                // (100,50) and pointer (80,70) give width -20, so both become 0; only down-right
                // drags grow it.
                if (width < 0 || height < 0)
                {
                    width = 0;
                    height = 0;
                }
              
                    // The chained assignment keeps the displayed rectangle and GlobalVar's
                    // captured size identical.
                    selectionRectangle.Width = GlobalVar.RectWidthCapture = width;
                    selectionRectangle.Height = GlobalVar.RectHeightCapture = height;
              
                   
            }
        }

        #endregion
    }
}
