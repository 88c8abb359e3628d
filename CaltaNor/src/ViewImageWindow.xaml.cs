/*
 * WPF dialog that previews a scanned image given as bytes and lets the user zoom from 10% to 400%
 * in steps of 10. The constructor keeps the bytes in a stream. Once the native window exists, the
 * minimize box is removed. On Loaded, labels are filled from Txt, the screen DPI is read, and the
 * image is decoded at 100%. Each zoom re-decodes from the same rewound stream at a pixel size
 * scaled by the image-to-screen DPI ratio. The Yes button sets DialogResult to true.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CaltaNor
{
	/// <summary>
	/// Náhľad dokumentu.
	/// Monitor má rozlíšenie 96 dpi (ppi).
	/// V prípade obrazových dokumentov so vzorkovacou frekvenciou 200 dpi
	/// je v náhľade zobrazová plná veľkosť obrázku.
	/// </summary>
	internal partial class ViewImageWindow : Window
	{
		#region Fields
		
		/// <summary>
		/// Zoom limits and step, all in percent of the DPI-corrected size.
		/// </summary>
		const int _initSize = 100;
		const int _min = 10;
		const int _max = 400;
		const int _step = 10;
		
		Vector _screenDpi;
		Vector _imgDpi;
		Size _imgSize;
		bool _confirmMode;
		int _currentSize;
		MemoryStream _stream;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Náhľad dokumentu.
		/// Skenovaný dokument sa zobrazí v plnej skutočnej velkosti (veľkosť = 100%).
		/// </summary>
		public ViewImageWindow(byte[] content, Size size, Vector dpi, bool confirmMode)
		{
			if (content == null)
                throw new ArgumentNullException("content");

			// The stream stays open for the window's lifetime because SetImage reads it again on
			// every zoom.
			_stream = new MemoryStream(content);
			_imgDpi = dpi;
			_imgSize = size;
			_confirmMode = confirmMode;

			InitializeComponent();
		}
		
		#endregion

        #region Events

        /// <summary>
        /// The window handle exists only from SourceInitialized onward, so the style change cannot
        /// run in the constructor.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            DisableMinimizeButton();
        }
		
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = Txt.Get(Msg.ViewImageTitle);
            DecreaseSizeButton.ToolTip = Txt.Get(Msg.ButtonDecreaseSize);
            IncreaseSizeButton.ToolTip = Txt.Get(Msg.ButtonIncreaseSize);
            OriginalSizeButton.ToolTip = Txt.Get(Msg.ButtonOriginalSize);
			Question.Text = Txt.Get(Msg.Question);
			YesButtonLabel.Text = Txt.Get(Msg.ButtonYes);
			NoButtonLabel.Text = Txt.Get(Msg.ButtonNo);
			
			if (!_confirmMode)
			{
				Question.Visibility = Visibility.Collapsed;
				NoButton.Visibility = Visibility.Collapsed;
				Thickness margin = new Thickness(5);
				margin.Left = 25;
				margin.Right = 25;
				YesButton.Content = Txt.Get(Msg.ButtonOk);
                YesButton.Padding = margin;
			}
			
			// Must run before SetImage, which divides by _screenDpi, and needs the
			// PresentationSource that exists once the window is shown.
			DetectScreenDpi();
			SetImage(_initSize);

            YesButton.Focus();
        }

        #endregion

        #region Setup functions

        private void DetectScreenDpi()
        {
            PresentationSource source = PresentationSource.FromVisual(this);
            Matrix m = source.CompositionTarget.TransformToDevice;

            // TransformToDevice gives device pixels per unit; at 150% display scaling M11 is 1.5,
            // giving 144 dpi.
            _screenDpi = new Vector(m.M11 * 96,
                                    m.M22 * 96);

            _screenDpi.X = _screenDpi.X == 0 ? 96 : _screenDpi.X;
            _screenDpi.Y = _screenDpi.Y == 0 ? 96 : _screenDpi.Y;

            // An image reporting zero DPI takes the screen DPI, making the ratio 1 so no division
            // by zero occurs.
            _imgDpi.X = _imgDpi.X == 0 ? _screenDpi.X : _imgDpi.X;
            _imgDpi.Y = _imgDpi.Y == 0 ? _screenDpi.Y : _imgDpi.Y;
        }

        private void SetImage(int currentSize)
        {
            _currentSize = currentSize;
            _stream.Position = 0;

	        // Example: a 200 dpi image 1700 px wide on a 96 dpi screen at 100% gives 200/96*1700 ≈
	        // 3541.67.
	        double w = _imgDpi.X / _screenDpi.X * _imgSize.Width * _currentSize / 100;
    	    double h = _imgDpi.Y / _screenDpi.Y * _imgSize.Height * _currentSize / 100;

            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = _stream;
            // Rounds halves away from zero, so 3541.67 becomes 3542.
            img.DecodePixelWidth = (int)Math.Round(w, 0, MidpointRounding.AwayFromZero);
            img.DecodePixelHeight = (int)Math.Round(h, 0, MidpointRounding.AwayFromZero);
            img.EndInit();

            ViewImage.Source = img;
            CurrentSize.Text = _currentSize.ToString("D") + "%";
        }

        private void DecreaseSizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Sizes move in steps of 10 from 100, so 20 can drop to 10 but 10 cannot go lower.
            if (_currentSize >= (_min + _step))
                SetImage(_currentSize - _step);
        }

        private void IncreaseSizeButton_Click(object sender, RoutedEventArgs e)
        {
            // 390 can rise to 400; at 400 nothing happens.
            if (_currentSize <= (_max - _step))
                SetImage(_currentSize + _step);
        }

        private void OriginalSizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (_currentSize != _initSize)
                SetImage(_initSize);
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        
        private void DisableMinimizeButton()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clears only the minimize-box bit and keeps the other style bits.
            int style = GetWindowLong(hwnd, GWL_STYLE) & ~WS_MINIMIZEBOX;
            SetWindowLong(hwnd, GWL_STYLE, style);
        }

        const int GWL_STYLE = -16;
        const int WS_MINIMIZEBOX = 131072;
        
        [ DllImport("user32.dll") ]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        
        [ DllImport("user32.dll") ]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion
    }
}
