/*
 * Loads a photo into a WPF dialog, runs face, people or vehicle detection on it through CODHelper,
 * and frames the chosen detection on a canvas. A photo arrives through a constructor, through
 * UploadFile (which only raises OnSelectPhoto for the view), or through TrackingImage.
 * TrackingImage and RotateImage copy or re-encode the photo into a temporary file, run GetTracking
 * on that file, then delete it. Setting DetectFaceItemSelected runs SelectionChangePreviewImage,
 * which calls the CheckArea method for _SystemType; the face path draws on the bound Rectangle
 * itself, while the people and vehicle paths pass their rectangle to the view through
 * OnHandleDrawRectangle. _RotationFileName and _CurrenRotation are shared across these steps, and
 * SetImageControl must run before any frame is drawn, because the mask methods read the canvas and
 * rectangle it stores.
 */
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Rectangle = System.Windows.Shapes.Rectangle;
using Path = System.IO.Path;
using Brushes = System.Windows.Media.Brushes;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Every command is built with a can-execute predicate that returns true, so the view model
    /// never disables a button; handlers check state themselves, as Clear does with
    /// IsGettingFaceDetect. Results leave through events: OnSelectPhoto for a picked file,
    /// OnHandleDrawRectangle for people and vehicle frames, OnHandleVisibleWarningMessageV2 for
    /// size warnings and OnHandleInsertDetectImage for the confirmed selection.
    /// </summary>
    public class NewRegistrationViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Delegate shapes for the events below; the view subscribes to them and does the work that
        /// needs UI elements, such as loading a picked file onto its canvas or drawing a frame.
        /// </summary>
        public delegate void OnSelectImageEventHandler(DetectObject detectVehicleItem);
        public delegate void OnSelectPhotoEventHandler(string fileName, Canvas imageCanvas, Rectangle faceRectangle);
        public delegate void OnHandleInsertDetectImageEventHandler(DetectObject itemDetectFace);
        public delegate void OnSuitableExampleClosingEventHandler();

        public delegate void OnPhotoSimilarityValueChangedEventHandler(int value);
        public delegate void OnHandleVisibleWarningMessageEventHandler();
        public delegate void OnHandleVisibleWarningMessageV2EventHandler(string message);
        public delegate void OnHandleDrawRectangleEventHandler(double rectWidth, double rectHeight, double rectLeft, double rectTop);

        /// <summary>
        /// Each constructor wires these to the private handler with the matching name; the handlers
        /// cast the command parameter to the type they need.
        /// </summary>
        public ICommand ImageGuidelinesPreviewMouseDownCommand { get; set; }
        public ICommand UploadFileCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand PreviewMouseLeftButtonDownCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand OpenSuitableExampleCommand { get; set; }
        public ICommand RotateCommand { get; set; }
        public ICommand MaximizeCommand { get; set; }
        public ICommand MinimizeCommand { get; set; }
        public ICommand RestoreCommand { get; set; }
        public ICommand WindowHeaderMouseLeftButtonDownCommand { get; set; }
        public event OnSelectImageEventHandler OnSelectImage;
        public event OnHandleVisibleWarningMessageEventHandler OnHandleVisibleWarningMessage;
        public event OnSuitableExampleClosingEventHandler OnSuitableExampleClosing;

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        public event OnSelectPhotoEventHandler OnSelectPhoto;
        public event OnHandleInsertDetectImageEventHandler OnHandleInsertDetectImage;
        public event OnPhotoSimilarityValueChangedEventHandler OnPhotoSimilarityValueChanged;
        public event OnHandleVisibleWarningMessageV2EventHandler OnHandleVisibleWarningMessageV2;
        public event OnHandleDrawRectangleEventHandler OnHandleDrawRectangle;

        private string _Title;
        private int _PhotoSimilarity;
        private ObservableCollection<DetectObject> _DetectImageData;
        private ImageSource _PreviewImage;
        private ObservableCollection<DetectObject> _DetectFaceImageList;
        private DetectObject _DetectFaceItemSelected;
        private bool _IsShowFaceImageList;
        private bool _IsLoadingDetectFace;
        /// <summary>
        /// True when the preview comes from an in-memory image or a chosen detection rather than a
        /// file just loaded. In that state RotateImage clears the frame instead of reloading from
        /// _OriginalFileName, and TrackingImage frames the current selection before it detects.
        /// </summary>
        private bool _IsCheckArea;
        private bool _IsNoSuitableFaceWasDetected;
        private bool _IsGettingFaceDetect;
        private string _FaceNotMeetRecommendedPixelMessages;
        private bool _IsImageDragVisibility;
        private bool _IsTextDragVisibility;
        private bool _IsTextOrVisibility;
        private bool _IsUploadFileBtnVisibility;
        private bool _DisposedValue;

        private Canvas _ImageCanvas;
        private Rectangle _FaceRectangle;
        private ImageSource _ImageSource;
        /// <summary>
        /// Detection box of the item being framed, in source-pixel coordinates. The CheckArea
        /// methods fill it and the SetEyeMask methods read it, so it must be set before they run;
        /// Dispose disposes it.
        /// </summary>
        private RegEye Eye;
        /// <summary>
        /// Set only by the constructor that takes detectType; the other constructors leave it at
        /// the enum's default value.
        /// </summary>
        private readonly Constants.SystemType _SystemType;
        /// <summary>
        /// Rotation that the preview and temporary file currently carry: LoadImageFile records the
        /// rotation it applied, SetupMetadataOnImage moves it one quarter turn on, and
        /// SelectionChangePreviewImage resets it to Rotate0.
        /// </summary>
        private Rotation _CurrenRotation;

        /// <summary>
        /// Last frame computed by SetEyeMaskPeople or SetEyeMaskVehicle, in canvas units. Width and
        /// height pass through Convert.ToInt32, which rounds half to even, so 150.5 becomes 150 and
        /// 151.5 becomes 152; left and top keep their fractions.
        /// </summary>
        public double RectangleWidth = default, RectangleHeight = default;
        public double RectangleLeft = default, RectangleTop = default;

        /// <summary>
        /// Last size warning from the people or vehicle path; it is empty when the selection is
        /// wide enough.
        /// </summary>
        public string DetectImageWarningMessage;

        /// <summary>
        /// True only while ZoomValue raises PropertyChanged, so handlers can tell a slider change
        /// from other updates; the setter resets it to false as soon as the handlers return.
        /// </summary>
        public bool IsSliderValueChanged { get; set; } = false;
        public ObservableCollection<DetectObject> DetectImageData
        {
            get => _DetectImageData;
            set
            {
                _DetectImageData = value;
                OnPropertyChanged("DetectImageData");
            }
        }
        public ImageSource PreviewImage
        {
            get => _PreviewImage;
            set
            {
                _PreviewImage = value;
                OnPropertyChanged("PreviewImage");

                // Null means no image is shown, so IsInitializeDefault follows it; the reset to
                // null in Dispose turns it back on.
                IsInitializeDefault = _PreviewImage == null;
            }
        }
        public ObservableCollection<DetectObject> DetectFaceImageList
        {
            get => _DetectFaceImageList;
            set
            {
                _DetectFaceImageList = value;
                OnPropertyChanged("DetectFaceImageList");
            }
        }
        public short TotalDetectedFace
        {
            get => _TotalDetectedFace;
            set
            {
                _TotalDetectedFace = value;
                OnPropertyChanged("TotalDetectedFace");
            }
        }
        /// <summary>
        /// The setter runs SelectionChangePreviewImage synchronously, which can redraw the frame
        /// and raise OnSelectImage. CheckAreaFaceImage stores its result in _DetectFaceItemSelected
        /// directly, so it raises no PropertyChanged and does not re-enter that method.
        /// </summary>
        public DetectObject DetectFaceItemSelected { get => _DetectFaceItemSelected;
            set
            {
                _DetectFaceItemSelected = value;
                OnPropertyChanged("DetectFaceItemSelected");

                SelectionChangePreviewImage();
            }
        }
        public bool IsShowFaceImageList { get => _IsShowFaceImageList;
            set
            {
                _IsShowFaceImageList = value;
                OnPropertyChanged("IsShowFaceImageList");
            }
        }
        public bool IsLoadingDetectFace { get => _IsLoadingDetectFace;
            set
            {
                _IsLoadingDetectFace = value;
                OnPropertyChanged("IsLoadingDetectFace");
            }
        }
        public bool IsCheckArea { get => _IsCheckArea;
            set
            {
                _IsCheckArea = value;
                OnPropertyChanged("IsCheckArea");
            }
        }
        public bool IsNoSuitableFaceWasDetected { get => _IsNoSuitableFaceWasDetected;
            set
            {
                _IsNoSuitableFaceWasDetected = value;
                OnPropertyChanged("IsNoSuitableFaceWasDetected");
            }
        }
        public bool IsGettingFaceDetect { get => _IsGettingFaceDetect;
            set
            {
                _IsGettingFaceDetect = value;
                OnPropertyChanged("IsGettingFaceDetect");
            }
        }
        public bool IsVisibleRestore { get => _IsVisibleRestore;
            set
            {
                _IsVisibleRestore = value;
                OnPropertyChanged("IsVisibleRestore");
            }
        }
        public bool IsVisibleMaximize { get => _IsVisibleMaximize;
            set
            {
                _IsVisibleMaximize = value;
                OnPropertyChanged("IsVisibleMaximize");
            }
        }
        /// <summary>
        /// Starts at 7, and Clear sets it back to 7.
        /// </summary>
        public int ZoomValue { get => _ZoomValue;
            set
            {
                _ZoomValue = value;
                IsSliderValueChanged = true;
                OnPropertyChanged("ZoomValue");
                IsSliderValueChanged = false;

            }
        }
        public double ZoomImage { get; set; }
        public bool IsUploadPhotoControl { get; set; } = false;
        public bool CanRotateImage
        { get => _CanRotateImage;
            set
            {
                _CanRotateImage = value;
                OnPropertyChanged("CanRotateImage");
            }
        }
        public int PhotoSimilarity
        {
            get => _PhotoSimilarity;
            set
            {
                // Raises its own event instead of PropertyChanged, so bindings to PhotoSimilarity
                // are not refreshed by this setter.
                _PhotoSimilarity = value;
                OnPhotoSimilarityValueChanged?.Invoke(value);
            }
        }
        public bool IsVisibleFaceNotMeetRecommendedPixelMessages
        {
            get => _IsVisibleFaceNotMeetRecommendedPixelMessages;
            set
            {
                _IsVisibleFaceNotMeetRecommendedPixelMessages = value;
                OnPropertyChanged("IsVisibleFaceNotMeetRecommendedPixelMessages");
            }
        }
        public string FaceNotMeetRecommendedPixelMessages
        {
            get => _FaceNotMeetRecommendedPixelMessages;
            set
            {
                _FaceNotMeetRecommendedPixelMessages = value;
                OnPropertyChanged("FaceNotMeetRecommendedPixelMessages");
            }
        }
        public bool IsImageDragVisibility
        {
            get => _IsImageDragVisibility;
            set
            {
                _IsImageDragVisibility = value;
                OnPropertyChanged("IsImageDragVisibility");
            }
        }
        public bool IsTextDragVisibility
        {
            get => _IsTextDragVisibility;
            set
            {
                _IsTextDragVisibility = value;
                OnPropertyChanged("IsTextDragVisibility");
            }
        }
        public bool IsTextOrVisibility
        {
            get => _IsTextOrVisibility;
            set
            {
                _IsTextOrVisibility = value;
                OnPropertyChanged("IsTextOrVisibility");
            }
        }
        public bool IsUploadFileBtnVisibility
        {
            get => _IsUploadFileBtnVisibility;
            set
            {
                _IsUploadFileBtnVisibility = value;
                OnPropertyChanged("IsUploadFileBtnVisibility");
            }
        }

        /// <summary>
        /// _OriginalFileName is the user's file and is only read or copied. _RotationFileName holds
        /// the temporary copy while TrackingImage or RotateImage runs and is empty otherwise; while
        /// it is set, the CheckArea methods read their bitmap from that file.
        /// </summary>
        private string _OriginalFileName = string.Empty;
        private string _RotationFileName = string.Empty;

        /// <summary>
        /// Target size for the face preview resize in CheckAreaFaceImage; SetImageControl replaces
        /// each value when the canvas has a positive explicit Width or Height.
        /// </summary>
        public int ImageMaxWidth = 380;
        public int ImageMaxHeight = 202;

        private short _TotalDetectedFace = 0;
        private bool _IsVisibleRestore = false;
        private bool _IsVisibleMaximize = true;
        private int _ZoomValue = 7;
        private bool _CanRotateImage = false;
        
        private bool _IsVisibleFaceNotMeetRecommendedPixelMessages = false;

        private bool _IsInitializeDefault = true;
        public bool IsInitializeDefault
        {
            get
            {
                return _IsInitializeDefault;
            }

            set
            {
                _IsInitializeDefault = value;
                OnPropertyChanged("IsInitializeDefault");
            }
        }

        /// <summary>
        /// Gates OnSelectImage for People selections; Face selections are gated by
        /// IsUploadPhotoControl instead.
        /// </summary>
        public bool IsOnSelectImage = false;

        /// <summary>
        /// Used when no photo is known yet. The drag and upload prompts start visible, and the
        /// backing fields are written directly, so no PropertyChanged fires during construction.
        /// </summary>
        public NewRegistrationViewModel()
        {
            _IsImageDragVisibility = true;
            _IsTextDragVisibility = true;
            _IsTextOrVisibility = true;
            _IsUploadFileBtnVisibility = true;
            ImageGuidelinesPreviewMouseDownCommand = new RelayCommand<object>((param) => true, (param) => ImageGuidelines_PreviewMouseDown());
            UploadFileCommand = new RelayCommand<object>((param) => true, (param) => UploadFile(param));
            ClearCommand = new RelayCommand<object>((param) => true, (param) => Clear(param));
            PreviewMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => RotateImage_PreviewMouseLeftButtonDown());
            CancelCommand = new RelayCommand<object>((param) => true, (param) => OnCancel(param));
            OkCommand = new RelayCommand<object>((param) => true, (param) => OnOk(param));
            OpenSuitableExampleCommand = new RelayCommand<object>((param) => true, (param) => OpenSuitableExample(param));
            RotateCommand = new RelayCommand<object>((param) => true, (param) => RotateImage());
            MaximizeCommand = new RelayCommand<object>((param) => true, (param) => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>((param) => true, (param) => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>((param) => true, (param) => RestoreWindow(param));
            WindowHeaderMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => WindowHeaderMouseLeftButtonDown(param));
        }

        /// <summary>
        /// Takes an image that is already decoded. _IsCheckArea is true, so later TrackingImage and
        /// RotateImage calls frame the current selection and clear the mask instead of reloading
        /// from disk.
        /// </summary>
        public NewRegistrationViewModel(ImageSource bmpSource)
        {
            _IsCheckArea = true;
            // The loading flags are set and cleared inside the constructor, so the view only ever
            // sees them as false.
            _IsLoadingDetectFace = true;
            _IsGettingFaceDetect = true;

            _ImageSource = bmpSource;
            // Assigned through the property, so IsInitializeDefault becomes false unless bmpSource
            // is null.
            PreviewImage = bmpSource;
            _IsLoadingDetectFace = false;
            _IsGettingFaceDetect = false;

            if (_DetectFaceImageList == null)
            {
                _DetectFaceImageList = new ObservableCollection<DetectObject>();
            }

            ImageGuidelinesPreviewMouseDownCommand = new RelayCommand<object>((param) => true, (param) => ImageGuidelines_PreviewMouseDown());
            UploadFileCommand = new RelayCommand<object>((param) => true, (param) => UploadFile(param));
            ClearCommand = new RelayCommand<object>((param) => true, (param) => Clear(param));
            PreviewMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => RotateImage_PreviewMouseLeftButtonDown());
            CancelCommand = new RelayCommand<object>((param) => true, (param) => OnCancel(param));
            OkCommand = new RelayCommand<object>((param) => true, (param) => OnOk(param));
            OpenSuitableExampleCommand = new RelayCommand<object>((param) => true, (param) => OpenSuitableExample(param));
            RotateCommand = new RelayCommand<object>((param) => true, (param) => RotateImage());
            MaximizeCommand = new RelayCommand<object>((param) => true, (param) => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>((param) => true, (param) => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>((param) => true, (param) => RestoreWindow(param));
            WindowHeaderMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => WindowHeaderMouseLeftButtonDown(param));
        }

        /// <summary>
        /// A call with only a file name and a canvas binds to this overload, because C# prefers the
        /// candidate that needs no default arguments. It fills _DetectFaceImageList, leaves
        /// _DetectImageData null until GetTracking creates it, and leaves _SystemType at its
        /// default.
        /// </summary>
        public NewRegistrationViewModel(string filename, Canvas imageCanvas)
        {
            _IsCheckArea = false;
            _OriginalFileName = filename;
            // This may run before the canvas is laid out; LoadImageFile then gets zero ActualWidth
            // and ActualHeight and falls back to 380 by 288.
            PreviewImage = LoadImageFile(filename, Rotation.Rotate0, imageCanvas);

            if (_DetectFaceImageList == null)
            {
                _DetectFaceImageList = new ObservableCollection<DetectObject>();
            }

            CanRotateImage = true;

            ImageGuidelinesPreviewMouseDownCommand = new RelayCommand<object>((param) => true, (param) => ImageGuidelines_PreviewMouseDown());
            UploadFileCommand = new RelayCommand<object>((param) => true, (param) => UploadFile(param));
            ClearCommand = new RelayCommand<object>((param) => true, (param) => Clear(param));
            PreviewMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => RotateImage_PreviewMouseLeftButtonDown());
            CancelCommand = new RelayCommand<object>((param) => true, (param) => OnCancel(param));
            OkCommand = new RelayCommand<object>((param) => true, (param) => OnOk(param));
            OpenSuitableExampleCommand = new RelayCommand<object>((param) => true, (param) => OpenSuitableExample(param));
            RotateCommand = new RelayCommand<object>((param) => true, (param) => RotateImage());
            MaximizeCommand = new RelayCommand<object>((param) => true, (param) => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>((param) => true, (param) => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>((param) => true, (param) => RestoreWindow(param));
            WindowHeaderMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => WindowHeaderMouseLeftButtonDown(param));
        }

        /// <summary>
        /// Sets _SystemType, which picks the GetTracking detector index and the CheckArea method a
        /// selection uses. The image comes from a file, so _IsCheckArea starts false and
        /// RotateImage reloads the preview from _OriginalFileName.
        /// </summary>
        public NewRegistrationViewModel(string filename, Canvas imageCanvas, Constants.SystemType detectType = Constants.SystemType.Face)
        {
            _IsCheckArea = false;
            _OriginalFileName = filename;
            PreviewImage = LoadImageFile(filename, Rotation.Rotate0, imageCanvas);

            if (_DetectImageData == null)
            {
                _DetectImageData = new ObservableCollection<DetectObject>();
            }

            CanRotateImage = true;

            _SystemType = detectType;

            ImageGuidelinesPreviewMouseDownCommand = new RelayCommand<object>((param) => true, (param) => ImageGuidelines_PreviewMouseDown());
            UploadFileCommand = new RelayCommand<object>((param) => true, (param) => UploadFile(param));
            ClearCommand = new RelayCommand<object>((param) => true, (param) => Clear(param));
            PreviewMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => RotateImage_PreviewMouseLeftButtonDown());
            CancelCommand = new RelayCommand<object>((param) => true, (param) => OnCancel(param));
            OkCommand = new RelayCommand<object>((param) => true, (param) => OnOk(param));
            OpenSuitableExampleCommand = new RelayCommand<object>((param) => true, (param) => OpenSuitableExample(param));
            RotateCommand = new RelayCommand<object>((param) => true, (param) => RotateImage());
            MaximizeCommand = new RelayCommand<object>((param) => true, (param) => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>((param) => true, (param) => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>((param) => true, (param) => RestoreWindow(param));
            WindowHeaderMouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => WindowHeaderMouseLeftButtonDown(param));
        }

        /// <summary>
        /// Returns a frozen preview of the file at path, rotated and resized to the canvas. The
        /// file is drawn into a new Bitmap and the loaded image is disposed at once, so the file is
        /// not held open; the rotation is applied to that copy and recorded in _CurrenRotation.
        /// </summary>
        public BitmapSource LoadImageFile(string path, Rotation rotation, Canvas imageCanvas)
        {
            System.Drawing.Image image = System.Drawing.Image.FromFile(path);
            Bitmap input = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(input))
            {
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            image.Dispose();

            // Rotate0 leaves the bitmap as drawn.
            if (rotation == Rotation.Rotate90)
            {
                input.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            else if (rotation == Rotation.Rotate180)
            {
                input.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }
            else if (rotation == Rotation.Rotate270)
            {
                input.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }

            _CurrenRotation = rotation;
            BitmapImage bmpSource = new BitmapImage();
            using (MemoryStream memory = new MemoryStream())
            {
                // Encoding to PNG in memory and loading with OnLoad makes the BitmapImage read
                // every byte before the stream is disposed at the end of the using block; Freeze
                // then lets the image be used from threads other than the one that made it.
                input.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0L;
                bmpSource.BeginInit();
                bmpSource.StreamSource = memory;
                bmpSource.CacheOption = BitmapCacheOption.OnLoad;
                bmpSource.EndInit();
            }
            bmpSource.Freeze();

            // ActualWidth and ActualHeight are zero before layout, and the fallbacks keep the
            // resize from getting a zero size. On a canvas laid out at 500 by 300, the resize
            // target is 500 by 300.
            double canvasWidth = imageCanvas.ActualWidth;
            double canvasHeight = imageCanvas.ActualHeight;
            if (canvasWidth == 0)
                canvasWidth = 380;
            if (canvasHeight == 0)
                canvasHeight = 288;

            System.Drawing.Image resize = BaseViewModel.ResizeImage(BaseViewModel.ConvertBitmapFromSource(bmpSource), new System.Drawing.Size((int)canvasWidth, (int)canvasHeight));

            bmpSource = BaseViewModel.BitmapToImageSource((Bitmap)resize);
            return bmpSource;
        }

        /// <summary>
        /// Stores the canvas and rectangle that the mask methods draw on. Width and Height here are
        /// the explicit sizes, which WPF leaves as NaN when unset; NaN &gt; 0 is false, so the 380
        /// by 202 defaults stay.
        /// </summary>
        public void SetImageControl(Canvas imageCanvas, Rectangle faceRectangle)
        {
            _ImageCanvas = imageCanvas;
            _FaceRectangle = faceRectangle;

            if (imageCanvas.Width > 0)
            {
                ImageMaxWidth = (int)imageCanvas.Width;
            }

            if (imageCanvas.Height > 0)
            {
                ImageMaxHeight = (int)imageCanvas.Height;
            }
        }

        /// <summary>
        /// Runs detection on filename and replaces DetectImageData with the results. The detector
        /// index is 0 for People, 1 for Face and 2 for Vehicle; any other _SystemType skips
        /// detection and leaves DetectImageData untouched. Failures, including ones from the
        /// awaited call, are logged and swallowed, so callers carry on and clear
        /// IsGettingFaceDetect.
        /// </summary>
        private async Task GetTracking(string filename)
        {
            try
            {
                IsNoSuitableFaceWasDetected = false;

                if (_SystemType is Constants.SystemType.People || _SystemType is Constants.SystemType.Face || _SystemType is Constants.SystemType.Vehicle)
                {
                    int index = 0;
                    if (_SystemType is Constants.SystemType.Face)
                    {
                        index = 1;
                    }

                    if (_SystemType is Constants.SystemType.Vehicle)
                    {
                        index = 2;
                    }

                    if (DetectImageData == null)
                    {
                        DetectImageData = new ObservableCollection<DetectObject>();
                    }

                    // Cleared before the await, so a bound list shows empty while detection runs.
                    DetectImageData.Clear();

                    var detectData = await CODHelper.GetTrackingFromFile(filename, index);

                    if (detectData != null && detectData.Any())
                    {
                        foreach (var item in detectData)
                        {
                            DetectImageData.Add(item);
                        }
                    }

                    // The count is cast to short. When nothing is found, IsShowFaceImageList is
                    // left as it was and IsNoSuitableFaceWasDetected is set instead.
                    TotalDetectedFace = (short)DetectImageData.Count;
                    if (DetectImageData != null && DetectImageData.Count > 0)
                    {
                        IsShowFaceImageList = true;
                    }
                    else
                    {
                        IsNoSuitableFaceWasDetected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Reacts to a new selection. It shows or hides the small-face warning, clears the old
        /// frame, resets rotation and passes the item's image to the CheckArea method for
        /// _SystemType. A null selection does nothing, which is what happens when Dispose clears
        /// it.
        /// </summary>
        private void SelectionChangePreviewImage()
        {
            if (DetectFaceItemSelected != null)
            {
                // FaceWidth is a string and must parse as an int when present. A width of 75 or
                // less warns, so "75" shows the message and "76" hides it; the format gets a line
                // break as its first argument and the width as its second.
                if (DetectFaceItemSelected.FaceWidth != null && int.Parse(DetectFaceItemSelected.FaceWidth) <= 75)
                {
                    FaceNotMeetRecommendedPixelMessages = string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.FaceNotMeetRecommendedPixelMessages, "\r\n", DetectFaceItemSelected.FaceWidth);
                    this.IsVisibleFaceNotMeetRecommendedPixelMessages = true;
                    OnHandleVisibleWarningMessage?.Invoke();
                }
                else
                {
                    this.IsVisibleFaceNotMeetRecommendedPixelMessages = false;
                }

                this.IsCheckArea = true;
                this.ResetEyeMask();
                // The detected crop is shown unrotated, so rotation starts again from Rotate0.
                _CurrenRotation = Rotation.Rotate0;

                // Only the Face path uses this decoded base64 bitmap; People and Vehicle pass the
                // item's FaceImage instead.
                BitmapSource convert = BaseViewModel.Base64ToImage(DetectFaceItemSelected.Base64DetectFaceItem);

                switch (_SystemType)
                {
                    case Constants.SystemType.Face:
                        CheckAreaFaceImage(convert, DetectFaceItemSelected, true);
                        break;
                    case Constants.SystemType.People:
                        CheckAreaPeopleImage(DetectFaceItemSelected.FaceImage, DetectFaceItemSelected, true);
                        break;
                    case Constants.SystemType.Vehicle:
                        CheckAreaVehicleImage(DetectFaceItemSelected.FaceImage, DetectFaceItemSelected, true);
                        break;
                }

                // Face selections raise OnSelectImage at once, and only inside the upload photo
                // control.
                if (IsUploadPhotoControl && _SystemType.Equals(Constants.SystemType.Face))
                {
                    OnSelectImage?.Invoke(_DetectFaceItemSelected);
                }
                if (_SystemType.Equals(Constants.SystemType.People) && IsOnSelectImage)
                {
                    // People selections raise it through InvokeAsync, so handlers run after the
                    // current dispatcher work, including the rest of this setter, has finished.
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        OnSelectImage?.Invoke(_DetectFaceItemSelected);
                    });
                }
                // Rotation is switched off once a detection has been chosen.
                CanRotateImage = false;
            }
        }

        /// <summary>
        /// Frames the chosen vehicle on the canvas and warns when it is narrower than 112 pixels.
        /// The frame and the warning only happen when a backing file exists and DetectImageData
        /// holds items, so a direct call before tracking does nothing visible. A bitmap read from
        /// _RotationFileName is disposed before the method returns.
        /// </summary>
        public void CheckAreaVehicleImage(ImageSource image, DetectObject detectedFaceItem, bool isSelectFaceDetect = false)
        {
            string faceFile = string.Empty;
            System.Drawing.Bitmap obmpR = null;
            try
            {
                // With no rotation file, the passed image is written to a temp file whose name
                // comes back through ref; with one, the bitmap is read from that file. In both
                // cases obmpR is the scale source and is disposed in finally.
                if (string.IsNullOrEmpty(_RotationFileName))
                {
                    string fileDetectImageName = isSelectFaceDetect ? "detect_face_select.bmp" : "detect_face_area.bmp";

                    obmpR = Utilities.SaveDetectTempFile(image, ref fileDetectImageName);

                    faceFile = fileDetectImageName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(_RotationFileName))
                    {
                        obmpR = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(_RotationFileName);
                    }

                    faceFile = _RotationFileName;
                }

                if (!string.IsNullOrEmpty(faceFile) && File.Exists(faceFile) && DetectImageData != null && DetectImageData.Count > 0)
                {
                    // The item's coordinate strings must parse as ints. A bad value throws and is
                    // logged, and Eye keeps its previous value because the initializer never
                    // completes.
                    Eye = new RegEye
                    {
                        FacePosX = int.Parse(detectedFaceItem.FaceCoordinateX),
                        FacePosY = int.Parse(detectedFaceItem.FaceCoordinateY),
                        FacePosW = int.Parse(detectedFaceItem.FaceWidth),
                        FacePosH = int.Parse(detectedFaceItem.FaceHeight),
                        ScaleX = detectedFaceItem.ScaleX,
                        ScaleY = detectedFaceItem.ScaleY
                    };

                    // Dispatcher.Invoke is synchronous, so the bitmap is still alive while the
                    // mask is computed; finally disposes it only afterwards.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (obmpR != null)
                        {
                            SetEyeMaskVehicle(obmpR);
                        }
                    });

                    this.DetectImageWarningMessage = int.Parse(detectedFaceItem.FaceWidth) < 112 ? string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.SelectedVehicleSizeWarningMessage, detectedFaceItem.FaceWidth) : string.Empty;
                    // Raised even when the message is empty, so the view can hide an earlier
                    // warning.
                    OnHandleVisibleWarningMessageV2?.Invoke(this.DetectImageWarningMessage);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                obmpR?.Dispose();
            }
        }

        /// <summary>
        /// Maps the vehicle box from source pixels to canvas units with one uniform scale and
        /// clamps it inside the canvas. The bitmap size is first divided by ScaleX and ScaleY, so a
        /// 1520 by 808 bitmap with scales of 2 counts as 760 by 404. On a 380 by 202 canvas both
        /// ratios are then 0.5, and a box at X 200 with width 300 becomes X 100 with width 150.
        /// </summary>
        private void SetEyeMaskVehicle(System.Drawing.Bitmap bmp)
        {
            try
            {
                double imageScaleWidth = Convert.ToDouble(_ImageCanvas.Width) / Convert.ToDouble(bmp.Width / Eye.ScaleX);
                double imageScaleHeight = Convert.ToDouble(_ImageCanvas.Height) / Convert.ToDouble(bmp.Height / Eye.ScaleY);
                // Math.Min keeps the aspect ratio: with ratios 0.5 and 0.4, both axes use 0.4.
                double imageScale = Math.Min(imageScaleWidth, imageScaleHeight);
                double eyesRectX = Eye.FacePosX * imageScale;
                double eyesRectY = Eye.FacePosY * imageScale;
                double eyesRectW = Eye.FacePosW * imageScale;
                double eyesRectH = Eye.FacePosH * imageScale;

                // X and Y are pulled into the range 0 to the canvas size, then width and height
                // are cut so the box stops at the edge; X 350 with width 60 on a 380-wide canvas
                // gets width 30.
                if (eyesRectX < 0)
                {
                    eyesRectX = 0;
                }
                else if (eyesRectX > _ImageCanvas.Width)
                {
                    eyesRectX = _ImageCanvas.Width;
                }

                if (eyesRectY < 0)
                {
                    eyesRectY = 0;
                }
                else if (eyesRectY > _ImageCanvas.Height)
                {
                    eyesRectY = _ImageCanvas.Height;
                }

                if (eyesRectW < 0)
                {
                    eyesRectW = 0;
                }
                else if (eyesRectX + eyesRectW > _ImageCanvas.Width)
                {
                    eyesRectW = (_ImageCanvas.Width - eyesRectX);
                }

                if (eyesRectH < 0)
                {
                    eyesRectH = 0;
                }
                else if (eyesRectY + eyesRectH > _ImageCanvas.Height)
                {
                    eyesRectH = (_ImageCanvas.Height - eyesRectY);
                }

                RectangleWidth = Convert.ToInt32(eyesRectW);
                RectangleHeight = Convert.ToInt32(eyesRectH);

                RectangleLeft = eyesRectX;
                RectangleTop = eyesRectY;

                // The view draws the frame from these unrounded values, while the public Rectangle
                // fields keep the rounded sizes.
                OnHandleDrawRectangle?.Invoke(eyesRectW, eyesRectH, eyesRectX, eyesRectY);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same flow as CheckAreaVehicleImage, but with SetEyeMaskPeople and a 100-pixel threshold;
        /// nothing visible happens unless the backing file exists and DetectImageData holds items.
        /// </summary>
        public void CheckAreaPeopleImage(ImageSource image, DetectObject detectedFaceItem, bool isSelectFaceDetect = false)
        {
            string faceFile = string.Empty;
            System.Drawing.Bitmap obmpR = null;
            try
            {
                if (string.IsNullOrEmpty(_RotationFileName))
                {
                    string fileDetectImageName = isSelectFaceDetect ? "detect_face_select.bmp" : "detect_face_area.bmp";

                    obmpR = Utilities.SaveDetectTempFile(image, ref fileDetectImageName);

                    faceFile = fileDetectImageName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(_RotationFileName))
                    {
                        obmpR = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(_RotationFileName);
                    }

                    faceFile = _RotationFileName;
                }

                if (!string.IsNullOrEmpty(faceFile) && File.Exists(faceFile) && DetectImageData != null && DetectImageData.Count > 0)
                {
                    Eye = new RegEye
                    {
                        FacePosX = int.Parse(detectedFaceItem.FaceCoordinateX),
                        FacePosY = int.Parse(detectedFaceItem.FaceCoordinateY),
                        FacePosW = int.Parse(detectedFaceItem.FaceWidth),
                        FacePosH = int.Parse(detectedFaceItem.FaceHeight),
                        ScaleX = detectedFaceItem.ScaleX,
                        ScaleY = detectedFaceItem.ScaleY
                    };

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (obmpR != null)
                        {
                            SetEyeMaskPeople(obmpR);
                        }
                    });

                    // Show warning message if selected person less than 100px
                    this.DetectImageWarningMessage = int.Parse(detectedFaceItem.FaceWidth) < 100 ? string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.SelectedPersonSizeWarningMessage, detectedFaceItem.FaceWidth) : string.Empty;
                    OnHandleVisibleWarningMessageV2?.Invoke(this.DetectImageWarningMessage);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                obmpR?.Dispose();
            }
        }

        /// <summary>
        /// Unlike the people and vehicle paths, this runs face detection again on the backing file
        /// and frames the first face it returns. The found item is stored in
        /// _DetectFaceItemSelected without the setter, and the backing bitmap is then shown resized
        /// to ImageMaxWidth by ImageMaxHeight.
        /// </summary>
        public void CheckAreaFaceImage(ImageSource image, DetectObject detectedFaceItem, bool isSelectFaceDetect = false)
        {
            string faceFile = string.Empty;
            System.Drawing.Bitmap obmpR = null;
            DetectObject detectFaceItemFound = null;
            try
            {
                if (string.IsNullOrEmpty(_RotationFileName))
                {
                    string fileDetectImageName = isSelectFaceDetect ? "detect_face_select.bmp" : "detect_face_area.bmp";

                    obmpR = Utilities.SaveDetectTempFile(image, ref fileDetectImageName);

                    faceFile = fileDetectImageName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(_RotationFileName))
                    {
                        obmpR = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(_RotationFileName);
                    }

                    faceFile = _RotationFileName;
                }

                if (!string.IsNullOrEmpty(faceFile) && File.Exists(faceFile))
                {
                    var findData = CODHelper.GetFaceTrackingData(faceFile);
                    if (findData != null && findData.Any())
                    {
                        detectFaceItemFound = findData.FirstOrDefault();
                    }

                    if (detectFaceItemFound != null)
                    {
                        Eye = new RegEye
                        {
                            FacePosX = int.Parse(detectFaceItemFound.FaceCoordinateX),
                            FacePosY = int.Parse(detectFaceItemFound.FaceCoordinateY),
                            FacePosW = int.Parse(detectFaceItemFound.FaceWidth),
                            FacePosH = int.Parse(detectFaceItemFound.FaceHeight),
                        };

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (obmpR != null)
                            {
                                SetEyeMaskFace(obmpR);
                            }
                        });
                    }
                    else
                    {
                        // When detection finds no face, the stored item carries the whole image
                        // with zero coordinates. The cast needs image to be a BitmapImage; any
                        // other ImageSource throws, the exception is logged, no selection is
                        // stored and the preview is not refreshed.
                        detectFaceItemFound = new DetectObject
                        {
                            FaceImage = image,
                            Base64DetectFaceItem = BaseViewModel.ToBase64String((BitmapImage)image, System.Drawing.Imaging.ImageFormat.Jpeg),
                            FaceCoordinateX = "0",
                            FaceCoordinateY = "0",
                            FaceWidth = "0",
                            FaceHeight = "0",
                        };
                    }

                    _DetectFaceItemSelected = detectFaceItemFound;
                }

                // Runs whenever a bitmap was obtained, even when the file check failed; assigning
                // PreviewImage also clears IsInitializeDefault.
                if (obmpR != null)
                {
                    var obmpSource = BaseViewModel.CreateBitmapSourceFromBitmap(obmpR);

                    System.Drawing.Image resize = BaseViewModel.ResizeImage(BaseViewModel.ConvertBitmapFromSource(obmpSource), new System.Drawing.Size(ImageMaxWidth, ImageMaxHeight));
                    PreviewImage = BaseViewModel.BitmapToImageSource((Bitmap)resize);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                obmpR?.Dispose();
            }
        }

        /// <summary>
        /// Same mapping and clamping as SetEyeMaskVehicle, including the division by ScaleX and
        /// ScaleY and the uniform Math.Min scale.
        /// </summary>
        private void SetEyeMaskPeople(System.Drawing.Bitmap bmp)
        {
            try
            {
                double imageScaleWidth = Convert.ToDouble(_ImageCanvas.Width) / Convert.ToDouble(bmp.Width / Eye.ScaleX);
                double imageScaleHeight = Convert.ToDouble(_ImageCanvas.Height) / Convert.ToDouble(bmp.Height / Eye.ScaleY);
                double imageScale = Math.Min(imageScaleWidth, imageScaleHeight);
                double eyesRectX = Eye.FacePosX * imageScale;
                double eyesRectY = Eye.FacePosY * imageScale;
                double eyesRectW = Eye.FacePosW * imageScale;
                double eyesRectH = Eye.FacePosH * imageScale;

                if (eyesRectX < 0)
                {
                    eyesRectX = 0;
                }
                else if (eyesRectX > _ImageCanvas.Width)
                {
                    eyesRectX = _ImageCanvas.Width;
                }

                if (eyesRectY < 0)
                {
                    eyesRectY = 0;
                }
                else if (eyesRectY > _ImageCanvas.Height)
                {
                    eyesRectY = _ImageCanvas.Height;
                }

                if (eyesRectW < 0)
                {
                    eyesRectW = 0;
                }
                else if (eyesRectX + eyesRectW > _ImageCanvas.Width)
                {
                    eyesRectW = (_ImageCanvas.Width - eyesRectX);
                }

                if (eyesRectH < 0)
                {
                    eyesRectH = 0;
                }
                else if (eyesRectY + eyesRectH > _ImageCanvas.Height)
                {
                    eyesRectH = (_ImageCanvas.Height - eyesRectY);
                }

                RectangleWidth = Convert.ToInt32(eyesRectW);
                RectangleHeight = Convert.ToInt32(eyesRectH);

                RectangleLeft = eyesRectX;
                RectangleTop = eyesRectY;

                OnHandleDrawRectangle?.Invoke(eyesRectW, eyesRectH, eyesRectX, eyesRectY);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Unlike the people and vehicle mapping, this scales each axis on its own and uses no
        /// ScaleX or ScaleY, so the box stretches with the canvas. A 760 by 606 bitmap on a 380 by
        /// 202 canvas gives ratios 0.5 and about 0.333, which puts a box at X 120, Y 300 at 60,
        /// 100. The result sizes and places _FaceRectangle directly instead of raising
        /// OnHandleDrawRectangle.
        /// </summary>
        private void SetEyeMaskFace(System.Drawing.Bitmap bmp)
        {
            try
            {
                double imageScaleWidth = Convert.ToDouble(_ImageCanvas.Width) / Convert.ToDouble(bmp.Width);
                double imageScaleHeight = Convert.ToDouble(_ImageCanvas.Height) / Convert.ToDouble(bmp.Height);
                double eyesRectX = Convert.ToDouble(Eye.FacePosX) * imageScaleWidth;
                double eyesRectY = Convert.ToDouble(Eye.FacePosY) * imageScaleHeight;
                double eyesRectW = Convert.ToDouble(Eye.FacePosW) * imageScaleWidth;
                double eyesRectH = Convert.ToDouble(Eye.FacePosH) * imageScaleHeight;

                if (eyesRectX < 0)
                {
                    eyesRectX = 0;
                }
                else if (eyesRectX > _ImageCanvas.Width)
                {
                    eyesRectX = _ImageCanvas.Width;
                }

                if (eyesRectY < 0)
                {
                    eyesRectY = 0;
                }
                else if (eyesRectY > _ImageCanvas.Height)
                {
                    eyesRectY = _ImageCanvas.Height;
                }

                if (eyesRectW < 0)
                {
                    eyesRectW = 0;
                }
                else if (eyesRectX + eyesRectW > _ImageCanvas.Width)
                {
                    eyesRectW = (_ImageCanvas.Width - eyesRectX);
                }

                if (eyesRectH < 0)
                {
                    eyesRectH = 0;
                }
                else if (eyesRectY + eyesRectH > _ImageCanvas.Height)
                {
                    eyesRectH = (_ImageCanvas.Height - eyesRectY);
                }

                // These property writes touch a UI element; CheckAreaFaceImage reaches this method
                // through Dispatcher.Invoke, so they run on the UI thread.
                this._FaceRectangle.Height = eyesRectH;
                this._FaceRectangle.Width = eyesRectW;
                this._FaceRectangle.Stroke = Brushes.White;
                this._FaceRectangle.StrokeThickness = 1.0;
                Canvas.SetLeft(this._FaceRectangle, eyesRectX);
                Canvas.SetTop(this._FaceRectangle, eyesRectY);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Collapses the frame to zero size at the canvas origin; before SetImageControl there is
        /// no rectangle, and nothing happens.
        /// </summary>
        public void ResetEyeMask()
        {
            if (this._FaceRectangle != null)
            {
                this._FaceRectangle.Width = 0;
                this._FaceRectangle.Height = 0;
                Canvas.SetLeft(this._FaceRectangle, 0);
                Canvas.SetTop(this._FaceRectangle, 0);
            }
        }

        /// <summary>
        /// Turns the image a quarter turn and runs detection again on the turned copy.
        /// SetupMetadataOnImage must come first, because it advances _CurrenRotation and writes the
        /// temp file that both the preview reload and GetTracking read. As an async void method it
        /// cannot be awaited, and its own catch logs failures.
        /// </summary>
        public async void RotateImage()
        {
            try
            {
                SetupMetadataOnImage();

                IsGettingFaceDetect = true;
                // In check-area mode the source is an in-memory image, so only the old frame is
                // cleared. Otherwise the preview is reloaded from the user's file with the
                // rotation just advanced, for example Rotate90 after the first turn.
                if (_IsCheckArea)
                {
                    this.ResetEyeMask();
                }
                else if (!string.IsNullOrEmpty(_OriginalFileName) && File.Exists(_OriginalFileName))
                {
                    PreviewImage = LoadImageFile(_OriginalFileName, _CurrenRotation, _ImageCanvas);
                }

                // Falls back to the user's file when SetupMetadataOnImage returned early or failed
                // before setting _RotationFileName.
                string fileName = !string.IsNullOrEmpty(_RotationFileName) ? _RotationFileName : _OriginalFileName;
                await GetTracking(fileName);

                IsGettingFaceDetect = false;

                // The temp file is deleted after detection and its name cleared, so the next
                // CheckArea call writes a new temp file from its own image. File.Exists on an
                // empty name returns false, so nothing is deleted in that case.
                if (File.Exists(_RotationFileName))
                {
                    File.Delete(_RotationFileName);
                    _RotationFileName = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Writes the image, turned one quarter beyond _CurrenRotation, to temp_image plus the
        /// source extension in the temp directory, then records the new rotation and file name. The
        /// cycle runs 0, 90, 180, 270 and back to 0; on the step back to 0 the file is copied byte
        /// for byte instead of re-encoded. Errors are logged and leave both fields unchanged.
        /// </summary>
        private void SetupMetadataOnImage()
        {
            try
            {
                if (string.IsNullOrEmpty(_OriginalFileName) || !File.Exists(_OriginalFileName))
                {
                    return;
                }

                var outputDirectory = Utilities.GetTemproraryFileDirectory();

                var detectImageFile = Path.Combine(outputDirectory, ("temp_image" + Path.GetExtension(_OriginalFileName)));

                Rotation targetRotationValue = Rotation.Rotate0;
                switch (_CurrenRotation)
                {
                    case Rotation.Rotate0: targetRotationValue = Rotation.Rotate90; break;
                    case Rotation.Rotate90: targetRotationValue = Rotation.Rotate180; break;
                    case Rotation.Rotate180: targetRotationValue = Rotation.Rotate270; break;
                    case Rotation.Rotate270: targetRotationValue = Rotation.Rotate0; break;
                }

                if (targetRotationValue == Rotation.Rotate0)
                {
                    File.Copy(_OriginalFileName, detectImageFile);
                }
                else
                {
                    // Every other angle is re-encoded as a JPEG at quality 100 with the encoder's
                    // Rotation set, whatever the source format; the output keeps the source file's
                    // extension.
                    using (Stream originalFileStream = File.Open(_OriginalFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        BitmapDecoder decoder = BitmapDecoder.Create(originalFileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                        BitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder = new JpegBitmapEncoder { QualityLevel = 100 };
                        if(decoder.Frames[0] != null && decoder.Frames[0].Metadata != null)
                        {
                            // Frames and metadata from a decoder are frozen, so clones are taken
                            // to get a copy that SkipMetadataImage can change.
                            var currentFrame = (BitmapFrame)decoder.Frames[0].Clone();
                            var currentMetadata = (BitmapMetadata)decoder.Frames[0].Metadata.Clone();
                            this.SkipMetadataImage(currentMetadata);
                            (encoder as JpegBitmapEncoder).Rotation = targetRotationValue;
                            encoder.Frames.Add(BitmapFrame.Create(currentFrame, currentFrame.Thumbnail, currentMetadata, currentFrame.ColorContexts));
                        }
                        else
                        {
                            (encoder as JpegBitmapEncoder).Rotation = targetRotationValue;
                            // Without metadata the frame is written as decoded, and nothing is
                            // cleared.
                            encoder.Frames.Add(BitmapFrame.Create(decoder.Frames[0], decoder.Frames[0].Thumbnail, (BitmapMetadata)decoder.Frames[0].Metadata, decoder.Frames[0].ColorContexts));
                        }
                        // FileMode.Create replaces any earlier temp_image file.
                        using (Stream outputStream = File.Open(detectImageFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            encoder.Save(outputStream);
                        }
                    }
                }

                _CurrenRotation = targetRotationValue;
                _RotationFileName = detectImageFile;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Blanks values in the cloned metadata. Every tag number from 270 through 42016 except the
        /// eight listed is tried under four query paths, and GPS entries 0 through 4 are tried
        /// under two. That is 41,739 tag numbers and 166,956 EXIF queries per rotation, each
        /// handled by ClearMetadataInfo.
        /// </summary>
        private void SkipMetadataImage(BitmapMetadata metadata)
        {
            try
            {
                for (int exifPropertyIndex = 270; exifPropertyIndex <= 42016; exifPropertyIndex++)
                {
                    // These eight tag numbers are kept as they are.
                    if (exifPropertyIndex == 274 || exifPropertyIndex == 277 || exifPropertyIndex == 284 || exifPropertyIndex == 530 ||
                        exifPropertyIndex == 531 || exifPropertyIndex == 282 || exifPropertyIndex == 283 || exifPropertyIndex == 296)
                    {
                        continue;
                    }

                    string Query = "/app1/ifd/exif:{uint=" + exifPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);

                    Query = "/app1/ifd/exif/subifd:{uint=" + exifPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);

                    Query = "/ifd/exif:{uint=" + exifPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);

                    Query = "/ifd/exif/subifd:{uint=" + exifPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);
                }

                //GPS Information
                for (int gpsPropertyIndex = 0; gpsPropertyIndex <= 4; gpsPropertyIndex++)
                {
                    string Query = "/app1/ifd/gps/{ulong=" + gpsPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);

                    Query = "/ifd/gps/{ulong=" + gpsPropertyIndex.ToString() + "}";
                    ClearMetadataInfo(Query, metadata);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Clears one metadata entry if it is present. Strings become empty, values whose text
        /// parses as an unsigned integer become 0, and anything else, such as "-1" or a nested
        /// block, is left alone. A query that throws is logged and only that entry is skipped, so
        /// the calling loops keep going.
        /// </summary>
        private void ClearMetadataInfo(string query, BitmapMetadata metadata)
        {
            try
            {
                object value = metadata.GetQuery(query);
                if (value != null)
                {
                    if (value is string)
                    {
                        metadata.SetQuery(query, string.Empty);
                    }
                    else
                    {
                        ulong valueOut;
                        if (ulong.TryParse(value.ToString(), out valueOut))
                        {
                            // set metadata tag to '0' equal to undefined value
                            metadata.SetQuery(query, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ImageGuidelines_PreviewMouseDown()
        {
            ServiceHub.ShowSuitableExampleControlPreview(this);
        }

        /// <summary>
        /// Turns hit testing back on for the main window, then raises OnSuitableExampleClosing; the
        /// cancel arguments are not changed, so the close proceeds.
        /// </summary>
        public void SuitableExampleClosing(object sender, CancelEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow;
            mainWindow.IsHitTestVisible = true;

            OnSuitableExampleClosing?.Invoke();
        }

        /// <summary>
        /// param must be a CanvasRectangleParameters, and the cast runs first, so any other type
        /// throws and is logged before a dialog opens. On OK, the file, canvas and rectangle go to
        /// OnSelectPhoto, which loads nothing here, and the drop and upload prompts are hidden;
        /// Cancel changes nothing.
        /// </summary>
        private void UploadFile(object param)
        {
            try
            {
                var ccollections = (CanvasRectangleParameters)param;

                System.Windows.Forms.OpenFileDialog o = new System.Windows.Forms.OpenFileDialog();
                o.RestoreDirectory = true;
                o.Filter = "Image Files (*.bmp;*.jpg;*.jpeg,*.png)|*.BMP;*.JPG;*.JPEG;*.PNG";
                using (System.Windows.Forms.OpenFileDialog openFileDialog = o)
                {
                    if (openFileDialog.ShowDialog(DialogOwner.Of(Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                    {
                        OnSelectPhoto?.Invoke(openFileDialog.FileName,ccollections.Canvas,ccollections.Rectangle);

                        this.IsLoadingDetectFace = false;
                        this.IsImageDragVisibility = false;
                        this.IsTextDragVisibility = false;
                        this.IsTextOrVisibility = false;
                        this.IsUploadFileBtnVisibility = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Ignored while detection is running. Otherwise it resets the frame, list, zoom, count and
        /// prompts to their starting state, then resets the transforms of param, which must be a
        /// Viewbox.
        /// </summary>
        private void Clear(object param)
        {
            if(IsGettingFaceDetect)
                return;

            ResetEyeMask();
            DetectFaceImageList = new ObservableCollection<DetectObject>();
            ZoomValue = 7;
            TotalDetectedFace = 0;
            CanRotateImage = false;
            IsLoadingDetectFace = true;

            this.IsImageDragVisibility = true;
            this.IsTextDragVisibility = true;
            this.IsTextOrVisibility = true;
            this.IsUploadFileBtnVisibility = true;

            // The cast comes after the state reset, so a param of the wrong type throws only after
            // the prompts are already showing again.
            var viewbox = (Viewbox)param;
            SetDefaultOriginalImage(viewbox);
        }

        /// <summary>
        /// Undoes zoom and pan by setting the scale back to 1 and the offset to 0; each step is
        /// skipped when its transform is not found.
        /// </summary>
        public void SetDefaultOriginalImage(Viewbox viewbox)
        {
            ScaleTransform st = GetScaleTransform(viewbox);
            if (st != null)
            {
                st.ScaleX = 1;
                st.ScaleY = 1;
            }

            TranslateTransform tt = this.GetTranslateTransform(viewbox);
            if (tt != null)
            {
                tt.X = 0;
                tt.Y = 0;
            }
        }

        /// <summary>
        /// The new group holds only element.RenderTransform, so this finds a ScaleTransform only
        /// when the render transform is one itself; a TransformGroup that contains one yields null.
        /// </summary>
        private ScaleTransform GetScaleTransform(UIElement element)
        {
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(element.RenderTransform);

            return (ScaleTransform)transformGroup.Children
                .FirstOrDefault(tr => tr is ScaleTransform);
        }

        /// <summary>
        /// Same lookup as GetScaleTransform, for a TranslateTransform.
        /// </summary>
        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(element.RenderTransform);

            return (TranslateTransform)transformGroup.Children
                .FirstOrDefault(tr => tr is TranslateTransform);
        }

        /// <summary>
        /// The count is zeroed first, so the view shows no detections until detection on the
        /// rotated image sets it again.
        /// </summary>
        private void RotateImage_PreviewMouseLeftButtonDown()
        {
            TotalDetectedFace = 0;
            RotateImage();
        }

        /// <summary>
        /// param must be the dialog Window; other types make the cast throw.
        /// </summary>
        private void OnCancel(object param)
        {
            var window = (Window)param;
            window.Close();
        }

        /// <summary>
        /// Raises OnHandleInsertDetectImage with the current selection, which may be null, and then
        /// closes the window.
        /// </summary>
        private void OnOk(object param)
        {
            var window = (Window)param;
            OnHandleInsertDetectImage?.Invoke(DetectFaceItemSelected);
            window.Close();
        }

        private void OpenSuitableExample(object param)
        {
            var window = (Window)param;
            ServiceHub.ShowSuitableExampleControl(window);
        }

        /// <summary>
        /// Only updates the restore and maximize button flags, and only when the window is already
        /// maximized; WindowState itself is not changed here.
        /// </summary>
        private void MaximizeWindow(object param)
        {
            var window = (Window)param;
            if (window.WindowState == WindowState.Maximized)
            {
                IsVisibleRestore = true;
                IsVisibleMaximize = false;
            }
        }

        private void MinimizeWindow(object param)
        {
            var window = (Window)param;
            window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Mirror of MaximizeWindow for the normal state.
        /// </summary>
        private void RestoreWindow(object param)
        {
            var window = (Window)param;
            if (window.WindowState == WindowState.Normal)
            {
                IsVisibleRestore = false;
                IsVisibleMaximize = true;
            }
        }

        /// <summary>
        /// param carries the window and its MouseButtonEventArgs. A single click starts a drag, and
        /// a double click switches between maximized and normal while keeping the button flags in
        /// step; higher click counts do nothing.
        /// </summary>
        private void WindowHeaderMouseLeftButtonDown(object param)
        {
            var o = (ObjectEventParameter)param;
            var window = (Window)o.Param;
            var e = (MouseButtonEventArgs)o.EventArgs;
            if (e.ClickCount == 1)
            {
                window.DragMove();
            }
            else if (e.ClickCount == 2)
            {
                if (window.WindowState == WindowState.Maximized)
                {
                    window.WindowState = WindowState.Normal;
                    IsVisibleRestore = false;
                    IsVisibleMaximize = true;
                }
                else
                {
                    window.WindowState = WindowState.Maximized;
                    IsVisibleRestore = true;
                    IsVisibleMaximize = false;
                }
            }
        }
        /// <summary>
        /// Raises OnSelectImage again for the stored selection, without the mode checks in
        /// SelectionChangePreviewImage; with no selection, no event is raised.
        /// </summary>
        public void SelectImageDetection()
        {
            if (_DetectFaceItemSelected != null)
                this.OnSelectImage?.Invoke(_DetectFaceItemSelected);
        }

        /// <summary>
        /// Entry point for a newly chosen file. It copies the file to the shared temp_image path,
        /// overwriting any earlier copy, points _RotationFileName at the copy and binds the canvas
        /// controls. In check-area mode the current selection is framed from that copy first.
        /// Detection then runs on the copy, which is deleted afterwards; a missing file only
        /// records the name.
        /// </summary>
        public async void TrackingImage(string imageFile, Canvas imageCanvas, Rectangle imageRectangle)
        {
            _OriginalFileName = imageFile;
            try
            {
                if (!string.IsNullOrEmpty(_OriginalFileName) && File.Exists(_OriginalFileName))
                {
                    IsGettingFaceDetect = true;

                    string detectfaceFile = Path.Combine(Utilities.GetTemproraryFileDirectory(), ("temp_image" + Path.GetExtension(imageFile)));

                    File.Copy(imageFile, detectfaceFile, true);

                    // Set before the CheckArea call, so those methods read this copy instead of
                    // writing a new temp file from _ImageSource.
                    _RotationFileName = detectfaceFile;

                    SetImageControl(imageCanvas,imageRectangle);

                    if (_IsCheckArea)
                    {
                        switch (_SystemType)
                        {
                            case Constants.SystemType.Face:
                                // _ImageSource is set only by the ImageSource constructor and is
                                // null for instances built from a file name; the face path reads
                                // the copy on disk and uses this argument only when no face is
                                // found.
                                CheckAreaFaceImage(_ImageSource, DetectFaceItemSelected);
                                break;
                            case Constants.SystemType.People:
                                CheckAreaPeopleImage(_ImageSource, DetectFaceItemSelected);
                                break;
                            case Constants.SystemType.Vehicle:
                                CheckAreaVehicleImage(_ImageSource, DetectFaceItemSelected);
                                break;
                        }
                        // The face list is hidden here; GetTracking below shows it again if it
                        // finds anything.
                        IsShowFaceImageList = false;
                        IsLoadingDetectFace = false;
                    }

                    string fileName = !string.IsNullOrEmpty(_RotationFileName) ? _RotationFileName : _OriginalFileName;
                    await GetTracking(fileName);

                    IsGettingFaceDetect = false;

                    // Delete and clear, as in RotateImage, so the next CheckArea call writes a
                    // temp file from its own image instead of reading this copy.
                    if (File.Exists(_RotationFileName))
                    {
                        File.Delete(_RotationFileName);
                        _RotationFileName = string.Empty;
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose pattern; _DisposedValue turns repeat calls into no-ops. Clearing the canvas
        /// removes every child, including the frame rectangle, and Eye, each item in
        /// DetectFaceImageList and the selection are disposed. The null assignments to PreviewImage
        /// and DetectFaceItemSelected go through their setters, so PropertyChanged fires,
        /// IsInitializeDefault turns true, and SelectionChangePreviewImage returns at once on the
        /// null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    _OriginalFileName = null;

                    if (_ImageCanvas != null)
                    {
                        _ImageCanvas.Children.Clear();
                        _ImageCanvas = null;
                    }

                    _FaceRectangle = null;
                    _ImageSource = null;
                    if (Eye != null)
                    {
                        Eye.Dispose();
                        Eye = null;
                    }

                    PreviewImage = null;

                    if (DetectFaceImageList != null)
                    {
                        foreach (var item in DetectFaceImageList)
                        {
                            item.Dispose();
                        }
                        DetectFaceImageList.Clear();
                        DetectFaceImageList = null;
                    }

                    if (DetectFaceItemSelected != null)
                    {
                        DetectFaceItemSelected.Dispose();
                        DetectFaceItemSelected = null;
                    }
                }

                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point that runs Dispose(bool) with disposing set to true.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
