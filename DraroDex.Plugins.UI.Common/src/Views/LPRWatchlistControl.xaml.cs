/*
 * Hosts the licence plate watchlist setup screen inside the camera search plugin, driven by an
 * LPRWatchlistViewModel that it builds once the control first loads. The constructor keeps the
 * caller's CameraSearchViewModel, which is used in three ways: to pick the AI servers that have
 * plate-reading cameras, to answer the view model's request for a camera search model, and to seed
 * the plate list panel. After loading, the control wires the embedded camera selector's events to
 * handlers that place its popup, change its border style and set scroll-blocking flags on the view
 * model. Mouse wheel handlers read those flags to decide which inner list scrolls. Dispose
 * detaches the same handlers and disposes the view model.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for LPRWatchlistControl.xaml
    /// </summary>
    /// <summary>
    /// LPR watchlist custom control for configuration inside aio enhance search plugin
    /// </summary>
    public partial class LPRWatchlistControl : UserControl, IDisposable
    {
        #region Variables
        // view model to bind data for lpr watchlist configuration
        private LPRWatchlistViewModel _ViewModel;
        /// <summary>
        /// Camera search model supplied by the caller; it is read for servers and cameras and is
        /// passed on as is.
        /// </summary>
        private CameraSearchViewModel _CameraVehicleWatchlist;
        #endregion

        #region private variables
        /// <summary>
        /// Set by Dispose(bool) so that repeated Dispose calls do no work.
        /// </summary>
        private bool _DisposedValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for instantiate this object
        /// </summary>
        /// <param name="cameraSearchViewModel"></param>
        public LPRWatchlistControl(CameraSearchViewModel cameraSearchViewModel)
        {
            // The constructor only stores the model and defers all data work to the first Loaded
            // event, when named XAML elements such as gridBody exist.
            InitializeComponent();
            _CameraVehicleWatchlist = cameraSearchViewModel;
            Loaded += Window_Loaded;
        }

        #endregion Constructor

        #region Methods/Events

        /// <summary>
        /// On loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitializeScreen returns a Task that is not awaited here, so Invoke returns once the
            // method reaches its first await; the rest finishes later on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                InitializeScreen();
            });
            // Unsubscribing makes initialisation run only once, even if the control is unloaded
            // and loaded again.
            Loaded -= Window_Loaded;
        }

        /// <summary>
        /// Initialize all screen
        /// </summary>
        /// <returns></returns>
        private async Task InitializeScreen()
        {
            try
            {
                // The view model is built from the filtered server list, so an empty list reaches
                // it when no server has a plate-reading camera or the filtering failed.
                _ViewModel = new LPRWatchlistViewModel(GetMultiAIServerForLPR());

                _ViewModel.IsDetectVehicleAppearance = true; 
                // Both handlers are attached before the server calls below, so the view model can
                // use them while it loads.
                _ViewModel.OnHandleGetCameraSearchViewModel += GetCameraSearchViewModel;
                _ViewModel.OnHandleUpdateCameraSearchDataContext += AddHandlerForCameraLayout;
                this.DataContext = _ViewModel;
                // The grid is dimmed to half opacity and disabled while the server data loads; the
                // finally block restores it whether or not loading threw.
                _ViewModel.IsLoadingProgress = true;
                gridBody.Opacity = 0.5;
                gridBody.IsEnabled = false;
                // Matching data is fetched first, then the default server is opened and the groups
                // are read, in that order.
                await _ViewModel.GetLPRMatchingFromServer();
                _ViewModel.OpenDefaultAIServerSelected();
                _ViewModel.GetGroups();

            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the screen still becomes usable, with
                // whatever data was loaded.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                gridBody.Opacity = 1;
                gridBody.IsEnabled = true;
                _ViewModel.IsLoadingProgress = false;
                // Runs after loading because the viewport update returns early until the control
                // reports IsLoaded.
                UpdateWatchlistListViewport();
            }
        }

        /// <summary>
        /// Get camera search view model
        /// </summary>
        /// <param name="cameraSearchModel"></param>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            // Answers the view model's request through the ref parameter by handing back the model
            // given to the constructor.
            cameraSearchModel = _CameraVehicleWatchlist;
        }

        /// <summary>
        /// Get multi ai server
        /// </summary>
        /// <returns></returns>
        private List<string> GetMultiAIServerForLPR()
        {
            // Collects the names of servers that have at least one camera whose Capability
            // contains the LPR system type name in lower case.
            List<string> listServer = new List<string>();
            try
            {
                if (_CameraVehicleWatchlist != null && _CameraVehicleWatchlist.Servers != null)
                {
                    foreach (var server in _CameraVehicleWatchlist.Servers)
                    {
                        // For example, a server with one camera whose Capability includes the
                        // lower-cased LPR name is added, and a server whose cameras all lack it is
                        // skipped.
                        var hasCamera = server.CameraInfo.Where(a => a.Capability.Contains(Constants.SystemType.LPR.ToString().ToLower())).Any();
                        if (hasCamera)
                        {
                            listServer.Add(server.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Any exception, such as a null camera list, discards partial results, so the
                // caller gets an empty list rather than a partial one.
                listServer.Clear();
            }
            return listServer;
        }

        /// <summary>
        /// Add event handler for camera
        /// </summary>
        private void AddHandlerForCameraLayout()
        {
            // Marshals onto this control's dispatcher because the assignments below touch UI
            // elements.
            this.Dispatcher.Invoke(() =>
            {
                if (_ViewModel != null)
                {
                    // The camera selector binds to the view model's own camera model, not to the
                    // control's DataContext.
                    CameraSearchLPRWatchlist.DataContext = _ViewModel.CameraLPRWatchlistModel;

                    // Each time the view model raises its update event, these four handlers are
                    // added again; Dispose removes one subscription of each.
                    CameraSearchLPRWatchlist.OnHandleRenderPositionLayout += GetRenderPositionScreen;
                    CameraSearchLPRWatchlist.OnHandleUpdateBorderBrushColor += UpdateborderThickness;
                    CameraSearchLPRWatchlist.OnHandleStopParentScrollForCamera += StopScrollCameraList;
                    CameraSearchLPRWatchlist.OnHandleStopParentScrollForMapList += StopScrollMapLocationList;

                }
            });
        }

        /// <summary>
        /// Update border thickness on popup open
        /// </summary>
        /// <param name="IsOpenPopup"></param>
        /// <param name="filterControl"></param>
        private void UpdateborderThickness(bool IsOpenPopup, Constants.FilterSearchItemType filterControl)
        {
            // Popup open gives the camera border the Focus style; popup closed gives it the
            // HasValue style.
            if (_ViewModel != null)
            {
                if (IsOpenPopup)
                {
                    _ViewModel.CameraLPRWatchlistModel.CameraBorderthickness = Constants.FilterBorderThicknessStyle.Focus;
                }
                else
                {
                    _ViewModel.CameraLPRWatchlistModel.CameraBorderthickness = Constants.FilterBorderThicknessStyle.HasValue;
                }
            }
        }

        /// <summary>
        /// Get rendered position of camera selection
        /// </summary>
        /// <param name="rect"></param>
        private void GetRenderPositionScreen(ref Rect rect)
        {
            // The grid's absolute rectangle gives the popup's top, height and starting width; the
            // selector's absolute rectangle gives its left edge.
            Rect renderPosition = Utilities.GetAbsolutePlacement(gridBody, true);
            Rect renderControl = Utilities.GetAbsolutePlacement(CameraSearchLPRWatchlist, false);

            double left = renderControl.X + CameraSearchLPRWatchlist.ActualWidth;
            double windowWidth = renderPosition.Width;
            var screen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            // The screen's right edge is taken as its X offset plus its width, so it matches
            // left, which is measured in absolute coordinates.
            if (screen.Bounds.X + screen.Bounds.Width < left + windowWidth)
            {
                // Example: selector at X 100 with width 300 gives left 400; grid width 1000 and
                // screen X 0, width 1280 means 1280 < 1400, so the width becomes 880. Math.Max
                // keeps it from going negative.
                windowWidth = Math.Max(0, screen.Bounds.X + screen.Bounds.Width - left);
            }
            rect = new Rect(left,
                                        renderPosition.Y,
                                        windowWidth,
                                        renderPosition.Height);
        }

        /// <summary>
        /// Stop scroll parent container
        /// </summary>
        /// <param name="stopParentScroll"></param>
        private void StopScrollMapContainer(bool stopParentScroll)
        {
            try
            {
                // The exact type check means a subclass of LPRWatchlistViewModel in DataContext is
                // ignored.
                if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel))
                {
                    ((LPRWatchlistViewModel)DataContext).StopParentScrollMapContainer = stopParentScroll;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Stop scroll camera container
        /// </summary>
        /// <param name="stopParentScroll"></param>
        private void StopScrollCameraList(bool stopParentScroll)
        {
            // Raised by the camera selector; a true value tells the wheel handler not to forward
            // scrolling to the camera list.
            if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel))
            {
                ((LPRWatchlistViewModel)DataContext).StopParentScrollCameraList = stopParentScroll;
            }
        }

        /// <summary>
        /// Stop scroll map list container
        /// </summary>
        /// <param name="stopParentScroll"></param>
        private void StopScrollMapLocationList(bool stopParentScroll)
        {
            // Same as the camera list flag, but for the map location list inside the camera
            // selector.
            if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel))
            {
                ((LPRWatchlistViewModel)DataContext).StopParentScrollMapList = stopParentScroll;
            }
        }

        // button click to open watchlist data UI
        private void btnLicensePlateList_Click(object sender, RoutedEventArgs e)
        {
            // DataContext must be the LPRWatchlistViewModel here or the cast throws. The new panel
            // gets the shared camera model, the groups and the selected AI server.
            LicensePlateListControl myuserControl = new LicensePlateListControl(_CameraVehicleWatchlist, ((LPRWatchlistViewModel)DataContext).GroupViewModel, _ViewModel.AIServerSelectedItem);
            myuserControl.Margin = new Thickness(0, 10, 0, 0);
            // The panel is added as a child of gridBody, on top of the watchlist content, and
            // clearing IsLPRWatchlistPanel switches the view model to plate list mode.
            gridBody.Children.Add(myuserControl);
            _ViewModel.IsLPRWatchlistPanel = false;
        }

        /// <summary>
        /// Mouse scroll handling for map container
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel))
                {
                    ScrollViewer sView = (ScrollViewer)sender;
                    if (sView != null)
                    {
                        // Forwarding happens unless all three stop flags are true; in that case
                        // the event is left unhandled and the outer scroll viewer scrolls
                        // normally.
                        if (!(((LPRWatchlistViewModel)DataContext).StopParentScrollMapContainer &&
                            ((LPRWatchlistViewModel)DataContext).StopParentScrollCameraList &&
                            ((LPRWatchlistViewModel)DataContext).StopParentScrollMapList))
                        {
                            // Marking the original event handled stops the outer viewer from
                            // scrolling as well as the inner list.
                            e.Handled = true;

                            // A fresh MouseWheelEvent with the same device, timestamp and delta is
                            // raised, since the original is now handled.
                            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                            eventArg.RoutedEvent = MouseWheelEvent;
                            eventArg.Source = sender;

                            // When both flags are clear, the camera list and the map list each get
                            // their own args, so both inner lists scroll by the same delta.
                            if (!((LPRWatchlistViewModel)DataContext).StopParentScrollCameraList)
                            {
                                // The camera list's ScrollViewer is found in the visual tree; if
                                // the template has not produced one, nothing is raised.
                                var scroll = Utilities.FindVisualChild<ScrollViewer>(CameraSearchLPRWatchlist.CameraSideList);
                                if (scroll != null)
                                {
                                    scroll.RaiseEvent(eventArg);
                                }
                                
                            }

                            if (!((LPRWatchlistViewModel)DataContext).StopParentScrollMapList)
                            {
                                var scroll = Utilities.FindVisualChild<ScrollViewer>(CameraSearchLPRWatchlist.MapContainerList);
                                if (scroll != null)
                                {
                                    var mapEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                                    mapEventArg.RoutedEvent = MouseWheelEvent;
                                    mapEventArg.Source = sender;
                                    scroll.RaiseEvent(mapEventArg);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while forwarding are logged only, so a wheel event never breaks the
                // screen.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Preview mouse up for ai server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handling the preview mouse up stops the click from reaching the server item, so the
            // selection stays put while the view model reports unsaved changes.
            if (CanChangeServer() == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// check show warning when changed data and change ai server
        /// </summary>
        /// <returns></returns>
        public bool CanChangeServer()
        {
            // Returns true whenever DataContext is null or is not exactly an
            // LPRWatchlistViewModel.
            if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel) &&
                ((LPRWatchlistViewModel)DataContext).IsChangedData)
            {
                DraroDex.Plugins.Logic.Common.Common.Utitlity.MessageBoxHub.ShowDialog(
                         DraroDex.Plugins.Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty,
                         Constants.MessageLayoutType.ClosedWarningMessage, null, true, null, false, null);
                // After the unsaved changes warning dialog, false blocks the server change; the
                // user must save or discard first.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Size change for listBox_Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_Item_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // List size changes and grid size changes both rerun the same viewport layout update.
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// Size change for gridBody
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridBody_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// Update listBox_Item ItemsPanelTemplate settings
        /// </summary>
        private void UpdateWatchlistListViewport()
        {
            // Wait for control to load.
            if (!IsLoaded || listBox_Item == null || gridBody == null) {
                return;
            }
            // Passes the grid, the list box and the bottom grid to the shared helper along with
            // the fixed value 14.
            Common.Utility.Utilities.UpdateWatchlistListViewport(gridBody, listBox_Item, 14, BottomManageLPRCodeGrid);
        }

        /// <summary>
        /// PreviewMouseWheel for ToggleButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input over a toggle button is handled here and raised again on
            // ScrollFeatureList, so the feature list scrolls instead of the button taking the
            // wheel.
            e.Handled = true;
            var myEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            ScrollFeatureList.RaiseEvent(myEventArgs);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Managed cleanup runs only on the first call and only when disposing is true.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // detach all event
                    if (CameraSearchLPRWatchlist != null)
                    {
                        // Removes the handlers that AddHandlerForCameraLayout attached, so the
                        // camera selector no longer calls back into this control.
                        CameraSearchLPRWatchlist.OnHandleRenderPositionLayout -= GetRenderPositionScreen;
                        CameraSearchLPRWatchlist.OnHandleUpdateBorderBrushColor -= UpdateborderThickness;
                        CameraSearchLPRWatchlist.OnHandleStopParentScrollForCamera -= StopScrollCameraList;
                        CameraSearchLPRWatchlist.OnHandleStopParentScrollForMapList -= StopScrollMapLocationList;
                    }
                    // dispose lprwatchlisview model
                    if (DataContext != null && DataContext.GetType() == typeof(LPRWatchlistViewModel))
                    {
                        ((LPRWatchlistViewModel)DataContext).Dispose();
                        // DataContext is cleared after its view model is disposed, so bindings
                        // stop using the disposed object.
                        DataContext = null;
                    }
                    // dispose viewmodel
                    if (_ViewModel != null)
                    {
                        // Unsubscribing before Dispose removes the view model's references to this
                        // control's methods.
                        _ViewModel.OnHandleGetCameraSearchViewModel -= GetCameraSearchViewModel;
                        _ViewModel.OnHandleUpdateCameraSearchDataContext -= AddHandlerForCameraLayout;
                        _ViewModel.Dispose();
                        _ViewModel = null;
                    }
                }
            }
            // The flag is set even when disposing is false, so later calls skip cleanup.
            _DisposedValue = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup path; SuppressFinalize follows the standard dispose
            // pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Methods/Events
    }
}
