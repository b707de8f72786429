/*
 * Runs a people-search filter panel shown in a popup, reading all of its state from a
 * PeopleSearchViewModel held in DataContext. Opening the popup prepares the selected tab, then
 * sizes and places the popup against the host window and the current screen. Two photo flows, the
 * embedded UploadPhotoControl and a separate UploadPictureControl dialog, each build a
 * NewRegistrationViewModel from a chosen file and wire up its events. When a face is picked, its
 * Base64 image is saved as a temporary PNG and run through CODHelper, and the returned box
 * coordinates are copied into the view model as strings. The _IsStaysOpenPopup flag decides
 * whether the next open request opens or closes the popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;

using Newtonsoft.Json;
using LogicResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SearchPeopleControl.xaml
    /// </summary>
    public partial class SearchPeopleControl : UserControl, IDisposable
    {
        /// <summary>
        /// Delegate
        /// </summary>
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPoup, FilterSearchItemType filterControl);
        /// <summary>
        /// Subscribers fill the rectangle through the ref parameter. DrawingRectangleBorder starts
        /// it at default and reads it afterwards, so with no subscriber it stays zero-sized at the
        /// origin.
        /// </summary>
        public delegate void OnHandleGetRenderPositionScreenEventHandler(ref Rect rect);


        /// <summary>
        /// Raised with false and FilterSearchItemType.People when the mouse leaves the popup.
        /// </summary>
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;
        /// <summary>
        /// DrawingRectangleBorder invokes this to get the host's screen rectangle. Its Y and Height
        /// set the attribute-tab popup's offset and height.
        /// </summary>
        public event OnHandleGetRenderPositionScreenEventHandler OnHandleGetRenderPositionScreen;


        /// <summary>
        /// A new dialog is assigned on each ShowUploadPhotoControl call. OnSelectPhoto,
        /// OnHandleDrawRectangle, OnHandleVisibleWarningMessage and OnSelectImage all act on
        /// whichever instance was assigned last.
        /// </summary>
        private UploadPictureControl _PeopleFillterControl;
        /// <summary>
        /// True while this control treats the popup as open. OpenPeoplePoupFilter reads it to
        /// toggle, so a second click closes the popup. The close button clears it, and so does
        /// PeoplePopup_Closed after a 200 ms delay.
        /// </summary>
        private bool _IsStaysOpenPopup = false;

        /// <summary>
        /// Construction
        /// </summary>
        public SearchPeopleControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Does nothing unless DataContext is exactly PeopleSearchViewModel; the GetType comparison
        /// rejects derived types. Tab 0 refreshes the attribute settings, and tab 1 restores the
        /// embedded photo control from the stored registration view model. On tab 2 the popup is
        /// neither placed nor toggled. Passing isDrag true forces the popup open instead of
        /// toggling it.
        /// </summary>
        private void OpenPeoplePoupFilter(bool isDrag = false)
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                var viewModel = (PeopleSearchViewModel)DataContext;
                // Every open request marks the filter item as active.
                if (!viewModel.IsOnFilterItem) viewModel.IsOnFilterItem = true;
                if (viewModel.SelectedTabIndex == 0) //People Attribute Search
                {
                    viewModel.GetPeopleAttributeSetting();
                    // Resets to basic mode on each open. SetPopupHeightAttributeSettings reads
                    // this flag when it works out the popup height.
                    viewModel.IsDisplayAdvanceMode = false;
                    Keyboard.Focus(imageCanvas);
                }
                else if (viewModel.SelectedTabIndex == 1) // People Photo Search
                {
                    // The three labels are reset to the localized text each time tab 1 is opened.
                    UploadPhotoControl.lblNoDetected1.Text = LogicResources.NoPeopleDetected;
                    UploadPhotoControl.lblNoDetected2.Text = LogicResources.NoPeopleDetected;
                    UploadPhotoControl.lblNoDetected3.Text = LogicResources.NoPeopleDetected;
                    // The first visit creates an empty registration view model. Later visits reuse
                    // the stored one, so the earlier photo, rectangle and warning come back.
                    if (viewModel.RegistrationFilterPhotoViewModel == null)
                    {
                        viewModel.RegistrationFilterPhotoViewModel = new NewRegistrationViewModel();
                        UploadPhotoControl.DataContext = viewModel.RegistrationFilterPhotoViewModel;
                    }
                    else
                    {
                        UploadPhotoControl.DataContext = viewModel.RegistrationFilterPhotoViewModel;
                        UploadPhotoControl.imageRecTangle.Width = viewModel.RegistrationFilterPhotoViewModel.RectangleWidth;
                        UploadPhotoControl.imageRecTangle.Height = viewModel.RegistrationFilterPhotoViewModel.RectangleHeight;
                        // The rectangle position and warning text are restored only when the
                        // stored model is not in its default state.
                        if (!viewModel.RegistrationFilterPhotoViewModel.IsInitializeDefault)
                        {
                            // A missing preview image counts as zero height and zero width.
                            var imageH = viewModel.RegistrationFilterPhotoViewModel.PreviewImage?.Height == null ? 0 : (double)viewModel.RegistrationFilterPhotoViewModel.PreviewImage?.Height;
                            var imageW = viewModel.RegistrationFilterPhotoViewModel.PreviewImage?.Width == null ? 0 : (double)viewModel.RegistrationFilterPhotoViewModel.PreviewImage?.Width;
                            // The rectangle is offset by half the spare space around the image.
                            // For example, a 400-high canvas with a 300-high image gives (400 -
                            // 300) / 2 = 50, which is added to RectangleTop.
                            double frameHeight = UploadPhotoControl.imageCanvas.Height - imageH;
                            double heightPosition = frameHeight / 2;
                            double frameWidth = UploadPhotoControl.imageCanvas.Width - imageW;
                            double widthPosition = frameWidth / 2;
                            Canvas.SetLeft(UploadPhotoControl.imageRecTangle, viewModel.RegistrationFilterPhotoViewModel.RectangleLeft + widthPosition);
                            Canvas.SetTop(UploadPhotoControl.imageRecTangle, viewModel.RegistrationFilterPhotoViewModel.RectangleTop + heightPosition);
                            UploadPhotoControl.lblSelectedImageRespondingMessage.Text = viewModel.RegistrationFilterPhotoViewModel.DetectImageWarningMessage;
                        }
                    }

                    viewModel.RegistrationFilterPhotoViewModel.IsOnSelectImage = true;
                    // Each handler is removed before it is added, so repeated opens leave exactly
                    // one subscription of each.
                    UploadPhotoControl.OnSuitableExampleClosing -= OnSuitablExampleClosing;
                    UploadPhotoControl.OnSuitableExampleClosing += OnSuitablExampleClosing;
                    UploadPhotoControl.OnSelectPhoto -= OnSelectPhotoForSearch;
                    UploadPhotoControl.OnSelectPhoto += OnSelectPhotoForSearch;

                }
                if (viewModel.SelectedTabIndex != 2)
                {
                    // The popup is positioned before it is opened, so it appears at its final
                    // place.
                    DrawingRectangleBorder();
                    // A drag always opens the popup. Otherwise the flag decides: the first click
                    // opens the popup and sets the flag, and the next click closes it and clears
                    // the flag.
                    if (isDrag || !_IsStaysOpenPopup)
                    {
                        PeoplePopup.IsOpen = true;
                        _IsStaysOpenPopup = true;
                    } else
                    {
                        PeoplePopup.IsOpen = false;
                        _IsStaysOpenPopup = false;
                    }
                    // Keyboard focus moves to the advance-filter button whenever tab 0 or tab 1 is
                    // handled.
                    btnAdvanceFilter.Focus();
                }
            }
        }

        private void PeopleFilter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The mouse-up on the filter area goes through the same open-or-close toggle as the
            // button, with isDrag false.
            OpenPeoplePoupFilter();
        }


        private void PeoplePopupButton_Click(object sender, RoutedEventArgs e)
        {
            OpenPeoplePoupFilter();
        }


        /// <summary>
        /// When the embedded control's example view closes, the popup is reopened if it was closed
        /// and then given focus.
        /// </summary>
        private void OnSuitablExampleClosing()
        {
            if (!PeoplePopup.IsOpen) PeoplePopup.IsOpen = true;
            PeoplePopup.Focus();

        }


        /// <summary>
        /// Handles a file chosen in the embedded UploadPhotoControl. It replaces the stored
        /// registration view model with a new one built from the file, runs face tracking, and then
        /// re-places the popup. As an async void handler, its failures inside the try are only
        /// logged.
        /// </summary>
        private async void OnSelectPhotoForSearch(string imageFile, Canvas imageCanvas, System.Windows.Shapes.Rectangle imageRectangle)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
                {
                    var viewModel = (PeopleSearchViewModel)DataContext;
                    var registrationViewModel = new NewRegistrationViewModel(imageFile, imageCanvas, SystemType.Face);

                    registrationViewModel.IsOnSelectImage = true;
                    UploadPhotoControl.DataContext = registrationViewModel;
                    // The new model becomes both the control's DataContext and the view model's
                    // RegistrationFilterPhotoViewModel, so a later OpenPeoplePoupFilter restores
                    // this photo.
                    viewModel.RegistrationFilterPhotoViewModel = registrationViewModel;
                        //Unsubscribe event
                        viewModel.RegistrationFilterPhotoViewModel.OnHandleVisibleWarningMessageV2 -= OnHandleVisibleWarningMessagePeopePicture;
                        // Each handler is detached and then attached, so it is registered only
                        // once on the stored model.
                        viewModel.RegistrationFilterPhotoViewModel.OnHandleDrawRectangle -= OnHandleDrawRectanglePeoplePicture;
                        //Add new event
                        viewModel.RegistrationFilterPhotoViewModel.OnHandleVisibleWarningMessageV2 += OnHandleVisibleWarningMessagePeopePicture;
                        viewModel.RegistrationFilterPhotoViewModel.OnHandleDrawRectangle += OnHandleDrawRectanglePeoplePicture;
                        viewModel.RegistrationFilterPhotoViewModel.OnSelectImage -= OnSelectImageFilterPhotoAsync;
                        viewModel.RegistrationFilterPhotoViewModel.OnSelectImage += OnSelectImageFilterPhotoAsync;
                        // The zoom is reset to 7 with image scale 0.5, and the slider is set to
                        // the same 7 so the UI matches the model.
                        viewModel.RegistrationFilterPhotoViewModel.ZoomValue = 7;
                        viewModel.RegistrationFilterPhotoViewModel.ZoomImage = 0.5;
                        UploadPhotoControl.SliderImage.Value = 7;
                    //Load image and face recognition
                    await Task.Run(() =>
                    {
                        // Task.Run hands the work straight back to the UI thread through
                        // Dispatcher.Invoke, so TrackingImage runs on the UI thread. The method
                        // only resumes after tracking has returned.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            viewModel.RegistrationFilterPhotoViewModel.TrackingImage(imageFile, imageCanvas, imageRectangle);
                        });
                    }).ContinueWith(a =>
                    {
                        // The continuation re-places the popup on the UI thread once tracking
                        // ends. The awaited task is this continuation, which runs whether or not
                        // the tracking task faulted.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DrawingRectangleBorder();
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                //Wait until model upload image loose focus and then keep Popup is open
                await Task.Delay(200);
                // The finally block runs after success or failure. After the 200 ms wait, a popup
                // that has closed is reopened and marked as open.
                if (!PeoplePopup.IsOpen)
                {
                    _IsStaysOpenPopup = true;
                    PeoplePopup.IsOpen = true;
                }
            }
        }

        private void OnHandleVisibleWarningMessagePeopePicture(string message)
        {
            // Shows the warning raised by the stored registration model in the embedded control's
            // message label.
            UploadPhotoControl.lblSelectedImageRespondingMessage.Text = message;
        }


        private void OnHandleDrawRectanglePeoplePicture(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            UploadPhotoControl.imageRecTangle.Width = rectWidth;
            UploadPhotoControl.imageRecTangle.Height = rectHeight;
            // The incoming coordinates are relative to the image, so the image's canvas position
            // is added. For example, rectLeft 20 with the image at Left 50 places the rectangle at
            // 70.
            Canvas.SetLeft(UploadPhotoControl.imageRecTangle, (rectLeft + Canvas.GetLeft(UploadPhotoControl.SelectedImage)));
            Canvas.SetTop(UploadPhotoControl.imageRecTangle, (rectTop + Canvas.GetTop(UploadPhotoControl.SelectedImage)));
        }


        /// <summary>
        /// Reads the selected face from RegistrationFilterPhotoViewModel.DetectFaceItemSelected and
        /// switches the search to photo mode. It fills the whole-body box fields and the uploaded
        /// photo. Any exception, including an invalid Base64 string, is caught and logged.
        /// </summary>
        private void OnSelectImageFilterPhotoAsync(DetectObject detectPeopleItem)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
                {
                    PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
                    if (viewModel != null)
                    {
                        var detectFaceItem = viewModel.RegistrationFilterPhotoViewModel.DetectFaceItemSelected;
                        if (detectFaceItem != null)
                        {
                            // The decoded bytes are loaded with System.Drawing and saved as PNG at
                            // a fixed temporary path for CODHelper to read. OnSelectImage writes
                            // to the same path, and the file is deleted once detection returns.
                            string baseBase64String = detectFaceItem.Base64DetectFaceItem;
                            byte[] bytes = Convert.FromBase64String(baseBase64String);
                            string file = string.Empty;
                            using (var ms = new System.IO.MemoryStream(bytes))
                            {
                                using (var image = System.Drawing.Image.FromStream(ms))
                                {
                                    file = Path.Combine(Utilities.GetTemproraryFileDirectory(), "selectedImage.png");
                                    image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                                }
                            }
                            var cod = CODHelper.GetDetectData(file);
                            if (File.Exists(file))
                                File.Delete(file);

                            var codData = JsonConvert.DeserializeObject<AnalyticImageResponse>(cod);
                            // The first thumbnail whose Lable equals 2 provides the box. If
                            // nothing matches, or the JSON is null, all four fields become "0".
                            var wholeBody = codData != null ? codData.AnalyticThumbnails.FirstOrDefault(x => x.Lable == 2) : null;

                            viewModel.SelectedTab = SelectedTabPeopleSearch.PhotoSearch;

                            // The search is set to use the uploaded thumbnail rather than an
                            // object ID, and the thumbnail is stored as the original Base64
                            // string.
                            viewModel.IsResearchByObjectID = false;
                            viewModel.Base64Thumbnal = baseBase64String;
                            if (wholeBody != null)
                            {
                                viewModel.WholebodyCoordinateX = wholeBody.XMin.ToString();
                                viewModel.WholebodyCoordinateY = wholeBody.YMin.ToString();
                                // Width and height are stored as max minus min. For example, XMin
                                // 10 and XMax 110 give "100".
                                viewModel.WholebodyWidth = (wholeBody.XMax - wholeBody.XMin).ToString();
                                viewModel.WholebodyHeight = (wholeBody.YMax - wholeBody.YMin).ToString();
                            }
                            else
                            {
                                viewModel.WholebodyCoordinateX = "0";
                                viewModel.WholebodyCoordinateY = "0";
                                viewModel.WholebodyWidth = "0";
                                viewModel.WholebodyHeight = "0";
                            }
                            // IsPhotoUploadEmpty follows whether the selected face carries an
                            // image.
                            if (detectFaceItem.FaceImage != null)
                                viewModel.IsPhotoUploadEmpty = false;
                            else
                                viewModel.IsPhotoUploadEmpty = true;
                            // FaceImage must be a BitmapImage or null. Any other ImageSource type
                            // makes this cast throw, and the catch logs it.
                            viewModel.PhotoUpload = (BitmapImage)detectFaceItem.FaceImage;
                            viewModel.HasDetectCOD = true;
                        }
                        //Need to close and and new instance otherwise it has bug.
                        UploadPhotoControl.Dispose(); ;

                        // The popup is reopened if an earlier step closed it.
                        if (!PeoplePopup.IsOpen)
                        {
                            PeoplePopup.IsOpen = true;
                            _IsStaysOpenPopup = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }


        private void PeoplePopup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Tells the host that the People filter popup has lost the mouse.
            OnHandleLoadBorderBrush?.Invoke(false, FilterSearchItemType.People);
        }


        /// <summary>
        /// Sizes and positions the popup for the current tab. It returns early on tab 2 or when the
        /// border is not visible. DataContext is cast without a check, so a missing or wrong view
        /// model ends in the logged catch.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            try
            {
                PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
                if (viewModel.SelectedTabIndex == 2) return;
                Rect rectMain;

                // If no host handler fills the rectangle, it stays zero-sized. The attribute-tab
                // height then starts from -9.
                rectMain = default;
                OnHandleGetRenderPositionScreen?.Invoke(ref rectMain);

                //Need update before draw in release mode.
                BorderPeopleParent.InvalidateMeasure();
                BorderPeopleParent.InvalidateArrange();
                BorderPeopleParent.InvalidateVisual();
                BorderPeopleParent.UpdateLayout();

                GridFeature.InvalidateMeasure();
                GridFeature.InvalidateArrange();
                GridFeature.InvalidateVisual();
                GridFeature.UpdateLayout();

                PeoplePopup.InvalidateMeasure();
                PeoplePopup.InvalidateArrange();
                PeoplePopup.InvalidateVisual();
                PeoplePopup.UpdateLayout();

                if (!BorderPeopleParent.IsVisible)
                    return;

                // The popup's left edge is the border's right edge minus 2, so the two overlap
                // slightly.
                Rect rect = Utilities.GetAbsolutePlacement(BorderPeopleParent, true);
                if (viewModel != null && viewModel.SelectedTab == SelectedTabPeopleSearch.PeopleSearch)
                {
                    // For example, rectMain with Y 100 and Height 800 gives a target height of 791
                    // and a vertical offset of 104. The scroll area then gets the popup height
                    // minus 150.
                    double h = rectMain.Height - 9;
                    PeoplePopup.Height = SetPopupHeightAttributeSettings(h);
                    PeoplePopup.VerticalOffset = rectMain.Y + 4;
                    PeoplePopup.HorizontalOffset = rect.Right - 2;
                    double sizeControl = 150;
                    ScrollPeopleFeature.MaxHeight = PeoplePopup.Height - sizeControl;
                }
                else if (viewModel.SelectedTab == SelectedTabPeopleSearch.PhotoSearch)
                {
                    // The photo tab uses a fixed height of 785, centered on the border's top plus
                    // its MinHeight and clamped to the screen.
                    PeoplePopup.Height = 785;
                    List<CustomScreen> _monitors = new List<CustomScreen>();
                    var currentScreen = Utilities.GetCurrenScreen(ref _monitors);
                    if (!BorderPeopleParent.IsVisible)
                        return;
                    Rect pos = Utilities.GetAbsolutePlacement(BorderPeopleParent, true);
                    // For example, Top 300 and MinHeight 40 give 340 - 392.5 = -52.5.
                    var targetTop = pos.Top + BorderPeopleParent.MinHeight - PeoplePopup.Height / 2;
                    // A negative top is clamped here only on a single monitor or the primary
                    // screen. Other screens keep it until the checks below.
                    if (targetTop < 0 && (_monitors.Count == 1 || currentScreen.Primary))
                        targetTop = 0;
                    // Converts the screen's pixel height into device-independent units. For
                    // example, 1080 / 1.25 = 864.
                    var maxScreenHeight = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
                    if (maxScreenHeight < targetTop + PeoplePopup.Height)
                        targetTop = maxScreenHeight - PeoplePopup.Height;
                    // The final clamp keeps the offset at 0 or above. If the popup is taller than
                    // the screen, its bottom runs past the screen's edge.
                    if (targetTop < 0)
                        targetTop = 0;

                    PeoplePopup.VerticalOffset = targetTop;
                    PeoplePopup.HorizontalOffset = rect.Right - 2;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Counts how many of the twelve attribute groups are hidden. Only counts of 9 and 10
        /// reduce the height; any other count returns the input unchanged. If DataContext is null,
        /// the first flag read throws, and the logged catch returns the unadjusted height.
        /// </summary>
        private double SetPopupHeightAttributeSettings(double targetPopupHeight)
        {
            double popupHeight = targetPopupHeight;
            try
            {
                var viewModel = (PeopleSearchViewModel)DataContext;
                if (viewModel != null)
                {
                    // The settings are refreshed first, so the visibility flags counted below are
                    // current.
                    viewModel.GetPeopleAttributeSetting();
                }

                int headerCount = 0;
                if (!viewModel.IsVisibleGender) headerCount++;
                if (!viewModel.IsVisibleAge) headerCount++;
                if (!viewModel.IsVisibleHair) headerCount++;
                if (!viewModel.IsVisibleHat) headerCount++;
                if (!viewModel.IsVisibleTop) headerCount++;
                if (!viewModel.IsVisibleBottom) headerCount++;
                if (!viewModel.IsVisibleSunglasses) headerCount++;
                if (!viewModel.IsVisibleBeard) headerCount++;
                if (!viewModel.IsVisibleMask) headerCount++;
                if (!viewModel.IsVisibleBag) headerCount++;
                if (!viewModel.IsVisibleShoes) headerCount++;
                if (!viewModel.IsVisibleDirection) headerCount++;
                switch (headerCount)
                {
                    // With nine groups hidden, only basic mode shrinks the height: by 140 when
                    // Direction is hidden, or by 110 when it is visible.
                    case 9:
                        if (!viewModel.IsDisplayAdvanceMode)
                            popupHeight = !viewModel.IsVisibleDirection ? popupHeight - 140 : popupHeight - 110;
                        break;

                    case 10:
                        // With ten groups hidden, the height first drops by 145 in advance mode or
                        // 165 in basic mode. If Direction is hidden, it drops another 40 when Bag
                        // is visible in basic mode, nothing when Bag is visible in advance mode,
                        // and 60 when Bag is hidden. For example, in basic mode with Direction and
                        // Bag hidden: 791 - 165 - 60 = 566.
                        popupHeight = viewModel.IsDisplayAdvanceMode ? popupHeight - 145 : popupHeight - 165;
                        if (!viewModel.IsVisibleDirection)
                            popupHeight = viewModel.IsVisibleBag? !viewModel.IsDisplayAdvanceMode? popupHeight - 40 : popupHeight:popupHeight - 60;

                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return popupHeight;
        }

        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scrolling the list re-runs placement, so the popup follows the layout.
            DrawingRectangleBorder();
        }

        /// <summary>
        /// On any include-similar click, every item whose include box is checked has its exclude
        /// option cleared, not only the clicked item. IsChecked.Value requires two-state
        /// checkboxes, since a null value throws.
        /// </summary>
        private void CheckBox_ClickInclude(object sender, RoutedEventArgs e)
        {
            var isCheckedUpper = CheckBoxSimilarColorUpper.IsChecked;
            var isCheckedLower = CheckBoxSimilarColorLower.IsChecked;
            var isCheckedBag = CheckBoxSimilarColorBag.IsChecked;
            var isCheckedShoes = CheckBoxSimilarColorShoes.IsChecked;
            PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
            if (isCheckedUpper.Value)
            {
                // IsFlagNotChangeData is raised only for the duration of the IsExcluded write and
                // lowered straight after.
                viewModel.UpperParam.IsFlagNotChangeData = true;
                viewModel.UpperParam.IsExcluded = false;
                viewModel.UpperParam.IsFlagNotChangeData = false;
            }
            if (isCheckedLower.Value)
            {
                viewModel.LowerParam.IsFlagNotChangeData = true;
                viewModel.LowerParam.IsExcluded = false;
                viewModel.LowerParam.IsFlagNotChangeData = false;
            }
            if (isCheckedBag.Value)
            {
                viewModel.BagParam.IsFlagNotChangeData = true;
                viewModel.BagParam.IsExcluded = false;
                viewModel.BagParam.IsFlagNotChangeData = false;
            }
            if (isCheckedShoes.Value)
            {
                viewModel.ShoesParam.IsFlagNotChangeData = true;
                viewModel.ShoesParam.IsExcluded = false;
                viewModel.ShoesParam.IsFlagNotChangeData = false;
            }
        }

        /// <summary>
        /// The reverse of CheckBox_ClickInclude: every item whose exclude box is checked loses its
        /// include-similar option, with the same IsFlagNotChangeData bracketing.
        /// </summary>
        private void CheckBox_Exclude(object sender, RoutedEventArgs e)
        {
            PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
            var ischeckupper = chkUpperExclude.IsChecked;
            var ischecklower = chkLowerExclude.IsChecked;
            var ischeckbag = chkBagExclude.IsChecked;
            var ischeckshoes = chkShoesExclude.IsChecked;
            if (ischeckupper.Value)
            {
                viewModel.UpperParam.IsFlagNotChangeData = true;
                viewModel.UpperParam.IsIncludedSimilar = false;
                viewModel.UpperParam.IsFlagNotChangeData = false;
            }
            if (ischecklower.Value)
            {
                viewModel.LowerParam.IsFlagNotChangeData = true;
                viewModel.LowerParam.IsIncludedSimilar = false;
                viewModel.LowerParam.IsFlagNotChangeData = false;
            }
            if (ischeckbag.Value)
            {
                viewModel.BagParam.IsFlagNotChangeData = true;
                viewModel.BagParam.IsIncludedSimilar = false;
                viewModel.BagParam.IsFlagNotChangeData = false;
            }
            if (ischeckshoes.Value)
            {
                viewModel.ShoesParam.IsFlagNotChangeData = true;
                viewModel.ShoesParam.IsIncludedSimilar = false;
                viewModel.ShoesParam.IsFlagNotChangeData = false;
            }
        }

        /// <summary>
        /// Before a bag-color checkbox toggles, this records in Utilities.CurrentTagBag the color
        /// that stays current: the clicked tag if it is being checked, or another selected color if
        /// it is being unchecked. With similar colors included and the box in its null state, the
        /// remembered color is kept selected and the click is swallowed.
        /// </summary>
        private void PreviewMouseLeftButtonDown_BagColor(object sender, MouseButtonEventArgs e)
        {
            var button = (CheckBox)sender;
            var viewModel = (PeopleSearchViewModel)DataContext;
            // The result is true whenever the box is not currently checked. For example, null or
            // false gives true, and true gives false.
            bool? isCheckOrUnCheck = button.IsChecked == false || button.IsChecked == null ? true : !(bool)button.IsChecked;
            if ((bool)isCheckOrUnCheck)
            {
                Utilities.CurrentTagBag = button.Tag.ToString();
            }
            else
            {
                // For example, if Red and Blue are selected and Red is being unchecked, Blue is
                // remembered. If no other color is selected, the tag becomes null.
                var colorItem = viewModel.BagParam.BagColorList.FirstOrDefault(x => (x.IsSelect.HasValue && (bool)x.IsSelect) && !x.ValueRequest.Equals(button.Tag));
                Utilities.CurrentTagBag = colorItem?.ValueRequest;
            }
            if (CheckBoxSimilarColorBag.IsChecked.Value && button.IsChecked == null)
            {
                var uppperItem = viewModel.BagParam.BagColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTagBag));
                if (uppperItem != null)
                {
                    uppperItem.IsSelect = true;
                    // Marking the event handled stops the checkbox from toggling on this press.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same rule as the bag colors, applied to ShoesColorList and Utilities.CurrentTagShoes.
        /// </summary>
        private void PreviewMouseLeftButtonDown_ShoesColor(object sender, MouseButtonEventArgs e)
        {
            var button = (CheckBox)sender;

            var viewModel = (PeopleSearchViewModel)DataContext;
            bool isCheckOrUnCheck = button.IsChecked == null || !(bool)button.IsChecked;
            if (isCheckOrUnCheck)
            {
                Utilities.CurrentTagShoes = button.Tag.ToString();
            }
            else
            {
                var colorItem = viewModel.ShoesParam.ShoesColorList.FirstOrDefault(x => x.IsSelect == true && !x.ValueRequest.Equals(button.Tag));
                Utilities.CurrentTagShoes = colorItem?.ValueRequest;
            }
            if (CheckBoxSimilarColorShoes.IsChecked.Value && button.IsChecked == null)
            {
                var uppperItem = viewModel.ShoesParam.ShoesColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTagShoes));
                if (uppperItem != null)
                {
                    uppperItem.IsSelect = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same rule as the bag colors, applied to LowerColorList and Utilities.CurrentTagLower.
        /// </summary>
        private void PreviewMouseLeftButtonDown_LowerColor(object sender, MouseButtonEventArgs e)
        {
            var button = (CheckBox)sender;
            var viewModel = (PeopleSearchViewModel)DataContext;
            bool isCheckOrUnCheck = button.IsChecked == null || !(bool)button.IsChecked;
            if (isCheckOrUnCheck)
            {
                Utilities.CurrentTagLower = button.Tag.ToString();
            }
            else
            {
                var colorItem = viewModel.LowerParam.LowerColorList.FirstOrDefault(x => x.IsSelect == true && !x.ValueRequest.Equals(button.Tag));
                Utilities.CurrentTagLower = colorItem?.ValueRequest;
            }

            if (CheckBoxSimilarColorLower.IsChecked.Value && button.IsChecked == null)
            {
                var uppperItem = viewModel.LowerParam.LowerColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTagLower));
                if (uppperItem != null)
                {
                    uppperItem.IsSelect = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same rule as the bag colors, applied to UpperColorList and Utilities.CurrentTagUpper.
        /// </summary>
        private void PreviewMouseLeftButtonDown_UpperColor(object sender, MouseButtonEventArgs e)
        {
            var button = (CheckBox)sender;
            var viewModel = (PeopleSearchViewModel)DataContext;
            bool isCheckOrUnCheck = button.IsChecked == null || button.IsChecked == false;
            if (isCheckOrUnCheck)
            {
                Utilities.CurrentTagUpper = button.Tag.ToString();
            }
            else
            {
                var colorItem = viewModel.UpperParam.UpperColorList.FirstOrDefault(x => (x.IsSelect.HasValue  && (bool)x.IsSelect) && !x.ValueRequest.Equals(button.Tag));
                Utilities.CurrentTagUpper = colorItem?.ValueRequest;
            }

            if (CheckBoxSimilarColorUpper.IsChecked.Value && button.IsChecked == null)
            {
                var uppperItem = viewModel.UpperParam.UpperColorList.FirstOrDefault(x => x.ValueRequest.Equals(Utilities.CurrentTagUpper));
                if(uppperItem !=null)
                {
                    uppperItem.IsSelect = true;
                    e.Handled = true;
                }
            }
        }

        private void PeopleImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the people image opens the upload dialog.
            ShowUploadPhotoControl();
        }


        /// <summary>
        /// Builds a new UploadPictureControl dialog each time it is called. If people features are
        /// already selected, the user must confirm first. The dialog is then restored from the
        /// stored RegistrationViewModel or reset to empty, OnSelectPhoto is attached, and the
        /// dialog is shown.
        /// </summary>
        private void ShowUploadPhotoControl()
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                _PeopleFillterControl = new UploadPictureControl(SystemType.Face);
                _PeopleFillterControl.lblTitle.Content = LogicResources.DisplayTextRefineFilter;
                PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
                // The confirmation appears only when at least one feature item is selected. No or
                // Cancel returns before the dialog is shown.
                if (viewModel.PeopleFeatureItemList != null && viewModel.PeopleFeatureItemList.Any(a => a.Selected))
                {
                    var messages = new List<Messages>()
                {
                    new Messages(string.Format(LogicResources.ImageDetectedWarningMessage, Environment.NewLine), MessageAlignment.Center, MessageFontWeight.Medium, 16)
                };
                    var confirmAction = MessageBoxHub.ShowDialog(messages, MessageLayoutType.ConfirmDialog, LogicResources.YesContinue);
                    if (confirmAction == MessageConfirmAction.No || confirmAction == MessageConfirmAction.Cancel)
                    {
                        return;
                    }
                }

                _PeopleFillterControl.lblNoDetected1.Text = LogicResources.NoPeopleDetected;
                _PeopleFillterControl.lblNoDetected2.Text = LogicResources.NoPeopleDetected;
                _PeopleFillterControl.lblNoDetected3.Text = LogicResources.NoPeopleDetected;
                // A first use creates an empty model. Otherwise the previous photo, rectangle,
                // zoom and warning are restored, and the drag-and-upload prompts are hidden.
                if (viewModel.RegistrationViewModel == null)
                {
                    viewModel.RegistrationViewModel = new NewRegistrationViewModel();
                    _PeopleFillterControl.DataContext = viewModel.RegistrationViewModel;
                }
                else
                {
                    _PeopleFillterControl.DataContext = viewModel.RegistrationViewModel;
                    _PeopleFillterControl.imageRecTangle.Width = viewModel.RegistrationViewModel.RectangleWidth;
                    _PeopleFillterControl.imageRecTangle.Height = viewModel.RegistrationViewModel.RectangleHeight;
                    // Same centering as OpenPeoplePoupFilter: half the difference between the
                    // canvas size and the image size is added to the stored rectangle position.
                    var imgH = viewModel.RegistrationViewModel.PreviewImage?.Height == null ? 0 : (double)viewModel.RegistrationViewModel.PreviewImage?.Height;
                    var imgW = viewModel.RegistrationViewModel.PreviewImage?.Width == null ? 0 : (double)viewModel.RegistrationViewModel.PreviewImage?.Width;
                    double frame_height = _PeopleFillterControl.imageCanvas.Height - imgH;
                    double height_position = frame_height / 2;
                    double frame_width = _PeopleFillterControl.imageCanvas.Width - imgW;
                    double width_position = frame_width / 2;
                    Canvas.SetLeft(_PeopleFillterControl.imageRecTangle, viewModel.RegistrationViewModel.RectangleLeft + width_position);
                    Canvas.SetTop(_PeopleFillterControl.imageRecTangle, viewModel.RegistrationViewModel.RectangleTop + height_position);
                    viewModel.RegistrationViewModel.ZoomValue = 7;
                    viewModel.RegistrationViewModel.ZoomImage = 0.5;
                    _PeopleFillterControl.lblSelectedImageRespondingMessage.Text = viewModel.RegistrationViewModel.DetectImageWarningMessage;
                    _PeopleFillterControl.SelectedImage.Visibility = Visibility.Visible;
                    _PeopleFillterControl.imageDrag.Visibility = Visibility.Hidden;
                    _PeopleFillterControl.bd_SupportText.Visibility = Visibility.Hidden;
                    _PeopleFillterControl.bd_Drag.Visibility = Visibility.Hidden;
                    _PeopleFillterControl.UploadFile.Visibility = Visibility.Hidden;
                }
                // With no preview image, the dialog's Clear All click is raised programmatically.
                // The image slider is then reset to 7 and the threshold slider to 1.
                if (((PeopleSearchViewModel)DataContext).RegistrationViewModel == null || ((PeopleSearchViewModel)DataContext).RegistrationViewModel.PreviewImage == null)
                {
                    _PeopleFillterControl.btnClearAll.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    _PeopleFillterControl.SliderImage.Value = 7;
                    _PeopleFillterControl.SliderThreshold.Value = 1;
                }
            }
            // The handler is attached to the newly created dialog, so each instance has a single
            // subscription.
            _PeopleFillterControl.OnSelectPhoto += OnSelectPhoto;
            Utilities.ShowDialog(_PeopleFillterControl);
        }


        /// <summary>
        /// Creates a fresh registration view model for the chosen file, with similarity 1, and runs
        /// face tracking on it. Its handlers are attached only after TrackingImage returns, so they
        /// receive only events raised after that call. The model then becomes the dialog's
        /// DataContext.
        /// </summary>
        private void OnSelectPhoto(string fileName, Canvas imageCanvas, System.Windows.Shapes.Rectangle peopleRectangle)
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                var viewModel = ((PeopleSearchViewModel)DataContext);
                var _newRegistrationViewModel = new NewRegistrationViewModel(fileName, imageCanvas, SystemType.Face);
                viewModel.RegistrationViewModel = _newRegistrationViewModel;
                _newRegistrationViewModel.PhotoSimilarity = 1;
                _newRegistrationViewModel.IsLoadingDetectFace = false;
                // Sets the shared watchlist tab index in Utilities to 0.
                Utilities.CurrentWatchlistTabIndex = 0;
                _newRegistrationViewModel.TrackingImage(fileName, imageCanvas, peopleRectangle);
                _newRegistrationViewModel.OnPhotoSimilarityValueChanged += PhotoSimilarityValueChange;
                _newRegistrationViewModel.OnSelectImage += OnSelectImage;
                _newRegistrationViewModel.OnHandleVisibleWarningMessageV2 += OnHandleVisibleWarningMessage;
                _newRegistrationViewModel.OnHandleDrawRectangle += OnHandleDrawRectangle;
                _PeopleFillterControl.DataContext = _newRegistrationViewModel;
            }
        }


        private void OnHandleDrawRectangle(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            _PeopleFillterControl.imageRecTangle.Width = rectWidth;
            _PeopleFillterControl.imageRecTangle.Height = rectHeight;
            // Same offset as OnHandleDrawRectanglePeoplePicture, applied to the dialog's rectangle
            // and image.
            Canvas.SetLeft(_PeopleFillterControl.imageRecTangle, rectLeft + Canvas.GetLeft(_PeopleFillterControl.SelectedImage));
            Canvas.SetTop(_PeopleFillterControl.imageRecTangle, rectTop + Canvas.GetTop(_PeopleFillterControl.SelectedImage));
        }

        private void OnHandleVisibleWarningMessage(string message)
        {
            // Shows the dialog model's warning in the dialog's message label.
            _PeopleFillterControl.lblSelectedImageRespondingMessage.Text = message;
        }

        private void PhotoSimilarityValueChange(int value)
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                var viewModel = (PeopleSearchViewModel)DataContext;
                // Moving the similarity slider applies its value to every threshold filter for
                // SystemType.Face.
                viewModel.ApplyToAllThresholdFilters(value, SystemType.Face);
            }
        }

        /// <summary>
        /// Closes the dialog, makes sure RelationThumbnailParam exists, and fills
        /// RelationThumbnailItem1 from the picked face. Unlike the embedded path, this one has no
        /// try block. A null detectFaceItem skips everything after the RelationThumbnailParam
        /// check.
        /// </summary>
        private void OnSelectImage(DetectObject detectFaceItem)
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                _PeopleFillterControl.Close();
                PeopleSearchViewModel viewModel = (PeopleSearchViewModel)DataContext;
                if (viewModel.RelationThumbnailParam == null)
                {
                    viewModel.RelationThumbnailParam = new RelationThumbnailParam(SystemType.People);
                }
                if (detectFaceItem != null)
                {

                    string baseBase64String = detectFaceItem.Base64DetectFaceItem;
                    byte[] bytes = Convert.FromBase64String(baseBase64String);
                    string file = string.Empty;
                    using (var ms = new System.IO.MemoryStream(bytes))
                    {
                        using (var image = System.Drawing.Image.FromStream(ms))
                        {
                            // Uses the same temporary file path as OnSelectImageFilterPhotoAsync.
                            // The file is overwritten on each call and deleted after detection.
                            file = Path.Combine(Utilities.GetTemproraryFileDirectory(), "selectedImage.png");
                            image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                    var cod = CODHelper.GetDetectData(file);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    var codData = JsonConvert.DeserializeObject<AnalyticImageResponse>(cod);
                    // This path also checks AnalyticThumbnails for null before picking the first
                    // thumbnail whose Lable equals 2.
                    var wholeBody = codData != null && codData.AnalyticThumbnails != null ? codData.AnalyticThumbnails.FirstOrDefault(x => x.Lable == 2) : null;
                    if (wholeBody != null)
                    {
                        // The upper-body box comes from the UpShot fields and the whole-body box
                        // from the plain min and max fields. Each size is max minus min. With no
                        // match, all eight values become "0".
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX = wholeBody.UpShotXMin.ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY = wholeBody.UpShotYMin.ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height = (wholeBody.UpshotYMax - wholeBody.UpShotYMin).ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width = (wholeBody.UpShotXMax - wholeBody.UpShotXMin).ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX = wholeBody.XMin.ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY = wholeBody.YMin.ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width = (wholeBody.XMax - wholeBody.XMin).ToString();
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height = (wholeBody.YMax - wholeBody.YMin).ToString();
                    }
                    else
                    {
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width = "0";
                        viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height = "0";
                    }
                    viewModel.IsHasImageThumbnail = true;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.RelationThumbnaiItem = (BitmapImage)detectFaceItem.FaceImage;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Base64RelationThumbnaiItem = detectFaceItem.Base64DetectFaceItem;
                    // The thumbnail image and its Base64 string are stored before
                    // SetAttributeThumbnailItem receives the item.
                    viewModel.SetAttributeThumbnailItem(viewModel.RelationThumbnailParam.RelationThumbnailItem1);


                    if (!PeoplePopup.IsOpen)
                    {
                        PeoplePopup.IsOpen = true;
                        _IsStaysOpenPopup = true;
                    }

                    // Reads the threshold slider of the dialog closed above, and applies its value
                    // to every Face threshold filter.
                    viewModel.ApplyToAllThresholdFilters(_PeopleFillterControl.SliderThreshold.Value, SystemType.Face);
                }
            }
        }

        private void gridSearchPeople_PreviewDragOver(object sender, DragEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            bool isTypeImage = false;
            // Only the first dropped file is checked. The drop effect is Move when its extension
            // is an image type, and None otherwise.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] imageFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (imageFiles != null && imageFiles.Length > 0 && CheckFileTypeIsImage(imageFiles[0])) isTypeImage = true;
            }
            if (isTypeImage)
                e.Effects = DragDropEffects.Move;
            else
                e.Effects = DragDropEffects.None;
            // Handling the event keeps elements inside the grid from overriding the effect chosen
            // here.
            e.Handled = true;
        }

        private async void gridSearchPeople_DragEnter(object sender, DragEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            if (viewModel != null)
            {
                // Entering with a drag switches to the photo tab. The popup is then opened on the
                // UI thread with isDrag true, so it opens even if it is already marked as open.
                tabPeople.SelectedIndex = 1;
                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        OpenPeoplePoupFilter(true);
                    });
                });
            }
        }


        /// <summary>
        /// Takes the text after the last dot, lowercased, and compares it with five extensions. For
        /// example, "photo.JPG" gives "jpg" and returns true, while "archive" has no dot, is
        /// compared whole and returns false.
        /// </summary>
        private bool CheckFileTypeIsImage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            var extension = fileName.Split('.').Last().ToLower();
            if ((extension.Equals("bmp") | extension.Equals("jpg") | extension.Equals("jpeg") | extension.Equals("png") | extension.Equals("webp")))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void TextGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var freeTextSearch = new FreeTextGuideline();
            // Opens a new FreeTextGuideline through ShowDialog each time the guideline text is
            // pressed.
            freeTextSearch.ShowDialog();
        }


        private async void tabPeople_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // BeginInvoke queues the check behind the current selection change, so SelectedTab
                // already shows the new tab when it runs.
                await Application.Current.Dispatcher.BeginInvoke(new Action(CheckFreeTextAgreement));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Acts only when the free-text tab is selected. If the user has not agreed yet and
        /// AllowPeopleFreeTextSearch is set, a confirmation form is shown. Agreeing records
        /// consent; declining sends the view back to tab 0.
        /// </summary>
        private async void CheckFreeTextAgreement()
        {
            if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
            {
                var viewModel = (PeopleSearchViewModel)DataContext;
                if (viewModel.SelectedTab == SelectedTabPeopleSearch.FreeText)
                {
                    var currentUser = DraroDexFactory.CurrentUser;
                    string userName = currentUser?.UserName;
                    // With shared saving on, the user's free-text consent is reloaded from the
                    // shared store before it is read.
                    if (DraroDexFactory.UseSharedSave)
                    {
                        Utilities.GetAllowFreeTextSearchCurrentUser(ref currentUser);
                    }
                    // A null AllowFreeTextSearch counts as not agreed.
                    viewModel.HasUserAgreeSearchFreeText = currentUser.AllowFreeTextSearch.GetValueOrDefault();
                    if (!viewModel.HasUserAgreeSearchFreeText && currentUser.AllowPeopleFreeTextSearch)
                    {
                        var formConfirm = new FreeTextFormConfirm();
                        formConfirm.ShowDialog();
                        if (formConfirm.DialogResult.GetValueOrDefault())
                        {
                            if (!viewModel.IsOnFilterItem) viewModel.IsOnFilterItem = true;
                            viewModel.HasUserAgreeSearchFreeText = true;
                            currentUser.AllowFreeTextSearch = true;
                            if (DraroDexFactory.UseSharedSave)
                            {
                                // The shared list is loaded, or started empty, and the user name
                                // is added only if absent, so agreeing twice stores the name once.
                                // The whole list is then saved, followed by the user
                                // configuration.
                                var usersAgree = Utilities.GetUsersAgreeSearchFreeText();
                                var userAgreeItems = new List<UserAgree>();
                                if (usersAgree != null && usersAgree.UserAgreeItems != null)
                                {
                                    userAgreeItems = usersAgree.UserAgreeItems;
                                }
                                if (!userAgreeItems.Any(x => x.UserName == userName))
                                {
                                    userAgreeItems.Add(new UserAgree() { UserName = userName });
                                }
                                Utilities.SaveUsersAgreeSearchFreeText(new UsersAgreeSearchFreeText() { UserAgreeItems = userAgreeItems });
                                DraroDexFactory.SaveUserMngConfigCB();
                            }
                            else
                            {
                                // Without shared saving, saving is handed off to the CallBack
                                // event.
                                CallBack.RaiseOnHandleSaveUsersAgreeSearchFreeTextEvent();
                            }
                        }
                        else
                            viewModel.SelectedTabIndex = 0;
                    }
                    else if (!viewModel.IsOnFilterItem)
                        viewModel.IsOnFilterItem = true;
                }
            }
        }


        /// <summary>
        /// Clear Upload Photo
        /// </summary>
        public void ClearUploadPhoto()
        {
            // Forwards to the embedded UploadPhotoControl so the host can clear the chosen photo.
            UploadPhotoControl.ClearUploadPhoto();
        }

        /// <summary>
        /// Each label handler from here on flips one boolean on the view model or one of its
        /// params, so a second click restores the original value.
        /// </summary>
        private void lb_HairColorExclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.HairParam.IsExcluded = !viewModel.HairParam.IsExcluded;
        }

        private void lb_UpperColorExclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.UpperParam.IsExcluded = !viewModel.UpperParam.IsExcluded;
        }

        private void lb_UpperColorInclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.UpperParam.IsIncludedSimilar = !viewModel.UpperParam.IsIncludedSimilar;
        }

        private void lb_LowerColorExclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.LowerParam.IsExcluded = !viewModel.LowerParam.IsExcluded;
        }

        private void lb_LowerColorInclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.LowerParam.IsIncludedSimilar = !viewModel.LowerParam.IsIncludedSimilar;
        }

        private void lb_BagExclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.BagParam.IsExcluded = !viewModel.BagParam.IsExcluded;
        }

        private void lb_BagColorInclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.BagParam.IsIncludedSimilar = !viewModel.BagParam.IsIncludedSimilar;
        }

        private void lb_ShoeExclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.ShoesParam.IsExcluded = !viewModel.ShoesParam.IsExcluded;
        }

        private void lb_ShoesColorInclude_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.ShoesParam.IsIncludedSimilar = !viewModel.ShoesParam.IsIncludedSimilar;
        }

        private void RecognizableFace_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.PeopleFeatureParam.IsWithRecognizableFace = !viewModel.PeopleFeatureParam.IsWithRecognizableFace;
        }

        private void ColorImageOnly_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.PeopleFeatureParam.IsColorImageOnly = !viewModel.PeopleFeatureParam.IsColorImageOnly;
        }

        private void gridThresholdAll_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PeopleSearchViewModel)DataContext;
            viewModel.IsCheckedThreasholdAll = !viewModel.IsCheckedThreasholdAll;
        }

        /// <summary>
        /// The 200 ms delay keeps the flag set while input arriving with the close is handled. An
        /// OpenPeoplePoupFilter call in that window therefore toggles the popup closed instead of
        /// reopening it.
        /// </summary>
        private async void PeoplePopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);
            if (_IsStaysOpenPopup)
            {
                _IsStaysOpenPopup = false;
            }
        }

        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            // Closing from the button also clears the flag, so the next open request opens the
            // popup.
            PeoplePopup.IsOpen = false;
            _IsStaysOpenPopup = false;
        }


        #region IDisposable Support

        /// <summary>
        /// Set at the end of the first Dispose call, so later calls skip the cleanup.
        /// </summary>
        private bool _DisposedValue = false;


        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // On the first call with disposing true, DirectionSearch's DataContext is cleared. If
            // DataContext is a PeopleSearchViewModel, it is disposed and then detached.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if(DirectionSearch!= null)
                    {
                        DirectionSearch.DataContext = null;
                    }
                    if (DataContext != null && DataContext.GetType() == typeof(PeopleSearchViewModel))
                    {
                        ((PeopleSearchViewModel)DataContext).Dispose();
                        DataContext = null;
                    }
                }
            }
            _DisposedValue = true;
        }


        /// <summary>
        /// Runs the managed cleanup and tells the garbage collector not to call a finalizer for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
