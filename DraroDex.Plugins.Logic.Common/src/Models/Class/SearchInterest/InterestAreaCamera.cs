/*
 * Backs the interest-area editor for one camera. When the camera becomes current, it loads a
 * base64 snapshot, matches its aspect ratio to 16:9, 4:3 or 9:16, and sizes the canvas and popup
 * to fit. Mouse down, move and up commands draw a colored rectangle on a canvas reached through
 * IInterestSearchAreaService, and keep it only if it is at least 20 px each way and the canvas has
 * not passed its child limit; kept rectangles go into Areas with the slot index chosen by the
 * color helpers. Each stored area is mapped, when the sizes are known, to a BitArray over a fixed
 * grid of snapshot-pixel cells, and all areas are ORed into the '0'/'1' string DragAreaActiveCell.
 * ClearDrawArea removes one slot or all of them and rebuilds that string. IsCurrentCamera should
 * be set to true with a CameraID before drawing, because the grid math uses the original snapshot
 * size it records.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Commands;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    /// <summary>
    /// View model for one camera row. Drawing state (DragRectangle, the three points, the mouse
    /// gate and DrawIndex) is kept in fields between the separate mouse commands, so those commands
    /// must arrive in down, move, up order.
    /// </summary>
    public class InterestAreaCamera : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised with InterestAreaPopupHeight each time IsCurrentCamera is set to true and the
        /// setter reaches its end without an early return or exception.
        /// </summary>
        public delegate void OnHandleGetHeighPopupEventHandle(double heighPopup);
        public event OnHandleGetHeighPopupEventHandle OnHandleGetHeighPopup;

        /// <summary>
        /// Initial display sizes; OnchangeWidthHeightCanvas replaces them with 640 × 360, 360 × 640
        /// or 640 × 480 once a snapshot's ratio is known.
        /// </summary>
        private double _InterestAreaPopupHeight = 700.0;
        private double _ImageWidth = 640.0;
        private double _ImageHeight = 360.0;
        /// <summary>
        /// Maps each supported capture mode to its width/height ratio; GetImageCaptureMode matches
        /// snapshots against these values with a ±0.05 tolerance.
        /// </summary>
        private Dictionary<ImageCaptureMode, double> RatioStandard;
        /// <summary>
        /// Choices for ClearDrawArea: index 0 stands for all areas, and 1 to 4 for the white, blue,
        /// green and red slots.
        /// </summary>
        private List<DrawIndex> _DrawIndexs;
        /// <summary>
        /// Slot (1 to 4) picked as a side effect of GetSolidColorBorder and GetSolidColor.
        /// CanvasOnMouseUp reads it as the new area's AreaIndex and then resets it to null.
        /// </summary>
        public int? DrawIndex;
        /// <summary>
        /// Each command's can-execute always returns true; the handlers themselves ignore a null
        /// parameter or an inactive drag.
        /// </summary>
        public ICommand CanvasMouseDownCommand { get; private set; }
        public ICommand CanvasMouseMoveCommand { get; private set; }
        public ICommand CanvasMouseUpCommand { get; private set; }
        public ICommand ClearAreaCommand { get; private set; }

        public List<DrawIndex> DrawIndexs
        {
            get { return _DrawIndexs; }
            set
            {
                _DrawIndexs = value;
                OnPropertyChanged("DrawIndexs");
            }
        }

        public double InterestAreaPopupHeight
        {
            get => _InterestAreaPopupHeight;
            set
            {
                _InterestAreaPopupHeight = value;
                OnPropertyChanged("InterestAreaPopupHeight");
            }
        }

        public double ImageWidth
        {
            get { return _ImageWidth; }
            set
            {
                _ImageWidth = value;
                OnPropertyChanged("ImageWidth");
            }
        }

        public double ImageHeight
        {
            get { return _ImageHeight; }
            set
            {
                _ImageHeight = value;
                OnPropertyChanged("ImageHeight");
            }
        }

        private BitmapSource _Snapshot;
        public BitmapSource Snapshot
        {
            get => _Snapshot;
            set
            {
                _Snapshot = value;
                OnPropertyChanged("Snapshot");
            }
        }

        private bool _IsCurrentCamera = false;
        /// <summary>
        /// Setting true with a known CameraID fetches a snapshot and records its pixel size and
        /// ratio for the cell grid; setting false only stores the value and notifies.
        /// </summary>
        public bool IsCurrentCamera
        {
            get { return _IsCurrentCamera; }
            set
            {
                try
                {
                    _IsCurrentCamera = value;
                    // The getter is read after the field is assigned, so this tests the new value.
                    if (IsCurrentCamera && _CameraID != null)
                    {
                        Snapshot = GetSnapshot(_CameraID);
                        if (Snapshot != null)
                        {
                            IsVisibleClearDrawArea = true;
                            int imageWidth = Snapshot.PixelWidth;
                            int imageHeight = Snapshot.PixelHeight;
                            // The ratio is taken from pixel dimensions, e.g. 1920 × 1080 gives
                            // 1.778 and matches 16:9, while 1000 × 1000 gives 1.0 and matches
                            // nothing.
                            ImageCaptureMode imageCaptureMode = GetImageCaptureMode(imageWidth, imageHeight);
                            // Returning here skips the popup-height event and the IsCurrentCamera
                            // notification below, and leaves RatiosType and the original sizes as
                            // they were.
                            if (imageCaptureMode == ImageCaptureMode.None)
                            {
                                MessageBoxHub.ShowBasicDialog($"{string.Format(Resources.ImageSnapSizeValidate, imageWidth, imageHeight)}", string.Empty,
                                Constants.MessageLayoutType.OKLayout);
                                return;
                            }
                            // RatiosType and OriginImageWidth/Height must be set before any area
                            // is drawn, since GetAreaActiveCells divides the snapshot size by the
                            // displayed size to get cell positions.
                            RatiosType = imageCaptureMode;
                            OriginImageWidth = imageWidth;
                            OriginImageHeight = imageHeight;
                            OnchangeWidthHeightCanvas();
                        }
                        else
                        {
                            if (IsCurrentCamera)
                            {
                                MessageBoxHub.Show(Resources.SnapshotImageErrorMessage, string.Empty,
                                Constants.MessageLayoutType.OKLayout);
                            }
                        }
                    }
                    // Raised even when no CameraID is set or the snapshot failed, so the popup can
                    // still be sized.
                    if (IsCurrentCamera)
                        OnHandleGetHeighPopup?.Invoke(InterestAreaPopupHeight);
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                }
                // Outside the try block, so the notification is still sent after a logged
                // exception.
                OnPropertyChanged("IsCurrentCamera");
            }
        }

        private bool? _IsChecked = false;
        /// <summary>
        /// Raises a change only when the value really differs, and object.Equals compares null as
        /// well. CanvasOnMouseUp sets it to true after the first area is stored.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (!object.Equals(_IsChecked, value))
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        private string _CameraID;
        /// <summary>
        /// Setting the ID does not load anything; the snapshot is fetched only when IsCurrentCamera
        /// later turns true.
        /// </summary>
        public string CameraID
        {
            get { return _CameraID; }
            set
            {
                _CameraID = value;
                OnPropertyChanged("CameraID");
            }
        }

        private string _CameraIP;
        public string CameraIP
        {
            get { return _CameraIP; }
            set
            {
                _CameraIP = value;
                OnPropertyChanged("CameraIP");
            }
        }

        private List<RatiosType> _RatiosTypeList;
        /// <summary>
        /// Grid sizes per capture mode, filled by InitResolutionTypeList. Both the cell mapping and
        /// the combined string look up the current RatiosType here.
        /// </summary>
        public List<RatiosType> RatiosTypeList
        {
            get { return _RatiosTypeList; }
            set
            {
                _RatiosTypeList = value;
                OnPropertyChanged("RatiosTypeList");
            }
        }

        private string _ServerID;
        public string ServerID
        {
            get { return _ServerID; }
            set
            {
                _ServerID = value;
                OnPropertyChanged("ServerID");
            }
        }

        private string _CameraName;
        public string CameraName
        {
            get { return _CameraName; }
            set
            {
                _CameraName = value;
                OnPropertyChanged("CameraName");
            }
        }

        private string _CapabilityName;
        public string CapabilityName
        {
            get { return _CapabilityName; }
            set
            {
                _CapabilityName = value;
                OnPropertyChanged("CapabilityName");
            }
        }

        private List<CameraCapacityImage> _CapabilitySources;
        public List<CameraCapacityImage> CapabilitySources
        {
            get { return _CapabilitySources; }
            set
            {
                _CapabilitySources = value;
                OnPropertyChanged("CapabilitySources");
            }
        }

        private bool _IsVisible = true;
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        private bool _IsVisibleClearDrawArea = false;
        /// <summary>
        /// Turned on once a snapshot loads, so the clear-area control appears only when there is an
        /// image to draw on.
        /// </summary>
        public bool IsVisibleClearDrawArea
        {
            get { return _IsVisibleClearDrawArea; }
            set
            {
                _IsVisibleClearDrawArea = value;
                OnPropertyChanged("IsVisibleClearDrawArea");
            }
        }

        private ImageCaptureMode _RatiosType;
        /// <summary>
        /// Current capture mode of the snapshot; it selects the grid size, the cell size formula
        /// and the BitArray length.
        /// </summary>
        public ImageCaptureMode RatiosType
        {
            get { return _RatiosType; }
            set
            {
                _RatiosType = value;
                OnPropertyChanged("RatiosType");
            }
        }

        /// <summary>
        /// Combined cell mask of all areas, one character per grid cell in row-major order. It is
        /// empty when no area has a mask.
        /// </summary>
        public string DragAreaActiveCell { get; set; }

        /// <summary>
        /// Stored areas, each holding its canvas rectangle, its slot index and, when computed, its
        /// cell mask.
        /// </summary>
        private List<DrawArea> _Areas = new List<DrawArea>();
        public List<DrawArea> Areas
        {
            get { return _Areas; }
            set
            {
                _Areas = value;
                OnPropertyChanged("Areas");
            }
        }

        private bool _HasCameraSearch = false;
        public bool HasCameraSearch
        {
            get => _HasCameraSearch;
            set
            {
                _HasCameraSearch = value;
                OnPropertyChanged("HasCameraSearch");
            }
        }

        /// <summary>
        /// Rectangle being dragged, created on mouse down and cleared after a successful mouse up.
        /// </summary>
        private Rectangle DragRectangle = null;
        /// <summary>
        /// StartPoint is the press position. LastPoint and CurrentPoint are the latest in-bounds
        /// positions during the drag, all in canvas coordinates.
        /// </summary>
        private Point StartPoint;
        private Point LastPoint;
        private Point CurrentPoint;
        /// <summary>
        /// Static, so every instance shares one service, and each constructor call replaces it for
        /// all instances.
        /// </summary>
        private static IInterestSearchAreaService _InterestSearchAreaService { get; set; }
        /// <summary>
        /// Gates move and up handling so that they act only after a mouse down that actually added
        /// a rectangle.
        /// </summary>
        private bool _ActiveEventMouseMoveAndUp = false;

        /// <summary>
        /// InitRatioStandard must run before any snapshot is classified, and the service must be
        /// assigned before any command runs, since every handler calls it.
        /// </summary>
        public InterestAreaCamera(IInterestSearchAreaService interestSearchAreaService)
        {
            CanvasMouseDownCommand = new RelayCommand<object>(param => true, param => CanvasMouseDown(param));
            CanvasMouseMoveCommand = new RelayCommand<object>(param => true, param => CanvasOnMouseMove(param));
            CanvasMouseUpCommand = new RelayCommand<object>(param => true, param => CanvasOnMouseUp(param));
            ClearAreaCommand = new RelayCommand<object>(param => true, param => ClearDrawArea(param));
            Areas = new List<DrawArea>();
            InitDrawIndex();
            InitResolutionTypeList();
            InitRatioStandard();
            _InterestSearchAreaService = interestSearchAreaService;
        }

        /// <summary>
        /// 16:9 and 4:3 are stored as repeating decimals; the 0.05 tolerance in GetImageCaptureMode
        /// absorbs rounding, and the three ranges do not overlap.
        /// </summary>
        private void InitRatioStandard()
        {
            double ratio16_9 = 1.7777777777777777;
            double ratio4_3 = 1.3333333333333333;
            double ratio9_16 = 0.5625;
            RatioStandard = new Dictionary<ImageCaptureMode, double>()
            {
                { ImageCaptureMode.Ratios_16_9, ratio16_9 },
                { ImageCaptureMode.Ratios_4_3, ratio4_3 },
                { ImageCaptureMode.Ratios_9_16, ratio9_16 }
            };
        }

        /// <summary>
        /// Picks display size and popup height from the snapshot's ratio. An unmatched ratio falls
        /// back to 640 × 360 with popup height 610.
        /// </summary>
        private void OnchangeWidthHeightCanvas()
        {
            try
            {
                if (Snapshot == null) return;
                ImageCaptureMode imageCaptureMode = GetImageCaptureMode(Snapshot.PixelWidth, Snapshot.PixelHeight);
                int imageWidth = 640; int imageHeight = 360; double interestAreaPopupHeight = 610;
                switch (imageCaptureMode)
                {
                    case ImageCaptureMode.Ratios_16_9:
                        imageWidth = 640;
                        imageHeight = 360;
                        interestAreaPopupHeight = 610;
                        break;
                    case ImageCaptureMode.Ratios_9_16:
                        imageWidth = 360;
                        imageHeight = 640;
                        interestAreaPopupHeight = 890;
                        break;
                    case ImageCaptureMode.Ratios_4_3:
                        imageWidth = 640;
                        imageHeight = 480;
                        interestAreaPopupHeight = 730;
                        break;
                    default:
                        break;
                }
                // The popup height changes only together with a width or height change, and only
                // changed values raise notifications.
                if ((ImageWidth != imageWidth) || (ImageHeight != imageHeight))
                {
                    ImageWidth = imageWidth;
                    ImageHeight = imageHeight;
                    InterestAreaPopupHeight = interestAreaPopupHeight;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the stroke brush for a slot and sets DrawIndex to match. A nonzero areaIndex
        /// picks that slot directly, and any value above 3 or below 0 maps to red/4. With 0 the
        /// first free slot is chosen.
        /// </summary>
        public SolidColorBrush GetSolidColorBorder(int areaIndex = 0)
        {
            try
            {
                #region Check AreaIndex Area
                if (areaIndex != 0)
                {
                    switch (areaIndex)
                    {
                        case 1:
                            DrawIndex = 1;
                            return new SolidColorBrush(Colors.White);
                        case 2:
                            DrawIndex = 2;
                            return new SolidColorBrush(Colors.Blue);
                        case 3:
                            DrawIndex = 3;
                            return new SolidColorBrush(Colors.Green);
                        default:
                            DrawIndex = 4;
                            return new SolidColorBrush(Colors.Red);
                    }
                }
                #endregion
                #region Get AreaIndex Area
                if (Areas != null)
                {
                    // Looks for the lowest slot not yet used, e.g. with areas in slots 1 and 3
                    // this falls through to slot 2 (blue). Once 1, 2 and 3 are all taken, every
                    // new area gets slot 4, even if slot 4 is already in use.
                    if (Areas.FirstOrDefault(x => 1.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 1;
                        return new SolidColorBrush(Colors.White);
                    }
                    else if (Areas.FirstOrDefault(x => 2.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 2;
                        return new SolidColorBrush(Colors.Blue);
                    }
                    else if (Areas.FirstOrDefault(x => 3.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 3;
                        return new SolidColorBrush(Colors.Green);
                    }
                    else
                    {
                        DrawIndex = 4;
                        return new SolidColorBrush(Colors.Red);
                    }
                }
                else
                {
                    // Without an Areas list, the slot follows the number of children on the canvas
                    // instead.
                    switch (_InterestSearchAreaService.CanvasImageChildrenCount())
                    {
                        case 1:
                            DrawIndex = 1;
                            return new SolidColorBrush(Colors.White);
                        case 2:
                            DrawIndex = 2;
                            return new SolidColorBrush(Colors.Blue);
                        case 3:
                            DrawIndex = 3;
                            return new SolidColorBrush(Colors.Green);
                        default:
                            DrawIndex = 4;
                            return new SolidColorBrush(Colors.Red);
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the area chosen in DrawIndexs from both the canvas and Areas, then rebuilds
        /// DragAreaActiveCell. It does nothing when Areas is empty.
        /// </summary>
        public void ClearDrawArea(object param)
        {
            if (Areas.Any())
            {
                // The command parameter is handed to the service first so its canvas calls below
                // act on the control passed in.
                _InterestSearchAreaService.ParseInterestSearchAreaControl(param);
                // Only the first checked entry counts. If none is checked, nothing is removed, but
                // the mask string is still rebuilt.
                DrawIndex clearDrawIndex = DrawIndexs.Where(x => x.IsChecked == true).FirstOrDefault();
                if (clearDrawIndex != null)
                {
                    // all
                    if (0.Equals(clearDrawIndex.Index))
                    {
                        // Index 0 means all: every rectangle is taken off the canvas before the
                        // list is emptied.
                        foreach (var item in Areas)
                        {
                            if (item.RectangleArea != null)
                                _InterestSearchAreaService.CanvasImageChildrenRemove(item.RectangleArea);
                        }
                        Areas.Clear();
                    }
                    else
                    {
                        // Only the first area with that slot is removed; a second area that was
                        // also given slot 4 stays.
                        DrawArea drawArea = Areas.FirstOrDefault(item => (int)item.AreaIndex == clearDrawIndex.Index);
                        if (drawArea != null)
                        {
                            _InterestSearchAreaService.CanvasImageChildrenRemove(drawArea.RectangleArea);
                            Areas.Remove(drawArea);
                        }
                    }
                }

                // Rebuilds the combined mask so it no longer includes the removed cells.
                GetActiveCellOfRegion(Areas);
            }
        }

        /// <summary>
        /// Creates a new 1 × 1 semi-transparent rectangle in the next free slot's colors and adds
        /// it to the canvas. It returns false if a brush could not be built or the add throws.
        /// </summary>
        public bool AddDrawInterestItem()
        {
            try
            {
                // Both color helpers run the same slot search and set DrawIndex to the same value,
                // so the slot read later matches these colors.
                SolidColorBrush colorBorder = GetSolidColorBorder();
                SolidColorBrush solidBackground = GetSolidColor();
                if (colorBorder == null || solidBackground == null)
                    return false;
                // It starts at 1 × 1 and CanvasOnMouseMove grows it. Opacity 0.4 keeps the
                // snapshot visible underneath.
                DragRectangle = new Rectangle
                {
                    Stroke = colorBorder,
                    StrokeThickness = 2.0,
                    Width = 1.0,
                    Height = 1.0,
                    Cursor = Cursors.Cross,
                    Fill = solidBackground,
                    Opacity = 0.4
                };
                _InterestSearchAreaService.CanvasImageChildrenAdd(DragRectangle);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public SolidColorBrush GetSolidColor(int areaIndex = 0)
        {
            try
            {
                #region Check AreaIndex Area
                if (areaIndex != 0)
                {
                    switch (areaIndex)
                    {
                        case 1:
                            DrawIndex = 1;
                            return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                        case 2:
                            DrawIndex = 2;
                            return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                        case 3:
                            DrawIndex = 3;
                            return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                        default:
                            DrawIndex = 4;
                            return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }
                #endregion
                #region Get AreaIndex Area
                if (Areas != null)
                {
                    if (Areas.FirstOrDefault(x => 1.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 1;
                        return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                    }
                    else if (Areas.FirstOrDefault(x => 2.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 2;
                        return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                    }
                    else if (Areas.FirstOrDefault(x => 3.Equals((int)x.AreaIndex)) == null)
                    {
                        DrawIndex = 3;
                        return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                    }
                    else
                    {
                        DrawIndex = 4;
                        return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }
                else
                {
                    switch (_InterestSearchAreaService.CanvasImageChildrenCount())
                    {
                        case 1:
                            DrawIndex = 1;
                            return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                        case 2:
                            DrawIndex = 2;
                            return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                        case 3:
                            DrawIndex = 3;
                            return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                        default:
                            DrawIndex = 4;
                            return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Starts a drag. It records the press point relative to the canvas, places a new rectangle
        /// there, enables move/up handling and captures the mouse so the release is seen even
        /// outside the canvas.
        /// </summary>
        private void CanvasMouseDown(object param)
        {
            try
            {
                // Cleared first so that a failed start leaves later move and up events ignored.
                _ActiveEventMouseMoveAndUp = false;
                if (param == null)
                {
                    return;
                }
                _InterestSearchAreaService.ParseInterestSearchAreaControl(param);
                StartPoint = Mouse.GetPosition(_InterestSearchAreaService.GetCanvasImage());
                LastPoint = StartPoint;
                // Move/up handling and mouse capture are enabled only if the rectangle was
                // actually added.
                if (AddDrawInterestItem())
                {
                    Canvas.SetLeft(DragRectangle, StartPoint.X);
                    Canvas.SetTop(DragRectangle, StartPoint.Y);
                    _ActiveEventMouseMoveAndUp = true;
                    _InterestSearchAreaService.CanvasImageCaptureMouse();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Resizes the rectangle to span StartPoint and the current pointer while the left button
        /// is held.
        /// </summary>
        private void CanvasOnMouseMove(object param)
        {
            try
            {
                if (!_ActiveEventMouseMoveAndUp)
                    return;
                if (param == null)
                {
                    return;
                }
                _InterestSearchAreaService.ParseInterestSearchAreaControl(param);
                Image imageCameraOriginal = _InterestSearchAreaService.GetImgOriginal();
                // The service is parsed first so that GetImgOriginal and GetCanvasImage refer to
                // the control from this event.
                if (Mouse.LeftButton != MouseButtonState.Pressed || DragRectangle == null)
                    return;
                LastPoint = Mouse.GetPosition(_InterestSearchAreaService.GetCanvasImage());
                // Positions outside the displayed image are ignored, so the rectangle keeps its
                // last in-bounds size and CurrentPoint stays at the last in-bounds point.
                if (LastPoint.X < 0.0 || LastPoint.X > imageCameraOriginal.ActualWidth || (LastPoint.Y < 0.0 || LastPoint.Y > imageCameraOriginal.ActualHeight))
                    return;
                CurrentPoint = Mouse.GetPosition(_InterestSearchAreaService.GetCanvasImage());
                // Absolute differences let the drag go in any direction, e.g. start (100, 50) and
                // current (40, 80) give width 60, height 30.
                DragRectangle.Width = Math.Abs(CurrentPoint.X - StartPoint.X);
                DragRectangle.Height = Math.Abs(CurrentPoint.Y - StartPoint.Y);
                // The smaller coordinates become the top-left corner; for the example above that
                // is left 40, top 50.
                Canvas.SetLeft(DragRectangle, Math.Min(CurrentPoint.X, StartPoint.X));
                Canvas.SetTop(DragRectangle, Math.Min(CurrentPoint.Y, StartPoint.Y));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Warns that at most MaxRegionSelected areas can be drawn.
        /// </summary>
        public void ShowMessageExceedDrawArea()
        {
            MessageBoxHub.Show(string.Format(Resources.MaxAreaSelectedWarning, MaxRegionSelected), string.Empty,
                Constants.MessageLayoutType.OKLayout);
        }

        private const int MaxRegionSelected = 4;
        /// <summary>
        /// Ends a drag: it releases capture, rejects the rectangle if the canvas has too many
        /// children or it is under 20 px either way, and otherwise stores it as an area with its
        /// cell mask and refreshes the combined mask.
        /// </summary>
        private void CanvasOnMouseUp(object param)
        {
            try
            {
                if (!_ActiveEventMouseMoveAndUp)
                    return;
                if (param == null)
                {
                    return;
                }
                _InterestSearchAreaService.ParseInterestSearchAreaControl(param);
                _InterestSearchAreaService.CanvasImageReleaseMouseCapture();
                // The limit test below allows up to five canvas children (MaxRegionSelected plus
                // one) counting the new rectangle; past that, the rectangle is removed and the
                // warning is shown.
                _ActiveEventMouseMoveAndUp = false;
                //check area count
                if (_InterestSearchAreaService.CanvasImageChildrenCount() > 4 + 1)
                {
                    _InterestSearchAreaService.CanvasImageChildrenRemove(DragRectangle);
                    ShowMessageExceedDrawArea();
                    return;
                }
                // A press with no movement leaves the rectangle at 1 × 1, so plain clicks are
                // dropped here without a message.
                if (DragRectangle.Width < 20.0 || DragRectangle.Height < 20.0)
                {
                    _InterestSearchAreaService.CanvasImageChildrenRemove(DragRectangle);
                    return;
                }
                // The rectangle is rebuilt from the last in-bounds CurrentPoint, in canvas
                // coordinates. Convert.ToInt32 rounds halves to even, e.g. 40.5 becomes 40.
                int x = Convert.ToInt32(Math.Min(CurrentPoint.X, StartPoint.X));
                int y = Convert.ToInt32(Math.Min(CurrentPoint.Y, StartPoint.Y));
                int width = Convert.ToInt32(Math.Abs(CurrentPoint.X - StartPoint.X));
                int height = Convert.ToInt32(Math.Abs(CurrentPoint.Y - StartPoint.Y));
                Int32Rect rectArea = new Int32Rect(x, y, width, height);

                Image imgOriginal = _InterestSearchAreaService.GetImgOriginal();
                BitmapSource source = (BitmapSource)imgOriginal.Source;
                // The displayed image size must be stored before GetAreaActiveCells, which divides
                // the original snapshot size by it.
                OriginActualWidth = (int)imgOriginal.ActualWidth;
                OriginActualHeight = (int)imgOriginal.ActualHeight;
                string ratiosType = $"{source.PixelWidth.ToString()}{source.PixelHeight.ToString()}";
                // AreaIndex comes from the DrawIndex set when this rectangle was created on mouse
                // down.
                DrawArea drawAreaItem = new DrawArea
                {
                    RectArea = rectArea,
                    RectangleArea = DragRectangle,
                    AreaIndex = (AreaIndex)DrawIndex.Value
                };
                // The mask is computed before the area is added, so the combined mask below
                // already includes it.
                GetAreaActiveCells(drawAreaItem);
                Areas.Add(drawAreaItem);
                GetActiveCellOfRegion(Areas);
                // Cleared so that the next drag picks a new slot and a new rectangle.
                DrawIndex = null;
                DragRectangle = null;
                if (!IsChecked.Value)
                {
                    IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// ORs the cell masks of all given areas into one BitArray and writes it to
        /// DragAreaActiveCell as '1'/'0' characters in bit order.
        /// </summary>
        public void GetActiveCellOfRegion(List<DrawArea> listArea)
        {
            try
            {
                string dragAreaActiveCell = "";
                BitArray areaActiveCells = null;
                // For a known mode the result starts as an all-false array of the grid size (20 ×
                // 11 or 11 × 20 = 220, 15 × 11 = 165), so an empty list yields all zeros rather
                // than an empty string.
                RatiosType ratiosItem = RatiosTypeList.Where(x => x.CaptureMode == RatiosType).FirstOrDefault();
                if (ratiosItem != null)
                {
                    switch (ratiosItem.CaptureMode)
                    {
                        case ImageCaptureMode.Ratios_16_9:
                            areaActiveCells = new BitArray(220);
                            break;
                        case ImageCaptureMode.Ratios_9_16:
                            areaActiveCells = new BitArray(220);
                            break;
                        case ImageCaptureMode.Ratios_4_3:
                            areaActiveCells = new BitArray(165);
                            break;
                        default:
                            
                            break;
                    }
                }

                // Areas without a mask, e.g. those drawn before the sizes were known, add nothing.
                foreach (DrawArea item in listArea)
                {
                    if(item.AreaActiveCells == null)
                    {
                        continue;
                    }
                    // With no known mode, the first mask is cloned so that the Or calls below,
                    // which change the array in place, do not alter that area's own mask.
                    if (areaActiveCells == null)
                        areaActiveCells = (BitArray)item.AreaActiveCells.Clone();
                    else
                    {
                        // Masks of another length are skipped instead of throwing, e.g. a 165-bit
                        // mask while the grid has 220 cells.
                        if (areaActiveCells.Length == item.AreaActiveCells.Length)
                            areaActiveCells = areaActiveCells.Or(item.AreaActiveCells);
                    }
                }
                if (areaActiveCells != null)
                {
                    // Bit 0 becomes the first character, so character k is grid cell k in the
                    // row-major order set by GetAreaActiveCells.
                    foreach (var item in areaActiveCells)
                    {
                        if ((bool)item)
                            dragAreaActiveCell += "1";
                        else
                            dragAreaActiveCell += "0";
                    }
                }
                DragAreaActiveCell = dragAreaActiveCell;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Displayed image size (from mouse up) and original snapshot pixel size (from
        /// IsCurrentCamera). Their ratio converts canvas coordinates to snapshot pixels.
        /// </summary>
        private int OriginActualWidth;
        private int OriginActualHeight;
        private int OriginImageWidth;
        private int OriginImageHeight;

        /// <summary>
        /// Converts an area's canvas rectangle to snapshot pixels, divides by the cell size, and
        /// sets one bit per grid cell inside it. The result is stored as the area's
        /// AreaActiveCells.
        /// </summary>
        public void GetAreaActiveCells(DrawArea drawAreaItem)
        {
            try
            {
                // The displayed size is a divisor below, so the area is left without a mask until
                // it is known.
                if (OriginActualWidth == 0 || OriginActualHeight == 0)
                {
                    return;
                }
                BitArray areaActiveCells = null;
                int rowCount;
                int colCount;
                int widthActiveCell;
                int heightActiveCell;
                double ratioW, ratioH;
                double originImageWidth, originImageHeight;
                int widthCell = 0;
                int heightCell = 0;
                // With no grid entry for the current mode, nothing is computed and the area keeps
                // no mask.
                RatiosType ratiosTypeItem = RatiosTypeList.Where(x => x.CaptureMode == RatiosType).FirstOrDefault();
                
                if (ratiosTypeItem != null)
                {
                    rowCount = ratiosTypeItem.RowCount;
                    colCount = ratiosTypeItem.ColCount;
                    originImageWidth = OriginImageWidth;
                    originImageHeight = OriginImageHeight;
                    // E.g. a 1920 × 1080 snapshot shown at 640 × 360 gives ratioW = ratioH = 3.
                    ratioW = (double)OriginImageWidth / OriginActualWidth;
                    ratioH = (double)OriginImageHeight / OriginActualHeight;
                    switch (RatiosType)
                    {
                        case ImageCaptureMode.Ratios_16_9:
                            // Square cells scale with image width: 1920 px wide gives 100 px
                            // cells, and 1280 gives (int)66.67 = 66. Twenty cells across and
                            // eleven down cover the frame.
                            widthCell = (int)(originImageWidth / 1920 * 100);
                            heightCell = widthCell;
                            widthActiveCell = (int)(originImageWidth - widthCell * 19);
                            heightActiveCell = (int)(originImageHeight - heightCell * 10);
                            areaActiveCells = new BitArray(220);
                            break;
                        case ImageCaptureMode.Ratios_4_3:
                            // Square cells of 88 px at 1280 wide, scaled by width, e.g. 640 wide
                            // gives 44. Fifteen across and eleven down cover the frame.
                            widthCell = (int)(originImageWidth / 1280 * 88);
                            heightCell = widthCell;
                            widthActiveCell = (int)(originImageWidth - widthCell * 14);
                            heightActiveCell = (int)(originImageHeight - heightCell * 10);
                            areaActiveCells = new BitArray(165);
                            break;
                        case ImageCaptureMode.Ratios_9_16:
                            // The portrait grid scales by height instead: 1920 px tall gives 100
                            // px cells, eleven across and twenty down.
                            widthCell = (int)(originImageHeight / 1920 * 100);
                            heightCell = widthCell;
                            widthActiveCell = (int)(originImageWidth - widthCell * 10);
                            heightActiveCell = (int)(originImageHeight - heightCell * 19);
                            areaActiveCells = new BitArray(220);
                            break;
                        default:

                            break;
                    }
                    // The cell positions are 1-based through Ceiling. For example, x = 100 canvas
                    // px at ratioW 3 with 100 px cells gives 300/100 = 3, and a 200 px width ends at
                    // ceil(900/100) = 9, so horizontal cells 3..9 are set. Despite the names, the
                    // "row" start and end feed the vertical j test, and the "col" values feed the
                    // horizontal i test.
                    int col_SelectedArea_Start = (int)Math.Ceiling(drawAreaItem.RectArea.X * ratioW / widthCell);
                    int row_SelectedArea_Start = (int)Math.Ceiling(drawAreaItem.RectArea.Y * ratioH / heightCell);
                    int row_SelectedArea_End = (int)Math.Ceiling(drawAreaItem.RectArea.Width * ratioW / widthCell);
                    int col_SelectedArea_End = (int)Math.Ceiling(drawAreaItem.RectArea.Height * ratioH / heightCell);

                    // End cells use Ceiling of the far edge, so a cell partly covered by the
                    // rectangle is included. E.g. Y = 50, Height = 100 at ratioH 3 with 100 px
                    // cells ends at ceil(4.5) = 5.
                    int selected_row_end = (int)Math.Ceiling((drawAreaItem.RectArea.Y + drawAreaItem.RectArea.Height) * ratioH / heightCell);
                    int selected_col_end = (int)Math.Ceiling((drawAreaItem.RectArea.X + drawAreaItem.RectArea.Width) * ratioW / widthCell);

                    int cell_count = 0;
                    // j walks the ColCount vertical rows and i the RowCount horizontal cells, so
                    // bit index = (j - 1) * RowCount + (i - 1). E.g. in 16:9, cell (i = 3, j = 2)
                    // is bit 22.
                    for (int j = 1; j <= colCount; j++)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            bool is_active;
                            if (i >= col_SelectedArea_Start && j >= row_SelectedArea_Start
                                                            && i <= selected_col_end && j <= selected_row_end)
                                is_active = true;
                            else is_active = false;
                            // Every bit is written, so the mask holds exactly this area and no
                            // leftover state.
                            areaActiveCells.Set(cell_count, is_active);
                            cell_count++;
                        }
                    }
                    // A copy is stored so each area owns its own mask, independent of later Or
                    // operations.
                    drawAreaItem.AreaActiveCells = (BitArray)areaActiveCells.Clone();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds a string with one '1' or '0' per bit, in index order, the same encoding used for
        /// DragAreaActiveCell.
        /// </summary>
        private string ConvertBitArrayToString(BitArray areaActiveCells)
        {
            string strResult = "";
            foreach (var item in areaActiveCells)
            {
                if ((bool)item)
                    strResult += "1";
                else
                    strResult += "0";
            }
            return strResult;
        }

        /// <summary>
        /// RowCount is the horizontal cell count and ColCount the vertical one as the loops in
        /// GetAreaActiveCells use them; their product must equal the BitArray sizes used there.
        /// </summary>
        private void InitResolutionTypeList()
        {
            RatiosTypeList = new List<RatiosType>() {
                new RatiosType() {
                    CaptureMode = ImageCaptureMode.Ratios_16_9,
                    RowCount = 20,
                    ColCount = 11,
                },
                new RatiosType() {
                    CaptureMode = ImageCaptureMode.Ratios_9_16,
                    RowCount = 11,
                    ColCount = 20,
                },
                new RatiosType() {
                    CaptureMode = ImageCaptureMode.Ratios_4_3,
                    RowCount = 15,
                    ColCount = 11,
                },
            };
        }

        /// <summary>
        /// The "all" entry starts checked, so ClearDrawArea removes every area unless another entry
        /// is chosen.
        /// </summary>
        private void InitDrawIndex()
        {
            DrawIndexs = new List<DrawIndex>() {
                new DrawIndex() {
                    Index = 0,
                    Name = Resources.DrawAreaAllName,
                    IsChecked = true,
                },
                new DrawIndex() {
                    Index = 1,
                    Name = Resources.DrawAreaWhiteName,
                    IsChecked = false,
                },
                new DrawIndex()
                {
                    Index = 2,
                    Name = Resources.DrawAreaBlueName,
                    IsChecked = false,
                },
                new DrawIndex()
                {
                    Index = 3,
                    Name = Resources.DrawAreaGreenName,
                    IsChecked = false,
                },
                new DrawIndex()
                {
                    Index = 4,
                    Name = Resources.DrawAreaRedName,
                    IsChecked = false,
                },
            };
        }

        #region Dispose Object
        private bool disposedValue = false;
        /// <summary>
        /// Only marks the instance as disposed; no resources are released here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }
        #endregion

        #region Get Snapshot
        /// <summary>
        /// Get snapshot image for camera
        /// </summary>
        /// <param name="cameraID"></param>
        /// <returns></returns>
        public BitmapSource GetSnapshot(string cameraID)
        {
            // Returns null when the factory yields an empty string, when the text is not valid
            // base64, or when decoding fails; failures are logged.
            try
            {
                string snapshotUrl = String.Empty;
                BitmapSource bitmapSource = null;
                // The factory fills the string through ref; despite the variable's name, the
                // content is decoded as base64 image data below.
                DraroDexFactory.GetSnapshotImage(cameraID, ref snapshotUrl);
                if (snapshotUrl != String.Empty)
                {
                    // convert string base64 to array bytes
                    byte[] bytes = Convert.FromBase64String(snapshotUrl);

                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = stream;
                        // OnLoad decodes the whole image during EndInit, so the bitmap stays
                        // usable after the using block disposes the stream.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit();
                        bitmapSource = image;
                    }
                }
                return bitmapSource;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
        #endregion

        #region Find ratio
        /// <summary>
        /// Returns the first standard mode whose ratio lies within ±0.05 of width/height. With no
        /// match, FirstOrDefault yields a default pair, and its Key is the enum's default value.
        /// </summary>
        private ImageCaptureMode GetImageCaptureMode(int imageWidth, int imageHeight)
        {
            // A zero height gives Infinity or NaN, which matches no standard ratio.
            double ratioImage = (double)imageWidth / imageHeight;
            // E.g. 1280 × 960 gives 1.333 and matches 4:3, and 1080 × 1920 gives 0.5625 and
            // matches 9:16.
            return RatioStandard.Where(a => a.Value + 0.05 >= ratioImage && a.Value - 0.05 <= ratioImage).FirstOrDefault().Key;
        }
        #endregion
    }
}
