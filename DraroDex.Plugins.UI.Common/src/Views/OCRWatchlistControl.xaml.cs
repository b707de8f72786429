/*
 * Hosts an OCR watchlist screen that is driven by an OCRWatchlistViewModel and embeds a camera
 * search panel. On first load it builds the view model from the names of servers whose cameras
 * report the AIR capability. It then loads matching data from the server while the body grid is
 * dimmed, and opens the default AI server. The view model calls back here to fetch the
 * CameraSearchViewModel given to the constructor and to have the camera panel's handlers wired.
 * Scroll flags set by the camera panel decide how mouse wheel input on the outer scroll viewer is
 * passed to the inner camera and map lists, and Dispose unhooks the handlers added here and
 * disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for OCRWatchlistControl.xaml
    /// </summary>
    public partial class OCRWatchlistControl : UserControl
    {
        /// <summary>
        /// Created in InitializeScreen, so it is null until the control has loaded and again after
        /// Dispose.
        /// </summary>
        OCRWatchlistViewModel _ViewModel;
        /// <summary>
        /// The camera search view model given to the constructor; it is both the source of OCR
        /// server names and the object handed back through GetCameraSearchViewModel.
        /// </summary>
        private CameraSearchViewModel _CameraVehicleWatchlist;
        /// <summary>
        /// Setup waits for the Loaded event so that the named elements exist and the view model's
        /// work starts only once the control is in the visual tree.
        /// </summary>
        public OCRWatchlistControl(CameraSearchViewModel cameraSearchViewModel)
        {
           
            InitializeComponent();
            _CameraVehicleWatchlist = cameraSearchViewModel;
            this.Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Invoke returns as soon as InitializeScreen reaches its first await; the rest of that
            // method continues later on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                InitializeScreen();
            });

            // Loaded can fire again when the control is re-added to the tree; removing the handler
            // keeps setup to a single run.
            this.Loaded -= Window_Loaded;
        }

        /// <summary>
        /// The callbacks are subscribed before any server call, so the view model can ask for the
        /// camera search view model and for panel wiring during GetOCRMatchingFromServer or
        /// OpenDefaultAIServerSelected. The finally block restores and re-enables the grid and
        /// clears the loading flag whether loading succeeded or threw, then recomputes the list
        /// layout.
        /// </summary>
        private async Task InitializeScreen()
        {
            try
            {
                _ViewModel = new OCRWatchlistViewModel(GetMultiAIServerForOCR());
                _ViewModel.OnHandleGetCameraSearchViewModel += GetCameraSearchViewModel;
                _ViewModel.OnHandleUpdateCameraSearchDataContext += AddHandlerForCameraLayout;
                // set data context here
                this.DataContext = _ViewModel;
                // While loading, the body is half transparent and disabled so the user cannot act
                // on partial data.
                _ViewModel.IsLoadingProgress = true;
                gridBody.Opacity = 0.5;
                gridBody.IsEnabled = false;

                await _ViewModel.GetOCRMatchingFromServer();
                _ViewModel.OpenDefaultAIServerSelected();
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                gridBody.Opacity = 1;
                gridBody.IsEnabled = true;
                _ViewModel.IsLoadingProgress = false;
                UpdateWatchlistListViewport(); // Update ui list viewport layout
            }
        }

        /// <summary>
        /// Handler for the view model's request; the ref parameter lets the caller receive the
        /// camera search view model held here.
        /// </summary>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            cameraSearchModel = _CameraVehicleWatchlist;
        }
        /// <summary>
        /// Returns the ServerName of each server that has at least one camera whose Capability
        /// contains the lower-case name of SystemType.AIR. With no camera search view model or no
        /// server list the result is empty; on any exception the list is cleared, so a partial list
        /// is never returned.
        /// </summary>
        private List<string> GetMultiAIServerForOCR()
        {
            List<string> serverOcr = new List<string>();
            try
            {
                // return all serverName contain OCR Plate Server
                if (_CameraVehicleWatchlist?.Servers != null)
                {
                    foreach (ServerViewModel server in _CameraVehicleWatchlist.Servers)
                    {
                        var any = server.CameraInfo.Where(a =>
                                a.Capability.Contains(SystemType.AIR.ToString().ToLower()))
                            .Any(); // Loại OCR Plate Server
                        if (any)
                        {
                            serverOcr.Add(server.ServerName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.ToString(), MethodBase.GetCurrentMethod().Name);
                serverOcr.Clear();
            }

            return serverOcr;
        }

        private void AddHandlerForCameraLayout()
        {
            // Marshals to the UI thread, so the view model can call this from any thread; nothing
            // is wired if the view model is already gone.
            this.Dispatcher.Invoke(() =>
            {
                if (_ViewModel != null)
                {
                    // The panel binds to the view model's CameraOCRWatchlistModel; the callbacks
                    // below position its popup, switch its border style and report the scroll
                    // flags read by ScrollViewer_PreviewMouseWheel.
                    CameraSearchOCRWatchlist.DataContext = _ViewModel.CameraOCRWatchlistModel;
                    CameraSearchOCRWatchlist.OnHandleRenderPositionLayout += GetRenderPositionScreen;
                    CameraSearchOCRWatchlist.OnHandleUpdateBorderBrushColor += UpdateborderThickness;
                    CameraSearchOCRWatchlist.OnHandleStopParentScrollForCamera += StopScrollCameraList;
                    CameraSearchOCRWatchlist.OnHandleStopParentScrollForMapList += StopScrollMapLocationList;
                }
            });
        }
        /// <summary>
        /// An open filter popup gives the camera panel the grouped border; closing it returns the
        /// square border.
        /// </summary>
        private void UpdateborderThickness(bool IsOpenPopup, FilterSearchItemType filterControl)
        {
            if (_ViewModel != null)
            {
                if (IsOpenPopup)
                {
                    _ViewModel.CameraOCRWatchlistModel.CameraBorderthickness = FilterBorderThicknessStyle.GroupedBorder;
                }
                else
                {
                    _ViewModel.CameraOCRWatchlistModel.CameraBorderthickness = FilterBorderThicknessStyle.SquareBorder;
                }
            }
        }

        /// <summary>
        /// Places the popup just right of the camera panel, at the body grid's top and height, and
        /// narrows it to fit the screen holding the main window. Example: screen X 0 and width
        /// 1920, panel at X 1500 and width 300 gives absoluteX 1800; a 400-wide grid would reach
        /// 2200, past 1920, so the width becomes 1920 minus 1800, which is 120. If absoluteX lay
        /// past the screen edge, the width would be 0 rather than negative.
        /// </summary>
        private void GetRenderPositionScreen(ref Rect rect)
        {
            Rect rectMain = Utilities.GetAbsolutePlacement(gridBody);

            Rect relativePopup = Utilities.GetAbsolutePlacement(CameraSearchOCRWatchlist, false);
            var absoluteX = relativePopup.X + CameraSearchOCRWatchlist.ActualWidth;
            var markupWidth = rectMain.Width;
            var currentScreen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            if (currentScreen.Bounds.X + currentScreen.Bounds.Width < absoluteX + markupWidth)
            {
                markupWidth = Math.Max(0, currentScreen.Bounds.X + currentScreen.Bounds.Width - absoluteX);
            }
            rect = new Rect(absoluteX, rectMain.Y, markupWidth, rectMain.Height);
        }
       
        private void StopScrollMapContainer(bool stopParentScroll)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
                {
                    ((OCRWatchlistViewModel)this.DataContext).StopParentScrollMapContainer = stopParentScroll;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Set by the camera panel; false means wheel input on the outer viewer is forwarded to the
        /// camera side list.
        /// </summary>
        private void StopScrollCameraList(bool stopParentScroll)
        {
            if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
            {
                ((OCRWatchlistViewModel)this.DataContext).StopParentScrollCameraList = stopParentScroll;
            }
        }

        private void StopScrollMapLocationList(bool stopParentScroll)
        {
            if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
            {
                ((OCRWatchlistViewModel)this.DataContext).StopParentScrollMapList = stopParentScroll;
            }
        }

        /// <summary>
        /// Each click adds a new OCRCodeListControl to the body grid, given the camera search view
        /// model, the current group and the selected AI server, and then clears
        /// IsOCRWatchlistPanel.
        /// </summary>
        private void btnOCRCodeList_Click(object sender, RoutedEventArgs e)
        {
            OCRCodeListControl OCRCodeListUserControl = new OCRCodeListControl(_CameraVehicleWatchlist, ((OCRWatchlistViewModel)this.DataContext).GroupViewModel, _ViewModel.AIServerSelectedItem);
            OCRCodeListUserControl.Margin = new Thickness(0, 10, 0, 0);
            gridBody.Children.Add(OCRCodeListUserControl);
            _ViewModel.IsOCRWatchlistPanel = false;
        }

        /// <summary>
        /// The outer viewer swallows the wheel input and re-raises it on the inner camera and map
        /// list viewers, unless the map container, camera list and map list flags are all true.
        /// Example: with the map container and camera flags true and the map list flag false, the
        /// event is handled, the camera list gets nothing, and the map list's viewer receives the
        /// wheel.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
                {
                    ScrollViewer scroll = (ScrollViewer)sender;
                    if (scroll != null)
                    {
                        if (!(((OCRWatchlistViewModel)this.DataContext).StopParentScrollMapContainer &&
                              ((OCRWatchlistViewModel)this.DataContext).StopParentScrollCameraList) ||
                            !((OCRWatchlistViewModel)this.DataContext).StopParentScrollMapList)
                        {
                            e.Handled = true;
                            // A new args object is built because the original is already marked
                            // handled; each inner list receives its own args object.
                            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                            eventArg.RoutedEvent = MouseWheelEvent;
                            eventArg.Source = sender;

                            // A false flag means that list should scroll; its viewer is found by
                            // searching the visual tree below the panel's list.
                            if (((OCRWatchlistViewModel)this.DataContext).StopParentScrollCameraList == false)
                            {
                                ScrollViewer sv =
                                    Utilities.FindVisualChild<ScrollViewer>(CameraSearchOCRWatchlist.CameraSideList);
                                if (sv != null)
                                {
                                    sv.RaiseEvent(eventArg);
                                }
                            }

                            if (((OCRWatchlistViewModel)this.DataContext).StopParentScrollMapList == false)
                            {
                                ScrollViewer sv =
                                    Utilities.FindVisualChild<ScrollViewer>(CameraSearchOCRWatchlist.MapContainerList);
                                if (sv != null)
                                {
                                    MouseWheelEventArgs mapEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                                    mapEventArg.RoutedEvent = MouseWheelEvent;
                                    mapEventArg.Source = sender;
                                    sv.RaiseEvent(mapEventArg);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// When CanChangeServer refuses, the mouse-up is marked handled so it is not processed
        /// further.
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanChangeServer())
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Returns false only when the data context is the watchlist view model and it reports
        /// changed data, after showing the unsaved-changes notification. In every other case,
        /// including a null data context, it returns true.
        /// </summary>
        public bool CanChangeServer()
        {
            if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
            {
                if (((OCRWatchlistViewModel)this.DataContext).IsChangedData)
                {
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty,
                                                MessageLayoutType.Notification);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Item list OCR Watchlist thay đổi chiều dài UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_Item_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// MAIN GRID CHA THAY ĐỔI SIZE WIDTH VÀ HEIGHT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridBody_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// Cập nhật lại User Interface hiển thị màn hình OCR Watchlist
        /// </summary>
        private void UpdateWatchlistListViewport()
        {
            // Size events can arrive before the control is loaded; the layout helper is skipped
            // until then, and the finally block in InitializeScreen calls it again once loading
            // ends.
            if (!this.IsLoaded || listBox_Item == null || gridBody == null)
            {
                return;
            }

            // The shared helper receives the body grid, the list box, the fixed value 14 and
            // BottomManageOCRCodeGrid.
            Common.Utility.Utilities.UpdateWatchlistListViewport(
                gridBody,
                listBox_Item,
                14,
                BottomManageOCRCodeGrid);
        }

        #region IDisposable Support
        private bool _DisposedValue = false; // To detect redundant calls

        /// <summary>
        /// Unhooks the camera panel callbacks and the view model callbacks, then disposes the view
        /// model, so that event handlers no longer link this control and those objects. The cleanup
        /// runs once, and the flag is set even when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (CameraSearchOCRWatchlist != null)
                    {
                        CameraSearchOCRWatchlist.OnHandleRenderPositionLayout -= GetRenderPositionScreen;
                        CameraSearchOCRWatchlist.OnHandleUpdateBorderBrushColor -= UpdateborderThickness;
                        CameraSearchOCRWatchlist.OnHandleStopParentScrollForCamera -= StopScrollCameraList;
                        CameraSearchOCRWatchlist.OnHandleStopParentScrollForMapList -= StopScrollMapLocationList;

                    }
                    if (DataContext != null && DataContext.GetType() == typeof(OCRWatchlistViewModel))
                    {
                        ((OCRWatchlistViewModel)this.DataContext).Dispose();
                        // Clearing the data context removes the bindings to the disposed view
                        // model.
                        this.DataContext = null;
                    }

                    if (_ViewModel != null)
                    {
                        _ViewModel.OnHandleGetCameraSearchViewModel -= GetCameraSearchViewModel;
                        _ViewModel.OnHandleUpdateCameraSearchDataContext -= AddHandlerForCameraLayout;
                        _ViewModel.Dispose();
                        _ViewModel = null;
                    }
                }
            }

            _DisposedValue = true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }


}
