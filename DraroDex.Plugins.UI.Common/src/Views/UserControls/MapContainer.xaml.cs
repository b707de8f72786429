/*
 * A WPF user control that shows a facility map image and draws camera markers, range wedges and
 * name captions on a canvas, placing each item by its percentage coordinates. Users zoom with the
 * wheel, pan by dragging with the right button, and select cameras by clicking them or by dragging
 * a rectangle with the left button. Setting Map loads the background bitmap and requests a redraw.
 * Each redraw runs through a BackgroundWorker that hands all UI work to the dispatcher, where
 * registered canvas names are released, the canvas is cleared and items are drawn again. Selection
 * lives in the IsChecked flags of the MapCameraItem objects in FilterCameras: drawing reads them
 * to pick the selected look, and click and drag handlers change them before raising
 * OnHandleCameraItemChecked. The view box carries a scale-then-translate transform group that the
 * wheel, pan and scroll bar code all read and write.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for MapContainer.xaml
    /// </summary>
    public partial class MapContainer : UserControl, IDisposable
    {
        /// <summary>
        /// Raised with false while the pointer moves over the map in CAMERA_WITH_CAPTION mode or
        /// during a right-button pan, and with true when the pointer leaves the control in CAMERA
        /// or CAMERA_WITH_CAPTION mode.
        /// </summary>
        public delegate void OnHandlePreviewMouseWheelEventHandler(bool isStopSroll);
        /// <summary>
        /// Carries a camera's CameraId and its new IsChecked value; raised only when a click or a
        /// drag selection actually changes that flag.
        /// </summary>
        public delegate void OnHandleCameraItemCheckedEventHandler(string cameraId, bool status);

        public event OnHandleCameraItemCheckedEventHandler OnHandleCameraItemChecked;

        public event OnHandlePreviewMouseWheelEventHandler OnHandlePreviewMouseWheel;

        /// <summary>
        /// Holds the selection state: the draw helpers read IsChecked from these objects, and the
        /// selection handlers write it back. In CAMERA mode only map items with a matching CameraId
        /// are drawn, and when this list is null or empty, drag selection changes nothing. Dispose
        /// empties the list instance itself and then drops the reference.
        /// </summary>
        public List<MapCameraItem> FilterCameras
        {
            get;
            set;
        }

        /// <summary>
        /// Size of the decoded background in WPF device-independent units, which equal pixels only
        /// at 96 DPI; set by LoadMapBackgroundImage and used by the scroll bar handlers to centre a
        /// map narrower than the viewport.
        /// </summary>
        public Size ImageSize { get; set; } = new Size();

        public static double Delta { get; set; }

        public List<string> CameraIds { get; set; }

        private AIMapInfo _Map = null;

        /// <summary>
        /// Assigning a map, or null, reloads the background and requests a redraw. With null, the
        /// image source is cleared, and the redraw empties the canvas because DrawMapItems returns
        /// before adding anything.
        /// </summary>
        public AIMapInfo Map
        {
            get { return _Map; }
            set
            {
                _Map = value;
                LoadMapBackgroundImage();
                RedrawMapItems();
            }
        }

        /// <summary>
        /// CAMERA draws only a location marker, hides the scroll bars and disables rubber-band
        /// selection; NONE and CAMERA_WITH_CAPTION draw every camera with a caption and allow
        /// selection. Assigning it does not trigger a redraw.
        /// </summary>
        public MapItemTypes MapItemType { get; set; } = MapItemTypes.NONE;
        /// <summary>
        /// Set once, from the constructor argument, when that argument is not null.
        /// </summary>
        private readonly bool _IsSelectAllCamera = false;
        private readonly System.Windows.Media.Brush _ItemMouseOverBrush = Brushes.OrangeRed;
        private readonly System.Windows.Media.Brush _ItemBackgroundBrush = Brushes.White;
        private readonly System.Windows.Media.Brush _ItemBorderBrush = Brushes.Black;
        private readonly System.Windows.Media.Brush _CaptionBackgroundBrush = Brushes.White;
        private readonly System.Windows.Media.Brush _CameraRangeBrush = Brushes.OrangeRed;
        /// <summary>
        /// Drives the icon file suffix, the icon pixel size, the caption font size and the marker
        /// scale; takes effect on the next redraw.
        /// </summary>
        private MapItemSizeCategory _ItemSizeIcon = MapItemSizeCategory.SIZE_112;
        /// <summary>
        /// Background of a selected camera's bitmap icon box; the next constant is the caption
        /// background for a selected camera.
        /// </summary>
        private const string BackgroundCameraSelected = "#5855FF";
        private const string BackgroundCaption = "#333333";
        private const string MapPointer = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/map_pointer.png";
        private readonly System.Windows.Media.BrushConverter _ConverterBrush = new System.Windows.Media.BrushConverter();
        private readonly BackgroundWorker _BackgroundWorkerRedrawMapItems;
        private System.Windows.Threading.DispatcherTimer _zoomRedrawTimer;
        /// <summary>
        /// Every name passed to RegisterMapCanvasName, so the next redraw can release names that
        /// carry random suffixes and cannot be found by an element's own Name.
        /// </summary>
        private readonly List<string> _RegisteredMapCanvasNames = new List<string>();

        /// <summary>
        /// The canvas name scope throws on a duplicate name, which is why callers add random
        /// suffixes; recording each name lets DoWork unregister it before the canvas is cleared.
        /// </summary>
        private void RegisterMapCanvasName(string name, object element)
        {
            MapCanvas.RegisterName(name, element);
            _RegisteredMapCanvasNames.Add(name);
        }

        /// <summary>
        /// Pointer position inside the view box during a wheel step, used to keep the point under
        /// the cursor fixed while zooming.
        /// </summary>
        private Point _RelativePoint;
        /// <summary>
        /// _Start and _Origin are the pointer position (relative to this control) and the
        /// translation at the moment a pan begins.
        /// </summary>
        private Point _Start;
        private Point _Origin;
        /// <summary>
        /// Offset of a caption below its marker, as a fraction of the marker height; hover changes
        /// it to 0.22 and leaving an unknown item resets it to 0.2. It only affects captions drawn
        /// afterwards.
        /// </summary>
        public double StartPointY { get; set; } = 0.2;
        /// <summary>
        /// True from a left press outside CAMERA mode until SelectedCameraDragEvent finishes; the
        /// rectangle below is the dashed rubber band and _StartPoint is its anchor in canvas
        /// coordinates.
        /// </summary>
        private bool _IsDrawSelectedCamera = false;
        private Rectangle _RectangleSelected;
        private Point _StartPoint;

        #region Debounced zoom redraw
        /// <summary>
        /// Each call restarts a 150 ms dispatcher timer, so a burst of calls produces a single
        /// redraw 150 ms after the last one. The tick stops the timer before redrawing so it fires
        /// only once. The timer is created on first use, and its single Tick handler is attached
        /// only then.
        /// </summary>
        private void DebouncedRedrawMapItems()
        {
            if (_zoomRedrawTimer == null)
            {
                _zoomRedrawTimer = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(150)
                };
                _zoomRedrawTimer.Tick += (s, e) =>
                {
                    _zoomRedrawTimer.Stop();
                    RedrawMapItems();
                };
            }
            _zoomRedrawTimer.Stop();
            _zoomRedrawTimer.Start();
        }
        #endregion

        /// <summary>
        /// A null argument leaves selection-all at its default of false. Scroll bars start hidden
        /// and appear only once UpdateScrollBar finds content larger than the viewport.
        /// </summary>
        public MapContainer(bool? isSelectAllCamera)
        {
            InitializeComponent();

            // Hide scroll bars initially
            HideScrollBars();

            //Back Ground
            Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#333");
            ClipToBounds = true;
            if (isSelectAllCamera != null)
            {
                _IsSelectAllCamera = isSelectAllCamera.Value;
            }

            // Children of a TransformGroup apply in order, so a canvas point p lands on screen at
            // p * scale + translate. The wheel, pan and scroll bar code all rely on this formula.
            // A render origin of (0,0) makes scaling pivot on the top-left corner, and zooming
            // around the pointer is done by adjusting the translation.
            var group = new TransformGroup();
            group.Children.Add(new ScaleTransform());
            group.Children.Add(new TranslateTransform());
            viewbox.RenderTransform = group;
            viewbox.RenderTransformOrigin = new Point(0, 0);

            // One worker serialises redraws: RedrawMapItems starts it only when it is idle.
            _BackgroundWorkerRedrawMapItems = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };
            _BackgroundWorkerRedrawMapItems.DoWork += _BackgroundWorkerRedrawMapItems_DoWork;
            _BackgroundWorkerRedrawMapItems.ProgressChanged += _BackgroundWorkerRedrawMapItems_ProgressChanged;
            _BackgroundWorkerRedrawMapItems.RunWorkerCompleted += _BackgroundWorkerRedrawMapItems_RunWorkerCompleted;

            MouseWheel += MapContainer_MouseWheel;
            MouseLeftButtonDown += MapContainer_MouseLeftButtonDown;
            MouseLeftButtonUp += MapContainer_MouseLeftButtonUp;
            MouseMove += MapContainer_MouseMove;
            MouseLeave += MapContainer_MouseLeave;
            PreviewMouseRightButtonDown += MapContainer_PreviewMouseRightButtonDown;
            MouseRightButtonUp += MapContainer_MouseRightButtonUp;
            PreviewMouseDoubleClick += MapContainer_PreviewMouseDoubleClick;
            PreviewMouseDown += MapContainer_PreviewMouseDown;
            this.Unloaded += MapContainer_Unloaded;
        }

        /// <summary>
        /// Only detaches itself; event handlers on items are removed in Dispose.
        /// </summary>
        private void MapContainer_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= MapContainer_Unloaded;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
        /// MapItemSizeCategory member, for example anything other than names such as "SIZE_96". The
        /// new size applies on the next redraw.
        /// </summary>
        public void SetItemSizeIconCamera(string itemSize)
        {
            _ItemSizeIcon = (MapItemSizeCategory)Enum.Parse(typeof(MapItemSizeCategory), itemSize);
        }

        /// <summary>
        /// Changes the mode only; nothing is redrawn and the scroll bars are not updated until the
        /// next redraw or transform change.
        /// </summary>
        public void ChangeMapItemType(MapItemTypes mapItemType)
        {
            MapItemType = mapItemType;
        }

        /// <summary>
        /// A request that arrives while the worker is busy is dropped, not queued.
        /// </summary>
        public void RedrawMapItems()
        {
            try
            {
                if (!_BackgroundWorkerRedrawMapItems.IsBusy)
                {
                    _BackgroundWorkerRedrawMapItems.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Runs on a pool thread but does all UI work through Dispatcher.Invoke, which blocks until
        /// the UI thread finishes. The worker therefore only sequences the steps: show the busy
        /// icon, release names, clear the canvas, then draw.
        /// </summary>
        private void _BackgroundWorkerRedrawMapItems_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker backgroundWorkerRedrawMapItems = (BackgroundWorker)sender;
                if (backgroundWorkerRedrawMapItems.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                Dispatcher.Invoke(() =>
                {
                    // Shown here and hidden again in RunWorkerCompleted.
                    bdProcessingIcon.Visibility = Visibility.Visible;
                });

                this.Dispatcher.Invoke(() =>
                {
                    foreach (FrameworkElement child in MapCanvas.Children.OfType<FrameworkElement>())
                    {
                        try
                        {
                            // Elements are registered under their name plus a random suffix, so a
                            // lookup by the bare child name can return null; such names are
                            // released from the recorded list below.
                            FrameworkElement element = (FrameworkElement)MapCanvas.FindName(child.Name);
                            if (!string.IsNullOrEmpty(child.Name) && element != null)
                            {
                                MapCanvas.UnregisterName(child.Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                        }
                    }
                    // Releases the suffixed names recorded by RegisterMapCanvasName. Checking with
                    // FindName first matters because UnregisterName throws for a name that is not
                    // registered.
                    foreach (string registeredName in _RegisteredMapCanvasNames)
                    {
                        try
                        {
                            if (MapCanvas.FindName(registeredName) != null)
                            {
                                MapCanvas.UnregisterName(registeredName);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                        }
                    }
                    // The list is cleared only after its names are released, and children are
                    // removed after their names, so FindName can still resolve them during the
                    // loops above.
                    _RegisteredMapCanvasNames.Clear();
                    MapCanvas.Children.Clear();
                    // Runs on the UI thread in the same dispatcher call, straight after the canvas
                    // is emptied.
                    DrawMapItems();
                });

            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void _BackgroundWorkerRedrawMapItems_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs however DoWork ended: DoWork catches and logs its own exceptions, so the busy icon
        /// is always hidden here.
        /// </summary>
        private void _BackgroundWorkerRedrawMapItems_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                bdProcessingIcon.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// Converts the System.Drawing map image into a frozen WPF BitmapImage by re-encoding it as
        /// PNG into a memory stream.
        /// </summary>
        private void LoadMapBackgroundImage()
        {
            try
            {
                // ImageSize keeps its previous value when the picture is cleared.
                if (_Map?.MapImage == null)
                {
                    imgMap.Source = null;
                    return;
                }

                var stream = new MemoryStream();
                using (var bitmap = new System.Drawing.Bitmap(_Map.MapImage))
                {
                    bitmap.Save(stream, ImageFormat.Png);
                }

                // Save leaves the stream at its end; without rewinding it, the decoder would read
                // no data.
                stream.Position = 0;

                var image = new BitmapImage();
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes every pixel during EndInit, which is what allows the stream to be
                // disposed below. Freeze makes the bitmap immutable and usable from any thread.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();

                ImageSize = new Size(image.Width, image.Height);

                imgMap.Source = image;

                stream.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Turns each facility item into canvas elements at the point its percentages give. In
        /// CAMERA mode only cameras listed in FilterCameras get a location marker. In NONE and
        /// CAMERA_WITH_CAPTION modes each CAMERA link item gets a range, a marker and a caption.
        /// Any other MapItemType draws nothing.
        /// </summary>
        private void DrawMapItems()
        {
            try
            {
                if (_Map == null || _Map.FacilityMapItems == null)
                {
                    return;
                }

                System.Drawing.Image mapImage = _Map.MapImage;
                // Counts items; iterations that leave through continue do not advance it. It is
                // appended to range names.
                int index = 0;
                foreach (FacilityMapItemInfo facilityMapItem in _Map.FacilityMapItems)
                {
                    Point startPoint = GetItemStartPoint(facilityMapItem, mapImage);

                    switch (MapItemType)
                    {
                        case MapItemTypes.CAMERA:
                            if (FilterCameras != null && FilterCameras.Count > 0)
                            {
                                // ItemId is compared as text with CameraId; an empty or null
                                // FilterCameras means nothing is drawn in this mode.
                                MapCameraItem mapCamera = FilterCameras.FirstOrDefault(a => a.CameraId.Equals(facilityMapItem.ItemId.ToString()));
                                if (mapCamera != null)
                                {
                                    // DrawItemLocation draws only while the canvas is empty, so at
                                    // most one location marker appears per redraw.
                                    DrawItemLocation(facilityMapItem, startPoint);
                                }
                            }
                            break;
                        case MapItemTypes.CAMERA_WITH_CAPTION:
                        case MapItemTypes.NONE:
                            UIElement mapItem = null;
                            Size itemSize = new Size();
                            switch (facilityMapItem.LinkType)
                            {
                                case FacilityMapItemTypes.CAMERA:
                                    {
                                        mapItem = GetMapCamera(facilityMapItem, ref itemSize);
                                        // The range is drawn before this item's marker and caption
                                        // are added, and DrawCameraRange only draws on an empty
                                        // canvas, so only the first camera in a pass gets a range
                                        // wedge.
                                        DrawCameraRange(facilityMapItem, startPoint, itemSize, index);
                                    }
                                    break;
                                default:
                                    continue;
                            }
                            if (mapItem == null) continue;
                            try
                            {
                                // An empty Name, which GetUIElementName returns when it has no id,
                                // means the marker is not registered at all. Otherwise it is
                                // registered as Name plus the first 8 characters of a new GUID.
                                string key = ((FrameworkElement)mapItem).Name;
                                if (key.Length > 0)
                                {
                                    RegisterMapCanvasName($"{key.Trim()}{Guid.NewGuid().ToString().Substring(0, 8)}", mapItem);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                            }

                            // The caption is added before the marker, and later Canvas children
                            // render on top, so the marker overlaps its caption. Centring example:
                            // point (400,300) with an item of 96x96 gives left 352 and top 252.
                            DrawCaption(facilityMapItem, startPoint, itemSize);
                            Canvas.SetLeft(mapItem, (startPoint.X - (itemSize.Width / 2)));
                            Canvas.SetTop(mapItem, startPoint.Y - (itemSize.Height / 2));
                            MapCanvas.Children.Add(mapItem);
                            break;
                    }
                    ++index;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Builds a wedge with its apex at (0,0). A line runs to (L, L/3), a small counterclockwise
        /// arc with radii (L, L/1.55) goes to (L, -L/3), and a line returns to the apex. This gives
        /// an opening of about 2 * atan(1/3), roughly 36.9 degrees, centred on +X. For L = 90 the
        /// corners are (90,30) and (90,-30). The path is placed at the camera point and rotated
        /// about its own origin by Direction, clockwise in WPF's y-down space, so 0 points right.
        /// </summary>
        private void DrawCameraRange(FacilityMapItemInfo facilityMapItem, Point startPoint, Size itemSize, int mapIndex = 0)
        {
            try
            {
                PathFigure figure = new PathFigure
                {
                    StartPoint = new Point(0, 0)
                };

                figure.Segments.Add(new LineSegment(new Point(facilityMapItem.Length, facilityMapItem.Length / 3.0), true));
                figure.Segments.Add(new ArcSegment(new Point(facilityMapItem.Length, -1 * facilityMapItem.Length / 3.0), new Size(facilityMapItem.Length, facilityMapItem.Length / 1.55), 0, false, SweepDirection.Counterclockwise, true));
                figure.Segments.Add(new LineSegment(new Point(0, 0), true));
                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(figure);

                // Only draws on an empty canvas, which is true for the first camera of a pass.
                if (MapCanvas.Children.Count == 0)
                {
                    var path = new System.Windows.Shapes.Path
                    {
                        Data = geometry,
                        Stroke = _CameraRangeBrush,
                        StrokeThickness = 2,
                        Opacity = 0.75,
                        Name = GetUIElementName(facilityMapItem, false, true, false),
                        RenderTransform = new RotateTransform(facilityMapItem.Direction)
                    };
                    // The registered name adds both a GUID fragment and the item index to the
                    // element's Name.
                    RegisterMapCanvasName($"{path.Name}{Guid.NewGuid().ToString().Substring(0, 8)}{mapIndex}", path);
                    Canvas.SetLeft(path, startPoint.X);
                    Canvas.SetTop(path, startPoint.Y);
                    MapCanvas.Children.Add(path);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Adds a bordered name label under an item: its left edge is aligned with the marker's
        /// left edge, and its top is at y + h/2 + StartPointY * h. For y = 300, h = 96 and 0.2,
        /// that gives 348 + 19.2 = 367.2. APP_CONSOLE items get no caption. Clicking a caption goes
        /// through the same toggle as the marker, because Tag holds the same item.
        /// </summary>
        private void DrawCaption(FacilityMapItemInfo facilityMapItem, Point startPoint, Size itemSize)
        {
            try
            {
                switch (facilityMapItem.LinkType)
                {
                    case FacilityMapItemTypes.APP_CONSOLE:
                        return;
                }

                var captionBox = new TextBlock
                {
                    Text = facilityMapItem.Name,
                    Margin = new Thickness(0.05 * itemSize.Height),
                    Background = SetBackgroundForCaption(facilityMapItem),
                    Foreground = SetForegroundForCaption(facilityMapItem),
                    FontSize = SetFontSizeForCaption()
                };

                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                System.Windows.Media.Brush brush = converter.ConvertFromString("#FF262C35") as SolidColorBrush;

                var itemBorder = new Border
                {
                    BorderThickness = new Thickness(0.1 * itemSize.Height),
                    Background = _CaptionBackgroundBrush,
                    BorderBrush = brush,
                    Opacity = 1,
                    Child = captionBox,
                    Name = GetUIElementName(facilityMapItem, true, false, false),
                    Tag = facilityMapItem
                };

                itemBorder.MouseLeftButtonDown += ItemBorder_MouseLeftButtonDown;

                // Registered under a CAM prefix with a random suffix, separately from its Name.
                RegisterMapCanvasName($"CAM{Guid.NewGuid().ToString().Substring(0, 8)}", itemBorder);

                Canvas.SetLeft(itemBorder, startPoint.X - (itemSize.Width / 2.0));
                Canvas.SetTop(itemBorder, startPoint.Y + (itemSize.Height / 2) + (StartPointY * itemSize.Height));

                MapCanvas.Children.Add(itemBorder);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// 12 for SIZE_112 and any other category, 10 for SIZE_96, 8 for SIZE_64.
        /// </summary>
        private double SetFontSizeForCaption()
        {
            double fontSize = 12;
            switch (_ItemSizeIcon)
            {
                case MapItemSizeCategory.SIZE_96:
                    fontSize = 10;
                    break;
                case MapItemSizeCategory.SIZE_64:
                    fontSize = 8;
                    break;
            }
            return fontSize;
        }

        /// <summary>
        /// MediumBlue for a camera whose FilterCameras entry is checked, black otherwise. Used when
        /// the bitmap icon box is built and when the pointer leaves it.
        /// </summary>
        private System.Windows.Media.Brush SetBorderBrushCamera(FacilityMapItemInfo facilityMapItem)
        {
            System.Windows.Media.Brush brush = _ItemBorderBrush;
            switch (facilityMapItem.LinkType)
            {
                case FacilityMapItemTypes.CAMERA:
                    MapCameraItem mapCameraItem = GetCameraItemMap(facilityMapItem.ItemId.ToString(), facilityMapItem.ItemId);
                    if (mapCameraItem != null && mapCameraItem.IsChecked)
                    {
                        brush = System.Windows.Media.Brushes.MediumBlue;
                    }

                    break;
            }

            return brush;
        }

        /// <summary>
        /// Checked cameras get the dark caption colour here and white text from
        /// SetForegroundForCaption; all other items get a white background and black text.
        /// </summary>
        private System.Windows.Media.Brush SetBackgroundForCaption(FacilityMapItemInfo facilityMapItem)
        {
            System.Windows.Media.Brush brush = _ItemBackgroundBrush;
            switch (facilityMapItem.LinkType)
            {
                case FacilityMapItemTypes.CAMERA:
                    MapCameraItem mapCameraItem = GetCameraItemMap(facilityMapItem.ItemId.ToString(), facilityMapItem.ItemId);

                    if (mapCameraItem != null && mapCameraItem.IsChecked)
                    {
                        brush = (System.Windows.Media.Brush)_ConverterBrush.ConvertFromString(BackgroundCaption);
                    }
                    break;
            }

            return brush;
        }

        private System.Windows.Media.Brush SetForegroundForCaption(FacilityMapItemInfo facilityMapItem)
        {
            SolidColorBrush brush = System.Windows.Media.Brushes.Black;

            switch (facilityMapItem.LinkType)
            {
                case FacilityMapItemTypes.CAMERA:
                    MapCameraItem mapCameraItem = GetCameraItemMap(facilityMapItem.ItemId.ToString(), facilityMapItem.ItemId);

                    if (mapCameraItem != null && mapCameraItem.IsChecked)
                    {
                        brush = System.Windows.Media.Brushes.White;
                    }
                    break;
            }

            return brush;
        }

        private UIElement GetMapCamera(FacilityMapItemInfo facilityMapItem, ref Size itemSize)
        {
            return GetBaseMapItem(facilityMapItem, ref itemSize);
        }

        /// <summary>
        /// Builds one of two marker forms and reports its drawn size through itemSize. With a
        /// LinkId, it builds a vector CameraMarker scaled by GetScaleCamera with the item's
        /// field-of-view angle. Without one, it builds a bitmap icon inside a bordered box that
        /// reacts to hover and visibility changes.
        /// </summary>
        private UIElement GetBaseMapItem(FacilityMapItemInfo facilityMapItem, ref Size itemSize)
        {
            Border itemBorder = null;

            if (!string.IsNullOrEmpty(facilityMapItem.LinkId))
            {
                CameraImageClassifications cameraImageType = CameraImageClassifications.BULLET;
                cameraImageType = facilityMapItem.CameraImageClassification;
                double scaleCamera = GetScaleCamera();

                double _fovAngle = 0;
                // A null FOVAngle is drawn as 0.
                if (facilityMapItem.FOVAngle.HasValue) _fovAngle = (double)facilityMapItem.FOVAngle;

                var iconCamera = new MapSetup.CameraMarker()
                {
                    IsSelectedCamera = false,
                    ScaleXCamera = scaleCamera,
                    ScaleYCamera = scaleCamera,
                    CameraType = cameraImageType.ToString(),
                    AngleCamera = _fovAngle
                };

                itemBorder = new Border()
                {
                    BorderThickness = new Thickness(0.0),
                    Opacity = 1,
                    Name = GetUIElementName(facilityMapItem, false, false, false),
                    Child = iconCamera,
                    Tag = facilityMapItem
                };

                switch (facilityMapItem.LinkType)
                {
                    case FacilityMapItemTypes.CAMERA:
                        {
                            // The marker branch looks the camera up by ItemId, as the other
                            // paths do.
                            MapCameraItem mapCameraItem = GetCameraItemMap(facilityMapItem.ItemId.ToString(), facilityMapItem.ItemId);
                            if (mapCameraItem != null && mapCameraItem.IsChecked)
                            {
                                // Gives a checked camera the selected look of the marker.
                                if (itemBorder.Child != null && typeof(MapSetup.CameraMarker) == itemBorder.Child.GetType()) iconCamera.IsSelectedCamera = true;
                            }
                        }
                        break;
                }

                itemBorder.MouseLeftButtonDown += ItemBorder_MouseLeftButtonDown;

                // The reported size is the marker image's own Width and Height times the category
                // scale; for example, an image w units wide at SIZE_96 (scale 2.0) reports 2w.
                double width = (iconCamera.cameraImage.Width) * scaleCamera;
                double height = (iconCamera.cameraImage.Height) * scaleCamera;
                itemSize = new Size(width, height);

            }
            else
            {
                Image icon = GetIconCamera(facilityMapItem);

                itemBorder = new Border()
                {
                    BorderBrush = SetBorderBrushCamera(facilityMapItem),
                    BorderThickness = new Thickness(0.05 * itemSize.Height),
                    Background = _ItemBackgroundBrush,
                    Opacity = 1,
                    Name = GetUIElementName(facilityMapItem, false, false, false),
                    Tag = facilityMapItem
                };

                // Trims the border off the height and makes the icon 1.5 times as wide as it is
                // tall; at SIZE_96 with no border that is 96 tall and 144 wide. The size reported
                // back is this final icon size.
                icon.Height = (icon.Height - itemBorder.BorderThickness.Left);
                icon.Width = (1.5 * icon.Height);
                itemBorder.Child = icon;

                switch (facilityMapItem.LinkType)
                {
                    case FacilityMapItemTypes.CAMERA:
                        MapCameraItem mapCameraItem = GetCameraItemMap(facilityMapItem.ItemId.ToString(), facilityMapItem.ItemId);
                        if (mapCameraItem != null && mapCameraItem.IsChecked)
                        {
                            itemBorder.Background = (System.Windows.Media.Brush)_ConverterBrush.ConvertFromString(BackgroundCameraSelected);
                        }
                        break;
                }

                // Only the bitmap form gets hover and visibility handlers; both forms get the
                // click toggle.
                itemBorder.MouseEnter += ItemBorder_MouseEnter;
                itemBorder.MouseLeave += ItemBorder_MouseLeave;
                itemBorder.MouseLeftButtonDown += ItemBorder_MouseLeftButtonDown;
                itemBorder.IsVisibleChanged += ItemBorder_VisibleChanged;

                itemSize = new Size(icon.Width, icon.Height);
            }
            return itemBorder;
        }

        /// <summary>
        /// Builds "Prefix_id". When several flags are set, Caption wins over Range, which wins over
        /// Location. With no flag, the prefix is the LinkType name, and only CAMERA link types get
        /// an id. Hyphens are removed because they are not allowed in WPF element names: ItemId
        /// "a1-b2" as a caption gives "Caption_a1b2". The result is empty when there is no id.
        /// </summary>
        private string GetUIElementName(FacilityMapItemInfo mapItem, bool isCaption, bool isRange, bool isLocation)
        {
            var linkId = string.Empty;
            string captionPrefix;
            if (isCaption)
            {
                captionPrefix = "Caption";
                linkId = mapItem.ItemId.ToString();
            }
            else if (isRange)
            {
                captionPrefix = "Range";
                linkId = mapItem.ItemId.ToString();
            }
            else if (isLocation)
            {
                captionPrefix = "Location";
                linkId = mapItem.ItemId.ToString();
            }
            else
            {
                captionPrefix = mapItem.LinkType.ToString();
                switch (mapItem.LinkType)
                {
                    case FacilityMapItemTypes.CAMERA:
                        linkId = mapItem.ItemId.ToString();
                        break;
                }
            }

            return (captionPrefix.Length <= 0 || linkId.Length <= 0 ? string.Empty : $"{captionPrefix}_{linkId.Replace("-", string.Empty)}");
        }

        /// <summary>
        /// Only CAMERA link types get the "Map_Camera" base name. The icon is rotated by Direction
        /// about the centre of the size it was created with.
        /// </summary>
        private Image GetIconCamera(FacilityMapItemInfo mapItem)
        {
            string iconName = string.Empty;
            switch (mapItem.LinkType)
            {
                case FacilityMapItemTypes.CAMERA:
                    iconName = "Map_Camera";
                    break;
            }
            Image icon = GetIconFromFile(iconName);

            if (mapItem.LinkType == FacilityMapItemTypes.CAMERA)
            {
                icon.RenderTransform = new RotateTransform(mapItem.Direction, icon.Width / 2, icon.Height / 2);
            }

            return icon;
        }

        /// <summary>
        /// Multiplies the item's fractional position by the image's pixel size: X_Percent 0.25 on a
        /// 1600-wide image gives x = 400. Convert.ToInt32 rounds halves to even, so 0.5 * 401 =
        /// 200.5 becomes 200. A null item or null image yields (0,0).
        /// </summary>
        private Point GetItemStartPoint(FacilityMapItemInfo facilityMapItem, System.Drawing.Image mapImage)
        {
            Point point = new Point(0, 0);
            if (facilityMapItem != null)
            {
                if (mapImage != null)
                {
                    double x = Convert.ToInt32(facilityMapItem.X_Percent * mapImage.Width);
                    double y = Convert.ToInt32(facilityMapItem.Y_Percent * mapImage.Height);
                    point = new Point(x, y);
                }
            }
            return point;
        }

        /// <summary>
        /// Draws the single marker used in CAMERA mode, and only onto an empty canvas. With a
        /// LinkId, it draws a CameraMarker at scale 1 that always shows the selected look.
        /// Otherwise it draws a 23x23 map pointer pin.
        /// </summary>
        private void DrawItemLocation(FacilityMapItemInfo mapItem, Point startPoint)
        {
            try
            {
                if (MapCanvas.Children.Count == 0)
                {
                    if (!string.IsNullOrEmpty(mapItem.LinkId))
                    {
                        CameraImageClassifications cameraImageType = CameraImageClassifications.BULLET;
                        cameraImageType = mapItem.CameraImageClassification;

                        double _fovAngle = 0;
                        if (mapItem.FOVAngle.HasValue) _fovAngle = (double)mapItem.FOVAngle;

                        var iconCamera = new MapSetup.CameraMarker()
                        {
                            IsSelectedCamera = true,
                            CameraType = cameraImageType.ToString(),
                            ScaleXCamera = 1.0,
                            ScaleYCamera = 1.0,
                            AngleCamera = _fovAngle
                        };

                        var itemBorder = new Border()
                        {
                            BorderThickness = new Thickness(0.0),
                            Opacity = 1,
                            Name = GetUIElementName(mapItem, false, false, true),
                            Child = iconCamera,
                            Tag = mapItem,
                            Margin = new Thickness(0.0),
                        };

                        // Registered under its exact Name, without a suffix, and recorded so the
                        // next redraw releases it.
                        RegisterMapCanvasName(itemBorder.Name, itemBorder);
                        double width = (iconCamera.cameraImage.Width);
                        double height = (iconCamera.cameraImage.Height);

                        // This first placement uses the image's declared size; the Loaded handler
                        // below re-centres it with the laid-out size.
                        Canvas.SetLeft(itemBorder, startPoint.X - (width / 2.0));
                        Canvas.SetTop(itemBorder, startPoint.Y - (height / 2.0));

                        MapCanvas.Children.Add(itemBorder);

                        // The handler detaches itself so it runs once. ActualWidth and
                        // ActualHeight are only meaningful after layout, so the re-centring is
                        // queued at Render priority after Loaded.
                        RoutedEventHandler eventHandler = null;
                        eventHandler = (s, e) =>
                        {
                            itemBorder.Loaded -= eventHandler;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    if (iconCamera.cameraImage.IsLoaded && itemBorder.IsLoaded)
                                    {
                                        double actualWidth = iconCamera.cameraImage.ActualWidth;
                                        double actualHeight = iconCamera.cameraImage.ActualHeight;

                                        Canvas.SetLeft(itemBorder, startPoint.X - (actualWidth / 2.0));
                                        Canvas.SetTop(itemBorder, startPoint.Y - (actualHeight / 2.0));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                                }
                            }), System.Windows.Threading.DispatcherPriority.Render);
                        };
                        itemBorder.Loaded += eventHandler;
                    }
                    else
                    {
                        string iconName = "map_pointer.png";
                        string path = $"pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/{iconName}";
                        BitmapImage bi = new BitmapImage(new Uri(path));

                        double width = 23.0;
                        double height = 23.0;
                        var icon = new Image()
                        {
                            Source = bi,
                            Width = width,
                            Height = height,
                            Margin = new Thickness(0.0),
                            Name = GetUIElementName(mapItem, false, false, true),
                            Stretch = System.Windows.Media.Stretch.Uniform
                        };
                        MapCanvas.Children.Add(icon);

                        RoutedEventHandler eventHandler = null;
                        // Positions the pin so its bottom centre sits on the point: for (400,300),
                        // left = 400 - 11.5 - 1 = 387.5 and top = 300 - 23 + 1 = 278. This also
                        // runs only once, on first load.
                        eventHandler = (s, e) =>
                        {
                            icon.Loaded -= eventHandler;
                            Canvas.SetLeft(icon, startPoint.X - (icon.Width / 2.0) - 1);
                            Canvas.SetTop(icon, startPoint.Y - icon.Height + 1);
                        };
                        icon.Loaded += eventHandler;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Maps each camera classification to an icon file name; any value not listed falls back to
        /// the dome icon.
        /// </summary>
        private string GetCameraIcon(CameraImageClassifications cameraImageType)
        {
            switch (cameraImageType)
            {
                case CameraImageClassifications.BULLET:
                    return "MapBulletCam.png";
                case CameraImageClassifications.DOME:
                    return "MapDomeCam.png";
                case CameraImageClassifications.LPR:
                    return "MapLPRCam.png";
                case CameraImageClassifications.MULTI_SENSOR:
                    return "MapMultiSensorCam.png";
                case CameraImageClassifications.PANTILT_360:
                    return "Map360Cam.png";
                case CameraImageClassifications.PANTILT_ZOOM:
                    return "MapPTZCam.png";
                default:
                    return "MapDomeCam.png";
            }
        }

        /// <summary>
        /// Loads Resources/Map/&lt;name&gt;_&lt;size category&gt;.png from the pack resources, for
        /// example "Map_Camera_SIZE_96.png". The image is square at 64, 96 or 112 units with
        /// margins of 4, 6 or 8, and unknown categories use the 96 settings. If loading throws, the
        /// exception is logged and null is returned.
        /// </summary>
        private Image GetIconFromFile(string iconName)
        {
            try
            {
                string path = $"pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/Map/{iconName}_{_ItemSizeIcon}.png";
                BitmapImage bi = new BitmapImage(new Uri(path));

                double width, height, margin;
                switch (_ItemSizeIcon)
                {
                    case MapItemSizeCategory.SIZE_64:
                        width = 64;
                        height = 64;
                        margin = 4;
                        break;
                    case MapItemSizeCategory.SIZE_96:
                        width = 96;
                        height = 96;
                        margin = 6;
                        break;
                    case MapItemSizeCategory.SIZE_112:
                        width = 112;
                        height = 112;
                        margin = 8;
                        break;
                    default:
                        width = 96;
                        height = 96;
                        margin = 6;
                        break;

                }

                var icon = new Image()
                {
                    Source = bi,
                    Width = width,
                    Height = height,
                    Margin = new Thickness(margin)
                };
                return icon;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Each size change of the map image requests a redraw; requests made while one is running
        /// are dropped.
        /// </summary>
        private void imgMap_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawMapItems();
        }

        const double baseScale = 0.125; // 12.5% минимум
        const double maxScale = 8.0;    // Пример максимального значения

        /// <summary>
        /// Ends a pan by releasing the capture taken in the right-button preview handler.
        /// </summary>
        private void MapContainer_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            viewbox.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Each wheel notch changes the scale by 0.02 regardless of the wheel delta's size. Zooming
        /// out stops once the result would be under 12.5% while a scale is already below 0.125.
        /// Zooming in stops once it would exceed 800% while a scale is already above 8.
        /// </summary>
        private void MapContainer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var st = GetScaleTransform(viewbox);
            var tt = GetTranslateTransform(viewbox);

            double zoom = (e.Delta > 0) ? .02 : -.02;
            decimal percentage = (decimal)Math.Round((st.ScaleX + zoom) * 100, MidpointRounding.AwayFromZero);
            if (e.Delta <= 0 && percentage < (decimal)12.5 && (st.ScaleX < .125 || st.ScaleY < .125))
            {
                return;
            }

            if (e.Delta > 0 && percentage > 800 && (st.ScaleX > 8 || st.ScaleY > 8))
            {
                return;
            }

            // Keeps the point under the cursor fixed. Its screen position p * scale + translate is
            // computed before the step, and the translation is solved again afterwards. Example:
            // p.X = 100, scale 1, X = 0 gives 100. After the step to 1.02, X = 100 - 102 = -2.
            _RelativePoint = e.GetPosition(viewbox);
            double absoluteX = _RelativePoint.X * st.ScaleX + tt.X;
            double absoluteY = _RelativePoint.Y * st.ScaleY + tt.Y;

            st.ScaleX += zoom;
            st.ScaleY += zoom;

            // Clamps the scale to the 0.125 to 8 range and otherwise rounds it to three decimals,
            // so repeated 0.02 steps stay on whole thousandths.
            st.ScaleX = (st.ScaleX < baseScale) ? baseScale : Math.Round(st.ScaleX, 3, MidpointRounding.AwayFromZero);
            st.ScaleY = (st.ScaleY < baseScale) ? baseScale : Math.Round(st.ScaleY, 3, MidpointRounding.AwayFromZero);

            st.ScaleX = (st.ScaleX > maxScale) ? maxScale : Math.Round(st.ScaleX, 3, MidpointRounding.AwayFromZero);
            st.ScaleY = (st.ScaleY > maxScale) ? maxScale : Math.Round(st.ScaleY, 3, MidpointRounding.AwayFromZero);

            tt.X = absoluteX - _RelativePoint.X * st.ScaleX;
            tt.Y = absoluteY - _RelativePoint.Y * st.ScaleY;
            UpdateScrollBar();
            // Marking the event handled stops it from bubbling further up the tree.
            e.Handled = true;

        }

        /// <summary>
        /// Starts a rubber band outside CAMERA mode. Clicks on item borders never reach here,
        /// because ItemBorder_MouseLeftButtonDown marks the bubbling event handled.
        /// </summary>
        private void MapContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Start drag selection for camera selection
            if (MapItemType != MapItemTypes.CAMERA)
            {
                _IsDrawSelectedCamera = true;
                _StartPoint = e.GetPosition(MapCanvas);
                // Dash lengths are in multiples of the stroke thickness, so with a thickness of 2
                // this draws 12 units on and 2 off.
                var dashArray = new System.Windows.Media.DoubleCollection();
                dashArray.Add(6);
                dashArray.Add(1);
                _RectangleSelected = new Rectangle
                {
                    Stroke = Brushes.Black,
                    StrokeThickness = 2,
                    StrokeDashArray = dashArray
                };
                Canvas.SetLeft(_RectangleSelected, _StartPoint.X);
                Canvas.SetTop(_RectangleSelected, _StartPoint.Y);
                MapCanvas.Children.Add(_RectangleSelected);
            }
        }

        private void MapContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Finish drag selection
            if (MapItemType != MapItemTypes.CAMERA)
            {
                SelectedCameraDragEvent();
            }
        }

        /// <summary>
        /// A left drag resizes the rubber band; a right drag pans the view.
        /// </summary>
        private void MapContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (MapItemType.Equals(MapItemTypes.CAMERA_WITH_CAPTION))
            {
                OnHandlePreviewMouseWheel?.Invoke(false);
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Drag selection in canvas mode
                if (_RectangleSelected == null) return;
                Point pos = e.GetPosition(MapCanvas);
                // Normalises the rectangle so dragging in any direction works: from (200,150) to
                // (120,180), it gets left 120, top 150, width 80 and height 30.
                double x = Math.Min(pos.X, _StartPoint.X);
                double y = Math.Min(pos.Y, _StartPoint.Y);
                double w = Math.Abs(pos.X - _StartPoint.X);
                double h = Math.Abs(pos.Y - _StartPoint.Y);
                _RectangleSelected.Width = w;
                _RectangleSelected.Height = h;
                Canvas.SetLeft(_RectangleSelected, x);
                Canvas.SetTop(_RectangleSelected, y);
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                // Pan mode in scroll mode
                OnHandlePreviewMouseWheel?.Invoke(false);
                // Pans only while the view box holds the capture taken on right press. Positions
                // are relative to this unscaled control, so the map follows the pointer one to one
                // at any zoom.
                if (!viewbox.IsMouseCaptured) return;
                var transform = GetTranslateTransform(viewbox);
                Vector v = _Start - e.GetPosition(this);
                transform.X = _Origin.X - v.X;
                transform.Y = _Origin.Y - v.Y;
                UpdateScrollBar();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double click with the right button held restores 100% zoom and no offset.
        /// </summary>
        private void MapContainer_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                SetDefaultOriginalImage();
            }
        }

        /// <summary>
        /// Records where a pan starts and captures the mouse so movement keeps arriving while the
        /// button is held. Marking the preview handled also suppresses the bubbling
        /// right-button-down event that shares these arguments.
        /// </summary>
        private void MapContainer_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TranslateTransform transform = GetTranslateTransform(viewbox);
            _Start = e.GetPosition(this);
            _Origin = new Point(transform.X, transform.Y);
            Cursor = Cursors.ScrollAll;
            viewbox.CaptureMouse();
            UpdateScrollBar();
            e.Handled = true;
        }

        /// <summary>
        /// Records the same pan anchors as a right press, for left presses outside CAMERA mode.
        /// </summary>
        private void MapContainer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MapItemType != MapItemTypes.CAMERA && e.LeftButton == MouseButtonState.Pressed)
            {
                TranslateTransform transform = GetTranslateTransform(viewbox);
                _Start = e.GetPosition(this);
                _Origin = new Point(transform.X, transform.Y);
            }
        }

        /// <summary>
        /// Resets zoom to 1 and the offset to 0. The scroll bar refresh is posted to the dispatcher
        /// instead of running inline.
        /// </summary>
        public void SetDefaultOriginalImage()
        {
            var st = GetScaleTransform(viewbox);
            st.ScaleX = 1;
            st.ScaleY = 1;

            var tt = GetTranslateTransform(viewbox);
            tt.X = 0.0;
            tt.Y = 0.0;

            this.Dispatcher.BeginInvoke(new Action(() => UpdateScrollBar()));
        }

        /// <summary>
        /// In NONE mode, leaving the control finishes any rubber band as if the button were
        /// released. In the two camera modes, it raises the scroll-stop event with true.
        /// </summary>
        private void MapContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            switch (MapItemType)
            {
                case MapItemTypes.NONE:
                    SelectedCameraDragEvent();
                    break;
                case MapItemTypes.CAMERA:
                case MapItemTypes.CAMERA_WITH_CAPTION:
                    OnHandlePreviewMouseWheel?.Invoke(true);
                    break;
            }
        }

        /// <summary>
        /// Relies on the TransformGroup installed in the constructor; First throws when no
        /// transform of the requested kind is present.
        /// </summary>
        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is ScaleTransform);
        }

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is TranslateTransform);
        }

        /// <summary>
        /// Copies a bitmap icon box's visibility to the caption whose name is "Caption_&lt;id&gt;".
        /// Hidden is used instead of Collapsed, which keeps the caption's layout slot. Nothing
        /// happens when no element has that name.
        /// </summary>
        private void ItemBorder_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue) return;
            Border cameraItem = sender as Border;
            if (cameraItem == null)
            {
                return;
            }

            try
            {
                FacilityMapItemInfo facilityMapItem = (FacilityMapItemInfo)cameraItem.Tag;
                Border itemBorder = (Border)MapCanvas.FindName(GetUIElementName(facilityMapItem, true, false, false));
                if (itemBorder != null)
                {
                    if ((bool)e.NewValue != itemBorder.IsVisible)
                    {
                        itemBorder.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Marking the event handled stops it from also starting a rubber band on the control.
        /// Releasing the view box capture ends any pan in progress before the toggle redraws.
        /// </summary>
        private void ItemBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Box clicked — release drag capture so highlight redraw can proceed
            viewbox.ReleaseMouseCapture();
            SelectedCamera(sender);
        }

        private void ItemBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border itemBorder)
            {
                // Names follow "PREFIX_id", so element 1 of the split is the id with hyphens
                // removed.
                var arr = itemBorder.Name.Split('_');
                var cameraId = arr[1];
                FacilityMapItemInfo mapItem = GetFacilityMapInfo(cameraId);
                if (mapItem != null)
                {
                    // A known camera gets its selection border colour back; both branches remove
                    // the hover thickness.
                    itemBorder.BorderBrush = SetBorderBrushCamera(mapItem);
                    itemBorder.BorderThickness = new Thickness(0.0);
                }
                else
                {
                    itemBorder.BorderBrush = _ItemBorderBrush;
                    itemBorder.BorderThickness = new Thickness(0.0);
                    StartPointY = 0.2;
                }
            }
        }

        /// <summary>
        /// Hover shows an OrangeRed border 2% of the box's laid-out height, for example 1.92 for a
        /// 96-unit box. It also moves captions of later redraws slightly lower.
        /// </summary>
        private void ItemBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border itemBorder)
            {
                itemBorder.BorderBrush = _ItemMouseOverBrush;
                itemBorder.BorderThickness = new Thickness(0.02 * itemBorder.ActualHeight);
                StartPointY = 0.22;
            }
        }

        /// <summary>
        /// Linear search over the map's CAMERA link items by ItemId; returns null when there is no
        /// map, no item list or no match.
        /// </summary>
        private FacilityMapItemInfo GetFacilityMapInfo(string cameraId)
        {
            if (_Map == null || _Map.FacilityMapItems == null)
            {
                return null;
            }
            else
            {
                foreach (FacilityMapItemInfo mapItem in _Map.FacilityMapItems)
                {
                    switch (mapItem.LinkType)
                    {
                        case FacilityMapItemTypes.CAMERA:
                            if (mapItem.ItemId.Equals(cameraId))
                            {
                                return mapItem;
                            }
                            break;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the first entry whose CameraId and ItemID both match; null when FilterCameras is
        /// null or nothing matches. Every caller passes the map item's ItemId for both arguments.
        /// </summary>
        private MapCameraItem GetCameraItemMap(string cameraID, string itemId)
        {
            var cameraItem = FilterCameras?.FirstOrDefault(a => a.CameraId.Equals(cameraID) && a.ItemID.Equals(itemId));

            return cameraItem;
        }

        /// <summary>
        /// Applies a finished rubber band. Every camera strictly inside it becomes checked and
        /// every camera outside becomes unchecked, so a drag replaces the whole selection. A band
        /// smaller than 5 units in either direction counts as a click: it is removed and nothing
        /// changes.
        /// </summary>
        private void SelectedCameraDragEvent()
        {
            try
            {
                if (_IsDrawSelectedCamera && _Map != null && _RectangleSelected != null)
                {
                    System.Drawing.Image image = _Map.MapImage;
                    // ToDictionary throws on a duplicate CameraId; the catch below logs it and no
                    // camera changes.
                    var cameraFilterDict = FilterCameras != null ? FilterCameras.ToDictionary(x => x.CameraId) : new Dictionary<string, MapCameraItem>();

                    foreach (FacilityMapItemInfo facilityMapItem in _Map.FacilityMapItems)
                    {
                        // Item rectangles have zero size, so IntersectsWith is true only when the
                        // item point lies strictly inside the band. With a band of
                        // (100,100,200,150), a point at (150,120) is selected, while one at
                        // (100,120) on the left edge is not.
                        Size iconSize = default;
                        Point itemPoint = GetItemStartPoint(facilityMapItem, image);
                        double xx = Canvas.GetLeft(_RectangleSelected);
                        double yy = Canvas.GetTop(_RectangleSelected);
                        if (double.IsNaN(xx)) xx = 0;
                        if (double.IsNaN(yy)) yy = 0;
                        double ww = _RectangleSelected.ActualWidth;
                        double hh = _RectangleSelected.ActualHeight;

                        if (ww < 5 || hh < 5)
                        {
                            if (_RectangleSelected != null)
                            {
                                MapCanvas.Children.Remove(_RectangleSelected);
                            }
                            _IsDrawSelectedCamera = false;
                            return;
                        }

                        var selectedRect = new System.Drawing.Rectangle((int)Math.Round(xx), (int)Math.Round(yy), (int)Math.Round(ww), (int)Math.Round(hh));
                        var itemRect = new System.Drawing.Rectangle((int)Math.Round(itemPoint.X), (int)Math.Round(itemPoint.Y), (int)Math.Round(iconSize.Width), (int)Math.Round(iconSize.Height));

                        bool isInRange = selectedRect.IntersectsWith(itemRect);
                        SelectedCamera(facilityMapItem, isInRange, cameraFilterDict);
                    }

                    // Redraws once after all flags are updated; each change has already raised its
                    // own event.
                    RedrawMapItems();

                    if (_RectangleSelected != null)
                    {
                        MapCanvas.Children.Remove(_RectangleSelected);
                    }
                }

                _IsDrawSelectedCamera = false;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets one camera's flag from drag selection, in NONE and CAMERA_WITH_CAPTION modes only.
        /// The camera is looked up in the dictionary by ItemId. The event fires only when the flag
        /// actually changes, so untouched cameras raise nothing.
        /// </summary>
        private void SelectedCamera(FacilityMapItemInfo itemSelected, bool selectedFlag, Dictionary<string, MapCameraItem> cameraDict)
        {
            if (FilterCameras == null || FilterCameras.Count == 0) return;
            switch (MapItemType)
            {
                case MapItemTypes.NONE:
                case MapItemTypes.CAMERA_WITH_CAPTION:

                    if (itemSelected != null)
                    {
                        switch (itemSelected.LinkType)
                        {
                            case FacilityMapItemTypes.CAMERA:
                                string itemId = itemSelected.ItemId.ToString();

                                if (cameraDict.TryGetValue(itemId, out var cameraItemInfo))
                                {
                                    if (cameraItemInfo.IsChecked != selectedFlag)
                                    {
                                        cameraItemInfo.IsChecked = selectedFlag;
                                        OnHandleCameraItemChecked?.Invoke(cameraItemInfo.CameraId, cameraItemInfo.IsChecked);
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Toggles the clicked camera's IsChecked, requests a redraw, then raises the event with
        /// the new value. The sender must be a Border whose Tag holds the item; items without a
        /// FilterCameras entry are ignored.
        /// </summary>
        private void SelectedCamera(object sender)
        {
            if (sender == null)
            {
                return;
            }

            FacilityMapItemInfo itemSelected = (FacilityMapItemInfo)((Border)sender).Tag;
            if (itemSelected != null)
            {
                switch (itemSelected.LinkType)
                {
                    case FacilityMapItemTypes.CAMERA:
                        {
                            MapCameraItem cameraItemInfo = GetCameraItemMap(itemSelected.ItemId.ToString(), itemSelected.ItemId);
                            if (cameraItemInfo != null)
                            {
                                cameraItemInfo.IsChecked = !cameraItemInfo.IsChecked;
                                RedrawMapItems();
                                OnHandleCameraItemChecked?.Invoke(cameraItemInfo.CameraId, cameraItemInfo.IsChecked);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Scales the vector marker by 2.0 at SIZE_96, 1.6 at SIZE_64, and 2.4 otherwise.
        /// </summary>
        private double GetScaleCamera()
        {
            double scale = 2.4;  // _ItemSizeIcon == MapItemSizeCategory.SIZE_112
            switch (_ItemSizeIcon)
            {
                case MapItemSizeCategory.SIZE_96:
                    scale = 2.0;
                    break;
                case MapItemSizeCategory.SIZE_64:
                    scale = 1.6;
                    break;
            }
            return scale;
        }

        #region IDisposable Support
        private bool _DisposedValue = false; // Для обнаружения избыточных вызовов

        /// <summary>
        /// Empties the FilterCameras list instance the caller supplied, detaches the item handlers
        /// from every Border on the canvas, then clears the canvas. Calls after the first do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {

                    // Очищаем все зарегистрированные элементы
                    if (FilterCameras != null)
                    {
                        FilterCameras.Clear();
                        FilterCameras = null;
                    }
                    if (this.MapCanvas.Children != null && this.MapCanvas.Children.Count > 0)
                    {
                        foreach (var child in MapCanvas.Children)
                        {
                            if (child is Border itemBorder)
                            {
                                itemBorder.MouseEnter -= ItemBorder_MouseEnter;
                                itemBorder.MouseLeave -= ItemBorder_MouseLeave;
                                itemBorder.MouseLeftButtonDown -= ItemBorder_MouseLeftButtonDown;
                                itemBorder.IsVisibleChanged -= ItemBorder_VisibleChanged;
                            }
                        }
                        MapCanvas.Children.Clear();
                    }
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region ScrollBar

        /// <summary>
        /// Turns a bar value into a translation. When the scaled image is narrower than the
        /// viewport, it also subtracts half the spare width so the map stays centred. Example:
        /// width 800 at scale 1 in a 1000-wide viewport gives an offset of 100, so a value of 0
        /// gives X = -100.
        /// </summary>
        private void hBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TranslateTransform transform = GetTranslateTransform(viewbox);

            double scaledWidth = ImageSize.Width * GetScaleTransform(viewbox).ScaleX;
            double viewportWidth = viewbox.ActualWidth;
            double offsetX = (viewportWidth - scaledWidth) / 2.0;
            offsetX = offsetX > 0 ? offsetX : 0;
            transform.X = -e.NewValue - offsetX;
        }

        /// <summary>
        /// The vertical counterpart: height 600 at scale 1 in an 800-high viewport gives an offset
        /// of 100, so a value of 50 gives Y = -150.
        /// </summary>
        private void vBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TranslateTransform transform = GetTranslateTransform(viewbox);

            double scaledHeight = ImageSize.Height * GetScaleTransform(viewbox).ScaleY;
            double viewportHeight = viewbox.ActualHeight;

            double offsetY = (viewportHeight - scaledHeight) / 2.0;
            offsetY = offsetY > 0 ? offsetY : 0;

            transform.Y = -e.NewValue - offsetY;
        }

        /// <summary>
        /// Recomputes both bars from the current transform. Content size is the canvas's laid-out
        /// size times the scale, and the scroll position is the negated translation clamped to [0,
        /// content - viewport]. Example: a canvas 1600 wide at scale 1.5 is 2400, so in a 1000
        /// viewport the maximum is 1400. X = -300 gives 300, and X = 100 clamps to 0.
        /// </summary>
        private void UpdateScrollBar()
        {
            // Camera location view has no scroll bars
            if (MapItemType == MapItemTypes.CAMERA)
            {
                HideScrollBars();
                return;
            }

            // Before the first layout the view box has no size, so the bars are left unchanged.
            if (viewbox.ActualWidth <= 0 || viewbox.ActualHeight <= 0)
                return;

            ScaleTransform st = GetScaleTransform(viewbox);
            TranslateTransform tt = GetTranslateTransform(viewbox);

            double viewportWidth = viewbox.ActualWidth;
            double viewportHeight = viewbox.ActualHeight;

            double contentWidth = MapCanvas.ActualWidth * st.ScaleX;
            double contentHeight = MapCanvas.ActualHeight * st.ScaleY;

            double maxHorizontalOffset = Math.Max(0, contentWidth - viewportWidth);
            double maxVerticalOffset = Math.Max(0, contentHeight - viewportHeight);

            double scrollX = -tt.X;
            double scrollY = -tt.Y;

            scrollX = Math.Max(0, Math.Min(maxHorizontalOffset, scrollX));
            scrollY = Math.Max(0, Math.Min(maxVerticalOffset, scrollY));

            hBar.Minimum = 0;
            hBar.Maximum = maxHorizontalOffset;
            hBar.ViewportSize = viewportWidth;
            hBar.Value = scrollX;

            vBar.Minimum = 0;
            vBar.Maximum = maxVerticalOffset;
            vBar.ViewportSize = viewportHeight;
            vBar.Value = scrollY;

            // Show scrollbar only when content larger than viewport
            bool showHorizontal = contentWidth > viewportWidth;
            bool showVertical = contentHeight > viewportHeight;
            SetScrollBarVisibility(showHorizontal, showVertical);
        }

        /// <summary>
        /// Sets the horizontal range and places the thumb at -(translate + offset), never below 0:
        /// a translation of -250 with offset 0 puts it at 250.
        /// </summary>
        private void UpdateHorizontalScrollBar(double contentWidth,
                                               double maximum,
                                               double translateX,
                                               double offsetX)
        {
            double viewportWidth = viewbox.ActualWidth;
            hBar.Minimum = 0;
            hBar.Maximum = maximum;
            hBar.ViewportSize = viewportWidth;
            hBar.Value = Math.Max(0, -(translateX + offsetX));
        }

        /// <summary>
        /// Vertical counterpart of UpdateHorizontalScrollBar, with the viewport height passed in
        /// instead of read from the view box.
        /// </summary>
        private void UpdateVerticalScrollBar(double contentHeight,
                                             double viewportHeight,
                                             double maximum,
                                             double translateY,
                                             double offsetY)
        {
            vBar.Minimum = 0;
            vBar.Maximum = maximum;
            vBar.ViewportSize = viewportHeight;
            vBar.Value = Math.Max(0, -(translateY + offsetY));
        }

        /// <summary>
        /// Collapsed frees the bar's layout space, whereas HideScrollBars uses Hidden, which keeps
        /// it reserved.
        /// </summary>
        private void SetScrollBarVisibility(bool showHorizontal, bool showVertical)
        {
            hBar.Visibility = showHorizontal ? Visibility.Visible : Visibility.Collapsed;
            vBar.Visibility = showVertical ? Visibility.Visible : Visibility.Collapsed;
        }

        private void HideScrollBars()
        {
            hBar.Visibility = Visibility.Hidden;
            vBar.Visibility = Visibility.Hidden;
        }
        #endregion     

    }
}
