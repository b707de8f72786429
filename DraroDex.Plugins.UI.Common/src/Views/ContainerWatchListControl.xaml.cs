using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views
{
    public partial class ContainerWatchListControl : UserControl
    {
        #region Private Fields
        /// <summary>
        /// Main ViewModel containing all business logic for container watchlist operations.
        /// Manages watchlist collections, validation, and AI server communication.
        /// </summary>
        private ContainerWatchlistViewModel? _ViewModel;
        private CameraSearchViewModel? _CameraVehicleWatchlist;

        /// <summary>
        /// Disposal tracking flag to prevent double disposal and ensure proper cleanup.
        /// </summary>
        private bool _DisposedValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of ContainerWatchListControl with camera search integration.
        /// Sets up event handlers and initializes the UI components for container watchlist management.
        /// </summary>
        /// <param name="cameraSearchViewModel">Camera search view model for container detection camera integration</param>
        public ContainerWatchListControl(CameraSearchViewModel cameraSearchViewModel)
        {
            this.InitializeComponent();
            _CameraVehicleWatchlist = cameraSearchViewModel;
            this.Loaded += Window_Loaded;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles control loaded event to initialize the screen asynchronously.
        /// Uses Application dispatcher to ensure proper UI thread execution.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitializeScreen returns a Task that is not awaited here, so everything after its
            // first await runs later on the dispatcher and its exceptions surface only through its
            // own catch block.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                InitializeScreen();
            }));

            // Unsubscribe to prevent multiple initialization calls
            this.Loaded -= Window_Loaded;   
        }
        #endregion

        #region Initialization Methods
        /// <summary>
        /// Asynchronously initializes the container watchlist screen and loads container detection AI server data.
        /// Sets up all event handlers and configures the ViewModel with necessary callbacks.
        /// Provides loading feedback during the initialization process.
        /// </summary>
        /// <returns>Task representing the initialization operation</returns>
        private async Task InitializeScreen()
        {
            try
            {
                // The server list is computed before the ViewModel exists, so it reflects only the
                // servers already present in the camera search data when the control loads.
                _ViewModel = new ContainerWatchlistViewModel(GetMultiAIServerForContainer());
                _ViewModel.IsDetectContainerDetail = true;

                // Setup ViewModel event handlers for camera integration
                _ViewModel.OnHandleGetCameraSearchViewModel += GetCameraSearchViewModel;
                _ViewModel.OnHandleUpdateCameraSearchDataContext += AddHandlerForCameraLayout;
                // DataContext is set before loading starts so bindings such as IsLoadingProgress
                // take effect during the load.
                this.DataContext = _ViewModel;

                // Show loading feedback
                _ViewModel.IsLoadingProgress = true;
                gridBody.Opacity = 0.5;
                gridBody.IsEnabled = false;

                // Load container detection watchlist data and configure
                await _ViewModel.GetContainerMatchingFromServer();
                _ViewModel.OpenDefaultAIServerSelected();
                _ViewModel.GetGroups();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
            finally
            {
                // Restore UI state and update viewport
                gridBody.Opacity = 1;
                gridBody.IsEnabled = true;
                // This runs even when construction of the ViewModel threw, in which case
                // _ViewModel is still null here and this line throws out of the finally block.
                _ViewModel.IsLoadingProgress = false;
                // Runs after the loading state is cleared; the helper returns early if the control
                // is not loaded or its list is not created yet.
                UpdateWatchlistListViewport();
            }
        }
        #endregion

        #region Container Integration Methods
        /// <summary>
        /// Provides camera search view model to container watchlist for container detection camera selection.
        /// Used for configuring camera assignments in container monitoring.
        /// </summary>
        /// <param name="cameraSearchModel">Reference to receive the camera search view model</param>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            cameraSearchModel = _CameraVehicleWatchlist;
        }

        /// <summary>
        /// Retrieves container detection AI server configuration from camera search data.
        /// Identifies servers that have LPR capabilities for container detection support.
        /// </summary>
        /// <returns>List of container-capable AI server names</returns>
        private List<string> GetMultiAIServerForContainer()
        {
            List<string> aIServerName = new();
            try
            {
                // Filter servers with license plate AI detection capability
                if (_CameraVehicleWatchlist != null && _CameraVehicleWatchlist.Servers is not null)
                {
                    foreach (var item in _CameraVehicleWatchlist.Servers)
                    {
                        // A server qualifies when at least one of its cameras lists the lowercase
                        // LPR capability name; the match is a substring test on the capability
                        // value.
                        bool isHasServerAI = item.CameraInfo.Where(a => a.Capability.Contains(SystemType.LPR.ToString().ToLower()))?.Any() ?? false;
                        if (isHasServerAI)
                        {
                            aIServerName?.Add(item.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod()?.Name);
                // On any failure the partial list is discarded, so the ViewModel gets either every
                // qualifying server or none.
                aIServerName?.Clear();
            }
            return aIServerName ?? [];
        }

        /// <summary>
        /// Adds camera and map event handlers to camera search watchlist control.
        /// Configures event handling for position tracking and scrolling behavior.
        /// </summary>
        private void AddHandlerForCameraLayout()
        {
            // Event subscriptions and the DataContext swap touch UI elements, so they are
            // marshalled to this control's dispatcher.
            Dispatcher.Invoke(new Action(() =>
            {
                if (_ViewModel != null)
                {
                    // Configure camera search watchlist with container watchlist data context
                    this.CameraSearchWatchlist.DataContext = _ViewModel.CameraContainerWatchlistModel;
                    
                    // Setup event handlers for UI coordination
                    this.CameraSearchWatchlist.OnHandleRenderPositionLayout += GetRenderPositionScreen;
                    // These handlers are added every time the ViewModel raises the update event,
                    // so repeated raises subscribe the same handler more than once; Dispose
                    // removes only one subscription of each.
                    this.CameraSearchWatchlist.OnHandleUpdateBorderBrushColor += UpdateborderThickness;
                    this.CameraSearchWatchlist.OnHandleStopParentScrollForCamera += StopScrollCameraList;
                    this.CameraSearchWatchlist.OnHandleStopParentScrollForMapList += StopScrollMapLocationList;
                }
            }));
        }

        /// <summary>
        /// Updates border thickness for camera filter controls based on popup state.
        /// Provides visual feedback for focus management between controls.
        /// </summary>
        /// <param name="IsOpenPopup">Whether a popup is currently open</param>
        /// <param name="filterControl">Type of filter control requesting update</param>
        private void UpdateborderThickness(bool IsOpenPopup, FilterSearchItemType filterControl)
        {
            if (_ViewModel is not null)
            {
                if (IsOpenPopup)
                {
                    // An open popup drops the camera filter border to zero thickness and a closed
                    // one restores it to one.
                    _ViewModel.CameraContainerWatchlistModel.CameraBorderthickness = FilterBorderThicknessStyle.Number0;
                }
                else
                {
                    _ViewModel.CameraContainerWatchlistModel.CameraBorderthickness = FilterBorderThicknessStyle.Number1;
                }
            }
        }

        /// <summary>
        /// Calculates rendering position for container search layout display.
        /// Determines optimal position for expanded container search interface.
        /// </summary>
        /// <param name="rect">Reference to receive calculated position rectangle</param>
        private void GetRenderPositionScreen(ref Rect rect)
        {
            // The position is the screen placement of gridBody shifted to start just right of the
            // camera search view.
            Rect rectItem = Utilities.GetAbsolutePlacement(gridBody, true);
            Rect rectItemSearchContainerWatch = Utilities.GetAbsolutePlacement(CameraSearchWatchlist, false);

            // Calculate new width within screen bounds for container search layout
            double newLeft = rectItemSearchContainerWatch.X + CameraSearchWatchlist.ActualWidth;
            double newWidth = rectItem.Width;
            var screen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            // The width is clipped to the screen edge. Example: screen width 1920, newLeft 1500
            // and grid width 600 give newWidth 420.
            if (screen.Bounds.X + screen.Bounds.Width < newLeft + newWidth)
            {
                newWidth = Math.Max(0, screen.Bounds.X + screen.Bounds.Width - newLeft);
            }
            rect = new Rect(newLeft, rectItem.Y, newWidth, rectItem.Height);
        }

        /// <summary>
        /// Controls parent scroll behavior for map container to optimize mouse wheel interactions.
        /// Prevents conflicts between map container scrolling and main control scrolling.
        /// </summary>
        /// <param name="stopParentScroll">Whether to stop parent scroll behavior</param>
        private void StopScrollMapContainer(bool stopParentScroll)
        {
            try
            {
                // The type test is exact, so a subclass of ContainerWatchlistViewModel as
                // DataContext is ignored here and in the other scroll handlers.
                if (DataContext is not null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
                {
                    ((ContainerWatchlistViewModel)DataContext).StopParentScrollMapContainer = stopParentScroll;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        /// <summary>
        /// Controls parent scroll behavior for camera list to optimize mouse wheel interactions.
        /// Prevents conflicts between camera list scrolling and main control scrolling.
        /// </summary>
        /// <param name="stopParentScroll">Whether to stop parent scroll behavior</param>
        private void StopScrollCameraList(bool stopParentScroll)
        {
            if (DataContext is not null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
            {
                ((ContainerWatchlistViewModel)DataContext).StopParentScrollCameraList = stopParentScroll;
            }
        }

        /// <summary>
        /// Controls parent scroll behavior for map location list to optimize mouse wheel interactions.
        /// Prevents conflicts between map location list scrolling and main control scrolling.
        /// </summary>
        /// <param name="stopParentScroll">Whether to stop parent scroll behavior</param>
        private void StopScrollMapLocationList(bool stopParentScroll)
        {
            if (DataContext is not null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
            {
                ((ContainerWatchlistViewModel)DataContext).StopParentScrollMapList = stopParentScroll;
            }
        }
        #endregion

        #region UI Interaction Methods
        /// <summary>
        /// Handles container code list button click to open the container code list control.
        /// Creates container code list interface for edit box input container codes.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void btnContainerCodeList_Click(object sender, RoutedEventArgs e)
        {
            // The code list is given the currently selected AI server and group data, so it works
            // against the same server as this screen.
            ContainerCodeListControl _containerCodeList = new ContainerCodeListControl(_CameraVehicleWatchlist, ((ContainerWatchlistViewModel)DataContext)!.GroupViewModel, _ViewModel!.AIServerSelectedItem);
            _containerCodeList.Margin = new Thickness(0, 10, 0, 0);
            gridBody.Children.Add(_containerCodeList);

            // The watchlist panel is hidden while the code list panel, added on top of gridBody,
            // is shown.
            _ViewModel.IsContainerWatchlistPanel = false;
            _containerCodeList.gridWatchlistResult.Visibility = Visibility.Visible;     
        }

        /// <summary>
        /// Handles mouse wheel events to ensure proper scrolling behavior across multiple controls.
        /// Delegates scrolling to underlying camera list and container locations list based on stop flags.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse wheel event arguments</param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (DataContext is not null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
                {
                    ScrollViewer? scrollViewer = (ScrollViewer)sender;
                    if (scrollViewer is not null)
                    {
                        // Redirect the wheel to the inner lists unless all of them stop parent scrolling.
                        if (!(((ContainerWatchlistViewModel)DataContext).StopParentScrollMapContainer && ((ContainerWatchlistViewModel)DataContext).StopParentScrollCameraList) ||
                                !((ContainerWatchlistViewModel)DataContext).StopParentScrollMapList)
                        {
                            e.Handled = true;
                            // A new event is raised rather than re-raising the original, because
                            // the original has just been marked handled and its source is the
                            // outer ScrollViewer; each inner list is given its own instance.
                            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                            {
                                RoutedEvent = MouseWheelEvent,
                                Source = sender
                            };

                            //Handle manage camera list
                            if (!((ContainerWatchlistViewModel)DataContext).StopParentScrollCameraList)
                            {
                                // Only lists whose stop flag is false receive the wheel, so a list
                                // that reports itself at its scroll limit is skipped.
                                var scrollCameraList = Utilities.FindVisualChild<ScrollViewer>(CameraSearchWatchlist.CameraSideList);
                                scrollCameraList?.RaiseEvent(eventArg);
                            }

                            //Handle container locations list
                            if (!((ContainerWatchlistViewModel)DataContext).StopParentScrollMapList)
                            {
                                var scrollCameraList = Utilities.FindVisualChild<ScrollViewer>(CameraSearchWatchlist.MapContainerList);
                                scrollCameraList?.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                                {
                                    RoutedEvent = MouseWheelEvent,
                                    Source = sender
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        /// <summary>
        /// Handles AI server preview mouse up events to prevent server changes during unsaved editing.
        /// Shows warning message if there are unsaved changes and blocks the action.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Mouse button event arguments</param>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanChangeServer())
            {
                // Marking the mouse-up handled keeps the ComboBox item from being selected, which
                // blocks the server switch.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Checks if AI server can be changed without losing unsaved container watchlist data.
        /// Validates editing state and prevents server switching during active editing sessions.
        /// </summary>
        /// <returns>True if server can be changed, false if blocked by unsaved changes</returns>
        public bool CanChangeServer()
        {
            // Switching is refused only while the ViewModel reports unsaved changes; the warning
            // dialog is modal and the method returns after it closes.
            if (DataContext is not null && DataContext.GetType() == typeof(ContainerWatchlistViewModel)
                                 && ((ContainerWatchlistViewModel)DataContext).IsChangedData)
            {
                MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty, MessageLayoutType.OKOnly);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles list box size changes to update viewport and layout accordingly.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Size change event arguments</param>
        private void listBox_Item_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// Handles grid body size changes to update content positioning and layout.
        /// Maintains proper scrolling and viewport calculations for responsive layout.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Size change event arguments</param>
        private void gridBody_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Updates the watchlist viewport to ensure proper layout and viewport calculations.
        /// </summary>
        private void UpdateWatchlistListViewport()
        {
            // Size-change events can fire before the control is loaded or its named parts exist,
            // so layout is skipped until all are ready.
            if (!IsLoaded || listBox_Item == null || gridBody == null) return;
            
            // The value 14 is passed as-is to the shared viewport helper together with the bottom
            // button grid it needs to allow for.
            Common.Utility.Utilities.UpdateWatchlistListViewport(gridBody, listBox_Item, 14, BottomManageContainerCodeGrid);
        }
        #endregion

        #region Watchlist Management Event Handlers

        private void btnContainer_Click(object sender, RoutedEventArgs e)
        {
        }

        private void WatchlistName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void txtRemark_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles delete menu item click for container codes.
        /// Removes the selected container code from the watchlist.
        /// </summary>
        /// <param name="sender">Menu item that triggered the event</param>
        /// <param name="e">Routed event arguments</param>
        private void MnuDeleteGroupRuleItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
            {
                // The item is taken from the clicked element's DataContext, which the list
                // template sets to the bound ContainerWatchListItem.
                var menuItem = e.OriginalSource as MenuItem;
                if (menuItem != null)
                {
                    var watchlistItem = menuItem.DataContext as ContainerWatchListItem;
                    if (watchlistItem != null)
                    {
                        ((ContainerWatchlistViewModel)DataContext).RemoveLPRWachlistItem(watchlistItem);
                        
                        // Refresh the UI list to show the deletion
                        System.Windows.Data.CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles copy menu item click for container codes.
        /// Creates a copy of the selected container code in the watchlist.
        /// </summary>
        /// <param name="sender">Menu item that triggered the event</param>
        /// <param name="e">Routed event arguments</param>
        private void MnuCopyGroupRuleItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
            {
                var menuItem = e.OriginalSource as MenuItem;
                if (menuItem != null)
                {
                    var watchlistItem = menuItem.DataContext as ContainerWatchListItem;
                    if (watchlistItem != null)
                    {
                        ((ContainerWatchlistViewModel)DataContext).AddOrCopyWatchListItem(watchlistItem);
                        
                        // Refresh the UI list to show the copy
                        System.Windows.Data.CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles delete button click for individual container watchlist items.
        /// Removes the item bound to the button from the watchlist.
        /// </summary>
        /// <param name="sender">Button that triggered the event</param>
        /// <param name="e">Routed event arguments</param>
        private void Button_DeleteWatchlistItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(ContainerWatchlistViewModel))
            {
                // OriginalSource is used, so a click that starts in a nested element of the button
                // content leaves this cast null and nothing is removed.
                var button = e.OriginalSource as Button;
                if (button != null)
                {
                    var watchlistItem = button.DataContext as ContainerWatchListItem;
                    if (watchlistItem != null)
                    {
                        ((ContainerWatchlistViewModel)DataContext).RemoveLPRWachlistItem(watchlistItem);
                        
                        // Refresh the UI list to show the deletion
                        System.Windows.Data.CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        #endregion

        #region Disposal
        /// <summary>
        /// Core disposal method implementing the dispose pattern.
        /// Performs cleanup of event handlers and ViewModel resources.
        /// </summary>
        /// <param name="disposing">Whether called from Dispose()</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (this.CameraSearchWatchlist != null)
                    {
                        // Clean up event handlers for position tracking
                        this.CameraSearchWatchlist.OnHandleRenderPositionLayout -= GetRenderPositionScreen;
                        this.CameraSearchWatchlist.OnHandleUpdateBorderBrushColor -= UpdateborderThickness;
                        this.CameraSearchWatchlist.OnHandleStopParentScrollForCamera -= StopScrollCameraList;
                        this.CameraSearchWatchlist.OnHandleStopParentScrollForMapList -= StopScrollMapLocationList;
                    }

                    // Handle data context cleanup with null reference checking
                    if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRWatchlistViewModel))
                    {
                        ((LPRWatchlistViewModel)this.DataContext).Dispose();
                        this.DataContext = null;
                    }

                    // Handlers are detached before disposing the ViewModel so a late event cannot
                    // call back into this control after the ViewModel is gone.
                    if (_ViewModel is not null)
                    {
                        // Clean up ViewModel event handlers explicitly to ensure proper cleanup
                        _ViewModel.OnHandleGetCameraSearchViewModel -= GetCameraSearchViewModel;
                        _ViewModel.OnHandleUpdateCameraSearchDataContext -= AddHandlerForCameraLayout;
                        _ViewModel.Dispose();
                        _ViewModel = null;
                    }
                }
            }
            // The flag is set even when disposing is false, so a later Dispose(true) will skip the
            // event unsubscription and ViewModel disposal.
            _DisposedValue = true;
        }

        /// <summary>
        /// Public disposal method.
        /// Calls Dispose with disposing flag and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // Finalization is suppressed because Dispose(true) has already detached the handlers
            // and released the ViewModel.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
