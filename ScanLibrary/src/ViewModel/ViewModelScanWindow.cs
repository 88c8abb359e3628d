/*
 * Drives a three-level scanning wizard over a queue of requests. Level 1 shows the scan settings
 * for the current request and side, level 2 shows the scanned image with a crop rectangle, and
 * level 3 asks the user to confirm the cropped result. Next on level 1 starts a scan through
 * Scanning, whose completion callback loads the image and moves to level 2. Next on level 2 crops,
 * JPEG-encodes and size-checks the image before level 3. Confirm_Yes or Skip advances
 * ActiveIndex_VIEW and ActiveIndex_INFO, and after the last request MakeResult publishes the
 * results and closes the window. Zoom and crop state are shared with the views through GlobalVar,
 * and every image put into ViewImage is decoded from a JPEG copy held in _stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using WIA;

using ScanLibrary.Other;

namespace ScanLibrary.ViewModel
{
    class ViewModelScanWindow : PageViewModelBase
    {
        #region Others
        
        /// <summary>
        /// Zoom is kept in percent: 100 is the starting size, and zoom moves between 10 and 300 in
        /// steps of 10.
        /// </summary>
        const int _initSize = 100;
        const int _min = 10;
        const int _max = 300;
        const int _step = 10;

        private Window _scanWindow;
        private ScanRequest[] _requestArray;
        /// <summary>
        /// Screen DPI divided by 96, set by DetectScreenDpi and 1 until then; for example, a 120
        /// DPI screen gives 1.25.
        /// </summary>
        private double _koefWinDPISize = 1;
        /// <summary>
        /// 96 / 2.54 / 10 is about 3.78 pixels per millimetre at 96 DPI; DetectScreenDpi later
        /// divides it by _koefWinDPISize.
        /// </summary>
        private double _mmToPixel = (96 / 2.54) / 10;

        /// <summary>
        /// Filled by MakeResult with one entry per request in request order, and also published as
        /// GlobalVar.Results.
        /// </summary>
        public ScanResult[] ResultArray;

        #endregion

        #region Init ViewModel
        
        //Initialization
        public ViewModelScanWindow(ScanRequest[] requestArray, String scannerID, Window view)
        {
            //Command of buttons                
            _requestArray = requestArray;
            // Kept so DetectScreenDpi can read the window's screen scale and the last step can
            // close the window.
            _scanWindow = view;
            //Commands
            CommandNext = new CommandGeneric(new ToExecute(Next));
            CommandBack = new CommandGeneric(new ToExecute(Back));
            CommandYes = new CommandGeneric(new ToExecute(Confirm_Yes));
            CommandNO = new CommandGeneric(new ToExecute(Confirm_NO));
            CommandSkip = new CommandGeneric(new ToExecute(Skip));

            Command_IncreaseSize = new CommandGeneric(new ToExecute(IncreaseSize));
            Command_DecreaseSize = new CommandGeneric(new ToExecute(DecreaseSize));
            Command_OriginalSize = new CommandGeneric(new ToExecute(OriginalSize));
            Command_SelectScanner = new CommandGeneric(new ToExecute(SelectScanner_UI));
            Command_RotateLeft = new CommandGeneric(new ToExecute(RotateLeft));
            Command_RotateRight = new CommandGeneric(new ToExecute(RotateRight));

            // InitRequest builds both request lists and ends by setting Level to 1, whose setter
            // reads ListOfRequestInfo, so it runs only after the lists exist.
            Init();
            InitRequest();            
            
            //Scanning
            Scann = new Scanning();            
            // Scan results reach this view model only through OnAsyncWorkCompleted.
            Scann.AsyncWorkCompleted += OnAsyncWorkCompleted;

            // The shared outputs start cleared; in this class only MakeResult sets
            // GlobalVar.Results.
            GlobalVar.Results = null;
            GlobalVar.OutputScannerID = "";
                        
        }

        #endregion

        #region	Properties

        public string ScannerNameUI
        {
            get
            {
                // Shows "-" while no scanner name is set or the name is only whitespace.
                if (String.IsNullOrWhiteSpace(_scannerNameUI))
                    return "-";
                else return _scannerNameUI;
            }
            set 
            {
                _scannerNameUI = value;
                OnPropertyChanged("ScannerNameUI");            
            }
        }
        private string _scannerNameUI;

        public bool ScannerSettingIsEnabled
        {
            get 
            {
                return _scannerSettingIsEnabled;
            }
            set
            {
                _scannerSettingIsEnabled = value;
                // ZoomIsEnabled is always the opposite of this flag; it is a plain auto-property,
                // so its change notification is raised here.
                ZoomIsEnabled = !value;

                OnPropertyChanged("ScannerSettingIsEnabled");
                OnPropertyChanged("ZoomIsEnabled");
            }
        }
        private bool _scannerSettingIsEnabled;        
        public bool ZoomIsEnabled { get; set; }

        //Request
        public int ActiveIndex_INFO { get; set; }
        public bool ActiveFrontPage { get; set; }
        public int ActiveIndex_VIEW { get; set; }         
        
        //Scanning
        public Scanning Scann { get; set; }            
        
        //Views of requests and properties
        public ObservableCollection<RequestView> ListOfRequestView { get; set; }
        /// <summary>
        /// ListOfRequestView has one entry per side and ListOfRequestInfo one per request. For
        /// example, A (one page) and B (two pages) give views A, B - 1/2, B - 2/2 and infos A, B,
        /// so ActiveIndex_VIEW and ActiveIndex_INFO advance at different rates.
        /// </summary>
        public List<RequestInfo> ListOfRequestInfo { get; set; }
        private int _level;
        /// <summary>
        /// Page state: 1 is settings, 2 is scan and crop, 3 is confirm; the setter rebuilds button
        /// visibility, message and rectangle permission for the new level.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                //INIPaged 1 //ScanPage  2 //ConfirmPage 3
                OnPropertyChanged("RectEnabled");
                if (value != 1)
                {
                    Visibility_Skip = Visibility.Collapsed;
                }
                else
                {
                    Visibility_Skip = Visibility.Visible;
                }
                if (value == 1) 
                {
                    ScannerSettingIsEnabled = true;
                    RectVisibility = Visibility.Hidden;
                    Visibility_Back = Visibility.Collapsed;
                    Visibility_Next = Visibility.Visible;
                    Visibility_YesNO = Visibility.Collapsed;
                    //Shared between views and view models
                    //IMPORTANT: If true (2. scan page) AllowedAreaDraw in JRectangle
                    GlobalVar.RectIsEnabled = false;
                    
                    //Into message
                    String part1 = " " + ListOfRequestInfo[ActiveIndex_INFO].Name + " ";
                    String part2;
                    // For two-page requests the message names the side from ActiveFrontPage; any
                    // other page count uses the one-side text.
                    if (ListOfRequestInfo[ActiveIndex_INFO].NumOfPages == 2)
                    {
                        if (ActiveFrontPage == true)
                        {
                            part2 = Properties.Resources.Mess_1_FrontSide;
                        }
                        else
                        {
                            part2 = Properties.Resources.Mess_1_BackSide;
                        }
                    }
                    else
                    {
                        part2 = Properties.Resources.Mess_1_OneSide;
                    }

                    Message = Properties.Resources.Mess_1_Insert + part1 + part2;

                    //Picture properties
                    Color_SelectedIndex = ListOfRequestInfo[ActiveIndex_INFO].Color;                    
                    // Together with the color index above, this reloads the scan settings from the
                    // current request every time level 1 is entered, including after Back and
                    // after moving to the next side.
                    DPI = ListOfRequestInfo[ActiveIndex_INFO].DPI;                    
                } 
                else if (value == 2)
                {
                    ScannerSettingIsEnabled = false;
                    Visibility_Back = Visibility.Visible;
                    Visibility_Next = Visibility.Visible;
                    Visibility_YesNO = Visibility.Collapsed;
                    Message = Properties.Resources.Mess_2_1_Select + "\n" + Properties.Resources.Mess_2_2_Select;
                    // Level 2 leaves RectVisibility as RectSetDefaultValue or RectReset last set
                    // it.
                    GlobalVar.RectIsEnabled = true;
                }
                else if (value == 3)
                {
                    ScannerSettingIsEnabled = false;
                    RectVisibility = Visibility.Hidden;
                    Visibility_Back = Visibility.Visible;
                    Visibility_Next = Visibility.Collapsed;
                    Visibility_YesNO = Visibility.Visible;                    
                    Message = Properties.Resources.Mess_3_Confirm;
                    GlobalVar.RectIsEnabled = false;
                }
                else
                {
                    //Level is not 1..3
                    GlobalVar.ErrMessage = "LEVEL: " + value + " is not defined - allowed values 1..3";
                    // _level already holds the rejected value when this throws.
                    throw new ScanLibraryException(ScanLibraryException.HResultCodes.UNEXPECTED_ERROR);
                }
            }
        }

        //Error message
        private string _message;
        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged("Message"); }
        }

        //Images
        private BitmapSource _scannedImage;
        /// <summary>
        /// ScannedImage is the scan (or its rotation), CroppedImage is the selection taken from it,
        /// and ViewImage is the zoomed copy decoded from _stream for display.
        /// </summary>
        public BitmapSource ScannedImage
        {
            get { return _scannedImage; }
            set { _scannedImage = value; OnPropertyChanged("ScannedImage"); }
        }
        private BitmapSource _croppedImage;
        public BitmapSource CroppedImage
        {
            get { return _croppedImage; }
            set { _croppedImage = value; OnPropertyChanged("CroppedImage"); }
        }
        private BitmapImage _viewImage;
        public BitmapImage ViewImage
        {
            get { return _viewImage; }
            set { _viewImage = value; OnPropertyChanged("ViewImage"); }
        }

        //Properties of image
        private int _dpi;
        /// <summary>
        /// Used both as the scan resolution and to map on-screen rectangle coordinates to scan
        /// pixels in Next and to size the display in InitViewImage.
        /// </summary>
        public int DPI
        {
            get { return _dpi; }
            set { _dpi = value; OnPropertyChanged("DPI"); }
        }
        private int _color_SelectedInndex;
        public int Color_SelectedIndex
        {
            get { return _color_SelectedInndex; }
            // ColorFlag is derived from this index, so its notification is raised too.
            set { _color_SelectedInndex = value; OnPropertyChanged("Color_SelectedIndex"); OnPropertyChanged("ColorFlag");}
        }
        //List of ComboBox Colors items
        public List<String> Color_ComboList { get; set; }
        //Flag of color UInt32
        public int ColorFlag
        {
            get 
            {
                // Index 0 maps to color, 1 to grayscale and 2 to text, matching the order of
                // Color_ComboList built in Init; any other index, such as -1 with nothing
                // selected, falls back to ColorIntent.
                if (Color_SelectedIndex == 0)
                    return ((int)WiaImageIntent.ColorIntent);
                else if (Color_SelectedIndex == 1)
                    return ((int)WiaImageIntent.GrayscaleIntent);
                else if (Color_SelectedIndex == 2)
                    return ((int)WiaImageIntent.TextIntent);                
                return ((int)WiaImageIntent.ColorIntent);
            }
        }
        
        //Scale of image
        private int _currentSize;
        /// <summary>
        /// Source size in WPF units, read from BitmapSource.Width and Height; together with _imgDpi
        /// and _screenDpi it sets the decode size in SetImage and RotateImage.
        /// </summary>
        private System.Windows.Size _imgSize;
        /// <summary>
        /// JPEG bytes of the current source image; null until a scan is loaded, and cleared by Back
        /// from level 2 and by Confirm_Yes, which makes SetImage and RotateImage return at once.
        /// </summary>
        private MemoryStream _stream;
        private System.Windows.Vector _screenDpi;
        private System.Windows.Vector _imgDpi;
        private String _currentSize_View;
        public String CurrentSize_View
        {
            get { return _currentSize_View; }
            set { _currentSize_View = value; OnPropertyChanged("CurrentSize_View");}
        }

        //Drawing rectangle in canvas
        private Visibility _rectVisibility;
        /// <summary>
        /// Rectangle position and size on the canvas at the current zoom.
        /// </summary>
        private double _rectWidth;
        private double _rectHeight;
        private double _rectTop;
        private double _rectLeft;
        public Visibility RectVisibility
        {            
            get { return _rectVisibility; }
            set { _rectVisibility = value; OnPropertyChanged("RectVisibility"); }
        }
        public double RectWidth
        {
            get { return _rectWidth; }
            // Each rectangle and canvas setter also raises the derived properties that read the
            // changed value, so bindings to them refresh.
            set { _rectWidth = value; OnPropertyChanged("RectWidth"); OnPropertyChanged("Pravy_Left"); OnPropertyChanged("Pravy_Width"); OnPropertyChanged("RectEnabled"); }
        }
        public double RectHeight
        {
            get { return _rectHeight; }
            set { _rectHeight = value; OnPropertyChanged("RectHeight"); OnPropertyChanged("Dolni_Height"); OnPropertyChanged("Dolni_Top"); OnPropertyChanged("RectEnabled"); }
        }
        public double RectTop
        {
            get { return _rectTop; }
            set { _rectTop = value; OnPropertyChanged("RectTop"); OnPropertyChanged("Dolni_Top"); OnPropertyChanged("Dolni_Height"); }
        }
        public double RectLeft
        {
            get { return _rectLeft; }
            set { _rectLeft = value; OnPropertyChanged("RectLeft"); OnPropertyChanged("Pravy_Left"); OnPropertyChanged("Pravy_Width"); }
        }
        private double _canvasWidth;
        private double _canvasHeight;
        public double CanvasWidth
        {
            get { return _canvasWidth; }
            set { _canvasWidth = value; OnPropertyChanged("CanvasWidth"); OnPropertyChanged("Pravy_Width"); }
        }
        public double CanvasHeight
        {
            get { return _canvasHeight; }
            set { _canvasHeight = value; OnPropertyChanged("CanvasHeight"); OnPropertyChanged("Dolni_Height"); }
        }
        /// <summary>
        /// Dolni_Top and Dolni_Height span from the rectangle's bottom edge to the canvas bottom;
        /// for example, canvas 800, top 100 and height 200 give 300 and 500. Pravy_Left and
        /// Pravy_Width do the same to the right edge.
        /// </summary>
        public double Dolni_Top
        {
            get { return RectTop + RectHeight; }
        }
        public double Dolni_Height
        {
            get { return CanvasHeight - (RectTop + RectHeight); }
        }
        public double Pravy_Left
        {
            get { return RectLeft + RectWidth; }
        }
        public double Pravy_Width
        {
            get { return CanvasWidth - (RectLeft + RectWidth); }
        }
        public Visibility RectEnabled
        {
            get
            {
                // Visible only on level 2 with a rectangle of positive width and height.
                if ((Level == 2) && (RectWidth > 0 && RectHeight > 0))
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        //Visibility of NEXT - SCAN
        //Visibility of BACK - RETURN TO INFO PAGE
        //Visibility of SAVE - NO - YES SCANNED OBJECT
        private Visibility _visibility_Next;
        private Visibility _visibility_Back;
        private Visibility _visibility_YesNO;
        private Visibility _visibility_Skip;
        public Visibility Visibility_Next
        {
            get { return _visibility_Next; }
            set { _visibility_Next = value; OnPropertyChanged("Visibility_Next"); }
        }
        public Visibility Visibility_Back
        {
            get { return _visibility_Back; }
            set { _visibility_Back = value; OnPropertyChanged("Visibility_Back"); }
        }
        public Visibility Visibility_YesNO
        {
            get { return _visibility_YesNO; }
            set { _visibility_YesNO = value; OnPropertyChanged("Visibility_YesNO"); }
        }
        public Visibility Visibility_Skip
        {
            get { return _visibility_Skip; }
            set { _visibility_Skip = value; OnPropertyChanged("Visibility_Skip"); }
        }
        #endregion

        #region Commands

        //Skip current request -> next request
        public ICommand CommandSkip { get; set; }
        /// <summary>
        /// Asks for confirmation and then marks the current side skipped. It moves on the same way
        /// Confirm_Yes does, but stores nothing in FrontSide or BackSide.
        /// </summary>
        public void Skip()
        {
            String mess;
            // The question text depends on whether the request has more than one page.
            if (ListOfRequestInfo[ActiveIndex_INFO].NumOfPages > 1)
                mess = Properties.Resources.Mess_Skip_Side;
            else
                mess = Properties.Resources.Mess_Skip_Doc;

            if (MessageDialog.MessageYesNO(mess) == false)
                    return;
            

                RequestView remove = ListOfRequestView[ActiveIndex_VIEW];
                // For one-page requests ActiveFrontPage stays true, and back sides occur only on
                // two-page requests, so for one or two pages the current entry is marked Skip.
                // Replacing the item makes the ObservableCollection raise a Replace notification
                // for the bound list.
                if (ActiveFrontPage == true || ListOfRequestInfo[ActiveIndex_INFO].NumOfPages == 2)
                    ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Skip);

                // On the front side of a two-page request, the back side comes next under the same
                // ActiveIndex_INFO.
                if (ActiveFrontPage == true && ListOfRequestInfo[ActiveIndex_INFO].NumOfPages == 2)
                {
                    ActiveFrontPage = false;
                    ActiveIndex_VIEW++;
                    remove = ListOfRequestView[ActiveIndex_VIEW];
                    ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Active);
                    Level = 1;
                }
                else
                {
                    // The last request has index Count - 1; for example, with Count 3, indices 0
                    // and 1 advance and index 2 finishes.
                    if ((ActiveIndex_INFO) < ListOfRequestInfo.Count - 1)
                    {                        
                        ActiveFrontPage = true;
                        ActiveIndex_VIEW++;
                        ActiveIndex_INFO++;
                        remove = ListOfRequestView[ActiveIndex_VIEW];
                        ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Active);
                        Level = 1;
                    }
                    else
                    {
                        // MakeResult runs before Close, so GlobalVar.Results is set by the time
                        // the window closes.
                        MakeResult();                        
                        _scanWindow.Close(); //Close scan window           
                    }
                }
                
        }

        //Return to previous page
        public ICommand CommandBack { get; set; }
        /// <summary>
        /// Level 2 discards the scan and returns to the settings page, level 3 acts like No, and
        /// level 1 does nothing.
        /// </summary>
        public void Back()
        {
            if (Level == 2) //ScanPage
            {
                //Clear bitmaps and scanned object - return to first level
                ScannedImage = null;
                ViewImage = null;
                CroppedImage = null;
                _stream = null;
                Level--;
                return;                
            }            
            if (Level == 3) //ConfirmPage
            {
                //Dont save the scanned image; return to scanning
                Confirm_NO();
                return;
            }
        }

        //Input request - scan
        public ICommand CommandNext { get; set; }
        /// <summary>
        /// On level 1 this only starts the scan; the move to level 2 happens later in
        /// OnAsyncWorkCompleted.
        /// </summary>
        public void Next() //Input request - scan
        {
            if (Level == 1) //INIPage
            {
                if (Scann.ScanDevice == null)
                {
                    MessageDialog.MessageWarning(Properties.Resources.SCANNER_NOT_FOUND);
                    return;
                }
                
                // The result arrives through OnAsyncWorkCompleted, not as a return value.
                Scann.ScanCustom(ColorFlag, DPI);
            }
            else if (Level == 2) 
            {
                //ScanPage
                if (ScannedImage == null) return;
                
                //Cut the image by zoom size and rectangle top, left and width, heights coords
                if ((RectWidth > 0) && (RectHeight > 0))
                {                    
                    GlobalVar.Calculate100PercentSize();
                    // Scales the 100% rectangle from 96-unit screen space to scan pixels; for
                    // example, width 96 at DPI 300 gives 300 pixels, and 375 on a 120 DPI screen
                    // where _koefWinDPISize is 1.25.
                    int rectWidth = (int)((GlobalVar.RectWidth100 * DPI / 96) * _koefWinDPISize);
                    int rectHeight = (int)((GlobalVar.RectHeight100 * DPI / 96) * _koefWinDPISize);
                    int rectTop = (int)((GlobalVar.RectTop100 * DPI / 96) * _koefWinDPISize);
                    int rectLeft = (int)((GlobalVar.RectLeft100 * DPI / 96) * _koefWinDPISize);
                    CroppedBitmap newImage = new CroppedBitmap(ScannedImage, new Int32Rect(rectLeft, rectTop, rectWidth, rectHeight));
                    CroppedImage = newImage;
                }
                else
                {
                    // Without a rectangle the whole scan is used and the zoom is reset to 100%.
                    CroppedImage = ScannedImage;
                    OriginalSize();
                }

                //Check ImageSize (compress quality of JPEG if neccesary)
                byte[] bitmap = GetBytesFromBitmapSource(CroppedImage);
                int maxSizeOfJpeg = ListOfRequestInfo[ActiveIndex_INFO].MaxSize;
                
                bool sizeIsOK = SizeOfJpegIsOK(bitmap, maxSizeOfJpeg);
                // An oversized result stays on level 2 with no level change.
                if (sizeIsOK == false)
                {
                    MessageDialog.MessageWarning(Properties.Resources.MessB_Oversized_1, Properties.Resources.MessB_Oversized_2);
                    return;
                }
                
                
                //Fit bitmap in image
                if ((RectWidth > 0) && (RectHeight > 0))
                    InitViewImage(CroppedImage);

                RectVisibility = Visibility.Hidden;
                Level++;
            }
        }
        /// <summary>
        /// Acts only when the finished work was a scan; a null ImgResult leaves Level and
        /// BackgroundWAction unchanged.
        /// </summary>
        private void OnAsyncWorkCompleted()
        {
            if (Scann.BackgroundWAction == BackgroundAction.Scanning)
            {                
                WIA.ImageFile wiaResult = Scann.ImgResult;
                if (wiaResult != null)
                {                    
                    ScannedImage = Scann.InMemoryConvertScannedImage(wiaResult);
                    //Fit image in control panel
                    InitViewImage(ScannedImage);
                    // Runs after InitViewImage because it compares the request's size with
                    // CanvasWidth and CanvasHeight, which SetImage has just set.
                    RectSetDefaultValue();
                    Level++;
                    Scann.BackgroundWAction = BackgroundAction.None;
                }
                else return;
            }
        }

        //Input request - confirm scanned image - Yes
        public ICommand CommandYes { get; set; }
        /// <summary>
        /// If encoding gives null, the method returns with every image, index and level unchanged.
        /// </summary>
        public void Confirm_Yes()
        {
            RequestView remove; //type of image OneSide or DoubleSide             
            //Save scanned image into ListInfo variable                         
            byte[] bitmap = GetBytesFromBitmapSource(CroppedImage);
            if (bitmap == null)
                return;
                        
            // One-page requests always have ActiveFrontPage true, so their bytes go to FrontSide;
            // BackSide is written only for two-page requests.
            if (ActiveFrontPage == true)
            {
                ListOfRequestInfo[ActiveIndex_INFO].FrontSide = bitmap;
                remove = ListOfRequestView[ActiveIndex_VIEW];
                ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Check);
            }
            else if (ListOfRequestInfo[ActiveIndex_INFO].NumOfPages == 2)
            {
                ListOfRequestInfo[ActiveIndex_INFO].BackSide = bitmap;
                remove = ListOfRequestView[ActiveIndex_VIEW];
                ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Check);
            }

            // Clearing _stream ends zoom and rotation until the next scan is loaded.
            CroppedImage = null;
            ScannedImage = null;
            ViewImage = null;
            _stream = null;

            if (ActiveFrontPage == true && ListOfRequestInfo[ActiveIndex_INFO].NumOfPages == 2)
            {                
                ActiveFrontPage = false;
                ActiveIndex_VIEW++;
                remove = ListOfRequestView[ActiveIndex_VIEW];
                ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Active);
                Level = 1;
            }
            else
            {
                if ((ActiveIndex_INFO) < ListOfRequestInfo.Count - 1) //Index starts by 0 - subtraction
                {                    
                    ActiveFrontPage = true;
                    ActiveIndex_VIEW++;
                    ActiveIndex_INFO++;
                    remove = ListOfRequestView[ActiveIndex_VIEW];
                    ListOfRequestView[ActiveIndex_VIEW] = new RequestView(remove.Name, remove.ReqID, remove.FirstPage, PageStatus.Active);
                    Level = 1;
                }
                else
                {
                    MakeResult();
                    _scanWindow.Close(); //Close scan window   
                }
            }
        }
                
        //Input request - confirm scanned image - No
        public ICommand CommandNO { get; set; }
        /// <summary>
        /// Discards the crop, shows the whole scan again at 100%, clears the rectangle and returns
        /// to level 2 for a new selection.
        /// </summary>
        public void Confirm_NO()
        {
            CroppedImage = null;            
            InitViewImage(ScannedImage);
            RectReset();
            Level = 2;
        }

        //Input Request
        public ICommand Command_IncreaseSize { get; set; }
        public ICommand Command_DecreaseSize { get; set; }
        public ICommand Command_OriginalSize { get; set; }        
        public ICommand Command_SelectScanner { get; set; }
        public ICommand Command_RotateLeft { get; set; }
        public ICommand Command_RotateRight { get; set; }
        public void IncreaseSize() //Input request - zoom in
        {
            // The image grows by 10 only while the result stays within 300; for example, 290
            // becomes 300 and 300 stays as it is.
            if (_currentSize <= (_max - _step))
                SetImage(_currentSize + _step);

            if (GlobalVar.RectIsEnabled == true)
                RectangleZoom(_step);
        }
        public void DecreaseSize() //Input request - zoom out
        {
            // Here the rectangle is scaled before the image is shrunk by 10, and the image shrinks
            // only from 20 or more, so 10 is the lowest zoom.
            if (GlobalVar.RectIsEnabled == true)
                RectangleZoom(-_step);

            if (_currentSize >= (_min + _step))
                SetImage(_currentSize - _step);                      
        }
        public void OriginalSize() //Input request - original zoom 100%
        {            
            // Passing 100 to RectangleZoom below selects its branch that sets the rectangle to the
            // 100% values.
            if (_currentSize != _initSize)
                SetImage(_initSize);

            if (GlobalVar.RectIsEnabled==true)
                RectangleZoom(_initSize);                       
        }
        public void RotateLeft() //Input request - rotate left
        {
            // Rotate270 turns the image 90 degrees counter-clockwise; RotateRight uses Rotate90
            // for clockwise.
            RotateImage(true);
        }
        public void RotateRight() //Input request - rotate right
        {
            RotateImage(false);
        }

        public void SelectScanner_UI()
        {            
            //Get count of scanners
            int count = Scann.GetCountOfScanners();
            //Check devices
            if (count == 0)
            {
                // With no scanners the dialog is not opened and the shown name stays as it was.
                MessageDialog.MessageWarning(Properties.Resources.SCANNER_NOT_FOUND);
                return;
            }            
            Scann.ShowDialogWithScanners();
            // Updates the name on screen after the user picks a scanner.
            ScannerNameUI = Scann.ScannerName;
        }

        #endregion

        #region Others

        private void InitRequest() //Create ListOfRequests allocated from UserControl I.e. List of requests which must be scanned
        {
            int reqID = 0;            
            ListOfRequestView = new ObservableCollection<RequestView>();
            ListOfRequestInfo = new List<RequestInfo>();
            RequestView tempView;
            RequestInfo tempInfo;
                        

            //Crate request view - InfoPage
            foreach (ScanRequest _req in _requestArray)
            {
                //Views of Requests
                //Init ListOfRequestView
                if (_req.NumOfPages == 1) //One page
                {
                    // A request with exactly one page gets one entry; any other page count gets
                    // two entries, marked 1/2 and 2/2, both carrying the same reqID.
                    tempView = new RequestView(_req.Name, reqID, true);
                    ListOfRequestView.Add(tempView);
                }
                else //Two pages
                {
                    tempView = new RequestView(_req.Name + " - 1/2", reqID, true);
                    ListOfRequestView.Add(tempView);
                    tempView = new RequestView(_req.Name + " - 2/2", reqID, false);
                    ListOfRequestView.Add(tempView);
                }
                //Init ListOfRequestInfo
                tempInfo = new RequestInfo(_req.Name, _req.NumOfPages, _req.Color,
                    _req.DPI, _req.MaxSize, _req.Width, _req.Height, reqID, _req.QualityOfJpeg);
                ListOfRequestInfo.Add(tempInfo);

                // reqID counts from 0 in array order, so it equals the request's index in
                // ListOfRequestInfo.
                reqID++;
            }

            //Set as active the first page
            tempView = ListOfRequestView[0];
            // Marks the first entry Active; with an empty request array, this indexing throws
            // ArgumentOutOfRangeException.
            ListOfRequestView[0] = new RequestView(tempView.Name, tempView.ReqID, true, PageStatus.Active);

            //Set the first Request and side of page
            ActiveIndex_INFO = 0;
            ActiveFrontPage = true;
            ActiveIndex_VIEW = 0;
            // Set last, because the Level setter reads ListOfRequestInfo[ActiveIndex_INFO].
            Level = 1;
        }        

        private void Init() //Initialize UIproperties constructor
        {            
            //ComboBox initialize
            List<String> strList = new List<String>();
            // The order of these three items fixes the index mapping used by ColorFlag.
            strList.Add(Properties.Resources.Color_Color);
            strList.Add(Properties.Resources.Color_GrayScale);
            strList.Add(Properties.Resources.Color_BlackWhite);
            Color_ComboList = strList;
            //Label - Current size value
            CurrentSize_View = String.Format("%");
            //Init rectangle on canvas               
            RectReset();            
            // A zero canvas size lasts until SetImage sizes it to the first displayed image.
            CanvasWidth = 0;
            CanvasHeight = 0;
            ScannerSettingIsEnabled = true;                    
        }

        /// <summary>
        /// Builds one ScanResult per request from FrontSide and BackSide in request order,
        /// including skipped requests with whatever those fields hold.
        /// </summary>
        private void MakeResult()
        {
            ResultArray = new ScanResult[ListOfRequestInfo.Count];
            ScanResult temp;
            for (int i = 0; i < ListOfRequestInfo.Count; i++)
            {
                temp = new ScanResult(ListOfRequestInfo[i].FrontSide, ListOfRequestInfo[i].BackSide, true);
                ResultArray[i] = temp;
            }                
            GlobalVar.Results = ResultArray;
        }

        //Scan and rotate
        private void DetectScreenDpi()
        {
            PresentationSource source = PresentationSource.FromVisual(_scanWindow);
            // TransformToDevice holds the screen scale; for example, M11 = 1.25 gives 120 DPI.
            System.Windows.Media.Matrix matrix = source.CompositionTarget.TransformToDevice;

            _screenDpi = new System.Windows.Vector(matrix.M11 * 96, matrix.M22 * 96);            
            // _koefWinDPISize and _mmToPixel change only when a nonzero DPI was read; zero values
            // below fall back to 96.
            if (_screenDpi.X != 0)
            {
                _koefWinDPISize = _screenDpi.X / 96;
                _mmToPixel = ((96 / 2.54) / 10) / _koefWinDPISize;
            }
            _screenDpi.X = (_screenDpi.X == 0) ? 96 : _screenDpi.X;
            _screenDpi.Y = (_screenDpi.Y == 0) ? 96 : _screenDpi.Y;
            // A zero scan DPI makes the image DPI equal the screen DPI, so the decode-size ratio
            // becomes 1.
            _imgDpi.X = (_imgDpi.X == 0) ? _screenDpi.X : _imgDpi.X;
            _imgDpi.Y = (_imgDpi.Y == 0) ? _screenDpi.Y : _imgDpi.Y;
        }
        /// <summary>
        /// A null source only stores a message and leaves the previous _stream and view in place.
        /// Otherwise the source is re-encoded as JPEG into _stream, its size and DPI are recorded,
        /// the screen DPI is read and the image is shown at 100%.
        /// </summary>
        private void InitViewImage(BitmapSource sourceImage)
        {       
            //Initialize image for scanning, rotating by scanned source image
            if (sourceImage == null)
            {                
                GlobalVar.ErrMessage = "Source image is NULL";
                return;
            }
            //Init stream - save decompressed scanned image into stream
            byte[] bitmap = GetBytesFromBitmapSource(sourceImage);
            _stream = new MemoryStream(bitmap);

            //Fit to screen resolution
            _imgDpi = new System.Windows.Vector(DPI, DPI);
            // BitmapSource.Width and Height are in device-independent units, not pixels.
            _imgSize = new System.Windows.Size(sourceImage.Width, sourceImage.Height);
            DetectScreenDpi();
            SetImage(_initSize);
        }
        /// <summary>
        /// Resets zoom to 100 and decodes _stream rotated, then passes the result through
        /// InitViewImage. That re-encodes it as the new source for zoom and crop, and the rectangle
        /// is cleared.
        /// </summary>
        private void RotateImage(bool left)
        {
            if (_stream == null) return;            
                _currentSize = GlobalVar.CurrentZoomSize = _initSize;                        
            _stream.Position = 0;

            double pixelWidth = ((_imgDpi.X / _screenDpi.X) * _imgSize.Width) * _currentSize / 100;
            double pixelHeight = ((_imgDpi.Y / _screenDpi.Y) * _imgSize.Height) * _currentSize / 100;

            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // OnLoad reads the whole stream during EndInit, which lets _stream be repositioned and
            // reused for each decode.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.StreamSource = _stream;            
            bi.DecodePixelWidth = (int)Math.Round(pixelWidth, 0, MidpointRounding.AwayFromZero);
            bi.DecodePixelHeight = (int)Math.Round(pixelHeight, 0, MidpointRounding.AwayFromZero);
            if (left) bi.Rotation = Rotation.Rotate270;
            else bi.Rotation = Rotation.Rotate90;
            bi.EndInit();

            //Confirm page
            if (Level == 3)
            {
                // On level 3 the cropped image is rotated; otherwise the full scan is.
                CroppedImage = bi;
                InitViewImage(CroppedImage);
            }
            //Scan page
            else
            {
                ScannedImage = bi;
                InitViewImage(ScannedImage);
            }            
            RectReset();
        }
        /// <summary>
        /// Decodes _stream at the requested zoom; for example, DPI 300, screen 96, source width 800
        /// and zoom 50 give 300 / 96 * 800 * 50 / 100 = 1250 pixels.
        /// </summary>
        private void SetImage(int currentSize)
        {            
            if (_stream == null) return;
            
                // GlobalVar.CurrentZoomSize shares the zoom with the views.
                _currentSize = GlobalVar.CurrentZoomSize = currentSize;                        
            _stream.Position = 0;
            
            double pixelWidth = ((_imgDpi.X / _screenDpi.X) * _imgSize.Width) * _currentSize / 100;
            double pixelHeight = ((_imgDpi.Y / _screenDpi.Y) * _imgSize.Height) * _currentSize / 100;

            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.StreamSource = _stream;
            bi.DecodePixelWidth = (int)Math.Round(pixelWidth, 0, MidpointRounding.AwayFromZero);
            bi.DecodePixelHeight = (int)Math.Round(pixelHeight, 0, MidpointRounding.AwayFromZero);
            bi.EndInit();

            ViewImage = bi;
            // The canvas follows the displayed image size, so the rectangle and the strips around
            // it are measured against it.
            CanvasWidth = bi.Width;
            CanvasHeight = bi.Height;
            CurrentSize_View = _currentSize.ToString("D") + "%"; 
        }
        private void RectangleZoom(int value)
        {
            // No rectangle change when zoom is at 10 or 300.
            if ((_currentSize == _max) || (_currentSize == _min))
                return;

            //Calculate zoom size
            GlobalVar.Calculate100PercentSize();
            
            if (value == -_step)
            {
                // A step of 10 adds or removes one tenth of the 100% rectangle, since 100 / 10 =
                // 10; for example, RectWidth100 = 200 changes the width by 20.
                RectWidth -= GlobalVar.RectWidth100 / (_initSize / _step);
                RectHeight -= GlobalVar.RectHeight100 / (_initSize / _step);
                RectLeft -= GlobalVar.RectLeft100 / (_initSize / _step);
                RectTop -= GlobalVar.RectTop100 / (_initSize / _step);
                return;
            }
            if (value == _step)
            {
                RectWidth += GlobalVar.RectWidth100 / (_initSize / _step);
                RectHeight += GlobalVar.RectHeight100 / (_initSize / _step);
                RectLeft += GlobalVar.RectLeft100 / (_initSize / _step);
                RectTop += GlobalVar.RectTop100 / (_initSize / _step);
                return;
            }
            else
            {
                // Any value other than plus or minus 10, such as 100 from OriginalSize, sets the
                // rectangle to its 100% values.
                RectWidth = GlobalVar.RectWidth100;
                RectHeight = GlobalVar.RectHeight100;
                RectLeft = GlobalVar.RectLeft100;
                RectTop = GlobalVar.RectTop100;
            }
        }
        private void RectReset()
        {            
            RectVisibility = Visibility.Hidden;
            // Zero width and height also make RectEnabled hidden.
            RectHeight = RectWidth = RectTop = RectLeft = 0;
            GlobalVar.RectWidth100 = GlobalVar.RectHeight100 = GlobalVar.RectLeft100 = GlobalVar.RectTop100 = 0;
            GlobalVar.RectHeightCapture = GlobalVar.RectWidthCapture = GlobalVar.RectLeftCapture = GlobalVar.RectTopCapture = 0;
        }
        private void RectSetDefaultValue()
        {
            // Converts the request's millimetre size to canvas units; for example, 85 mm at 3.78
            // per mm gives 321.
            int reqWidth = (int)(ListOfRequestInfo[ActiveIndex_INFO].Width * _mmToPixel);
            int reqHeight = (int)(ListOfRequestInfo[ActiveIndex_INFO].Height * _mmToPixel);

            // If the request is larger than the canvas in either direction, no default rectangle
            // is set.
            if ((reqWidth > CanvasWidth) || (reqHeight > CanvasHeight))
            {                
                RectWidth = GlobalVar.RectWidthCapture = 0;
                RectHeight = GlobalVar.RectHeightCapture = 0;
            }           
            else
            {   
                RectWidth = GlobalVar.RectWidthCapture = reqWidth;
                RectHeight = GlobalVar.RectHeightCapture = reqHeight;
            }
            
            RectTop = GlobalVar.RectTopCapture = 0;
            RectLeft = GlobalVar.RectLeftCapture = 0;
            GlobalVar.CaptureZoomSize = _initSize;

            // A zero size, from an oversized or zero-sized request, keeps the rectangle hidden.
            if (RectWidth == 0 || RectHeight == 0)
            {
                RectWidth = 0;
                RectHeight = 0;               
            }
            else
            {
                RectVisibility = Visibility.Visible;
            }
        }

        //Convert BitmapSource to byte[] 
        private byte[] GetBytesFromBitmapSource(BitmapSource bmp)
        {
            // Gets BitmapSource, Returns array of bytes

            if (bmp == null)
            {                
                GlobalVar.ErrMessage = "BitmapSource is NULL";
                return null;
            }

            JpegBitmapEncoder encoder;
            try
            {
                //Quality of Jpeg from the request (1..100), otherwise 75
                encoder = new JpegBitmapEncoder();
                // The quality comes from the current request; values outside 1..100 use 75.
                int quality = ListOfRequestInfo[ActiveIndex_INFO].QualityOfJpeg;
                if ((quality >= 1) && (quality <= 100))
                    encoder.QualityLevel = quality;
                else
                    encoder.QualityLevel = 75;

                encoder.Frames.Add(BitmapFrame.Create(bmp));
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                // Any encoding failure is stored as text in GlobalVar.ErrMessage and rethrown as
                // CONVERSION_FAILED.
                GlobalVar.ErrMessage = e.Message;
                throw new ScanLibraryException(ScanLibraryException.HResultCodes.CONVERSION_FAILED);
            }
        }
        //Check if size of Jpeg is OK - continue with processing
        //If rerturn average size in KB of JPEG is invalid return false
        private bool SizeOfJpegIsOK(byte[] bitmap, int maxSize)
        {
            // Integer division truncates the size: 511,999 bytes is 499 KB and passes a limit of
            // 500, while 512,000 bytes is 500 KB and fails. A null array throws inside the try and
            // yields false.
            try
            {
                //Size of the Jpeg as it is stored
                double sizeInKB = bitmap.Length / (1024);

                if (sizeInKB < maxSize)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                GlobalVar.ErrMessage = e.Message;
                return false;
            }

        }

        #endregion
    }
}
