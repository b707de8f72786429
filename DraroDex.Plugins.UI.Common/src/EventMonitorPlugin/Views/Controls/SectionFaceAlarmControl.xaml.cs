/*
 * Code-behind for a face-alarm filter section: a button toggles a popup with a watchlist tab and a
 * category tab, and each tab's data is loaded through the SectionFaceAlarmViewModel held in
 * DataContext. Opening the popup asks subscribers of OnHandleGetAIServersByType for the AI server
 * list. The watchlist tab then starts a default conditional search, and the category tab gathers
 * face categories from each server. Closing by button, Escape or the popup's own Closed event
 * clears the registered-face results, with _IsPreviousOpen keeping the toggle in step.
 * UpdateBorderBushColor sizes the popup and places it beside the section border, kept within the
 * current screen.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Utils = DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    public partial class SectionFaceAlarmControl : UserControl
    {
        #region Constructor
        public SectionFaceAlarmControl()
        {
            // InitializeComponent must run first, because it creates the named child
            // FaceRegisteredControl that the next line uses.
            InitializeComponent();

            FaceRegisteredControl.SetFaceRegisteredListWidth();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Null-safe, so it returns false before the popup element exists.
        /// </summary>
        public bool IsFaceDetectionPopupOpen => FaceDetectionPopup?.IsOpen ?? false; 
        #endregion

        #region Events Handler

        // Close face detection popup
        private async void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing here also raises the popup's Closed event, which runs
            // FaceDetectionPopup_Closed.
            FaceDetectionPopup.IsOpen = false;
            // Focus goes back to the toggle button so keyboard input is not left inside a closed
            // popup.
            FaceAlarmButtonPopup.Focus();

            //Task clear face registered
            await Task.Run(() => ClearFaceRegistered());
        }

        // Mouse hover Filter face detection
        private void FaceFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            // The check is an exact type match, so a DataContext of a derived type is ignored, as
            // in the other handlers.
            if (this.DataContext == null || this.DataContext.GetType() != typeof(SectionFaceAlarmViewModel)) return;
            SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;

            viewModel.IsMouseEnter = true;
        }

        // Clear watchlist item in registerd face
        private void ClearWatchlistItemSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null || this.DataContext.GetType() != typeof(SectionFaceAlarmViewModel)) return;
            SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;

            viewModel.ClearImageWatchlist();
        }

        // Close select item in watchlist
        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null || this.DataContext.GetType() != typeof(SectionFaceAlarmViewModel)) return;
            SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;
            Button button = ((Button)sender);
            if (button == null) return;
            // The clicked close button sits inside an item template, so its DataContext is the
            // filter item to remove.
            FilterDataItem filterDataItem = (FilterDataItem)button.DataContext;
            if (filterDataItem == null) return;

            viewModel.RemoveFilterDataItem(filterDataItem);

            // Focus moves back to the toggle button only when removing this item left the filter
            // list null or empty.
            if (viewModel.FilterDataAlarmList == null || viewModel.FilterDataAlarmList.Count == 0)
            {
                FaceAlarmButtonPopup.Focus();
            }
        }

        // Face detection popup mouse leave
        private void FaceDetectionPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionFaceAlarmViewModel))
            {
                SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;
                viewModel.CancelProcessingSearch();
            }
            // Subscribers are told the popup border is no longer active, even when DataContext is
            // not the face view model.
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.Face);
        }

        // Close popup face detection (Press esc)
        private void FaceDetectionPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // _IsPreviousOpen is not reset here; FaceDetectionPopup_Closed resets it after the
                // popup closes.
                FaceDetectionPopup.IsOpen = false;
                FaceAlarmButtonPopup.Focus();
            }
        }

        // Refresh tab opened
        public void RefreshFilterBorder()
        {
            UpdateBorderBushColor();
        }

        /// <summary>
        /// Toggle state for the popup button: true after this control opened the popup. It is reset
        /// by the button itself or by the Closed handler.
        /// </summary>
        private bool _IsPreviousOpen = false;
        // Face detection popup button click
        private async void FaceDetectionPopupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is used rather than the live IsOpen. A click that closed the popup less
                // than 100 ms earlier still finds the flag true and closes instead of reopening.
                if (_IsPreviousOpen)
                {
                    _IsPreviousOpen = false;
                    FaceDetectionPopup.IsOpen = false;
                }
                else
                {
                    _IsPreviousOpen = true;
                    FaceDetectionPopup.IsOpen = true;
                }

                // Check form show form
                if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionFaceAlarmViewModel))
                {
                    SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;

                    // Check form open
                    if (FaceDetectionPopup.IsOpen && viewModel != null)
                    {
                        viewModel.IsOnFilter = true;

                        // Load server
                        List<string> servers = new List<string>();
                        // Subscribers fill the list through the ref parameter. With no subscriber
                        // the list stays empty, and both loaders then find no servers.
                        OnHandleGetAIServersByType?.Invoke(ref servers, SystemType.AI);

                        // Check selected tab
                        switch (viewModel.SelectedFaceAlarmTab)
                        {
                            // Tab watchlist
                            case 0:
                                // Tab 0 is the watchlist; focus goes to its first-name box.
                                FaceRegisteredControl.txtFirstName.Focus();
                                viewModel.IsBodyContentWatchlist = true;
                                viewModel.IsBodyContentCategoryType = false;
                                // Load data watchlist
                                await Task.Run(async () =>
                                {
                                    // The zoom value 7 is also applied in ClearFaceRegistered, so
                                    // each fresh load and each reset start from the same setting.
                                    viewModel.ConditionSearchModel.ZoomValue = 7;
                                    await viewModel.ConditionSearchModel.InitDefaultConditionalSearch(servers);
                                });

                                break;
                            // Tab category type
                            case 1:
                                btnClosePopup.Focus();
                                viewModel.IsBodyContentWatchlist = false;
                                viewModel.IsBodyContentCategoryType = true;
                                // Dispatcher.Invoke with an async lambda returns that lambda's
                                // Task, so the await waits for GetFaceCategories to finish.
                                await Application.Current.Dispatcher.Invoke(async () =>
                                {
                                    await GetFaceCategories(servers);
                                });

                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from either tab's load is logged with the method name and not
                // rethrown, so the popup stays in whatever state it reached.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        // Get face category
        private async Task GetFaceCategories(List<string> servers)
        {
            // This is a direct cast that runs before the try; the only caller has already checked
            // the DataContext type.
            SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext; if (viewModel == null) return;
            // The finally block clears the progress flag on every path, including the early return
            // when there are no servers.
            try
            {
                // Process progress bar
                viewModel.IsLoadFaceAlarmProgress = true;

                // Task get the faces categories
                await Task.Run(async () =>
                {
                    // Check list face cameras
                    if (servers == null || !servers.Any()) return;

                    // ConcurrentBag is needed because the Parallel.ForEach branch adds from
                    // several threads at once. Duplicates across servers are allowed here and
                    // removed later.
                    ConcurrentBag<string> faceCategoriesBag = new ConcurrentBag<string>();
                    // Check the network communication mode
                    if (Utils.GetNetworkCommunicationMode() == (int)NetworkCommunicationMode.HTTPSOCKET)
                    {
                        // Loop the cameras
                        foreach (string serverItem in servers)
                        {
                            // Get the faces
                            List<string> categoriesItems = AIPluginViewModel.GetFaceCategory(serverItem);
                            // In HTTPSOCKET mode the servers are queried one after another, not in
                            // parallel.
                            if (categoriesItems != null && categoriesItems.Any())
                            {
                                // Loop all face and add identities
                                foreach (string item in categoriesItems)
                                {
                                    faceCategoriesBag.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Loop async all camera server -> get face types
                        Parallel.ForEach(servers, e =>
                        {
                            // Get the faces
                            List<string> categories = AIPluginViewModel.GetFaceCategory(e);
                            if (categories != null && categories.Any())
                            {
                                // Loop all face and add identities
                                foreach (string item in categories)
                                {
                                    faceCategoriesBag.Add(item);
                                }
                            }
                        });
                    }

                    // Face view model
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Checked items are snapshotted before the list is rebuilt. The rebuilt
                        // list holds new items, so checks are restored by matching EventItemName.
                        var categoryDbCheckeds = viewModel.AlarmEventList.Where(x => x.IsCheckedEvent).Select(x => x).ToList();
                        // Check list face
                        if (faceCategoriesBag != null && faceCategoriesBag.Any()) viewModel.CreateCategoryTypeFaceAlarmEvent(faceCategoriesBag.Distinct().OrderBy(x => x).ToList());
                        
                        //check checkbox category
                        foreach (var item in viewModel.AlarmEventList)
                        {
                            // Example: the servers return "B", "A" and "B", and "A" was checked
                            // before. The list becomes ["A","B"] and "A" is checked again. An
                            // empty bag leaves the list untouched.
                            if (categoryDbCheckeds.Exists(x => x.EventItemName.Equals(item.EventItemName))) item.IsCheckedEvent = true;
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Process progress bar
                viewModel.IsLoadFaceAlarmProgress = false;
            }
        }

        // Click tab filter watchlist and filter category
        private async void TabControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //Delay to change tab
            await Task.Delay(200);

            // The 200 ms delay gives the tab change time to reach SelectedFaceAlarmTab. The cast
            // is unchecked, so a DataContext of another type throws here.
            var viewModel = (SectionFaceAlarmViewModel)this.DataContext;

            // Only tabs 0 and 1 change the body flags; any other index leaves them as they were.
            switch (viewModel.SelectedFaceAlarmTab)
            {
                // Tab watchlist
                case 0:
                    viewModel.IsBodyContentWatchlist = true;
                    viewModel.IsBodyContentCategoryType = false;
                    break;
                // Tab category type
                case 1:
                    viewModel.IsBodyContentWatchlist = false;
                    viewModel.IsBodyContentCategoryType = true;
                    break;
            }

            //Update border bush color
            UpdateBorderBushColor();
        }

        // Mouse leave Filter face detection
        private void FaceFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext == null || this.DataContext.GetType() != typeof(SectionFaceAlarmViewModel)) return;
            SectionFaceAlarmViewModel viewModel = (SectionFaceAlarmViewModel)this.DataContext;

            viewModel.IsMouseEnter = false;
        }

        private void SectionFace_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the section is forwarded as a Click on the popup button, so
            // whatever handlers are attached to that button run.
            FaceAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        #endregion

        #region Local Methods

        // Update UI when resize screen
        private void UpdateBorderBushColor()
        {
            // Everything below reads the view model and the border's screen position, so nothing
            // is done without a DataContext.
            if (this.DataContext == null) return;

            // Refresh
            BorderFaceRegisteredParent.InvalidateMeasure();
            BorderFaceRegisteredParent.InvalidateArrange();
            BorderFaceRegisteredParent.InvalidateVisual();
            BorderFaceRegisteredParent.UpdateLayout();

            if (((SectionFaceAlarmViewModel)this.DataContext).IsBodyContentCategoryType)
            {
                // The category tab uses a short popup and the watchlist tab a tall one.
                FaceDetectionPopup.Height = 270;
            }
            else
            {
                FaceDetectionPopup.Height = 660;
            }

            // The category list leaves 100 px for the popup header, so its MaxHeight is 170 or
            // 560.
            FaceCategoryList.MaxHeight = FaceDetectionPopup.Height - 100;

            // Determine current monitor
            var screenList = new List<CustomScreen>();
            CustomScreen currentScreen = Utilities.GetCurrenScreen(ref screenList);

            // The search grid background is set on every refresh.
            FaceRegisteredControl.GridBodyConditonSearch.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#33353e");

            // UI Face detection placement
            var absolutePlacement = Utilities.GetAbsolutePlacement(BorderFaceRegisteredParent, true);
            // The popup starts above the border's top edge by 85 px for the category tab or 200 px
            // for the watchlist tab.
            var verticalOffSet = absolutePlacement.Top - (((SectionFaceAlarmViewModel)this.DataContext).IsBodyContentCategoryType ? 85 : 200);
            // extra is negative whenever the popup would run past the bottom of the screen.
            var extra = currentScreen.RealResolution.Height - verticalOffSet - FaceDetectionPopup.Height;

            if (verticalOffSet + FaceDetectionPopup.Height > currentScreen.RealResolution.Height)
            {
                // Example: top 900 on the watchlist tab gives 700. 700 + 660 is more than a screen
                // height of 1080, so extra is -280 and the offset becomes 420, with the bottom on
                // the screen edge.
                FaceDetectionPopup.VerticalOffset = verticalOffSet + extra;
            }
            else
            {
                FaceDetectionPopup.VerticalOffset = verticalOffSet;
            }

            // The popup sits against the border's right edge, overlapping it by one pixel.
            FaceDetectionPopup.HorizontalOffset = absolutePlacement.Right - 1;

            double arrowOttset = 2;
            var headerPosition = absolutePlacement.Top - FaceDetectionPopup.VerticalOffset + arrowOttset;

            //add registered face control
            FaceRegisteredControl.lblRefineWatchlistFilter.Visibility = Visibility.Collapsed;
            FaceRegisteredControl.lblWatchlistResult.FontWeight = FontWeights.Normal;
            FaceRegisteredControl.FaceRegisteredList.Width = 450;
            FaceRegisteredControl.PnFaceRegisteredList.Margin = new Thickness(10, 0, 0, 0);
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Button.ClickEvent is the same routed event as ButtonBase.ClickEvent, so this
            // forwards clicks the same way as the section handler.
            FaceAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private async void FaceDetectionPopup_Closed(object sender, EventArgs e)
        {
            // After the 100 ms delay, a button click that caused this close is handled first and
            // still sees the flag set.
            await Task.Delay(100);

            if(_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                // This resets the toggle when the popup closed by other means, such as Escape or
                // the close button.
                FaceDetectionPopup.IsOpen = false;
            }

            // The clear work marshals itself back to the dispatcher, so running it from the thread
            // pool is allowed.
            await Task.Run(() => ClearFaceRegistered());
        }

        // Handle scrol mousewhell on popup event list
        public delegate void ScrollFilterLiveEventHandler(MouseWheelEventArgs eventArg);
        /// <summary>
        /// Raised with a copy of a wheel event caught inside the popup, so a subscriber can scroll
        /// another element with it.
        /// </summary>
        public event ScrollFilterLiveEventHandler OnScrollFilterLiveEvent;

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the original handled keeps the inner elements from scrolling themselves.
            e.Handled = true;
            // A fresh MouseWheelEventArgs is built because routed event args cannot be raised
            // again. It reuses the device, timestamp and delta, and names the grid as its source.
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            OnScrollFilterLiveEvent?.Invoke(e2);
        }

        private void ClearFaceRegistered()
        {
            // Invoke is synchronous, so the caller's background task ends only after the UI state
            // is reset.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Get watchlist tab
                var viewModel = (this.DataContext as SectionFaceAlarmViewModel);
                // Only the watchlist tab has registered-face results to clear.
                if (viewModel == null || viewModel.SelectedFaceAlarmTab != 0) return;

                // Get condition search viewmodel
                ConditionSearchViewModel conditionSearchViewModel = viewModel.ConditionSearchModel;
                conditionSearchViewModel.ZoomValue = 7;

                if (conditionSearchViewModel.FaceRegisteredList != null && conditionSearchViewModel.FaceRegisteredList.Any())
                {
                    conditionSearchViewModel.FaceRegisteredList.Clear();
                }
                conditionSearchViewModel.IsLoadingDataFaceRegistered = false;

                // UPdate filter face watchlist
                conditionSearchViewModel.FaceRegisteredSearchResult(false);
            });
        } 
        #endregion

        //Handle get server by type
        //server type -> AI Server
        public delegate void OnHandleGetAIServersByTypeEventHandler(ref List<string> servers, SystemType systemType);
        /// <summary>
        /// The ref parameter lets a subscriber hand back or fill the list. With several
        /// subscribers, each one sees the list left by the one before.
        /// </summary>
        public event OnHandleGetAIServersByTypeEventHandler OnHandleGetAIServersByType;

        //Handle update border color when DetectionPopup off
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        /// <summary>
        /// Raised with false and Face when the pointer leaves the popup.
        /// </summary>
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
    }
}
