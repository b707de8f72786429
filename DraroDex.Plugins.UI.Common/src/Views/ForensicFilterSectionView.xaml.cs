/*
 * Code-behind for the filter panel of the thumbnail search screen. It connects the embedded filter
 * controls (camera tree, people, vehicle, face, LPR, OCR, container, interest area, free text,
 * time) to whichever ThumbnailSearchViewModel becomes the DataContext. On each DataContext change
 * it drops the subscriptions held on the previous view model, subscribes to the new one, hands its
 * date and interest-area sub-models to the child controls, and runs the free-text agreement and
 * capability checks. Scroll and mouse-wheel handlers keep open filter popups aligned and send
 * wheel input into popup lists. Dispose removes subscriptions before releasing child controls, and
 * the flag it sets stops later visibility changes from resubscribing.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.ThumbnailSearchPlugin.Views;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using UserControl = System.Windows.Controls.UserControl;
using Utilities = DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ForensicFilterSectionView
    /// </summary>
    public partial class ForensicFilterSectionView : UserControl
    {
        /// <summary>
        /// The view model whose events this view is subscribed to. It is kept so that exact
        /// instance can be unsubscribed later, because by the time DataContextChanged runs,
        /// DataContext already holds the new value.
        /// </summary>
        private ThumbnailSearchViewModel _CurrentViewModel;
        /// <summary>
        /// The interest-area view model subscribed for OnHandleClearSnapshotAndArea. It is held for
        /// the same reason as _CurrentViewModel and is cleared together with it.
        /// </summary>
        private InterestAreaSearchViewModel _CurrentInterestAreaSearchViewModel;
        /// <summary>
        /// Set by Dispose(bool). Once it is true, the visibility handler returns at once, so a
        /// disposed panel never attaches to the shared width callback again.
        /// </summary>
        private bool _DisposedValue = false;
        /// <summary>
        /// Keeps SetPopupMessageWitdh subscribed to the static CallBack event at most once. The
        /// constructor and the visibility handler both try to attach, and a second subscription
        /// would make each raise run the handler twice.
        /// </summary>
        private bool _IsPopupWidthHandlerAttached = false;
        /// <summary>
        /// True only for the duration of ScrollToVerticalOffset inside
        /// ScrollFilterItem_PreviewMouseWheel. ScrollViewer_ScrollChanged returns early while it is
        /// set.
        /// </summary>
        private bool _IsScrollFilterItem = false;

        public ForensicFilterSectionView()
        {
            InitializeComponent();
            // All three child events resolve to the same placement, the results area of the
            // current view model, so popups from these controls are positioned against that area.
            SearchCameraTree.OnHandleRenderPositionLayout += GetRenderPositionScreen;
            SearchPeopleControl.OnHandleGetRenderPositionScreen += GetRenderPositionScreen;
            SearchVehicleView.OnHandleGetRenderPositionScreen += GetRenderPositionScreen;
            // Attaches at construction. After that, IsVisibleChanged detaches the handler while
            // the panel is hidden and attaches it again when the panel is shown.
            AttachPopupWidthHandler();
            SearchTimeControlNew.AddHanlerEventChangeDatetime();
            DataContextChanged += ForensicFilterSectionView_DataContextChanged;
            IsVisibleChanged += ForensicFilterSectionView_IsVisibleChanged;
        }

        /// <summary>
        /// Only a visible panel reacts to the shared popup-width callback. Both calls are
        /// idempotent through _IsPopupWidthHandlerAttached, so repeated visibility toggles never
        /// stack subscriptions.
        /// </summary>
        private void ForensicFilterSectionView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_DisposedValue) return;

            if (IsVisible)
            {
                AttachPopupWidthHandler();
            }
            else
            {
                DetachPopupWidthHandler();
            }
        }

        private void AttachPopupWidthHandler()
        {
            if (_IsPopupWidthHandlerAttached) return;
            CallBack.OnHandleSetPopupMessageWitdhEvent += SetPopupMessageWitdh;
            _IsPopupWidthHandlerAttached = true;
        }

        private void DetachPopupWidthHandler()
        {
            if (!_IsPopupWidthHandlerAttached) return;
            CallBack.OnHandleSetPopupMessageWitdhEvent -= SetPopupMessageWitdh;
            _IsPopupWidthHandlerAttached = false;
        }

        private void ForensicFilterSectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first means the previous view model can no longer call into this view,
            // and its event lists stop referencing it. This holds even when the new value is not a
            // ThumbnailSearchViewModel.
            UnsubscribeViewModelEvents();

            // For any other DataContext, including null, the view is left with no view-model
            // subscriptions and the child controls keep whatever DataContext they had.
            if (e.NewValue is ThumbnailSearchViewModel viewModel)
            {
                _CurrentViewModel = viewModel;
                _CurrentViewModel.InitializeSelectedDatesEvent += InitializeSelectedDates;
                _CurrentViewModel.ShowWarningWindowEvent += ShowWarningWindow;
                // The time control hands the user's time picks to DateSearch once it holds it.
                SearchTimeControlNew.DataContext = viewModel.DateSearch;
                SearchTimeControlNew.AddEventLoader();
                SearchTimeControlNew.AddHanlerEventChangeDatetime();
                InterestSearchArea.DataContext = viewModel.InterestAreaSearchModel;
                // The value is read back through an "as" cast. If InterestAreaSearchModel is not
                // an InterestAreaSearchViewModel, the field stays null and no clear-area
                // subscription is made.
                _CurrentInterestAreaSearchViewModel = InterestSearchArea.DataContext as InterestAreaSearchViewModel;
                if (_CurrentInterestAreaSearchViewModel != null)
                {
                    _CurrentInterestAreaSearchViewModel.OnHandleClearSnapshotAndArea += InterestAreaSearchModel_OnHandleClearSnapshotAndArea;
                }
                // Runs on every assignment of a new view model, so the free-text checks are
                // repeated for each one.
                CheckLaunchSearchMonitor();
            }
        }

        private void InterestAreaSearchModel_OnHandleClearSnapshotAndArea(object sender, EventArgs e)
        {
            // The sender is passed on as is. CameraClearDrawArea acts only when the sender is an
            // InterestAreaCamera.
            CameraClearDrawArea(sender);
        }

        private void UnsubscribeViewModelEvents()
        {
            if (_CurrentViewModel != null)
            {
                _CurrentViewModel.InitializeSelectedDatesEvent -= InitializeSelectedDates;
                _CurrentViewModel.ShowWarningWindowEvent -= ShowWarningWindow;
                _CurrentViewModel = null;
            }
            if (_CurrentInterestAreaSearchViewModel != null)
            {
                _CurrentInterestAreaSearchViewModel.OnHandleClearSnapshotAndArea -= InterestAreaSearchModel_OnHandleClearSnapshotAndArea;
                _CurrentInterestAreaSearchViewModel = null;
            }
        }


        private void GetRenderPositionScreen(ref Rect rect)
        {
            // Uses a direct cast, so it expects DataContext to be a ThumbnailSearchViewModel
            // whenever a child control raises its render-position event. The result is written
            // back through the ref parameter.
            rect = ((ThumbnailSearchViewModel)DataContext).ResultContentLayout.GetAbsolutePlacement(true);
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scroll changes caused by the wheel redirect below are ignored, as are events with no
            // movement and events where the viewer is neither under the pointer nor focused.
            if (_IsScrollFilterItem) return;
            if ((e.VerticalChange == 0 && e.HorizontalChange == 0)) return;
            if (!(sender is ScrollViewer scrollViewer)) return;
            if (!scrollViewer.IsMouseOver && !scrollViewer.IsFocused) return;

            // The checks run in a fixed order, and only the first open popup found has its border
            // redrawn for a given scroll event.
            if (SearchPeopleControl != null && SearchPeopleControl.PeoplePopup.IsOpen)
            {
                SearchPeopleControl.DrawingRectangleBorder();
            }
            else if (SearchCameraTree != null && SearchCameraTree.CameraServerPopup.IsOpen)
            {
                SearchCameraTree.DrawingRectangleBorder();
            }
            else if (InterestSearchArea != null && InterestSearchArea.InterestAreaPopup.IsOpen)
            {
                InterestSearchArea.DrawingRectangleBorder();
            }
            else if (SearchVehicleView != null && SearchVehicleView.VehiclePopup.IsOpen)
            {
                SearchVehicleView.DrawingRectangleBorder();
            }
            else if (SearchLPRControl != null && SearchLPRControl.LPRFilterPopup.IsOpen)
            {
                SearchLPRControl.DrawingRectangleBorder();
            }
            else if (SearchFaceView != null && SearchFaceView.FaceSearchPopup.IsOpen)
            {
                SearchFaceView.DrawingRectangleBorder();
            }
            else if (SearchOCRControl != null && SearchOCRControl.OCRFilterPopup.IsOpen)
            {
                SearchOCRControl.DrawingRectangleBorder();
            }
            else if (ContainerSearchControl != null && ContainerSearchControl.PopupSearchContainer.IsOpen)
            {
                ContainerSearchControl.DrawingRectangleBorder();
            }
        }

        private void ClearFilter_Click(object sender, RoutedEventArgs e)
        {
            ClearFaceUploadPhoto();
        }

        private void ThumbnailSearchView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClearFaceUploadPhoto();
        }

        private void ClearFaceUploadPhoto()
        {
            // The exact-type comparison means a subclass of ThumbnailSearchViewModel is not
            // matched. Only filters currently shown have their photo, or their snapshot and area,
            // cleared.
            if (DataContext != null && DataContext.GetType() == typeof(ThumbnailSearchViewModel))
            {
                if (((ThumbnailSearchViewModel)DataContext).IsShowFaceSearch)
                {
                    if (SearchFaceView != null)
                    {
                        SearchFaceView.PhotoFillterControl.ClearUploadPhoto();
                    }
                }

                if (((ThumbnailSearchViewModel)DataContext).IsShowPeopleSearch)
                {
                    if (SearchPeopleControl != null)
                    {
                        SearchPeopleControl.UploadPhotoControl.ClearUploadPhoto();
                    }
                }

                if (((ThumbnailSearchViewModel)DataContext).IsShowInterestArea)
                {
                    if (InterestSearchArea?.DataContext is InterestAreaSearchViewModel viewModel)
                    {
                        viewModel.ClearSnapshotAndArea();
                    }
                }
            }
        }

        public void SetPopupMessageWitdh()
        {
            // Same exact-type check as ClearFaceUploadPhoto, so nothing is resized for any other
            // DataContext.
            if (DataContext != null && DataContext.GetType() == typeof(ThumbnailSearchViewModel))
            {
                // The message spans this panel plus the results area. For example, a panel width
                // of 300 and a results width of 900 give a popup width of 1200.
                PopupMessage.Width = ActualWidth + ((ThumbnailSearchViewModel)DataContext).ResultContentLayout.ActualWidth;
            }
        }

        private void btnCollapse_Click(object sender, RoutedEventArgs e)
        {
            // Collapsing is handed to the shared callback rather than done here.
            CallBack.CollapsedFilterAreaCB();
        }

        private void CameraClearDrawArea(object camera)
        {
            // Any sender that is not an InterestAreaCamera is ignored.
            if(camera is InterestAreaCamera interestAreaCamera)
            {
                interestAreaCamera.ClearDrawArea(InterestSearchArea);
            }
        }

        /// <summary>
        /// Handler for the view model's InitializeSelectedDatesEvent, subscribed in the
        /// DataContextChanged handler. It resets the time control's dates and then sets the range
        /// selection.
        /// </summary>
        public void InitializeSelectedDates(object sender, EventArgs e)
        {
            SearchTimeControlNew.InitializeSelectedDates();
            SearchTimeControlNew.cmbTimeRange.SelectedIndex = 1;
        }

        public void ShowWarningWindow(object sender, EventArgs e)
        {
            // Handler for ShowWarningWindowEvent. ShowDialog is modal, so the handler returns only
            // after the window closes.
            var freeTextWarningWindow = new SearchFreeTextWarningWindow();
            freeTextWarningWindow.ShowDialog();
        }

        private void CheckLaunchSearchMonitor()
        {
            if(DataContext is ThumbnailSearchViewModel viewModel)
            {
                if (viewModel.CameraSearchModel != null)
                {
                    // Dispatcher.Invoke runs the block synchronously on the UI thread, and the
                    // caller waits for it.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Accept term of service for freetext
                        bool isSupportedFreeText = viewModel.CameraSearchModel.Servers.Any(server => server.CameraInfo.Any(x => x.HasFreeTextMatchingFunction || x.HasSupportedFreeText));
                        // The agreement check runs only when at least one camera on any server
                        // reports free-text matching or free-text support.
                        if (isSupportedFreeText) ValidUserAgreeFreeTextSearch();
                        // ValidUserAgreeFreeTextSearch is not awaited. Its dialog is queued
                        // through InvokeAsync, so the runtime install and the warning below go
                        // ahead without waiting for the user's answer.
                        Utilities.InstallVcRedistIfMissing();
                        // Flags cameras whose capability list contains "aivmd-bestshot" or
                        // "freetext" but which lack the matching function. A single such camera on
                        // any server is enough to show the warning.
                        bool hasSupportedFreeTextMisingProfile = viewModel.CameraSearchModel.Servers
                                .Any(server => server.CameraInfo.Any(x => (x.Capability.Contains("aivmd-bestshot") || x.Capability.Contains("freetext"))
                                && !x.HasFreeTextMatchingFunction));
                        if (hasSupportedFreeTextMisingProfile)
                            MessageBoxHub.ShowAsync(string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.ValidCameraSupportFreeText, "\n", "\n"), string.Empty, MessageLayoutType.Warning, string.Empty, true, string.Empty, true);
                    });
                }
            }
        }
        
        /// <summary>
        /// Reads whether the current user has already agreed to free-text search and, if not, asks
        /// through FreeTextFormConfirm. With shared save, the user record is refreshed through
        /// Utilities first. The form appears only when the user has not agreed and at least one of
        /// the people, vehicle or other free-text permissions is set.
        /// </summary>
        private async void ValidUserAgreeFreeTextSearch()
        {
            if (DataContext is ThumbnailSearchViewModel viewModel)
            {
                var currentUser = DraroDexFactory.CurrentUser;
                // The name is captured before the ref call below can replace currentUser, so the
                // stored agreement uses the name of the user on entry.
                var userName = currentUser?.UserName;
                if (DraroDexFactory.UseSharedSave) Utilities.GetAllowFreeTextSearchCurrentUser(ref currentUser);
                // A null AllowFreeTextSearch counts as not agreed.
                viewModel.FreeTextSearchModel.HasUserAgreeSearchFreeText = currentUser.AllowFreeTextSearch.GetValueOrDefault();
                var showFreeTextForm = (currentUser.AllowPeopleFreeTextSearch
                                        || currentUser.AllowVehicleFreeTextSearch
                                        || currentUser.AllowOtherFreeTextSearch);
                if (!viewModel.FreeTextSearchModel.HasUserAgreeSearchFreeText && showFreeTextForm)
                {
                    await Dispatcher.InvokeAsync(() =>
                    {
                        var freeTextWarningWindow = new FreeTextFormConfirm();
                        freeTextWarningWindow.ShowDialog();
                        // DialogResult is nullable. Closing the window without confirming leaves
                        // it false or null, and nothing is recorded.
                        if (freeTextWarningWindow.DialogResult == true)
                        {
                            viewModel.FreeTextSearchModel.HasUserAgreeSearchFreeText = true;
                            currentUser.AllowFreeTextSearch = true;
                            if(DraroDexFactory.UseSharedSave)
                            {
                                var userAgreeSearchFreeText = Utilities.GetUsersAgreeSearchFreeText();
                                var usersAgreeSearchFreeText = new List<UserAgree>();
                                // With no stored data, or a stored object without items, the list
                                // starts empty and only this user is written.
                                if (userAgreeSearchFreeText != null && userAgreeSearchFreeText.UserAgreeItems != null)
                                {
                                    usersAgreeSearchFreeText = userAgreeSearchFreeText.UserAgreeItems;
                                }
                                // Each user name is added at most once, so confirming again does
                                // not duplicate the entry.
                                if (!usersAgreeSearchFreeText.Any(x => x.UserName == userName))
                                {
                                    usersAgreeSearchFreeText.Add(new UserAgree() { UserName = userName });
                                }
                                Utilities.SaveUsersAgreeSearchFreeText(new UsersAgreeSearchFreeText() { UserAgreeItems = usersAgreeSearchFreeText });
                                // Saves the user management configuration after the agreement list
                                // so the changed AllowFreeTextSearch flag is persisted as well.
                                DraroDexFactory.SaveUserMngConfigCB();
                            }
                            else
                            {
                                // Without shared save, persisting is left to whatever handles this
                                // callback event.
                                CallBack.RaiseOnHandleSaveUsersAgreeSearchFreeTextEvent();
                            }
                           
                        }
                    });
                }
            }
        }

        /// <summary>
        /// PreviewMouseWheel tunnels down from the parent, so this runs before the element under
        /// the pointer sees the wheel. The filter is chosen by matching the sender's DataContext
        /// type against each child's view model, and only if that child's popup is open. The camera
        /// tree and interest area have no branch here, so their wheel input is not redirected.
        /// </summary>
        private void ScrollFilterItem_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is FrameworkElement parentControl))
                return;

            var parentData = parentControl.DataContext;
            if (parentData == null)
                return;

            System.Collections.Generic.List<ScrollViewer> scrollViewers = null;

            // The first matching branch wins, and at most one control's popup scroll viewers are
            // collected.
            if (parentData is PeopleSearchViewModel peopleVM && SearchPeopleControl.DataContext is PeopleSearchViewModel vm && vm.IsPopupOpen)
            {
                scrollViewers = (this.SearchPeopleControl).GetScrollViewerFromPopup();
            }
            else if (parentData is VehicleSearchViewModel vehicleVM && SearchVehicleView.DataContext is VehicleSearchViewModel vehicle && vehicle.IsVehicleSearchPopupOpen)
            {
                scrollViewers = (this.SearchVehicleView).GetScrollViewerFromPopup();
            }
            else if (parentData is FaceSearchViewModel faceVM && SearchFaceView.DataContext is FaceSearchViewModel face && face.IsOpenFaceSearchPopup)
            {
                scrollViewers = (this.SearchFaceView).GetScrollViewerFromPopup();
            }
            else if (parentData is LPRSearchViewModel lprVM && SearchLPRControl.DataContext is LPRSearchViewModel lprData && lprData.IsLPRPopupOpen)
            {
                scrollViewers = (this.SearchLPRControl).GetScrollViewerFromPopup();
            }
            else if (parentData is OCRSearchViewModel ocrVM && SearchOCRControl.DataContext is OCRSearchViewModel ocrData && ocrData.IsOCRPopupOpen)
            {
                scrollViewers = (this.SearchOCRControl).GetScrollViewerFromPopup();
            }
            else if (parentData is ContainerSearchViewModel containerVM && ContainerSearchControl.DataContext is ContainerSearchViewModel containerData && containerData.IsContainerPopupOpen)
            {
                scrollViewers = (this.ContainerSearchControl).GetScrollViewerFromPopup();
            }
            
            if (scrollViewers == null || scrollViewers.Count == 0)
                return;

            foreach (var scrollViewer in scrollViewers)
            {
                if (scrollViewer.Content is FrameworkElement contentElement && contentElement.DataContext != null)
                {
                    var viewModel = contentElement.DataContext;

                    // When the pointer is inside the content's view model, the event stays
                    // unhandled so the inner element scrolls itself.
                    if (!IsMouseInsideViewModel(viewModel))
                    {
                        e.Handled = true;
                        _IsScrollFilterItem = true;
                        // Delta is positive for wheel-up. One standard notch of 120 at offset 300
                        // moves the viewer to 180, and ScrollViewer limits the offset to its
                        // scrollable range.
                        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                        _IsScrollFilterItem = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads IsMouseEnter from the six filter view models. Any other type returns false, which
        /// makes the wheel handler scroll that viewer itself.
        /// </summary>
        private bool IsMouseInsideViewModel(object vm)
        {
            switch (vm)
            {
                case PeopleSearchViewModel people:
                    return people.IsMouseEnter;
                case VehicleSearchViewModel vehicle:
                    return vehicle.IsMouseEnter;
                case FaceSearchViewModel face:
                    return face.IsMouseEnter;
                case LPRSearchViewModel lpr:
                    return lpr.IsMouseEnter;
                case OCRSearchViewModel ocr:
                    return ocr.IsMouseEnter;
                case ContainerSearchViewModel container:
                    return container.IsMouseEnter;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Disposes each child control and clears its named field. It must run after
        /// RemoveHandleElementControl, because that method unsubscribes through the same fields
        /// this one sets to null.
        /// </summary>
        private void ReleaseMemoryControl()
        {
            if(SearchCameraTree != null)
            {
                SearchCameraTree.Dispose();
                SearchCameraTree.DataContext = null;
                SearchCameraTree = null;
            }
            SearchFaceView.Dispose();
            SearchFaceView = null;
            SearchPeopleControl.Dispose();
            SearchPeopleControl = null;
            SearchVehicleView.Dispose();
            SearchVehicleView = null;
            SearchLPRControl.Dispose();
            SearchLPRControl = null;
            SearchOCRControl.Dispose();
            SearchOCRControl = null;
            ContainerSearchControl.Dispose();
            ContainerSearchControl = null;
            InterestSearchArea.Dispose();
            InterestSearchArea = null;
            if(SearchFreeText != null)
            {
                SearchFreeText.Dispose();
                SearchFreeText = null;
            }
            if(FilterSearch != null)
            {
                FilterSearch.DataContext = null;
                FilterSearch.Dispose();
                FilterSearch = null;
            }
            if(SearchTimeControlNew != null)
            {
                SearchTimeControlNew.Dispose();
                SearchTimeControlNew.DataContext = null;
                SearchTimeControlNew = null;
            }
        }

        private void RemoveHandleElementControl()
        {
            // An exception while unsubscribing is logged with the method name and then swallowed,
            // so Dispose still goes on to ReleaseMemoryControl.
            try
            {
                SearchPeopleControl.OnHandleGetRenderPositionScreen -= GetRenderPositionScreen;
                SearchVehicleView.OnHandleGetRenderPositionScreen -= GetRenderPositionScreen;
                SearchCameraTree.OnHandleRenderPositionLayout -= GetRenderPositionScreen;
                DetachPopupWidthHandler();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Cleans up managed and unmanaged resources associated with this control.
        /// This method is part of the standard Dispose pattern.
        /// </summary>
        /// <param name="disposing">True if called explicitly (from Dispose).</param>
        protected virtual void Dispose(bool disposing)
        {
            // The work runs only on the first call. The explicit-dispose steps run only when
            // disposing is true.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // The DataContextChanged handler is removed first so no new view model can be
                    // subscribed while teardown is in progress.
                    DataContextChanged -= ForensicFilterSectionView_DataContextChanged;
                    // View-model events are removed before the child controls are released, while
                    // the interest-area control still exists.
                    UnsubscribeViewModelEvents();
                    RemoveHandleElementControl();
                    ReleaseMemoryControl();
                }
            }
            // Set whether or not disposing was true, so a later call does nothing and the
            // visibility handler stays inert.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            // Nothing in this class calls Dispose, so the owner must call it when the panel is
            // discarded.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
