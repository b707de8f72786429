/*
 * Loads a still image, shows it scaled to a canvas, runs object detection on it and turns each
 * accepted face, person or vehicle detection into a padded crop that the user can select, zoom to,
 * drag, rotate, search with or register. AnalyticImage must run first: it loads a canvas-sized
 * copy and the full-size original, sets the scale factors between them and stores the canvas, and
 * zoom, selection and rotation all reuse that state. GetDetectData runs the detector on a pool
 * thread, builds items through CreateDetectedImage and PopulateImageSize, and publishes them
 * through the dispatcher. Selecting an item maps its box from original pixels to canvas
 * coordinates using the shared scale, zoom level and drag offset. Search and registration then
 * fetch attributes for the selected crop, either through a queued message or a direct API call,
 * and pass the results to subscribers through events.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    /// <summary>
    /// AnalyticImage and RotateImage overwrite the image, scale and canvas fields, so those fields
    /// describe only the most recently loaded image.
    /// </summary>
    public class ImageAnalyticViewModel : ViewModelBase
    {
        #region Events
        /// <summary>
        /// The view model does not search or register anything itself; these delegates carry the
        /// selected crop, its attributes or box coordinates to subscribers, and each raise uses
        /// ?.Invoke, so an event with no subscriber is skipped.
        /// </summary>
        public delegate void OnSearchByFaceImageEventHandler(FaceThumbnail faceThumbnail);
        public delegate void OnRegisterSelectedFaceImageEventHandler(DetectedImage faceDetected);
        public delegate void OnResearchPeopleLessFalseResultEventHandler(DetectedImage detectedItem, List<HighScoreAttribute> attributes);
        public delegate void OnResearchPeopleLessMissingResultEventHandler(DetectedImage detectedItem, List<HighScoreAttribute> attributes);
        public delegate void OnResearchVehicleEventHandler(List<HighScoreAttribute> attributes, VehicleAttributeResponseItem vehicleAttribute, ImageSource imageSearch, DetectedImage detectedItem);
        public delegate void OnOpenPeopleRegistrationWindowEventHandler(string base64ThumbnailSelected, List<HighScoreAttribute> attributes);
        public delegate void OnOpenVehicleRegistrationWindowEventHandler(string base64ThumbnailSelected, List<HighScoreAttribute> attributes);
        /// <summary>
        /// The coordinates and size are a whole-body box relative to the crop, and photoSimilarity
        /// is 55 or 44 as chosen in SearchByPeoplePhoto.
        /// </summary>
        public delegate void OnResearchPersonsPhotoEventHandler(string base64ThumbnailSelected, int wholebodyCoordinateX, int wholebodyCoordinateY, int wholebodyWidth, int wholebodyHeight, int photoSimilarity);

        public event OnSearchByFaceImageEventHandler OnSearchByFaceImage;
        public event OnRegisterSelectedFaceImageEventHandler OnRegisterSelectedFaceImage;
        public event OnResearchPeopleLessFalseResultEventHandler OnResearchPeopleLessFalseResult;
        public event OnResearchPeopleLessMissingResultEventHandler OnResearchPeopleLessMissingResult;
        public event OnResearchVehicleEventHandler OnResearchVehicle;
        public event OnOpenPeopleRegistrationWindowEventHandler OnOpenPeopleRegistrationWindow;
        public event OnOpenVehicleRegistrationWindowEventHandler OnOpenVehicleRegistrationWindow;
        public event OnResearchPersonsPhotoEventHandler OnResearchPersonsPhoto;

        #endregion Events

        /// <summary>
        /// Set to the full-size original's dimensions; ZoomImage divides by these when it
        /// recomputes the scale.
        /// </summary>
        private double _ImageWidth;
        private double _ImageHeight;
        /// <summary>
        /// Keyed by detection type; GetPeopleAttribute and GetVehicleAttribute use only the first
        /// server in a list, and a missing key or an empty list passes a null server name on.
        /// </summary>
        public Dictionary<Constants.SystemType, List<string>> AIServerBySystemType { get; set; } = new Dictionary<Constants.SystemType, List<string>>();
        /// <summary>
        /// Converts original-pixel coordinates to displayed coordinates. AnalyticImage and
        /// RotateImage set it to resized/original, for example 960 / 1920 = 0.5, and ZoomImage
        /// replaces it with displayed/original.
        /// </summary>
        private double _ScaleX = 1;
        private double _ScaleY = 1;
        /// <summary>
        /// Full-resolution decode of the file, frozen in LoadImageFile; detection crops are cut
        /// from this image, not from the resized one shown on screen.
        /// </summary>
        private BitmapSource _ImageOriginal;
        private double _ImageOriginalWidth;
        private double _ImageOriginalHeight;
        /// <summary>
        /// Absolute rotation of the shown image relative to the file at _ImageUrl;
        /// SetupMetadataOnImage advances it by one 90 degree step per rotate.
        /// </summary>
        private Rotation _CurrenRotation;
        private Canvas _ImageCanvas;
        /// <summary>
        /// Read with ImageZoomValue - 2 as the key, so zoom values 3 to 12 map to keys 1 to 10 and
        /// the default zoom 7 reads key 5, which is scale 1; any zoom outside that range leaves the
        /// out value at 0.
        /// </summary>
        private readonly Dictionary<int, double> _ScalePercent = new Dictionary<int, double>()
        {
            { 1, 0.2},
            { 2, 0.4},
            { 3, 0.6},
            { 4, 0.8},
            { 5, 1 },
            { 6, 1.5 },
            { 7, 3 },
            { 8, 4.5 },
            { 9, 6 },
            { 10, 8 }
        };
        /// <summary>
        /// For each type, MinScore is the lowest detector score accepted and the Differ pair is the
        /// fraction of box width and height added as padding on each side; with face fractions of
        /// 0.5, a face crop is twice as wide and tall as the box, less any part clamped at the left
        /// or top edge.
        /// </summary>
        private const double _FaceMinScore = 0.2;
        private const double _FaceDifferX = 0.5;
        private const double _FaceDifferY = 0.5;
        private const double _PeopleMinScore = 0.2;
        private const double _PeopleDifferX = 0.2;
        private const double _PeopleDifferY = 0.05;
        private const double _VehicleMinScore = 0.5;
        private const double _VehicleDifferX = 0.1;
        private const double _VehicleDifferY = 0.1;
        /// <summary>
        /// Path of the rotated copy written by SetupMetadataOnImage; RotateImage loads and
        /// re-detects from it instead of from _ImageUrl.
        /// </summary>
        private string _RotationFileName = string.Empty;

        /// <summary>
        /// Accumulated drag offset from DragMoveImage; it is added to the rectangle position on
        /// selection and reset to zero by ZoomImage and RotateImage.
        /// </summary>
        private double _DifferX = 0;
        private double _DifferY = 0;

        private string _ImageUrl;
        /// <summary>
        /// Setting ImageUrl raises no change notification, and AnalyticImage writes the backing
        /// field directly.
        /// </summary>
        public string ImageUrl
        {
            get { return _ImageUrl; }
            set { _ImageUrl = value; }
        }

        /// <summary>
        /// Copied into both IsPeopleSearchExactlyPhoto and IsPeopleSearchPhoto each time a People
        /// item is selected, so it must be set before the selection to take effect.
        /// </summary>
        public bool _IsCameraSearchPhoto = false;

        private ImageSource _ImageSource;
        public ImageSource ImageSource
        {
            get { return _ImageSource; }
            set { _ImageSource = value; OnPropertyChanged("ImageSource"); }
        }

        private double _ImageDisplayedWidth;
        public double ImageDisplayedWidth
        {
            get { return _ImageDisplayedWidth; }
            set { _ImageDisplayedWidth = value; OnPropertyChanged("ImageDisplayedWidth"); }
        }

        private double _ImageDisplayedHeight;
        public double ImageDisplayedHeight
        {
            get { return _ImageDisplayedHeight; }
            set { _ImageDisplayedHeight = value; OnPropertyChanged("ImageDisplayedHeight"); }
        }

        private Thickness _ImageMargin;
        public Thickness ImageMargin
        {
            get { return _ImageMargin; }
            set { _ImageMargin = value; OnPropertyChanged("ImageMargin"); }
        }

        /// <summary>
        /// Every set recomputes the layout through ZoomImage; if it is set before an image is
        /// loaded, _ImageSource is null and ZoomImage catches and logs the exception.
        /// </summary>
        private int _ImageZoomValue = 7;
        public int ImageZoomValue
        {
            get => _ImageZoomValue;
            set
            {
                _ImageZoomValue = value;
                OnPropertyChanged("ImageZoomValue");
                ZoomImage();
            }
        }

        private ObservableCollection<DetectedImage> _DetectedImageData;
        public ObservableCollection<DetectedImage> DetectedImageData
        {
            get { return _DetectedImageData; }
            set { _DetectedImageData = value; OnPropertyChanged("DetectedImageData"); }
        }

        /// <summary>
        /// Switched on when detection publishes a non-empty collection; nothing in this class
        /// switches it off.
        /// </summary>
        private bool _IsShowDetectedImage;
        public bool IsShowDetectedImage
        {
            get { return _IsShowDetectedImage; }
            set { _IsShowDetectedImage = value; OnPropertyChanged("IsShowDetectedImage"); }
        }

        /// <summary>
        /// Setting the property recomputes the highlight rectangle; RotateImage clears the backing
        /// field directly, so no selection logic runs then.
        /// </summary>
        private DetectedImage _SelectedItem;
        public DetectedImage SelectedItem
        {
            get => _SelectedItem;
            set
            {
                _SelectedItem = value;
                OnPropertyChanged("SelectedItem");
                DetectedImageSelectionChanged();
            }
        }

        /// <summary>
        /// Set from the collection count cast to short, and reset to 0 when the detector returns
        /// nothing or no thumbnails.
        /// </summary>
        private short _TotalDetectedImage = 0;
        public short TotalDetectedImage
        {
            get { return _TotalDetectedImage; }
            set { _TotalDetectedImage = value; OnPropertyChanged("TotalDetectedImage"); }
        }

        private string _WarningMessage;
        public string WarningMessage
        {
            get { return _WarningMessage; }
            set { _WarningMessage = value; OnPropertyChanged("WarningMessage"); }
        }

        /// <summary>
        /// The Rectangle properties give the highlight box in canvas coordinates; selection, zoom
        /// and drag write them.
        /// </summary>
        private double _RectangleLeft;
        public double RectangleLeft
        {
            get { return _RectangleLeft; }
            set { _RectangleLeft = value; OnPropertyChanged("RectangleLeft"); }
        }

        private double _RectangleTop;
        public double RectangleTop
        {
            get { return _RectangleTop; }
            set { _RectangleTop = value; OnPropertyChanged("RectangleTop"); }
        }

        private double _RectangleWidth;
        public double RectangleWidth
        {
            get { return _RectangleWidth; }
            set { _RectangleWidth = value; OnPropertyChanged("RectangleWidth"); }
        }

        private double _RectangleHeight;
        public double RectangleHeight
        {
            get { return _RectangleHeight; }
            set { _RectangleHeight = value; OnPropertyChanged("RectangleHeight"); }
        }

        private bool _IsShowRectangle;
        public bool IsShowRectangle
        {
            get { return _IsShowRectangle; }
            set { _IsShowRectangle = value; OnPropertyChanged("IsShowRectangle"); }
        }

        private bool _IsOpenResearchPopup;
        public bool IsOpenResearchPopup
        {
            get { return _IsOpenResearchPopup; }
            set { _IsOpenResearchPopup = value; OnPropertyChanged("IsOpenResearchPopup"); }
        }

        /// <summary>
        /// Top-left position of the image on the canvas; the value is negative when the zoomed
        /// image is larger than the canvas.
        /// </summary>
        private double _CanvasTop;
        public double CanvasTop
        {
            get { return _CanvasTop; }
            set { _CanvasTop = value; OnPropertyChanged("CanvasTop"); }
        }

        private double _CanvasLeft;
        public double CanvasLeft
        {
            get { return _CanvasLeft; }
            set { _CanvasLeft = value; OnPropertyChanged("CanvasLeft"); }
        }

        /// <summary>
        /// AnalyticImage switches this on and any non-null selection switches it off; nothing in
        /// this class switches it back on after a selection.
        /// </summary>
        private bool _CanRotateImage = false;
        public bool CanRotateImage
        {
            get { return _CanRotateImage; }
            set { _CanRotateImage = value; OnPropertyChanged("CanRotateImage"); }
        }

        /// <summary>
        /// Stored by AnalyticImage; RegisterBySelectedImage reads its permission flags, so
        /// registration needs AnalyticImage to have run.
        /// </summary>
        private WatchlistSetupViewModel _WatchlistModel;
        public WatchlistSetupViewModel WatchlistModel
        {
            get { return _WatchlistModel; }
            set { _WatchlistModel = value; OnPropertyChanged("WatchlistModel"); }
        }

        private bool _IsAllowResearchPeopleOption2 = false;
        public bool IsAllowResearchPeopleOption2
        {
            get { return _IsAllowResearchPeopleOption2; }
            set { _IsAllowResearchPeopleOption2 = value; OnPropertyChanged("IsAllowResearchPeopleOption2"); }
        }

        private bool _IsPeopleSearchExactlyPhoto;
        public bool IsPeopleSearchExactlyPhoto
        {
            get { return _IsPeopleSearchExactlyPhoto; }
            set { _IsPeopleSearchExactlyPhoto = value; OnPropertyChanged("IsPeopleSearchExactlyPhoto"); }
        }

        private bool _IsPeopleSearchPhoto;
        public bool IsPeopleSearchPhoto
        {
            get { return _IsPeopleSearchPhoto; }
            set { _IsPeopleSearchPhoto = value; OnPropertyChanged("IsPeopleSearchPhoto"); }
        }

        private bool _IsPeopleSearchAttribute;
        public bool IsPeopleSearchAttribute
        {
            get { return _IsPeopleSearchAttribute; }
            set { _IsPeopleSearchAttribute = value; OnPropertyChanged("IsPeopleSearchAttribute"); }
        }

        private string _PeopleSearchAttributeTitle;
        public string PeopleSearchAttributeTitle
        {
            get { return _PeopleSearchAttributeTitle; }
            set { _PeopleSearchAttributeTitle = value; OnPropertyChanged("PeopleSearchAttributeTitle"); }
        }

        private bool _IsVisibleBoder;
        public bool IsVisibleBoder
        {
            get { return _IsVisibleBoder; }
            set { _IsVisibleBoder = value; OnPropertyChanged("IsVisibleBoder"); }
        }

        private bool _IsEnableSearch = true;
        public bool IsEnableSearch
        {
            get { return _IsEnableSearch; }
            set { _IsEnableSearch = value; OnPropertyChanged("IsEnableSearch"); }
        }

        /// <summary>
        /// Busy flag that GetDetectData sets true and then false, both through the dispatcher,
        /// around each detection run.
        /// </summary>
        private bool _IsGettingDetectImage;
        public bool IsGettingDetectImage
        {
            get => _IsGettingDetectImage;
            set
            {
                _IsGettingDetectImage = value;
                OnPropertyChanged("IsGettingDetectImage");
            }
        }

        /// <summary>
        /// Starts unrotated; every later rotation is counted from this value.
        /// </summary>
        public ImageAnalyticViewModel()
        {
            _CurrenRotation = Rotation.Rotate0;
        }

        /// <summary>
        /// Analytic Image
        /// </summary>
        /// <param name="imageUrl"></param>
        public async void AnalyticImage(string imageUrl, Canvas imageCanvas, WatchlistSetupViewModel watchlistModel)
        {
            // A missing file is ignored: nothing is loaded, no state changes and no detection
            // runs.
            if (File.Exists(imageUrl))
            {
                // The file is decoded twice: the canvas-sized bitmap is what the user sees and the
                // original is what crops are cut from, so detection coordinates stay in original
                // pixels.
                ImageSource = LoadImageFileResize(imageUrl, _CurrenRotation, imageCanvas);
                _ImageOriginal = LoadImageFile(imageUrl, _CurrenRotation);
                // The displayed size is clamped to the canvas size on each axis.
                ImageDisplayedWidth = ImageSource.Width > imageCanvas.Width ? imageCanvas.Width : ImageSource.Width;
                ImageDisplayedHeight = ImageSource.Height > imageCanvas.Height ? imageCanvas.Height : ImageSource.Height;
                _ImageCanvas = imageCanvas;
                _ImageUrl = imageUrl;
                _ImageOriginalWidth = _ImageOriginal.Width;
                _ImageOriginalHeight = _ImageOriginal.Height;
                _ImageWidth = _ImageOriginal.Width;
                _ImageHeight = _ImageOriginal.Height;
                // Example: an original 1920 wide shown at 960 gives _ScaleX 0.5, so a detection at
                // X 400 is drawn at 200 before the centering offset is added.
                _ScaleX = _ImageSource.Width / _ImageOriginalWidth;
                _ScaleY = _ImageSource.Height / _ImageOriginalHeight;
                // The centering offset is half the leftover canvas space on each axis, and it is
                // zero when the resized image fills the canvas.
                double imageCanvasLeft = _ImageCanvas.Width - _ImageSource.Width;
                double iamgeCanvasTop = _ImageCanvas.Height - _ImageSource.Height;
                CanvasLeft = imageCanvasLeft / 2;
                CanvasTop = iamgeCanvasTop / 2;
                WatchlistModel = watchlistModel;
                CanRotateImage = true;
                // Option 2 people research is allowed when either the top or the bottom people
                // attribute (type 0) is checked in settings; this class only ever switches it on.
                bool isVisibleTop = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "top".Equals(x.Name) && x.IsChecked);
                bool isVisibleBottom = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "bottom".Equals(x.Name) && x.IsChecked);
                if (isVisibleTop || isVisibleBottom)
                    IsAllowResearchPeopleOption2 = true;

                // Because AnalyticImage is async void, the caller cannot await detection; results
                // arrive later through DetectedImageData and TotalDetectedImage.
                await GetDetectData(imageUrl);
            }
        }


        /// <summary>
        /// Runs the detector off the UI thread and marshals every bound property change back
        /// through the dispatcher. The busy flag is cleared on every path, and detection or
        /// parsing errors are logged.
        /// </summary>
        private async Task GetDetectData(string imageUrl)
        {
            // The body runs on a pool thread, so every bound property is set through
            // Dispatcher.Invoke, which blocks this thread until the UI thread has applied the
            // change.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsGettingDetectImage = true;
                });
                try
                {
                // The detector returns a JSON string; null or empty means no result, and then only
                // the total is reset while the previous DetectedImageData stays in place.
                string detectedData = CODHelper.GetDetectData(imageUrl);
                if (!string.IsNullOrEmpty(detectedData))
                {
                    AnalyticImageResponse analyticImageResponse = JsonConvert.DeserializeObject<AnalyticImageResponse>(detectedData);
                    if (analyticImageResponse?.AnalyticThumbnails?.Count > 0)
                    {
                        // Items are gathered in a local collection and swapped in as a whole on
                        // the UI thread, so the bound collection is never changed from the pool
                        // thread.
                        ObservableCollection<DetectedImage> tempCollection = new ObservableCollection<DetectedImage>();

                        foreach (AnalyticImageItemResponse analyticImage in analyticImageResponse.AnalyticThumbnails)
                        {
                            // Null means the detection was rejected by its label, score, size or
                            // an empty crop, and it is skipped.
                            DetectedImage detectedImage = CreateDetectedImage(analyticImage);
                            if (detectedImage != null)
                                tempCollection.Add(detectedImage);
                        }

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DetectedImageData = tempCollection;
                            // An empty result still replaces the collection, but
                            // IsShowDetectedImage keeps whatever value it had before.
                            if (DetectedImageData.Count > 0)
                            {
                                IsShowDetectedImage = true;
                            }
                            TotalDetectedImage = (short)DetectedImageData.Count;
                        });
                    }
                    else
                    {
                        ResetTotalDetectedImage();
                    }
                }
                else
                {
                    ResetTotalDetectedImage();
                }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the finally block still clears the
                    // busy flag.
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                }
                finally
                {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsGettingDetectImage = false;
                });
                }
            });
        }

        /// <summary>
        /// Marshals to the UI thread because it is called from inside the Task.Run body.
        /// </summary>
        private void ResetTotalDetectedImage()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                TotalDetectedImage = 0;
            });
        }

        /// <summary>
        /// Builds one item from a detector record: the raw box becomes the Coordinate values in
        /// original pixels, the rules for the label choose a system type and a padding, and the
        /// padded box is cropped from _ImageOriginal. Returns null for a rejected detection or one
        /// whose crop is empty.
        /// </summary>
        private DetectedImage CreateDetectedImage(AnalyticImageItemResponse analyticImage)
        {
            var detectedImage = new DetectedImage()
            {
                CoordinateX = analyticImage.XMin,
                CoordinateY = analyticImage.YMin,
                CoordinateWidth = analyticImage.XMax - analyticImage.XMin,
                CoordinateHeight = analyticImage.YMax - analyticImage.YMin
            };

            // Label 0 maps to Face, 2 to People, and 3 and 4 to Vehicle; any other label,
            // including 1, is dropped by the default branch.
            switch (analyticImage.Lable)
            {
                case 0:
                    // A face needs face support enabled and a score of at least 0.2; faces have no
                    // size limit.
                    if (!AIPluginViewModel.IsFaceAppSupported
                        || analyticImage.Score < _FaceMinScore)
                        return null;
                    detectedImage.ImageType = Constants.SystemType.Face;
                    double faceDifferX = detectedImage.CoordinateWidth * _FaceDifferX;
                    double faceDifferY = detectedImage.CoordinateHeight * _FaceDifferY;
                    PopulateImageSize(detectedImage, faceDifferX, faceDifferY);
                    break;
                case 2:
                    {
                        // The size limits apply to the raw box before padding: width 60 to 300 and
                        // height 60 to 800, both inclusive, so a 100 by 250 box passes and a 320
                        // wide box is dropped.
                        int widthPeople = analyticImage.XMax - analyticImage.XMin;
                        int heightPeople = analyticImage.YMax - analyticImage.YMin;
                        if (AIPluginViewModel.IsPeopleAppSupported
                            && analyticImage.Score >= _PeopleMinScore
                            && (heightPeople >= 60 && heightPeople <= 800 && widthPeople >= 60 && widthPeople <= 300))
                        {
                            detectedImage.ImageType = Constants.SystemType.People;
                            double peopleDifferX = detectedImage.CoordinateWidth * _PeopleDifferX;
                            double peopleDifferY = detectedImage.CoordinateHeight * _PeopleDifferY;
                            // The upper-shot box is copied as given; DetectedImageSelectionChanged
                            // enables attribute search only when this box has positive width and
                            // height.
                            detectedImage.UpShotXMin = analyticImage.UpShotXMin;
                            detectedImage.UpShotYMin = analyticImage.UpShotYMin;
                            detectedImage.UpShotXMax = analyticImage.UpShotXMax;
                            detectedImage.UpshotYMax = analyticImage.UpshotYMax;
                            PopulateImageSize(detectedImage, peopleDifferX, peopleDifferY);
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case 3:
                case 4:
                    {
                        // A vehicle box must be 32 to 512 on both sides, inclusive, with a score
                        // of at least 0.5.
                        int widthPeople = analyticImage.XMax - analyticImage.XMin;
                        int heightPeople = analyticImage.YMax - analyticImage.YMin;
                        if (AIPluginViewModel.IsVehicleAppSupported
                          && analyticImage.Score >= _VehicleMinScore
                          && (heightPeople >= 32 && heightPeople <= 512 && widthPeople >= 32 && widthPeople <= 512))
                        {
                            detectedImage.ImageType = Constants.SystemType.Vehicle;
                            // Vehicle padding is 10 percent of width and height per side; for
                            // example a 200 by 100 box gains 20 pixels left and right and 10
                            // pixels top and bottom.
                            double vehicleDifferX = detectedImage.CoordinateWidth * _VehicleDifferX;
                            double vehicleDifferY = detectedImage.CoordinateHeight * _VehicleDifferY;
                            PopulateImageSize(detectedImage, vehicleDifferX, vehicleDifferY);
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }

                default:
                    return null;
            }

            // The padded box is truncated to whole pixels for the crop, while XMin and YMin keep
            // their fractional values; GetPeopleAttribute, GetVehicleAttribute and
            // SearchByPeoplePhoto truncate them the same way.
            string base64Image = Utilities.CropAnalyticImage(_ImageOriginal, (int)detectedImage.XMin, (int)detectedImage.YMin, (int)detectedImage.Width, (int)detectedImage.Height);
            // A null or empty crop rejects the detection, so every published item carries both
            // Base64Image and DetectedImageSource.
            if (!string.IsNullOrEmpty(base64Image))
            {
                detectedImage.Base64Image = base64Image;
                detectedImage.DetectedImageSource = BaseViewModel.Base64ToImage(detectedImage.Base64Image);
                return detectedImage;
            }
            return null;
        }

        /// <summary>
        /// Pads the raw box by differX on the left and right and by differY on the top and bottom,
        /// then clamps only the left and top edges at zero, shrinking Width or Height by the part
        /// cut off. Example: X 100, width 80 and differX 40 give XMin 60 and Width 160; Y 30,
        /// height 100 and differY 50 give a top of -20, so YMin is 0 and Height is 100 + 100 - 20 =
        /// 180.
        /// </summary>
        private void PopulateImageSize(DetectedImage detectedImage, double differX, double differY)
        {
            var tempCoordinateX = detectedImage.CoordinateX - differX;
            if (tempCoordinateX < 0)
            {
                // tempCoordinateX is negative here, so adding it removes the overhang from the
                // width.
                detectedImage.Width = detectedImage.CoordinateWidth + differX * 2 + tempCoordinateX;
                tempCoordinateX = 0;
            }
            else
                detectedImage.Width = detectedImage.CoordinateWidth + differX * 2;

            var tempCoordinateY = detectedImage.CoordinateY - differY;
            if (tempCoordinateY < 0)
            {
                detectedImage.Height = detectedImage.CoordinateHeight + differY * 2 + tempCoordinateY;
                tempCoordinateY = 0;
            }
            else
                detectedImage.Height = detectedImage.CoordinateHeight + differY * 2;
            // XMin and YMin are the crop origin, so CoordinateX - XMin is the raw box's offset
            // inside the crop.
            detectedImage.XMin = tempCoordinateX;
            detectedImage.YMin = tempCoordinateY;
        }

        /// <summary>
        /// Positions the highlight rectangle over the selected item in canvas coordinates and, for
        /// People items, sets which search options the popup offers. A null selection changes
        /// nothing, so the previous rectangle stays visible.
        /// </summary>
        private void DetectedImageSelectionChanged()
        {
            try
            {

                if (_SelectedItem != null)
                {
                    CanRotateImage = false;
                    // Uses the same zoom lookup as ZoomImage, to recompute the centering offset
                    // the image has at the current zoom.
                    _ScalePercent.TryGetValue(ImageZoomValue - 2, out double scale);

                    double coordinateX = _SelectedItem.XMin * _ScaleX;
                    double coordinateY = _SelectedItem.YMin * _ScaleY;

                    double width = _SelectedItem.Width * _ScaleX;
                    double height = _SelectedItem.Height * _ScaleY;

                    // Halving the space left around the zoomed image gives the CanvasLeft and
                    // CanvasTop that ZoomImage set; _DifferX and _DifferY then add any drag made
                    // since.
                    double imageCanvasLeft = _ImageCanvas.Width - (_ImageSource.Width * scale);
                    double iamgeCanvasTop = _ImageCanvas.Height - (_ImageSource.Height * scale);
                    WarningMessage = string.Empty;
                    IsShowRectangle = true;

                    // Example at zoom 7 (scale 1) with _ScaleX 0.5, XMin 400 and an image as wide
                    // as the canvas: 200 + 0 + 0 = 200.
                    RectangleLeft = coordinateX + (imageCanvasLeft / 2) + _DifferX;
                    RectangleTop = coordinateY + (iamgeCanvasTop / 2) + _DifferY;
                    RectangleWidth = width;
                    RectangleHeight = height;

                    if (_SelectedItem.ImageType == Constants.SystemType.People)
                    {
                        // Photo search follows _IsCameraSearchPhoto, and the attribute title
                        // switches to the V2 resource text when photo search is on.
                        IsPeopleSearchExactlyPhoto = _IsCameraSearchPhoto;
                        IsPeopleSearchPhoto = _IsCameraSearchPhoto;
                        IsPeopleSearchAttribute = false;
                        PeopleSearchAttributeTitle = IsPeopleSearchPhoto ? Resources.DisplayPeopleSearchAttributeV2 : Resources.DisplayPeopleSearchAttribute;
                        // Attribute search needs an upper-shot box with positive width and height;
                        // otherwise IsPeopleSearchAttribute stays false from the line above.
                        if (_SelectedItem.UpShotXMax - _SelectedItem.UpShotXMin > 0 && _SelectedItem.UpshotYMax - _SelectedItem.UpShotYMin > 0)
                            IsPeopleSearchAttribute = true;

                        // The border shows only when both photo search and attribute search are
                        // available.
                        IsVisibleBoder = IsPeopleSearchPhoto && IsPeopleSearchAttribute;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Search button was clicked
        /// </summary>
        public void SearchBySelectedImage()
        {
            // Without a selection nothing happens. A Face selection goes straight to subscribers;
            // a People selection only opens the research popup, and the people searches themselves
            // are in SearchBySelectedPeopleImage and SearchByPeoplePhoto; a Vehicle selection
            // first fetches attributes.
            if (_SelectedItem != null)
            {
                switch (_SelectedItem.ImageType)
                {
                    case Constants.SystemType.Face:
                        FaceThumbnail faceThumbnail = new FaceThumbnail();
                        faceThumbnail.ThumbnailBase64 = _SelectedItem.Base64Image;
                        // Width and height are the raw detection box, and the X and Y strings are
                        // its offset inside the padded crop; for example CoordinateX 100 with XMin
                        // 60 gives "40". The fractional XMin is used as it is here, whereas the
                        // attribute requests truncate it to int.
                        faceThumbnail.FaceWidthStr = _SelectedItem.CoordinateWidth.ToString();
                        faceThumbnail.FaceHeightStr = _SelectedItem.CoordinateHeight.ToString();
                        faceThumbnail.FaceCoordinateXStr = (_SelectedItem.CoordinateX - _SelectedItem.XMin).ToString();
                        faceThumbnail.FaceCoordinateYStr = (_SelectedItem.CoordinateY - _SelectedItem.YMin).ToString();
                        OnSearchByFaceImage?.Invoke(faceThumbnail);
                        break;
                    case Constants.SystemType.People:
                        IsOpenResearchPopup = true;
                        break;
                    case Constants.SystemType.Vehicle:
                        VehicleAttributeFromResponse vehAttribute = GetVehicleAttribute();
                        // A null attribute response ends the search without raising
                        // OnResearchVehicle.
                        if (vehAttribute == null)
                            break;
                        List<HighScoreAttribute> vehicleAttributes = GetVehicleAttributeResult(vehAttribute.ResultBody);
                        OnResearchVehicle?.Invoke(vehicleAttributes, vehAttribute.ResultBody, _SelectedItem.DetectedImageSource, _SelectedItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Needs a selected item, because GetPeopleAttribute reads _SelectedItem without checking
        /// it. An exact search sends the fuller attribute list; otherwise only the top and bottom
        /// garment and color attributes are sent.
        /// </summary>
        public void SearchBySelectedPeopleImage(bool isSearchExact)
        {
            PeopleAttributeFromResponse peopleAtt = GetPeopleAttribute();
            if (peopleAtt == null)
                return;
            if (isSearchExact)
            {
                List<HighScoreAttribute> peopleAttributes = GetPeopleAttributeLessFalseResult(peopleAtt.ResultBody);
                OnResearchPeopleLessFalseResult?.Invoke(_SelectedItem, peopleAttributes);
            }
            else
            {
                List<HighScoreAttribute> peopleAttributes = GetPeopleAttributeLessMissingResult(peopleAtt.ResultBody);
                OnResearchPeopleLessMissingResult?.Invoke(_SelectedItem, peopleAttributes);
            }
        }

        /// <summary>
        /// Each type checks the matching permission flag on WatchlistModel; without that permission
        /// a message box is shown for the type and no event is raised.
        /// </summary>
        public void RegisterBySelectedImage()
        {
            if (_SelectedItem != null)
            {
                switch (_SelectedItem.ImageType)
                {
                    case Constants.SystemType.Face:
                        if (!WatchlistModel.HasFaceWatchlistPermission)
                        {
                            MessageBoxHub.ShowMesV2(string.Empty, string.Empty, Constants.MessageLayoutType.OKLayout, true, true, Constants.SystemType.Face);

                            break;
                        }
                        OnRegisterSelectedFaceImage?.Invoke(_SelectedItem);
                        break;
                    case Constants.SystemType.People:
                        if (!WatchlistModel.HasPeoplewatchlistPermission)
                        {
                            MessageBoxHub.ShowMesV2(string.Empty, string.Empty, Constants.MessageLayoutType.OKLayout, true, true, Constants.SystemType.People);

                            break;
                        }
                        // People and vehicle registration fetch attributes first, and a null
                        // response skips opening the registration window; people registration
                        // sends the fuller attribute list.
                        PeopleAttributeFromResponse peopleAtt = GetPeopleAttribute();
                        if (peopleAtt != null)
                        {
                            List<HighScoreAttribute> peopleAttributes = GetPeopleAttributeLessFalseResult(peopleAtt.ResultBody);
                            OnOpenPeopleRegistrationWindow?.Invoke(_SelectedItem.Base64Image, peopleAttributes);
                        }
                        break;
                    case Constants.SystemType.Vehicle:
                        if (!WatchlistModel.HasVehiclewatchlistPermission)
                        {
                            MessageBoxHub.ShowMesV2(string.Empty, string.Empty, Constants.MessageLayoutType.OKLayout, true, true, Constants.SystemType.Vehicle);

                            break;
                        }
                        VehicleAttributeFromResponse vehAttribute = GetVehicleAttribute();
                        if (vehAttribute != null)
                        {
                            List<HighScoreAttribute> vehicleAttributes = GetVehicleAttributeResult(vehAttribute.ResultBody);
                            OnOpenVehicleRegistrationWindow?.Invoke(_SelectedItem.Base64Image, vehicleAttributes);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds an attribute request for the selected crop and sends it as a queued message when
        /// the communication mode is 2, or as a direct API call otherwise. Returns null when the
        /// queued path finds no reply.
        /// </summary>
        private PeopleAttributeFromResponse GetPeopleAttribute()
        {
            ThumbnailAttributeRequest request = new ThumbnailAttributeRequest();
            request.RequestType = "people";
            request.Base64Image = _SelectedItem.Base64Image;
            double width = _SelectedItem.CoordinateWidth;
            double height = _SelectedItem.CoordinateHeight;
            double coordinateX = _SelectedItem.CoordinateX - (int)_SelectedItem.XMin;
            double coordinateY = _SelectedItem.CoordinateY - (int)_SelectedItem.YMin;
            // The crop is sent with the box offset inside it and the raw box size. The crop starts
            // at the whole-pixel XMin and YMin, so the offset is whole pixels too.
            request.CoordinateX = coordinateX.ToString();
            request.CoordinateY = coordinateY.ToString();
            request.Width = width.ToString();
            request.Height = height.ToString();


            AIServerBySystemType.TryGetValue(Constants.SystemType.People, out List<string> aiServer);
            string aiServerIP = aiServer != null && aiServer.Count > 0 ? aiServer.FirstOrDefault() : null;
            PeopleAttributeFromResponse response = null;

            // In queued mode the message is added to DraroDexMessage before it is sent, the code
            // then waits through WaitForReceiveRespone with a limit argument of 1800, and it looks
            // the message up again by its MessageId.
            if (Utilities.GetNetworkCommunicationMode() == 2)
            {
                Guid messageId = Guid.NewGuid();
                iAGMessage iagMsg = new iAGMessage()
                {
                    MessageId = messageId,
                    Request = request,
                    ServerName = aiServerIP,
                    ApiName = "GetPeopleAttributeThumbnail"
                };

                DraroDexFactory.DraroDexMessage.Add(iagMsg);
                DraroDexFactory.SendRequestTo3rdServerCB(iagMsg);

                //Update Messages
                Utilities.WaitForReceiveRespone(iagMsg, 1800);

                iAGMessage msg = Utilities.GetProgressingMessage(messageId);
                if (msg != null && msg.Response != null)
                {
                    // The stored response is turned into text and parsed again as the typed
                    // response.
                    response = JsonConvert.DeserializeObject<PeopleAttributeFromResponse>(msg.Response.ToString());
                    // The queued message is removed only when a reply arrived; on timeout it stays
                    // in DraroDexMessage.
                    DraroDexFactory.DraroDexMessage.Remove(iagMsg);
                }
            }
            else
            {
                response = RequestApi.GetInstance().GetPeopleAttributeThumbnail(request, aiServerIP);
            }

            return response;
        }

        /// <summary>
        /// Follows the same flow as GetPeopleAttribute; only the request type, the Vehicle server
        /// key, the API name and the response type differ, and the crop offset is again the
        /// Coordinate value minus the truncated XMin or YMin.
        /// </summary>
        private VehicleAttributeFromResponse GetVehicleAttribute()
        {
            ThumbnailAttributeRequest request = new ThumbnailAttributeRequest();
            request.RequestType = "vehicle";
            request.Base64Image = _SelectedItem.Base64Image;
            double width = _SelectedItem.CoordinateWidth;
            double height = _SelectedItem.CoordinateHeight;
            double coordinateX = _SelectedItem.CoordinateX - (int)_SelectedItem.XMin;
            double coordinateY = _SelectedItem.CoordinateY - (int)_SelectedItem.YMin;
            request.CoordinateX = coordinateX.ToString();
            request.CoordinateY = coordinateY.ToString();
            request.Width = width.ToString();
            request.Height = height.ToString();

            AIServerBySystemType.TryGetValue(Constants.SystemType.Vehicle, out List<string> aiServer);
            string aiServerIP = aiServer != null && aiServer.Count > 0 ? aiServer.FirstOrDefault() : null;

            VehicleAttributeFromResponse response = null;

            if (Utilities.GetNetworkCommunicationMode() == 2)
            {
                Guid messageId = Guid.NewGuid();
                iAGMessage iagMsg = new iAGMessage()
                {
                    MessageId = messageId,
                    Request = request,
                    ServerName = aiServerIP,
                    ApiName = "GetVehicleAttributeThumbnail"
                };

                DraroDexFactory.DraroDexMessage.Add(iagMsg);
                DraroDexFactory.SendRequestTo3rdServerCB(iagMsg);

                //Update Messages
                Utilities.WaitForReceiveRespone(iagMsg, 1800);

                iAGMessage msg = Utilities.GetProgressingMessage(messageId);
                if (msg != null && msg.Response != null)
                {
                    response = JsonConvert.DeserializeObject<VehicleAttributeFromResponse>(msg.Response.ToString());
                    // The message is removed only in this branch, once a reply has been found.
                    DraroDexFactory.DraroDexMessage.Remove(iagMsg);
                }
            }
            else
            {
                response = RequestApi.GetInstance().GetVehicleAttributeThumbnail(request, aiServerIP);
            }
            return response;
        }

        /// <summary>
        /// The short list holds the upper garment and color when the top setting is checked and the
        /// lower garment and color when the bottom setting is checked, each only when the response
        /// value is not null. A null response gives an empty list, never null.
        /// </summary>
        private List<HighScoreAttribute> GetPeopleAttributeLessMissingResult(PeopleAttributeResponseItem peopleAttribute)
        {
            List<HighScoreAttribute> peopleAttributes = new List<HighScoreAttribute>();
            if (peopleAttribute == null)
                return peopleAttributes;
            var allEnableAttributes = AIPluginViewModel.AttributeSettings;
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("top")))
            {
                if (peopleAttribute.UpperGarment != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "upper_garment", AttributeValue = peopleAttribute.UpperGarment });
                if (peopleAttribute.UpperColor != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "upper_color", AttributeValue = peopleAttribute.UpperColor });
            }
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("bottom")))
            {
                if (peopleAttribute.LowerGarment != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "lower_garment", AttributeValue = peopleAttribute.LowerGarment });
                if (peopleAttribute.LowerColor != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "lower_color", AttributeValue = peopleAttribute.LowerColor });
            }
            return peopleAttributes;
        }

        /// <summary>
        /// Starts from the short list and appends the remaining checked people attributes, so the
        /// top and bottom entries always come first. Example: with top, gender and hair checked,
        /// non-null values and hair style hat, the list is upper_garment, upper_color, gender,
        /// hair_style, hat, hair_color.
        /// </summary>
        private List<HighScoreAttribute> GetPeopleAttributeLessFalseResult(PeopleAttributeResponseItem peopleAttribute)
        {
            List<HighScoreAttribute> peopleAttributes = GetPeopleAttributeLessMissingResult(peopleAttribute);
            if (peopleAttribute == null)
                return peopleAttributes;
            var allEnableAttributes = AIPluginViewModel.AttributeSettings;
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("gender")) && peopleAttribute.Gender != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "gender", AttributeValue = peopleAttribute.Gender });
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("age")) && peopleAttribute.Age != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "age", AttributeValue = peopleAttribute.Age });
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("hair")))
            {
                if (peopleAttribute.HairStyle != null)
                {
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "hair_style", AttributeValue = peopleAttribute.HairStyle });
                    // The hair style is compared with "hat" by upper-casing both sides, and the
                    // hat entry is added with HatType even when that value is null.
                    if (peopleAttribute.HairStyle.ToUpper().Equals("hat".ToUpper()))
                    {
                        peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "hat", AttributeValue = peopleAttribute.HatType });
                    }
                }

                if (peopleAttribute.HairColor != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "hair_color", AttributeValue = peopleAttribute.HairColor });
            }
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("bag")))
            {
                if (peopleAttribute.Bag != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "bag", AttributeValue = peopleAttribute.Bag });
                if (peopleAttribute.BagColor != null)
                    peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "bag_color", AttributeValue = peopleAttribute.BagColor });
            }
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("shoes")) && peopleAttribute.ShoesColor != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "shoes_color", AttributeValue = peopleAttribute.ShoesColor });
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("sunglasses")) && peopleAttribute.Sunglasses != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "sunglasses", AttributeValue = peopleAttribute.Sunglasses });
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("mask")) && peopleAttribute.FaceMask != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "face_mask", AttributeValue = peopleAttribute.FaceMask });
            if (allEnableAttributes.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("beard")) && peopleAttribute.Beard != null)
                peopleAttributes.Add(new HighScoreAttribute() { AttributeItem = "beard", AttributeValue = peopleAttribute.Beard });
            return peopleAttributes;
        }

        /// <summary>
        /// Vehicle settings use type 2; only the checked type and color settings with non-null
        /// values are included, in that order, and a null response gives an empty list.
        /// </summary>
        private List<HighScoreAttribute> GetVehicleAttributeResult(VehicleAttributeResponseItem vehicleAttribute)
        {
            List<HighScoreAttribute> vehicleAttributes = new List<HighScoreAttribute>();
            if (vehicleAttribute == null)
                return vehicleAttributes;
            var allEnableAttributes = AIPluginViewModel.AttributeSettings;
            if (allEnableAttributes.Any(x => x.Type == 2 && x.IsChecked && x.Name.Equals("type")) && vehicleAttribute.VehicleType != null)
                vehicleAttributes.Add(new HighScoreAttribute() { AttributeItem = "vehicle_type", AttributeValue = vehicleAttribute.VehicleType });
            if (allEnableAttributes.Any(x => x.Type == 2 && x.IsChecked && x.Name.Equals("color")) && vehicleAttribute.VehicleColor != null)
                vehicleAttributes.Add(new HighScoreAttribute() { AttributeItem = "vehicle_color", AttributeValue = vehicleAttribute.VehicleColor });
            return vehicleAttributes;
        }

        /// <summary>
        /// Re-centers the image at the scale from the zoom table, clears the drag offset and
        /// rescales the highlight rectangle. Example: zoom 9 reads key 7, scale 3, so a 960 by 540
        /// image becomes 2880 by 1620, and on a 960 by 540 canvas CanvasLeft is 480 - 1440 = -960.
        /// </summary>
        private void ZoomImage()
        {
            try
            {
                double scale = 0;
                _ScalePercent.TryGetValue(ImageZoomValue - 2, out scale);

                ImageDisplayedWidth = _ImageSource.Width * scale;
                ImageDisplayedHeight = _ImageSource.Height * scale;

                double halfWidth = (scale * _ImageSource.Width) / 2;
                double halfHeight = (scale * ImageSource.Height) / 2;

                double halfCanvasWidth = _ImageCanvas.Width / 2;
                double halfCanvasHeight = _ImageCanvas.Height / 2;

                double imageCanvasLeft = halfCanvasWidth - halfWidth;
                double imageCanvasTop = halfCanvasHeight - halfHeight;

                CanvasLeft = imageCanvasLeft;
                CanvasTop = imageCanvasTop;
                _DifferX = 0;
                _DifferY = 0;

                // _ImageWidth holds the original size, so this is the original-to-display
                // ratio.
                _ScaleX = _ImageDisplayedWidth / _ImageWidth;
                _ScaleY = _ImageDisplayedHeight / _ImageHeight;

                if (_SelectedItem != null)
                {
                    // Continuing the example with an original 1920 wide, _ScaleX is 2880 / 1920 =
                    // 1.5, so XMin 400 is drawn at 600 - 960 = -360; the drag offset is not added
                    // because it was just reset.
                    RectangleLeft = _SelectedItem.XMin * _ScaleX + imageCanvasLeft;
                    RectangleTop = _SelectedItem.YMin * _ScaleY + imageCanvasTop;
                    RectangleWidth = _SelectedItem.Width * _ScaleX;
                    RectangleHeight = _SelectedItem.Height * _ScaleY;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Moves the image and the highlight rectangle together by the drag delta divided by the
        /// current zoom scale, and adds the same amount to _DifferX and _DifferY so that a later
        /// selection lines up. Example: at zoom 9 (scale 3) a 30 pixel drag moves both by 10.
        /// </summary>
        public void DragMoveImage(double moveX, double moveY)
        {
            try
            {
                _ScalePercent.TryGetValue(ImageZoomValue - 2, out double scale);

                _DifferX += moveX / scale;
                _DifferY += moveY / scale;

                RectangleLeft += (moveX / scale);
                RectangleTop += (moveY / scale);
                CanvasLeft += (moveX / scale);
                CanvasTop += (moveY / scale);

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rotates by a further 90 degrees: clears the selection and drag, resets the zoom to 7,
        /// writes a rotated copy of the file, reloads both bitmaps from that copy, recomputes scale
        /// and centering as AnalyticImage does, and runs detection again on the rotated file.
        /// </summary>
        public async Task RotateImage()
        {
            try
            {
                _SelectedItem = null;
                _DifferX = 0;
                _DifferY = 0;
                IsShowRectangle = false;
                // Setting the zoom runs ZoomImage against the image that is still loaded, before
                // the rotated one replaces it.
                ImageZoomValue = 7;
                // Must come before the loads, because it sets _RotationFileName and advances
                // _CurrenRotation, and the loads below read both.
                SetupMetadataOnImage();

                ImageSource = LoadImageFileResize(_RotationFileName, _CurrenRotation, _ImageCanvas);
                _ImageOriginal = LoadImageFile(_RotationFileName, _CurrenRotation);
                // Unlike AnalyticImage, the displayed size is not clamped to the canvas here.
                ImageDisplayedWidth = ImageSource.Width;
                ImageDisplayedHeight = ImageSource.Height;
                _ImageOriginalWidth = _ImageOriginal.Width;
                _ImageOriginalHeight = _ImageOriginal.Height;
                _ImageWidth = _ImageOriginal.Width;
                _ImageHeight = _ImageOriginal.Height;
                _ScaleX = _ImageSource.Width / _ImageOriginal.Width;
                _ScaleY = _ImageSource.Height / _ImageOriginal.Height;


                double imageCanvasLeft = _ImageCanvas.Width - _ImageSource.Width;
                double iamgeCanvasTop = _ImageCanvas.Height - _ImageSource.Height;
                CanvasLeft = imageCanvasLeft / 2;
                CanvasTop = iamgeCanvasTop / 2;
                // Detection runs on the rotated copy and replaces the previous items when it
                // returns any thumbnails.
                await GetDetectData(_RotationFileName);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Records the given rotation and returns the image stretched to the canvas size, truncated
        /// to whole pixels and converted for WPF.
        /// </summary>
        public BitmapSource LoadImageFileResize(string path, Rotation rotation, Canvas imageCanvas)
        {
            _CurrenRotation = rotation;
            var imageResized = ResizeImageByPath(path, (int)imageCanvas.Width, (int)imageCanvas.Height);
            return BaseViewModel.BitmapToImageSource(imageResized);
        }

        /// <summary>
        /// Stretches the image to exactly width by height without keeping the aspect ratio, and
        /// returns null when the file is missing. The source Image is disposed on return, while the
        /// new Bitmap is a separate copy owned by the caller.
        /// </summary>
        public static Bitmap ResizeImageByPath(string imagePath, int width, int height)
        {
            if (!File.Exists(imagePath))
            {
                return null;
            }
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(imagePath))
            {
                Bitmap resizedImage = new Bitmap(image, new System.Drawing.Size(width, height));
                return resizedImage;
            }
        }

        /// <summary>
        /// OnLoad reads the whole file during EndInit so the file is not kept open,
        /// IgnoreImageCache forces a fresh decode when the same path is loaded again, and Freeze
        /// lets the pool thread in CreateDetectedImage read the bitmap.
        /// </summary>
        public BitmapSource LoadImageFile(string path, Rotation rotation)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.UriSource = new System.Uri(path);
            bitmap.EndInit();
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Writes a JPEG-encoded copy of the original file, rotated one step further, next to it,
        /// named from the current tick count with a .bmp extension. Because it always re-encodes
        /// _ImageUrl, the encoder rotation is the absolute rotation rather than a step added to the
        /// last copy. On a missing file or any exception, _CurrenRotation and _RotationFileName
        /// keep their old values.
        /// </summary>
        private void SetupMetadataOnImage()
        {
            try
            {
                if (string.IsNullOrEmpty(_ImageUrl) || !File.Exists(_ImageUrl)) return;

                string filePath = string.Empty;
                filePath = Path.GetDirectoryName(_ImageUrl);

                string newFilePath = Path.Combine(filePath, string.Format("{0}.bmp", DateTime.Now.Ticks));

                Rotation newRotation = Rotation.Rotate0;
                // Cycles through 0, 90, 180 and 270 degrees and back to 0.
                switch (_CurrenRotation)
                {
                    case Rotation.Rotate0:
                        newRotation = Rotation.Rotate90;
                        break;
                    case Rotation.Rotate90:
                        newRotation = Rotation.Rotate180;
                        break;
                    case Rotation.Rotate180:
                        newRotation = Rotation.Rotate270;
                        break;
                    case Rotation.Rotate270:
                        newRotation = Rotation.Rotate0;
                        break;
                }

                // FileShare.ReadWrite lets the open succeed while another handle has the file open
                // for writing.
                using (var fs = System.IO.File.Open(_ImageUrl, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    var decoder = BitmapDecoder.Create(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    var newBitmapEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                    // When the frame has no metadata it is added as it is, without metadata.
                    if (decoder.Frames[0] != null && decoder.Frames[0].Metadata != null)
                    {
                        // The decoder's frame and metadata are frozen, so the metadata has to be
                        // cloned before it can be edited.
                        var frame = (BitmapFrame)decoder.Frames[0].Clone();
                        var metadata = (BitmapMetadata)decoder.Frames[0].Metadata.Clone();
                        SkipMetadataImage(metadata);
                        (newBitmapEncoder as JpegBitmapEncoder).Rotation = newRotation;
                        // The new frame keeps the original thumbnail and color contexts together
                        // with the stripped metadata.
                        newBitmapEncoder.Frames.Add(BitmapFrame.Create(frame, frame.Thumbnail, metadata, frame.ColorContexts));
                    }
                    else
                    {
                        (newBitmapEncoder as JpegBitmapEncoder).Rotation = newRotation;
                        newBitmapEncoder.Frames.Add(decoder.Frames[0]);
                    }
                    using (var fs2 = System.IO.File.Open(newFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite))
                    {
                        newBitmapEncoder.Save(fs2);
                    }
                }

                // Updated only after the new file has been fully written.
                _CurrenRotation = newRotation;
                _RotationFileName = newFilePath;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Clears each tag number from 270 to 42016 except the eight listed, under both the
        /// app1-prefixed and the plain paths and at both the exif and subifd levels: 41,739 tags
        /// times 4 queries, 166,956 lookups per rotation.
        /// </summary>
        private void SkipMetadataImage(BitmapMetadata metadata)
        {
            try
            {
                for (int i = 270; i <= 42016; i++)
                {
                    // The skip list is rebuilt on every pass, and the tags in it keep their
                    // values.
                    if (new int[] { 274, 277, 284, 530, 531, 282, 283, 296 }.Contains(i)) continue;

                    string query = "/app1/ifd/exif:{uint=" + i + "}";
                    ClearMetadataInfo(query, metadata);

                    query = "/app1/ifd/exif/subifd:{uint=" + i + "}";
                    ClearMetadataInfo(query, metadata);

                    query = "/ifd/exif:{uint=" + i + "}";
                    ClearMetadataInfo(query, metadata);

                    query = "/ifd/exif/subifd:{uint=" + i + "}";
                    ClearMetadataInfo(query, metadata);
                }

                //Remove GPS info
                for (int i = 0; i <= 4; i++)
                {
                    // GPS keys 0 to 4 use ulong keys rather than uint keys, again under both path
                    // forms.
                    string query = "/app1/ifd/gps/{ulong=" + i + "}";
                    ClearMetadataInfo(query, metadata);

                    query = "/ifd/gps/{ulong=" + i + "}";
                    ClearMetadataInfo(query, metadata);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only string values and values whose text parses as ulong are overwritten, with an empty
        /// string or 0; other kinds of value are left as they are. Each query has its own try, so a
        /// failing path is logged and the loop goes on.
        /// </summary>
        private void ClearMetadataInfo(string query, BitmapMetadata metadata)
        {
            try
            {
                var result = metadata.GetQuery(query);
                if (result != null)
                {
                    if (result is string)
                        metadata.SetQuery(query, string.Empty);
                    else
                    {
                        if (ulong.TryParse(result.ToString(), out ulong value))
                            metadata.SetQuery(query, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Searches people by the selected crop, with similarity 55 for exact and 44 otherwise. The
        /// crop is re-detected to find a whole body inside it; if found, its box relative to the
        /// crop is sent, else the original detection box, also relative to the crop.
        /// </summary>
        public void SearchByPeoplePhoto(bool isExactlyPhoto)
        {
            int similarity = 55;
            if (!isExactlyPhoto)
                similarity = 44;
            if (_SelectedItem != null)
            {
                string base64ImageString = _SelectedItem.Base64Image;

                // Decodes the stored crop and saves it as a PNG so the file-based detector can
                // read it; the fixed file name means each call overwrites the previous file.
                byte[] bytes = Convert.FromBase64String(base64ImageString);
                string path = string.Empty;

                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                    {
                        path = Path.Combine(Utilities.GetTemproraryFileDirectory(), "selectedImage.png");
                        image.Save(path, ImageFormat.Png);
                    }
                }

                // The temporary file is deleted right after detection, before the result is
                // parsed.
                string detectedData = CODHelper.GetDetectData(path);
                if (File.Exists(path))
                    File.Delete(path);

                AnalyticImageResponse analyticImageResponse = string.IsNullOrEmpty(detectedData) ? null : JsonConvert.DeserializeObject<AnalyticImageResponse>(detectedData);
                AnalyticImageItemResponse firstPerson = null;
                if (analyticImageResponse != null)
                    firstPerson = analyticImageResponse.AnalyticThumbnails?.FirstOrDefault(x => x.Lable == 2);
                if (firstPerson != null)
                {
                    int widthPeople = firstPerson.XMax - firstPerson.XMin;
                    int heightPeople = firstPerson.YMax - firstPerson.YMin;
                    int wholebodyCoordinateX = firstPerson.XMin;
                    int wholebodyCoordinateY = firstPerson.YMin;
                    // These coordinates are already relative to the crop, because the detector ran
                    // on the crop itself.
                    OnResearchPersonsPhoto?.Invoke(_SelectedItem.Base64Image, wholebodyCoordinateX, wholebodyCoordinateY, widthPeople, heightPeople, similarity);
                }
                else
                {
                    int wholebodyWidth = (int)_SelectedItem.CoordinateWidth;
                    int wholebodyHeight = (int)_SelectedItem.CoordinateHeight;
                    // Example: CoordinateX 100 with XMin 60.5 truncates to 60 and gives an offset
                    // of 40.
                    int wholebodyCoordinateX = (int)(_SelectedItem.CoordinateX - (int)_SelectedItem.XMin);
                    int wholebodyCoordinateY = (int)(_SelectedItem.CoordinateY - (int)_SelectedItem.YMin);
                    OnResearchPersonsPhoto?.Invoke(_SelectedItem.Base64Image, wholebodyCoordinateX, wholebodyCoordinateY, wholebodyWidth, wholebodyHeight, similarity);
                }
            }
        }
    }
}
