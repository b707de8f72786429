/*
 * Code-behind for a camera search control that opens a popup listing camera servers, with an
 * optional map panel beside it. When a CameraSearchViewModel becomes the DataContext, the view
 * either hands a host-supplied map control to the view model or creates its own MapContainer. It
 * then wires view-model events so the map is redrawn when a map, icon size or camera check
 * changes. Popup placement and height come from a rectangle the host fills through
 * OnHandleRenderPositionLayout. Mouse movement over the lists raises events asking the parent to
 * stop or resume scrolling, and Dispose unhooks handlers and disposes the owned map container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for CameraSearchView.xaml
    /// </summary>
    public partial class CameraSearchView : UserControl, IDisposable
    {
        #region Event
        /// <summary>
        /// Raised with false and CAMERA when the mouse leaves the popup; the handler receives an
        /// open flag and the filter control it concerns.
        /// </summary>
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool IsOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        /// <summary>
        /// Passed by ref so the handler fills the rectangle in place; DrawingRectangleBorder then
        /// reads its Width, Height, Y and Bottom. With no handler attached the rectangle stays
        /// empty, so the cached size and popup height end up zero.
        /// </summary>
        public delegate void OnHandleRenderPositionLayoutEventHandler(ref Rect rect);
        public event OnHandleRenderPositionLayoutEventHandler OnHandleRenderPositionLayout;
        /// <summary>
        /// Invoked with false while the mouse moves over a camera item and with true when it
        /// leaves; the map-list event below follows the same pattern.
        /// </summary>
        public delegate void OnHandleStopParentScrollForCameraEventHandler(bool stopParentScroll);
        public event OnHandleStopParentScrollForCameraEventHandler OnHandleStopParentScrollForCamera;
        public delegate void OnHandleStopParentScrollForMapListEventHandler(bool stopParentScroll);
        public event OnHandleStopParentScrollForMapListEventHandler OnHandleStopParentScrollForMapList;
        /// <summary>
        /// Each invocation repaints the open-map button through RefreshCameraLayout, the only
        /// handler this view attaches.
        /// </summary>
        public delegate void RefreshCameraEventHandler();
        public event RefreshCameraEventHandler RefreshCamera;
        #endregion
        /// <summary>
        /// Width and height of the host rectangle, cached by DrawingRectangleBorder; the width is
        /// what CalculateWidthPopup uses to size the map column.
        /// </summary>
        private double _RenderSizeWidth               = 0;
        private double _RenderSizeHeight              = 0;
        /// <summary>
        /// Toggle state for the popup button: set when the button opens the popup, cleared by a
        /// second click or 200 ms after the popup closes.
        /// </summary>
        private bool _IsPreviousOpen = false;
        /// <summary>
        /// Set only when the default map control is in use; with a host map it stays null, so every
        /// redraw guarded by a null check is skipped.
        /// </summary>
        public MapContainer _MapContainerControl { set; get; } = null;

        public CameraSearchView()
        {
            InitializeComponent();
            DataContextChanged += UserControl_DataContextChanged;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Exact type comparison, so only an instance whose runtime type is
            // CameraSearchViewModel passes, not a derived type.
            if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
            {
                var viewModel = (CameraSearchViewModel)DataContext;
                // Removing before adding keeps exactly one RefreshCameraLayout subscription
                // however many times the DataContext changes.
                RefreshCamera -= RefreshCameraLayout;
                // With a host map control, this view only passes it to the view model and keeps no
                // container of its own.
                if (!DraroDexFactory.UseDefaultMapControl)
                {
                    viewModel.MapControlItem = DraroDexFactory.MapControlItem;
                }
                else
                {
                    // The container created here is owned by this view: its camera-check event is
                    // routed back to the view model, and CleanupResources unsubscribes and
                    // disposes it.
                    _MapContainerControl = new MapContainer(false);
                    _MapContainerControl.Background = Brushes.Transparent;
                    _MapContainerControl.OnHandleCameraItemChecked += HandleCameraItemChecked;
                    viewModel.MapControlItem = _MapContainerControl;
                }
                RefreshCamera += RefreshCameraLayout;
            }
        }
        /// <summary>
        /// Called from Dispose. DataContextChanged is unhooked first, so clearing DataContext at
        /// the end cannot build a new map container. The static CallBack event is also unhooked,
        /// since a static event keeps its subscribers reachable.
        /// </summary>
        private void CleanupResources()
        {
            DataContextChanged -= UserControl_DataContextChanged;
            CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
            RefreshCamera -= RefreshCameraLayout;
            if (_MapContainerControl is not null)
            {
                _MapContainerControl.OnHandleCameraItemChecked -= HandleCameraItemChecked;
                _MapContainerControl.Dispose();
                _MapContainerControl = null;
            }
            DataContext = null;
        }

        #region Event HandleCameraMouseMove
        private void CameraItem_MouseMove(object sender, MouseEventArgs e)
        {
            OnHandleStopParentScrollForCamera?.Invoke(false);
        }

        private void CameraItem_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleStopParentScrollForCamera?.Invoke(true);
        }

        #endregion

        #region Event Popup

        /// <summary>
        /// Steps run in order: collapse the map panel, size its column, recompute the popup
        /// position and height, then toggle the popup. A first click opens it and sets the flag; a
        /// second click closes it and clears the flag.
        /// </summary>
        private void CameraPopupButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
            {
                ((CameraSearchViewModel)DataContext).IsExpandMapContainer = false;
            }
            // Runs before DrawingRectangleBorder, so it uses the _RenderSizeWidth cached by the
            // previous call to that method.
            CalculateWidthPopup();
            DrawingRectangleBorder();
            btnOpenMap.Focus();
            RefreshCamera?.Invoke();
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                CameraServerPopup.IsOpen = false;
            }
            else
            {
                CameraServerPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }
        }

        private void CameraPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.CAMERA);
        }

        /// <summary>
        /// Unsubscribes the map-item and size events, which OpenMapLocation_Click adds again. The
        /// casts have no type check, so the DataContext must be a CameraSearchViewModel here.
        /// </summary>
        private void CloseMapContainerButton_Click(object sender, RoutedEventArgs e)
        {
            ((CameraSearchViewModel)DataContext).IsExpandMapContainer = false;
            ((CameraSearchViewModel)DataContext).OnHandleSelectedMapItem -= MapItemSelectionChanged;
            ((CameraSearchViewModel)DataContext).OnHandleCameraSizeChanged -= CameraSizeSelectionChanged;
            CalculateWidthPopup();
            RefreshCameraLayout();
        }

        private void MapLocationList_MouseMove(object sender, MouseEventArgs e)
        {
            OnHandleStopParentScrollForMapList?.Invoke(false);
        }

        private void MapLocationList_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleStopParentScrollForMapList?.Invoke(true);
        }

        /// <summary>
        /// Marks every wheel event as handled, so the element this is attached to never scrolls
        /// with the wheel.
        /// </summary>
        private void OnDisableScrollableMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
        private void OnDisableShowMapLayer(object sender, MouseButtonEventArgs e)
        {
        }
        private void MapAllCameraSelectionChanged()
        {
            if (_MapContainerControl is not null)
            {
                if (_MapContainerControl.Map is not null)
                {
                    _MapContainerControl.RedrawMapItems();
                }
            }
        }

        /// <summary>
        /// Returns at once if the map panel is already visible. Otherwise it gives the container
        /// the ids of every camera across all servers. It then re-subscribes three view-model
        /// events, removing each first so repeated opens do not stack handlers.
        /// </summary>
        private void OpenMapLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
                {
                    if (MapLocation.Visibility == Visibility.Visible) return;
                    if (_MapContainerControl is not null)
                    {
                        List<CameraViewModel> cameras = new List<CameraViewModel>();
                        foreach (ServerViewModel server in ((CameraSearchViewModel)DataContext).Servers)
                        {
                            cameras.AddRange(server.CameraInfo);
                        }
                        _MapContainerControl.CameraIds = new List<string>();
                        _MapContainerControl.CameraIds = cameras.Select(x => x.CameraId).ToList();
                    }         
                    ((CameraSearchViewModel)DataContext).OnHandleSelectedMapItem -= MapItemSelectionChanged;
                    ((CameraSearchViewModel)DataContext).OnHandleCameraSizeChanged -= CameraSizeSelectionChanged;
                    ((CameraSearchViewModel)DataContext).OnHandleCameraItemCheckedChanged -= CameraItemCheckedChanged;
                    ((CameraSearchViewModel)DataContext).OnHandleSelectedMapItem += MapItemSelectionChanged;
                    ((CameraSearchViewModel)DataContext).OnHandleCameraSizeChanged += CameraSizeSelectionChanged;
                    ((CameraSearchViewModel)DataContext).OnHandleCameraItemCheckedChanged += CameraItemCheckedChanged;
                    // The map panel height follows the camera grid minus 10, e.g. 410 gives 400;
                    // this is skipped while the grid has not been measured and ActualHeight is 0.
                    if (GridCamera.ActualHeight > 0)
                    {
                        MapLocation.Height = GridCamera.ActualHeight - 10;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// A host map control is notified through CallBack, while the default control is redrawn by
        /// this view.
        /// </summary>
        private void CameraItemCheckedChanged()
        {
            if(!DraroDexFactory.UseDefaultMapControl)
            {
                CallBack.CameraSelectChanged();
            }    
            else
            {
                DrawCameraItem();
            }    
        }

        /// <summary>
        /// Task.Run only hops back through Dispatcher.Invoke, so the redraw itself runs on the UI
        /// thread. The null-conditional call covers a container that is null with a host map or
        /// after cleanup.
        /// </summary>
        private async void DrawCameraItem()
        {
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _MapContainerControl?.RedrawMapItems();
                });
            });
        }

        private void RefreshCameraLayout()
        {
            // Re-applies a fixed background colour each time RefreshCamera fires.
            btnOpenMap.Background = (Brush)new BrushConverter().ConvertFrom("#33353e");
        }

        /// <summary>
        /// Column 1 holds the map panel. Its width is the cached render width minus column 0, minus
        /// 100 for a host map or 20 for the default one. For example, 1200 minus 400 minus 20 gives
        /// 780. A collapsed panel gets width 0.
        /// </summary>
        private void CalculateWidthPopup()
        {
            if (MapLocation.Visibility == Visibility.Collapsed)
                GridMainCommon.ColumnDefinitions[1].Width = new GridLength(0);
            else
            {
                double width = _RenderSizeWidth;
                if (!DraroDexFactory.UseDefaultMapControl)
                {
                    width = (width - GridMainCommon.ColumnDefinitions[0].ActualWidth) - 100;
                }
                else 
                {
                    width = (width - GridMainCommon.ColumnDefinitions[0].ActualWidth) - 20;
                }
                GridMainCommon.ColumnDefinitions[1].Width = new GridLength(width);
            }
        }

        /// <summary>
        /// Caches the host rectangle's size and forces a layout pass on the border. It then places
        /// the popup to the right of the border, overlapping it by one pixel, at the rectangle's Y.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            Rect rect = new Rect();
            OnHandleRenderPositionLayout?.Invoke(ref rect);
            _RenderSizeWidth = rect.Width;
            _RenderSizeHeight = rect.Height;

            // Measure, arrange and UpdateLayout are forced first so that GetAbsolutePlacement
            // reads the border's current position rather than a pending layout.
            BorderCameraLayoutParent.InvalidateMeasure();
            BorderCameraLayoutParent.InvalidateArrange();
            BorderCameraLayoutParent.InvalidateVisual();
            BorderCameraLayoutParent.UpdateLayout();
            Rect _placementBorderTarget = Utilities.GetAbsolutePlacement(BorderCameraLayoutParent, true);

            CameraServerPopup.VerticalOffset = rect.Y;
            CameraServerPopup.HorizontalOffset = _placementBorderTarget.Right - 1;

            var monitor = Utilities.GetScreenFrom(Application.Current.MainWindow);
            // How far the rectangle extends below the monitor. For example, a Bottom of 1100 on a
            // 1080-high screen gives 20; otherwise it is 0.
            double offSetExceedHeight = rect.Bottom > monitor.Bounds.Height ? rect.Bottom - monitor.Bounds.Height : 0;

            int offsetHeight = 2;
            int offset = 0;
            int borderHeight = 0;

            // The direct cast throws if the DataContext is not a CameraSearchViewModel, and a null
            // DataContext fails on the property reads below.
            var viewModel = (CameraSearchViewModel)DataContext;
            // Search workspaces raise the popup by 6 px and keep borderHeight at 0. Timeline, AVI,
            // FR and event search workspaces reserve 69. Any other workspace type keeps the offset
            // at rect.Y and borderHeight at 0.
            if (viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_SEARCH_PLUGIN ||
                viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_SEARCH_USER_CONTROL)
            {
                CameraServerPopup.VerticalOffset = rect.Y - 6;

                offset = (int)(_placementBorderTarget.Top - CameraServerPopup.VerticalOffset
                    + offSetExceedHeight + offsetHeight);
            }

            else if (viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_TIMELINE_PLUGIN
                || viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_TIMELINE_USER_CONTROL
                || viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_AVI_SEARCH
                || viewModel.WindowScreenType == PluginWorkspaceType.INVESTIGATE_FR_SEARCH
                || viewModel.WindowScreenType == PluginWorkspaceType.EVENT_SEARCH)
            {
                borderHeight = 69;
                offset = offSetExceedHeight <= 0 ? (int)(_placementBorderTarget.Top - CameraServerPopup.VerticalOffset
                    + offSetExceedHeight + offsetHeight)
                    : (int)(_placementBorderTarget.Top - CameraServerPopup.VerticalOffset + offSetExceedHeight - offsetHeight);
            }

            // For example, a height of 600 in a timeline workspace gives 531. A rectangle height
            // that is not positive gives 0.
            if (rect.Height > 0) CameraServerPopup.Height = rect.Height - borderHeight;
            else CameraServerPopup.Height = 0;
        }
        
        /// <summary>
        /// value is the icon size level, kept between 0 and 2 by the zoom handlers, and passed to
        /// the container as text.
        /// </summary>
        private void CameraSizeSelectionChanged(int value)
        {
            if (DataContext is not null && _MapContainerControl is not null)
            {
                _MapContainerControl.SetItemSizeIconCamera(value.ToString());
                _MapContainerControl.RedrawMapItems();
            }
        }

        /// <summary>
        /// async void, so the surrounding try/catch is what logs failures after the await. The map
        /// is looked up by id in the static MapLocations. Its image and data are loaded lazily
        /// through GetFacilityMapInfo only when the factory has no map control item. The result
        /// then goes to the host through CallBack or into the default container.
        /// </summary>
        private async void MapItemSelectionChanged(MapItemViewModel mapItem)
        {
            try
            {
                // Nothing happens when no map locations are loaded, and an unmatched id also
                // leaves everything unchanged.
                if (AIPluginViewModel.MapLocations is null || AIPluginViewModel.MapLocations.Count< 1) return;
                AIMapInfo mapItemSelected = AIPluginViewModel.MapLocations.FirstOrDefault(a => a.MapID == mapItem?.MapItemID);
                if (mapItemSelected is not null)
                {
                    if (mapItemSelected.MapImage is null)
                    {
                        if (DraroDexFactory.GetFacilityMapInfo is not null && DraroDexFactory.MapControlItem is null)
                        {
                            AIMapInfo oMapInfo = await DraroDexFactory.GetFacilityMapInfo(mapItemSelected.MapID);
                            if (oMapInfo is not null)
                            {
                                mapItemSelected.MapImage = oMapInfo.MapImage;
                                mapItemSelected.MapData = oMapInfo.MapData;
                            }
                        }

                    }
                    if (!DraroDexFactory.UseDefaultMapControl)
                    {
                        if (DataContext != null)
                        {
                            CameraSearchViewModel _viewModel = (CameraSearchViewModel)DataContext;
                            CallBack.GetMapSelected(mapItemSelected.MapID, _viewModel);
                        }
                    }
                    else
                    {
                        if (_MapContainerControl is not null)
                        {
                            // The camera filter and icon size are set before assigning Map and
                            // resetting to the original image.
                            _MapContainerControl.FilterCameras = mapItem.CameraItems;
                            _MapContainerControl.SetItemSizeIconCamera(((CameraSearchViewModel)DataContext).ItemCameraSize.ToString());
                            _MapContainerControl.Map = mapItemSelected;
                            _MapContainerControl.SetDefaultOriginalImage();
                        }
                    }
                  
                    // Resizes the map column because the panel may have just become visible with
                    // new content.
                    CalculateWidthPopup();

                    ((CameraSearchViewModel)DataContext).MapName = mapItemSelected.MapName;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Reflects a check toggled on the map into both the view model's map state and its camera
        /// tree.
        /// </summary>
        private void HandleCameraItemChecked(string cameraId, bool status)
        {
            if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
            {
                ((CameraSearchViewModel)DataContext).HandleCameraChangeStatusInMap(cameraId, status);
                ((CameraSearchViewModel)DataContext).HandleCameraChangeStatusInCameraTree(cameraId, status);
            }
        }

        #endregion

        /// <summary>
        /// The flag is cleared only after 200 ms. A click on the button that arrives just after the
        /// close still sees true, so the popup stays closed instead of reopening. Any later click
        /// sees false and opens it.
        /// </summary>
        private async void CameraServerPopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);
            if (_IsPreviousOpen) _IsPreviousOpen = false;
        }

        /// <summary>
        /// ZoomOut stops at 0 and ZoomIn below stops at 2, so ItemCameraSize stays in the range 0
        /// to 2.
        /// </summary>
        private void ZoomOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
            {
                var viewModel = (CameraSearchViewModel)DataContext;
                if(viewModel.ItemCameraSize > 0) viewModel.ItemCameraSize = viewModel.ItemCameraSize - 1;
            }
        }

        private void ZoomIn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(CameraSearchViewModel))
            {
                var viewModel = (CameraSearchViewModel)DataContext;
                if(viewModel.ItemCameraSize < 2) viewModel.ItemCameraSize = viewModel.ItemCameraSize + 1;
            }
        }

        /// <summary>
        /// A click on the grid acts as a click on BtnIconCameraServer by raising its Click routed
        /// event.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            BtnIconCameraServer.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Remove-then-add keeps a single subscription when Loaded fires more than once, for
        /// example after the control is re-added to the visual tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
            CallBack.OnHandleSupportedCameraTextChangeEvent += UpdateORCTitle;
        }

        /// <summary>
        /// A null DataContext returns early, while a non-null one of another type makes the cast
        /// throw. The OCR entry is found by comparing SupportedValue with the lowercase name of
        /// SystemType.OCR. Its text becomes the current user's OCR filter display name.
        /// </summary>
        public void UpdateORCTitle(string oldName)
        {
            CameraSearchViewModel viewModel = (CameraSearchViewModel)DataContext;
            if (viewModel == null) return;
            var ocrSearchModel = viewModel.SupportedCameraList.FirstOrDefault(x => x.SupportedValue != null && x.SupportedValue.Equals(SystemType.OCR.ToString().ToLower()));
            if (ocrSearchModel != null)
            {
                ocrSearchModel.TextSupported = DraroDexFactory.CurrentUser.OCRFilterDisplayName;
            }
        }

        /// <summary>
        /// Repeated calls do little beyond the first: handler removal and DataContext clearing are
        /// repeated, and the container is null after the first cleanup.
        /// </summary>
        public void Dispose()
        {
            CleanupResources();
            GC.SuppressFinalize(this);
        }
    }
}
