/*
 * Code-behind for a vehicle search panel that runs a popup of vehicle filter options and an
 * image-upload dialog whose chosen detection becomes a thumbnail search criterion. Most handlers
 * first check that DataContext is exactly a VehicleSearchViewModel, then push state into that view
 * model. The same button opens and closes the popup, with the state held in _IsPopupStaysOpen. The
 * popup's size and offset come from a rectangle that the host fills through
 * OnHandleGetRenderPositionScreen. Opening the upload dialog subscribes OnSelectPhoto, which
 * builds a NewRegistrationViewModel and wires its events back to handlers that write into the
 * dialog stored in _VehicleFillterControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Utilities = DraroDex.Plugins.Logic.Common.Utilities;
using LogicResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SearchVehicleView.xaml
    /// </summary>
    public partial class SearchVehicleView : UserControl, IDisposable
    {
        #region  - Param -
        private double _HeightSetting = 0;
        /// <summary>
        /// Holds the dialog created by the latest ShowUploadPhotoControl call; the photo,
        /// warning-message and rectangle callbacks all write to this instance, so they act on
        /// whichever dialog was opened last.
        /// </summary>
        private UploadPictureControl _VehicleFillterControl;
        private bool _DisposedValue;
        /// <summary>
        /// True while the popup is held open by the toggle button; VehiclePopupButton_Click closes
        /// instead of opening when it is set, and VehiclePopup_Closed clears it.
        /// </summary>
        private bool _IsPopupStaysOpen = false;
        /// <summary>
        /// When true, VehiclePopup_Closed returns early and leaves the toggle flag and popup state
        /// as they are.
        /// </summary>
        private bool _IsReleasing = false;
        #endregion

        #region Events
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;
        /// <summary>
        /// Raised with true when the popup opens and false when the mouse leaves it, naming the
        /// Vehicle filter so the host can restyle that item's border.
        /// </summary>
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleGetRenderPositionScreenEventHandler OnHandleGetRenderPositionScreen;
        /// <summary>
        /// The host fills the rect passed by reference; DrawingRectangleBorder takes only its Y and
        /// Height to place and size the popup.
        /// </summary>
        public delegate void OnHandleGetRenderPositionScreenEventHandler(ref Rect rect);
        #endregion

        #region Init & Construct
        public SearchVehicleView()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        #region Events
        private void VehiclePopupButton_Click(object sender, RoutedEventArgs e)
        {
            // The same button toggles: one click opens the popup and sets the flag, the next
            // closes it and clears the flag.
            if (!_IsPopupStaysOpen)
            {
                if (DataContext != null
                    && DataContext.GetType() == typeof(VehicleSearchViewModel))
                {
                    VehicleSearchViewModel vm = (VehicleSearchViewModel)DataContext;
                    // When SelectedTabIndex is 1 the click does nothing, so the popup neither
                    // opens nor sets the flag.
                    if (vm.SelectedTabIndex == 1) return;

                    if (!vm.IsOnFilterItem) vm.IsOnFilterItem = true;

                    vm.IsDisplayAdvanceMode = false;
                    // Only attribute settings of Type 2 are consulted; each visibility flag is
                    // true when a checked setting with that exact lowercase name exists, e.g. a
                    // checked "color" entry shows the color filter while an unchecked or missing
                    // one hides it.
                    List<AttributeSettingItem> lstVehicleSetting = AIPluginViewModel.AttributeSettings.Where(x => x.Type == 2).ToList();
                    vm.NoteRequired = "*";
                    vm.IsVisibleVehicleType = lstVehicleSetting.Any(x => x.IsChecked && "type".Equals(x.Name));
                    vm.IsVisibleVehicleColor = lstVehicleSetting.Any(x => x.IsChecked && "color".Equals(x.Name));
                    vm.IsVisibleDirection = lstVehicleSetting.Any(x => x.IsChecked && "movingdirection".Equals(x.Name));

                    // This fixed height is set first and then replaced by DrawingRectangleBorder,
                    // which computes the height from the host rectangle.
                    VehiclePopup.Height = 785;
                    DrawingRectangleBorder();
                    btnAdvanceFilter.Focus();

                    // The border event fires before IsOpen so the host restyles as the popup
                    // appears; the flag is set last so the next click closes it.
                    OnHandleLoadBorderBrush?.Invoke(true, FilterSearchItemType.Vehicle);
                    VehiclePopup.IsOpen = true;
                    _IsPopupStaysOpen = true;
                }
            }
            else
            {
                VehiclePopup.IsOpen = false;
                _IsPopupStaysOpen = false;
            }
        }

        public void DrawingRectangleBorder()
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                // Invalidating and then calling UpdateLayout forces a synchronous layout pass, so
                // GetAbsolutePlacement reads the current bounds of BorderVehicleParent rather than
                // stale ones.
                BorderVehicleParent.InvalidateMeasure();
                BorderVehicleParent.InvalidateArrange();
                BorderVehicleParent.InvalidateVisual();
                BorderVehicleParent.UpdateLayout();

                var rect = new Rect();
                OnHandleGetRenderPositionScreen?.Invoke(ref rect);

                // The popup sits just right of the parent border (Right minus 1, so the edges
                // overlap by one unit) and inside the host rectangle: a host rect with Y 100 and
                // Height 800 gives VerticalOffset 104 and Height 791, and the scroll area then
                // gets MaxHeight 641.
                var rectItem = Utilities.GetAbsolutePlacement(BorderVehicleParent, true);
                double height = rect.Height - 9;
                VehiclePopup.Height = height;
                VehiclePopup.VerticalOffset = rect.Y + 4;
                VehiclePopup.HorizontalOffset = rectItem.Right - 1;
                ScrollVehicleFeature.MaxHeight = VehiclePopup.Height - 150;
            }
        }

        /// <summary>
        /// Only signals the host; the popup itself stays open when the mouse leaves it.
        /// </summary>
        private void VehiclePopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleLoadBorderBrush?.Invoke(false, FilterSearchItemType.Vehicle);
        }

        /// <summary>
        /// Toggling advanced mode changes the popup's content, so the geometry is recomputed right
        /// after.
        /// </summary>
        private void AdvanceButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
                vehicleSearchViewModel.IsDisplayAdvanceMode = !vehicleSearchViewModel.IsDisplayAdvanceMode;
                DrawingRectangleBorder();
            }
        }

        /// <summary>
        /// Every scroll change reruns the full layout-and-placement pass.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            DrawingRectangleBorder();
        }

        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var parentEvents = sender as CheckBox;
            var vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
            // A preview event fires before the toggle, so IsChecked still holds the pre-click
            // state; null or false means this click selects the color, so its Tag becomes the
            // current tag.
            if (parentEvents.IsChecked == null || (parentEvents.IsChecked.HasValue && !parentEvents.IsChecked.Value))
            {
                Utilities.CurrentTag = parentEvents.Tag.ToString();
            }
            else
            {
                // Deselecting moves the current tag to the first other selected color, e.g. with
                // red and blue selected, clicking red leaves blue current; with no other selection
                // it becomes null.
                var vehicleColorItem =
                    vehicleSearchViewModel.VehicleParam.VehicleColorList.FirstOrDefault(x => x.IsSelect.HasValue && x.IsSelect.Value && !x.ValueRequest.Equals(parentEvents.Tag));
                Utilities.CurrentTag = vehicleColorItem?.ValueRequest;
            }

            // In similar-vehicle mode an indeterminate box is marked selected directly and the
            // click is swallowed, so WPF's own toggle does not run; CurrentTag here is the clicked
            // box's Tag, set by the first branch.
            if (CheckBoxSimilarVehicle.IsChecked.Value && parentEvents.IsChecked == null)
            {
                var vehicleColorItem =
                    vehicleSearchViewModel.VehicleParam.VehicleColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTag));
                if (vehicleColorItem != null)
                {
                    vehicleColorItem.IsSelect = true;
                    e.Handled = true;
                }
            }
        }

        private void VehicleImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowUploadPhotoControl();
        }

        private void ShowUploadPhotoControl()
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
                // A new image replaces the detected features, so the user must confirm when any
                // feature item is selected; Cancel or closing the message box aborts before a
                // dialog is built.
                if (vehicleSearchViewModel != null && vehicleSearchViewModel.VehicleFeatureItemList.Any(a => a.Selected))
                {
                    var message = new List<Messages>
                    {
                        new Messages(string.Format(LogicResources.ImageDetectedWarningMessage, Environment.NewLine), MessageAlignment.Center, MessageFontWeight.Bold, 16)
                    };
                    var action = MessageBoxHub.ShowDialog(message, MessageLayoutType.ConfirmAction, LogicResources.YesContinue);
                    if (action == MessageConfirmAction.Cancel
                        || action == MessageConfirmAction.CloseWindow)
                    {
                        return;
                    }
                }

                // A new dialog is built on every call and replaces the field, so the later
                // callbacks refer to this instance.
                _VehicleFillterControl = new UploadPictureControl(SystemType.Vehicle);
                _VehicleFillterControl.lblTitle.Content = LogicResources.DisplayTextRefineFilter;
                _VehicleFillterControl.lblNoDetected1.Text = LogicResources.NoVehicleDetected;
                _VehicleFillterControl.lblNoDetected2.Text = LogicResources.NoVehicleDetected;
                _VehicleFillterControl.lblNoDetected3.Text = LogicResources.NoVehicleDetected;

                // First use creates an empty registration view model; otherwise the previous
                // image, rectangle and zoom are restored into the new dialog.
                if (vehicleSearchViewModel.RegistrationViewModel == null)
                {
                    vehicleSearchViewModel.RegistrationViewModel = new NewRegistrationViewModel();
                    _VehicleFillterControl.DataContext = vehicleSearchViewModel.RegistrationViewModel;
                }
                else
                {
                    _VehicleFillterControl.DataContext = vehicleSearchViewModel.RegistrationViewModel;
                    _VehicleFillterControl.imageRecTangle.Width = vehicleSearchViewModel.RegistrationViewModel.RectangleWidth;
                    _VehicleFillterControl.imageRecTangle.Height = vehicleSearchViewModel.RegistrationViewModel.RectangleHeight;

                    var previewEmptyHeight = vehicleSearchViewModel.RegistrationViewModel.PreviewImage?.Height == null
                        ? 0
                        : vehicleSearchViewModel.RegistrationViewModel.PreviewImage?.Height;

                    var previewEmptyWidth = vehicleSearchViewModel.RegistrationViewModel.PreviewImage?.Width == null
                        ? 0
                        : vehicleSearchViewModel.RegistrationViewModel.PreviewImage?.Width;
                    // The preview is centered in the canvas, so the rectangle is offset by half
                    // the free space: a 400-wide canvas with a 300-wide preview gives left 50, and
                    // a stored RectangleLeft of 20 puts the rectangle at 70. A missing preview
                    // counts as size 0.
                    double? top = (_VehicleFillterControl.imageCanvas.Height - previewEmptyHeight) / 2;
                    double? left = (_VehicleFillterControl.imageCanvas.Width - previewEmptyWidth) / 2;

                    Canvas.SetLeft(_VehicleFillterControl.imageRecTangle,
                        (double)(vehicleSearchViewModel.RegistrationViewModel.RectangleLeft + left));
                    Canvas.SetTop(_VehicleFillterControl.imageRecTangle,
                        (double)(vehicleSearchViewModel.RegistrationViewModel.RectangleTop + top));

                    // ZoomValue and SliderImage are both set to 7 so slider and view model agree;
                    // ZoomImage is set to 0.5.
                    vehicleSearchViewModel.RegistrationViewModel.ZoomValue = 7;
                    vehicleSearchViewModel.RegistrationViewModel.ZoomImage = 0.5;

                    _VehicleFillterControl.lblSelectedImageRespondingMessage.Text =
                        vehicleSearchViewModel.RegistrationViewModel.DetectImageWarningMessage;

                    // Showing the stored image and collapsing the drag, support-text and upload
                    // elements puts the dialog in its image-loaded state.
                    _VehicleFillterControl.SelectedImage.Visibility = Visibility.Visible;
                    _VehicleFillterControl.imageDrag.Visibility = Visibility.Collapsed;
                    _VehicleFillterControl.bd_SupportText.Visibility = Visibility.Collapsed;
                    _VehicleFillterControl.bd_Drag.Visibility = Visibility.Collapsed;
                    _VehicleFillterControl.UploadFile.Visibility = Visibility.Collapsed;
                    _VehicleFillterControl.SliderImage.Value = 7;
                }

                // With no stored preview, the dialog's Clear All button is clicked in code to
                // reset it, and the threshold slider starts at 1.
                if (((VehicleSearchViewModel)DataContext).RegistrationViewModel == null
                    || ((VehicleSearchViewModel)DataContext).RegistrationViewModel.PreviewImage == null)
                {
                    _VehicleFillterControl.btnClearAll.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    _VehicleFillterControl.SliderThreshold.Value = 1;
                }
            }

            // The photo handler is attached only after setup is done, and Utilities.ShowDialog
            // then displays the dialog.
            _VehicleFillterControl.OnSelectPhoto += OnSelectPhoto;
            _VehicleFillterControl.ShowInTaskbar = false;

            Utilities.ShowDialog(_VehicleFillterControl);
        }

        private void OnSelectPhoto(string fileName, Canvas imageCanvas, Rectangle vehicleRectangle)
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                // Each chosen file gets a fresh registration view model with PhotoSimilarity 1,
                // stored on the search view model so a reopened dialog restores this file.
                NewRegistrationViewModel registrationViewModel = new NewRegistrationViewModel(fileName, imageCanvas, SystemType.Vehicle)
                {
                    PhotoSimilarity = 1
                };
                ((VehicleSearchViewModel)DataContext).RegistrationViewModel = registrationViewModel;
                registrationViewModel.IsLoadingDetectFace = false;
                Utilities.CurrentWatchlistTabIndex = 2;

                // The handlers below are subscribed after TrackingImage returns, so only events
                // raised after that point reach this view.
                registrationViewModel.TrackingImage(fileName, imageCanvas, vehicleRectangle);

                registrationViewModel.OnPhotoSimilarityValueChanged += PhotoSimilarityValueChange;

                registrationViewModel.OnSelectImage += OnSelectImage;

                registrationViewModel.OnHandleVisibleWarningMessageV2 += OnHandleVisibleWarningMessage;

                registrationViewModel.OnHandleDrawRectangle += OnHandleDrawRectangle;

                // Rebinding the open dialog to the new view model makes its bindings follow the
                // new image.
                _VehicleFillterControl.DataContext = registrationViewModel;
            }
        }
        /// <summary>
        /// A similarity change in the dialog is applied to every threshold filter of the vehicle
        /// search.
        /// </summary>
        private void PhotoSimilarityValueChange(int value)
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                VehicleSearchViewModel vm = (VehicleSearchViewModel)DataContext;
                vm.ApplyToAllThresholdFilters(value, SystemType.Vehicle);
            }
        }

        private void OnSelectImage(DetectObject detectFaceItem)
        {
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                // The dialog is closed first, even when no item is passed; a null item changes
                // nothing beyond creating the thumbnail parameter if it was missing.
                _VehicleFillterControl.Close();
                VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
                if (vehicleSearchViewModel.RelationThumbnailParam == null)
                {
                    vehicleSearchViewModel.RelationThumbnailParam = new RelationThumbnailParam(SystemType.Vehicle);
                }
                if (detectFaceItem != null)
                {
                    // Existing vehicle values are reset before the detected region's image,
                    // position and size are copied into RelationThumbnailItem2, which
                    // SetAttributeThumbnailItem then reads.
                    vehicleSearchViewModel.ResetVehicleValue(true);
                    vehicleSearchViewModel.IsHasImageThumbnail = true;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.Base64RelationThumbnaiItem = detectFaceItem.Base64DetectFaceItem;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateX = detectFaceItem.FaceCoordinateX;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateY = detectFaceItem.FaceCoordinateY;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Width = detectFaceItem.FaceWidth;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Height = detectFaceItem.FaceHeight;
                    vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2.RelationThumbnaiItem = (BitmapImage)detectFaceItem.FaceImage;
                    vehicleSearchViewModel.SetAttributeThumbnailItem(vehicleSearchViewModel.RelationThumbnailParam.RelationThumbnailItem2);

                    // The popup is reopened so the new thumbnail shows, then the threshold from
                    // the closed dialog's slider is applied to all filters.
                    if (!VehiclePopup.IsOpen)
                    {
                        VehiclePopup.IsOpen = true;
                    }

                    vehicleSearchViewModel.ApplyToAllThresholdFilters(_VehicleFillterControl.SliderThreshold.Value, SystemType.Vehicle);
                }
            }
        }

        /// <summary>
        /// Warning text from the registration view model goes straight into the dialog's label.
        /// </summary>
        private void OnHandleVisibleWarningMessage(string message)
        {
            _VehicleFillterControl.lblSelectedImageRespondingMessage.Text = message;
        }

        private void OnHandleDrawRectangle(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            // Detected coordinates are relative to the image, so the image's canvas position is
            // added: rectLeft 30 with the image at left 50 puts the rectangle at 80.
            _VehicleFillterControl.imageRecTangle.Width = rectWidth;
            _VehicleFillterControl.imageRecTangle.Height = rectHeight;
            Canvas.SetLeft(_VehicleFillterControl.imageRecTangle, (rectLeft + Canvas.GetLeft(_VehicleFillterControl.SelectedImage)));
            Canvas.SetTop(_VehicleFillterControl.imageRecTangle, (rectTop + Canvas.GetTop(_VehicleFillterControl.SelectedImage)));
        }
        #endregion
        #endregion

        #region Events
        private async void tabVehicle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The check is posted to the dispatcher queue and awaited, so the selection change
                // completes before the consent dialog can appear.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataContext != null
                        && DataContext.GetType() == typeof(VehicleSearchViewModel))
                    {
                        VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
                        // = 1 => Search Freetext
                        if (vehicleSearchViewModel.SelectedTab == SelectedTabVehicleSearch.FreeText)
                        {
                            User currentUser = DraroDexFactory.CurrentUser;
                            // userName is read before the ref call, which can replace currentUser,
                            // and later serves as the key in the shared consent list.
                            string userName = currentUser?.UserName;
                            // The consent flag is reloaded into the current user before it is
                            // read. A null DraroDexFactory.CurrentUser reaches
                            // currentUser.AllowFreeTextSearch, and the resulting exception escapes
                            // the catch because it is thrown inside the dispatched action.
                            Utilities.GetAllowFreeTextSearchCurrentUser(ref currentUser);
                            vehicleSearchViewModel.HasUserAgreeSearchFreeText = currentUser.AllowFreeTextSearch.GetValueOrDefault();
                            // The consent dialog appears only for a user who has not agreed yet
                            // but is permitted vehicle free-text search; otherwise (already
                            // agreed, or not permitted) the filter flag is just switched on.
                            if (!vehicleSearchViewModel.HasUserAgreeSearchFreeText && currentUser.AllowVehicleFreeTextSearch)
                            {
                                FreeTextFormConfirm confirmForm = new FreeTextFormConfirm();
                                confirmForm.ShowDialog();
                                if (confirmForm.DialogResult.GetValueOrDefault())
                                {
                                    if (!vehicleSearchViewModel.IsOnFilterItem) vehicleSearchViewModel.IsOnFilterItem = true;
                                    vehicleSearchViewModel.HasUserAgreeSearchFreeText = true;
                                    currentUser.AllowFreeTextSearch = true;
                                    // With shared saving, the user name is added to the consent
                                    // list only if absent, then the whole list is saved before the
                                    // user configuration; otherwise saving is left to the
                                    // callback's subscribers.
                                    if (DraroDexFactory.UseSharedSave)
                                    {
                                        UsersAgreeSearchFreeText usersAgree = Utilities.GetUsersAgreeSearchFreeText();
                                        List<UserAgree> userAgreeItems = new List<UserAgree>();
                                        if (usersAgree != null && usersAgree.UserAgreeItems != null)
                                        {
                                            userAgreeItems = usersAgree.UserAgreeItems;
                                        }
                                        if (!userAgreeItems.Any(x => x.UserName == userName))
                                        {
                                            userAgreeItems.Add(new UserAgree { UserName = userName });
                                        }
                                        Utilities.SaveUsersAgreeSearchFreeText(new UsersAgreeSearchFreeText { UserAgreeItems = userAgreeItems });
                                        DraroDexFactory.SaveUserMngConfigCB();
                                    }
                                    else
                                    {
                                        CallBack.RaiseOnHandleSaveUsersAgreeSearchFreeTextEvent();
                                    }
                                }
                                else
                                {
                                    // Declining the consent dialog sends the user back to tab 0.
                                    vehicleSearchViewModel.SelectedTabIndex = 0;
                                }
                            }
                            else if (!vehicleSearchViewModel.IsOnFilterItem)
                            {
                                vehicleSearchViewModel.IsOnFilterItem = true;
                            }
                        }
                    }
                }));

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void TextGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the guideline window modally; the handler returns only after it closes.
            FreeTextGuideline freeTextGuideline = new FreeTextGuideline();
            freeTextGuideline.ShowDialog();
        }

        private void ToggleButton_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The toggle would otherwise consume the wheel; the event is marked handled and a copy
            // is raised on the scroll viewer as MouseWheelEvent, so the list keeps scrolling when
            // the pointer is over a toggle.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;

            this.ScrollVehicleFeature.RaiseEvent(eventArg);
        }

        private void PreviewMouseLeftButtonDownVehicleColor(object sender, MouseButtonEventArgs e)
        {
            var parentEvents = sender as CheckBox;
            if (DataContext != null
                && DataContext.GetType() == typeof(VehicleSearchViewModel))
            {
                VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
                // Same selection rules as CheckBox_PreviewMouseLeftButtonDown, applied only when
                // DataContext is the vehicle view model, with Tag cast to string instead of
                // converted.
                if (parentEvents.IsChecked == null || (parentEvents.IsChecked.HasValue && !parentEvents.IsChecked.Value))
                {
                    Utilities.CurrentTag = (string)parentEvents.Tag;
                }
                else
                {
                    var vehicleColorItem =
                        vehicleSearchViewModel.VehicleParam.VehicleColorList.FirstOrDefault(x => x.IsSelect.HasValue && x.IsSelect.Value && !x.ValueRequest.Equals(parentEvents.Tag));
                    Utilities.CurrentTag = vehicleColorItem?.ValueRequest;
                }

                if (CheckBoxSimilarVehicle.IsChecked.Value && parentEvents.IsChecked == null)
                {
                    var vehicleColorItem =
                        vehicleSearchViewModel.VehicleParam.VehicleColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTag));
                    if (vehicleColorItem != null)
                    {
                        vehicleColorItem.IsSelect = true;
                        e.Handled = true;
                    }
                }
            }
        }

        private void ColorImageOnly_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
            // Flips the option on mouse up, so a click on the surrounding area toggles it.
            vehicleSearchViewModel.VehicleParam.IsColorImageOnly = !vehicleSearchViewModel.VehicleParam.IsColorImageOnly;
        }

        private void gridThresholdAll_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VehicleSearchViewModel vehicleSearchViewModel = (VehicleSearchViewModel)DataContext;
            // Flips the apply-to-all threshold option on mouse up of the grid.
            vehicleSearchViewModel.IsCheckedThreasholdAll = !vehicleSearchViewModel.IsCheckedThreasholdAll;
        }

        private void VehicleFilter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the filter area is forwarded as a Click on BtnShowApearance.
            BtnShowApearance.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void VehiclePopup_Closed(object sender, EventArgs e)
        {
            if (_IsReleasing) return;

            // However the popup closes, the toggle flag is cleared so the next button click opens
            // it again.
            _IsPopupStaysOpen = false;
            VehiclePopup.IsOpen = false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The release work runs once; later calls find _DisposedValue set and do nothing.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (DirectionSearch != null)
                    {
                        DirectionSearch.DataContext = null;
                    }
                    // The view model is disposed and DataContext cleared so bindings drop it;
                    // DirectionSearch's own context is detached first.
                    if (DataContext != null
                        && DataContext.GetType() == typeof(VehicleSearchViewModel))
                    {
                        ((VehicleSearchViewModel)DataContext).Dispose();
                        DataContext = null;
                    }
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
