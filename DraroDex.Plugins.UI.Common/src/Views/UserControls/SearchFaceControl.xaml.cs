/*
 * Code-behind for a WPF control that opens a face-search popup with two tabs: tab 0 filters by
 * watchlist conditions and tab 1 filters by a photo. A photo reaches the FaceSearchViewModel held
 * in DataContext in three ways: a dropped face or people thumbnail, a dropped image file, or a
 * photo picked inside PhotoFillterControl. Each path writes the image, its base64 text and the
 * face rectangle into that view model and switches to tab 1. The _IsPreviousOpen flag is shared by
 * the button toggle, the other code that opens the popup and the Closed handler, so they agree on
 * whether a click should open or close it. DrawingRectangleBorder sizes and places the popup
 * against BorderFaceSearchParent and the current screen, and Dispose unhooks handlers and disposes
 * the view model.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.UI.Common.Common.Converters;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SearchFaceControl.xaml
    /// </summary>
    public partial class SearchFaceControl : UserControl
    {
        /// <summary>
        /// The server list is passed by ref, so a handler can fill it or replace the caller's list
        /// outright.
        /// </summary>
        public delegate void OnHandleGetAIServersByTypeEventHandler(ref List<string> servers, SystemType systemType);
        public event OnHandleGetAIServersByTypeEventHandler OnHandleGetAIServersByType;
        /// <summary>
        /// Guards Dispose so its cleanup body runs at most once.
        /// </summary>
        private bool _DisposedValue = false;
        /// <summary>
        /// True while this control has opened the popup; FacePopupButton_Click toggles on it, and
        /// FaceSearchPopup_Closed resets it.
        /// </summary>
        private bool _IsPreviousOpen = false;

        public SearchFaceControl()
        {
            InitializeComponent();
            this.FaceRegisteredControl.SetFaceRegisteredListWidth();
            // Both the watchlist panel and the image panel share one drop handler, so a thumbnail
            // dropped on either lands in the photo tab.
            this.WatchlistPanel.Drop += new DragEventHandler(PhotoUpload_DragDrop);
            this.PanelImage.Drop += new DragEventHandler(PhotoUpload_DragDrop);
            this.PhotoFillterControl.OnSuitableExampleClosing += OnSuitablExampleClosing;
            this.PhotoFillterControl.OnSelectPhoto += OnSelectPhoto;
            // Only when this setting is on does the whole control accept drops; File_DragDrop is
            // attached to DragOver, not Drop, so it runs repeatedly while something is dragged
            // over the control.
            if (DraroDex.Plugins.Logic.Common.Utilities.GetEnableUploadphoto())
            {
                AllowDrop = true;
                DragOver += new DragEventHandler(File_DragDrop);
            }
        }

        /// <summary>
        /// Clears both the watchlist image and the uploaded photo, then drops the selected detected
        /// face so the registration view model keeps no selection for a photo that is gone.
        /// </summary>
        private void ClearSelectedWatchlistItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
            {
                FaceSearchViewModel viewModel = (FaceSearchViewModel)this.DataContext;
                viewModel.ClearImageWatchlist();
                // right click on watchlist cancle selected photo then remove
                viewModel.ClearPhotoUpload();

                if (viewModel.RegistrationViewModel != null)
                {
                    viewModel.RegistrationViewModel.DetectFaceItemSelected = null;
                }
            }
        }

        /// <summary>
        /// Repairs the watchlist similarity text when focus leaves: text that does not parse falls
        /// back to the slider value, 0 becomes "1", 150 becomes "100", and 1 to 100 is left as
        /// typed.
        /// </summary>
        private void WatchlistSimilarity_LostFocus(object sender, RoutedEventArgs e)
        {
            string textValue = txtWatchlistSimilarity.Text;
            int result;
            if (!Int32.TryParse(textValue, out result))
            {
                txtWatchlistSimilarity.Text = SliderWatchlist.Value.ToString();
            }
            else if (result < 1)
            {
                txtWatchlistSimilarity.Text = "1";
            }
            else if (result > 100)
            {
                txtWatchlistSimilarity.Text = "100";
            }
        }

        /// <summary>
        /// Toggles the popup on _IsPreviousOpen, then applies the filter and tab state whether the
        /// popup just opened or closed.
        /// </summary>
        private async void FacePopupButton_Click(object sender, RoutedEventArgs e)
        {
            FaceSearchViewModel viewModel = this.DataContext as FaceSearchViewModel;
            if (viewModel == null)
                return;
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                FaceSearchPopup.IsOpen = false;
            }
            else
            {
                // Layout runs before IsOpen is set, so the popup opens at its computed height and
                // offsets.
                DrawingRectangleBorder();
                FaceSearchPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }
            viewModel.OnFaceFilter();
            switch (viewModel.SelectedTab)
            {
                case 0:
                    this.FaceRegisteredControl.txtFirstName.Focus();
                    viewModel.IsFilterByWatchlist = true;
                    viewModel.IsFilterByPhoto = false;
                    // Default conditions are loaded on a thread-pool thread; the handler awaits
                    // it, so the UI thread stays free while the servers are queried.
                    await Task.Run(async () =>
                     {
                         ConditionSearchViewModel conditionSearchModel = viewModel.ConditionSearchModel;
                         var servers = viewModel.GetServerSupportFace();
                         await conditionSearchModel.InitDefaultConditionalSearch(servers);
                     });
                    break;
                case 1:
                    viewModel.IsFilterByWatchlist = false;
                    viewModel.IsFilterByPhoto = true;
                    break;
            }
        }

        /// <summary>
        /// Runs on mouse-up over the tab strip and syncs the filter flags to the chosen tab.
        /// </summary>
        private async void TabControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // wait for update SelectedTab
            await Task.Delay(200);
            FaceSearchViewModel viewModel = this.DataContext as FaceSearchViewModel;
            if (viewModel == null)
                return;
            switch (viewModel.SelectedTab)
            {
                case 0:
                    viewModel.IsFilterByWatchlist = true;
                    viewModel.IsFilterByPhoto = false;
                    break;
                case 1:
                    viewModel.IsFilterByWatchlist = false;
                    viewModel.IsFilterByPhoto = true;
                    break;
            }
            // Layout is redone because the popup height depends on IsFilterByPhoto, which just
            // changed.
            DrawingRectangleBorder();
        }

        /// <summary>
        /// Returns at once with no DataContext; otherwise it assumes a FaceSearchViewModel.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            if (this.DataContext == null)
            {
                return;
            }
            // The forced measure, arrange and layout pass makes GetAbsolutePlacement below read
            // the border's current geometry rather than a stale one.
            BorderFaceSearchParent.InvalidateMeasure();
            BorderFaceSearchParent.InvalidateArrange();
            BorderFaceSearchParent.InvalidateVisual();
            BorderFaceSearchParent.UpdateLayout();
            // Counts hidden age and gender rows; each hidden row takes 30 from the popup height.
            int count = 0;
            ConditionSearchViewModel conditionSearch = ((FaceSearchViewModel)this.DataContext).ConditionSearchModel;
            if (conditionSearch != null)
            {
                if (!conditionSearch.IsVisibleAge)
                {
                    count++;
                }
                if (!conditionSearch.IsVisibleGender)
                {
                    count++;
                }
            }
            FaceRegisteredControl.GridBodyConditonSearch.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#33353e");
            // Photo tab with both rows hidden: 780 - 2*30 = 720; watchlist tab with none hidden:
            // 660.
            FaceSearchPopup.Height = ((FaceSearchViewModel)this.DataContext).IsFilterByPhoto ? 780 - (count * 30) : 660 - (count * 30);
            List<CustomScreen> lstScreen = new List<CustomScreen>();
            CustomScreen screen = Utilities.GetCurrenScreen(ref lstScreen);

            Rect rectButton = Utilities.GetAbsolutePlacement(this.BorderFaceSearchParent, true);
            // Division binds before subtraction, so this is Top + MinHeight - Height/2; with Top
            // 300, MinHeight 40 and Height 660 it gives 300 + 40 - 330 = 10.
            double verticalOffset = rectButton.Top + (this.BorderFaceSearchParent.MinHeight - this.FaceSearchPopup.Height / 2);
            // A negative offset is clamped to 0 only on a single screen or the primary screen; a
            // secondary screen can lie at negative coordinates, so the value is kept there.
            if (verticalOffset < 0 && (lstScreen.Count == 1 || screen.Primary))
            {
                verticalOffset = 0;
            }
            // Converts the screen's pixel height to device-independent units, for example 2160 /
            // 1.5 = 1440; a popup that would run past that is moved up so its bottom sits on it.
            double maxHeight = screen.RealResolution.Height / screen.DpiScale.DpiScaleY;
            if (maxHeight < verticalOffset + FaceSearchPopup.Height)
            {
                verticalOffset = maxHeight - FaceSearchPopup.Height;
            }
            // The 60 shift comes after both clamps, so the final offset can end up to 60 above the
            // clamped value, for example -60 after the clamp to 0.
            FaceSearchPopup.VerticalOffset = verticalOffset - 60;
            FaceSearchPopup.HorizontalOffset = rectButton.Right - 1;
            // These settings on FaceRegisteredControl are reapplied on every layout pass.
            FaceRegisteredControl.lblRefineWatchlistFilter.Visibility = Visibility.Collapsed;
            FaceRegisteredControl.lblWatchlistResult.FontWeight = FontWeights.Bold;
            FaceRegisteredControl.FaceRegisteredList.Width = 450;
            FaceRegisteredControl.PnFaceRegisteredList.Margin = new Thickness(10, 0, 0, 0);
        }

        /// <summary>
        /// Accepts only BaseThumbnail data; face and people thumbnails fill the photo search, and
        /// any other thumbnail type shows a message.
        /// </summary>
        private void PhotoUpload_DragDrop(object sender, DragEventArgs e)
        {
            FaceSearchViewModel viewModel;
            if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
            {
                viewModel = (FaceSearchViewModel)this.DataContext;
            }
            else
            {
                return;
            }

            DataObject dataObject = (DataObject)e.Data;
            // Thumbnails are looked up by the exact BaseThumbnail type key; a drop with none, such
            // as a file drop, returns here.
            BaseThumbnail thumbnailSearchItem = (BaseThumbnail)dataObject.GetData(typeof(BaseThumbnail));
            if (thumbnailSearchItem == null)
            {
                return;
            }
            else if (thumbnailSearchItem.GetType() == typeof(FaceThumbnail))
            {
                // A face thumbnail is used whole, so its face coordinates stay as given.
                viewModel.PhotoUpload = (BitmapImage)BaseViewModel.Base64ToImage(thumbnailSearchItem.ThumbnailBase64);

                // With uploads off, the same image also becomes the watchlist image.
                if(!DraroDex.Plugins.Logic.Common.Utilities.GetEnableUploadphoto())
                {
                    viewModel.WatchlistImage = viewModel.PhotoUpload;
                }
                viewModel.PhotoBase64String = thumbnailSearchItem.ThumbnailBase64;
                viewModel.IsPhotoUploadEmpty = false;
                // A coordinate that fails to parse is stored as 0.
                int.TryParse(thumbnailSearchItem.FaceCoordinateXStr, out int faceCoordinateX);
                viewModel.FaceCoordinateX = faceCoordinateX;
                int.TryParse(thumbnailSearchItem.FaceCoordinateYStr, out int faceCoordinateY);
                viewModel.FaceCoordinateY = faceCoordinateY;
                int.TryParse(thumbnailSearchItem.FaceWidthStr, out int faceWidth);
                viewModel.FaceWidth = faceWidth;
                int.TryParse(thumbnailSearchItem.FaceHeightStr, out int faceHeight);
                viewModel.FaceHeight = faceHeight;
                if (viewModel.RegistrationViewModel != null)
                {
                    viewModel.RegistrationViewModel.DetectFaceItemSelected = null;
                }
                // Switching to tab 1 shows the photo filter for the dropped image.
                viewModel.SelectedTab = 1;

                if (!DraroDex.Plugins.Logic.Common.Utilities.GetEnableUploadphoto())
                {
                    viewModel.IsWatchlistEmpty = viewModel.WatchlistImage == null;
                }
            }
            else if (thumbnailSearchItem.GetType() == typeof(PeopleThumbnail))
            {
                PeopleThumbnail peopleThumbnail = (PeopleThumbnail)thumbnailSearchItem;
                // Checked before cropping, because the crop and the coordinate shift below need a
                // positive upper-body size and readable face values.
                if (!IsValidPeopleThumbnail(peopleThumbnail))
                {
                    MessageBoxHub.ShowDialog(Logic.Common.Properties.Resources.ThumbnailContainedNoFaceDetectedArea, MessageLayoutType.MessageBoxOk);
                    return;
                }
                Bitmap bitmapPeople = BaseViewModel.Base64StringToBitmap(peopleThumbnail.ThumbnailBase64);
                // The stored photo is the upper-body crop, not the full thumbnail.
                string base64CroppedImage = BaseViewModel.CropImage(bitmapPeople, peopleThumbnail.UpperbodyCoordinateX, peopleThumbnail.UpperbodyCoordinateY, peopleThumbnail.UpperbodyWidth, peopleThumbnail.UpperbodyHeight);
                viewModel.PhotoUpload = (BitmapImage)BaseViewModel.Base64ToImage(base64CroppedImage);
                viewModel.PhotoBase64String = base64CroppedImage;

                if (!DraroDex.Plugins.Logic.Common.Utilities.GetEnableUploadphoto())
                {
                    viewModel.WatchlistImage = viewModel.PhotoUpload;
                }

                viewModel.IsPhotoUploadEmpty = false;
                int.TryParse(thumbnailSearchItem.FaceCoordinateXStr, out int faceCoordinateX);
                int.TryParse(thumbnailSearchItem.FaceCoordinateYStr, out int faceCoordinateY);
                int.TryParse(thumbnailSearchItem.FaceWidthStr, out int faceWidth);
                int.TryParse(thumbnailSearchItem.FaceHeightStr, out int faceHeight);
                // Face coordinates are relative to the full thumbnail, so the crop origin is
                // subtracted to make them relative to the crop: face X 220 with upper-body X 200
                // gives 20.
                viewModel.FaceCoordinateX = faceCoordinateX - peopleThumbnail.UpperbodyCoordinateX;
                viewModel.FaceCoordinateY = faceCoordinateY - peopleThumbnail.UpperbodyCoordinateY;
                // Width and height do not change with the crop, so they are copied as they are.
                viewModel.FaceWidth = faceWidth;
                viewModel.FaceHeight = faceHeight;
                if (viewModel.RegistrationViewModel != null)
                {
                    viewModel.RegistrationViewModel.DetectFaceItemSelected = null;
                }
                viewModel.SelectedTab = 1;

                if (!DraroDex.Plugins.Logic.Common.Utilities.GetEnableUploadphoto())
                {
                    viewModel.IsWatchlistEmpty = viewModel.WatchlistImage == null;
                }
            }
            else
            {
                // Reached for any thumbnail that is neither a face nor a people thumbnail.
                MessageBoxHub.ShowDialog(Logic.Common.Properties.Resources.PleaseSelectFaceOrPeopleThumbnail, MessageLayoutType.MessageBoxOk);
            }
        }

        /// <summary>
        /// Needs a positive upper-body size, non-negative face X and Y, and positive face width and
        /// height. The null checks matter because Convert.ToInt32 returns 0 for a null string,
        /// which would pass the X and Y tests. Text that is not a number or is too large makes
        /// Convert throw; that is logged and counts as invalid.
        /// </summary>
        private bool IsValidPeopleThumbnail(PeopleThumbnail peopleThumbnail)
        {
            try
            {
                return peopleThumbnail.UpperbodyWidth > 0 && peopleThumbnail.UpperbodyHeight > 0
                    && peopleThumbnail.FaceCoordinateXStr != null && Convert.ToInt32(peopleThumbnail.FaceCoordinateXStr) >= 0
                    && peopleThumbnail.FaceCoordinateYStr != null && Convert.ToInt32(peopleThumbnail.FaceCoordinateYStr) >= 0
                    && peopleThumbnail.FaceWidthStr != null && Convert.ToInt32(peopleThumbnail.FaceWidthStr) > 0
                    && peopleThumbnail.FaceHeightStr != null && Convert.ToInt32(peopleThumbnail.FaceHeightStr) > 0;

            }
            catch (Exception ex)
            {
                WriteLogFile.LogError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Clears the uploaded photo and the detected-face selection, as the watchlist clear does,
        /// but leaves the watchlist image.
        /// </summary>
        private void ClearPhotoUpload_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
            {
                FaceSearchViewModel viewModel = (FaceSearchViewModel)this.DataContext;
                viewModel.ClearPhotoUpload();
                if (viewModel.RegistrationViewModel != null)
                {
                    viewModel.RegistrationViewModel.DetectFaceItemSelected = null;
                }
            }
        }

        /// <summary>
        /// Same repair as WatchlistSimilarity_LostFocus, for the photo similarity box and its
        /// slider.
        /// </summary>
        private void PhotoSimilarity_LostFocus(object sender, RoutedEventArgs e)
        {
            string textValue = txtPhotoSimilarity.Text;
            int result;
            if (!Int32.TryParse(textValue, out result))
            {
                txtPhotoSimilarity.Text = SliderPhoto.Value.ToString();
            }
            else if (result < 1)
            {
                txtPhotoSimilarity.Text = "1";
            }
            else if (result > 100)
            {
                txtPhotoSimilarity.Text = "100";
            }
        }

        /// <summary>
        /// Reopens the popup when the example view closes and sets the flag, so the next button
        /// click closes it rather than opening it again.
        /// </summary>
        private void OnSuitablExampleClosing()
        {
            if (!FaceSearchPopup.IsOpen)
            {
                _IsPreviousOpen = true;
                FaceSearchPopup.IsOpen = true;
            }
            FaceSearchPopup.Focus();
        }

        /// <summary>
        /// Builds a fresh registration view model for the picked file, makes it the view model's
        /// RegistrationViewModel and PhotoFillterControl's DataContext, and wires its selection,
        /// similarity and rectangle events back to this control.
        /// </summary>
        private async void OnSelectPhoto(string fileName, Canvas imageCanvas, System.Windows.Shapes.Rectangle faceRectangle)
        {
            NewRegistrationViewModel registrationViewModel = new NewRegistrationViewModel(fileName, imageCanvas, SystemType.FaceRecognition);
            registrationViewModel.PhotoSimilarity = 1;
            ((FaceSearchViewModel)this.DataContext).RegistrationViewModel = registrationViewModel;
            registrationViewModel.IsLoadingDetectFace = false;
            registrationViewModel.IsUploadPhotoControl = true;
            DraroDex.Plugins.Logic.Common.Utilities.CurrentWatchlistTabIndex = 1;
            // The handlers are attached after TrackingImage, so they receive only events raised
            // after this call returns.
            registrationViewModel.TrackingImage(fileName, imageCanvas, faceRectangle);
            registrationViewModel.OnSelectImage += new NewRegistrationViewModel.OnSelectImageEventHandler(this.OnSelectImage);
            registrationViewModel.OnPhotoSimilarityValueChanged += new NewRegistrationViewModel.OnPhotoSimilarityValueChangedEventHandler(PhotoSimilarityValueChange);
            registrationViewModel.OnHandleDrawRectangle += new NewRegistrationViewModel.OnHandleDrawRectangleEventHandler(OnHandleDrawRectangle);
            this.PhotoFillterControl.DataContext = registrationViewModel;
            // StaysOpen is true for the first 200 ms after the popup opens, so an outside click in
            // that window does not close it; after that it closes on an outside click again. The
            // reset runs even when the popup was already open.
            if (!FaceSearchPopup.IsOpen)
            {
                _IsPreviousOpen = true;
                FaceSearchPopup.IsOpen = true;
                FaceSearchPopup.StaysOpen = true;
            }
            await Task.Delay(200);
            FaceSearchPopup.StaysOpen = false;
        }

        /// <summary>
        /// Copies a detected face into the photo search: the image, its JPEG base64 text and the
        /// parsed rectangle, where a value that fails to parse becomes 0. A null item does nothing;
        /// an exception, such as FaceImage not being a BitmapImage, is logged and skipped.
        /// </summary>
        private void OnSelectImage(DetectObject detectFaceItem)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
                {
                    FaceSearchViewModel viewModel = (FaceSearchViewModel)this.DataContext;
                    if (detectFaceItem != null)
                    {
                        viewModel.PhotoUpload = (BitmapImage)detectFaceItem.FaceImage;
                        viewModel.PhotoBase64String = BaseViewModel.ToBase64String(viewModel.PhotoUpload, ImageFormat.Jpeg);
                        int.TryParse(detectFaceItem.FaceCoordinateX, out int faceCoordinateX);
                        int.TryParse(detectFaceItem.FaceCoordinateY, out int faceCoordinateY);
                        int.TryParse(detectFaceItem.FaceWidth, out int faceWidth);
                        int.TryParse(detectFaceItem.FaceHeight, out int faceHeight);
                        viewModel.FaceCoordinateX = faceCoordinateX;
                        viewModel.FaceCoordinateY = faceCoordinateY;
                        viewModel.FaceWidth = faceWidth;
                        viewModel.FaceHeight = faceHeight;
                        viewModel.IsPhotoUploadEmpty = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The view model keeps similarity as text, so the int is turned into a string.
        /// </summary>
        private void PhotoSimilarityValueChange(int value)
        {
            if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
            {
                FaceSearchViewModel viewModel = (FaceSearchViewModel)this.DataContext;
                viewModel.PhotoSimilarity = value.ToString();
            }
        }

        /// <summary>
        /// Draws the face marker at 2.1 times the face size, moved left by 0.7 of its width and up
        /// by 0.7 of its height, then shifted by the image's canvas position. Width 100, left 300
        /// and image left 20 give width 210 and left 300 - 70 + 20 = 250, so the marker reaches 70
        /// past the face on the left and 40 on the right.
        /// </summary>
        private void OnHandleDrawRectangle(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            double faceRecWidth = rectWidth * 2.1;
            double faceRecHeight = rectHeight * 2.1;
            this.PhotoFillterControl.faceRecTangle.Width = faceRecWidth;
            this.PhotoFillterControl.faceRecTangle.Height = faceRecHeight;
            this.PhotoFillterControl.faceRecTangle.Stroke = System.Windows.Media.Brushes.White;
            this.PhotoFillterControl.faceRecTangle.StrokeThickness = 1;
            System.Windows.Controls.Canvas.SetLeft(this.PhotoFillterControl.faceRecTangle, (rectLeft - rectWidth * 0.7) + System.Windows.Controls.Canvas.GetLeft(this.PhotoFillterControl.SelectedImage));
            System.Windows.Controls.Canvas.SetTop(this.PhotoFillterControl.faceRecTangle, (rectTop - rectHeight * 0.7) + System.Windows.Controls.Canvas.GetTop(this.PhotoFillterControl.SelectedImage));
        }

        private void File_DragDrop(object sender, DragEventArgs e)
        {
            if (DataContext == null || DataContext.GetType() != typeof(FaceSearchViewModel))
                return;

            FaceSearchViewModel viewModel = (FaceSearchViewModel)this.DataContext;
            DataObject dataObject = (DataObject)e.Data;
            BaseThumbnail thumbnailSearchItem = (BaseThumbnail)dataObject.GetData(typeof(BaseThumbnail));
            // A dragged thumbnail only switches to tab 1 here; PhotoUpload_DragDrop fills in the
            // photo when it is dropped.
            if (thumbnailSearchItem != null)
            {
                viewModel.SelectedTab = 1;
            }
            else
            {
                var fileDrop = dataObject.GetFileDropList();

                if (fileDrop != null && fileDrop.Count > 0)
                {
                    // Only the first dropped file is checked; the extension test is
                    // case-insensitive because of ToLower.
                    string fileName = fileDrop[0];

                    // Only photo file
                    if (!(fileName.ToLower().EndsWith(".bmp") || fileName.ToLower().EndsWith(".jpg")
                        || fileName.ToLower().EndsWith(".jpeg") || fileName.ToLower().EndsWith(".png")
                        || fileName.ToLower().EndsWith(".webp")))
                        return;

                    // Puts the view model in photo-filter mode before opening the popup, so
                    // DrawingRectangleBorder below uses the photo-tab height.
                    viewModel.SelectedTab = 1;
                    viewModel.IsFilterByWatchlist = false;
                    viewModel.IsFilterByPhoto = true;
                    viewModel.IsOnFilterItem = true;

                    var tagObject = new ControlsObjectsToObjectConverter().Convert(new object[] { FaceRegisteredControl, null }, typeof(object), null, System.Globalization.CultureInfo.InvariantCulture);

                    // Setting the flag lets the next button click close this popup rather than
                    // reopen it.
                    if (!FaceSearchPopup.IsOpen)
                    {
                        _IsPreviousOpen = true;
                        FaceSearchPopup.IsOpen = true;
                    }
                    PhotoFillterControl.Focus();
                    PhotoFillterControl.IsHitTestVisible = true;
                    DrawingRectangleBorder();
                }
            }
        }

        /// <summary>
        /// Passes the clear on to PhotoFillterControl.
        /// </summary>
        public void ClearUploadPhoto()
        {
            this.PhotoFillterControl.ClearUploadPhoto();
        }

        /// <summary>
        /// Raises Click on the popup button, so a click on this grid goes through
        /// FacePopupButton_Click and its toggle.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.FaceSearchButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Waits 200 ms before touching the flag. If the button click that closed the popup runs in
        /// that time, it still sees the flag set and takes its close branch, so the popup stays
        /// closed; this handler then finds the flag already cleared and leaves it.
        /// </summary>
        private async void FaceSearchPopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                FaceSearchPopup.IsOpen = false;
            }
            // Runs on a thread-pool thread, and ClearFaceRegistered sends its work back to the UI
            // dispatcher.
            await Task.Run(ClearFaceRegistered);
        }

        /// <summary>
        /// Same click forwarding as Grid_PreviewMouseLeftButtonUp, for the face section.
        /// </summary>
        private void SectionFace_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.FaceSearchButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Sets the view model's hover flag on enter; MouseLeave clears it.
        /// </summary>
        private void FaceFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            var viewModel = this.DataContext as FaceSearchViewModel;
            if (viewModel != null)
            {
                viewModel.IsMouseEnter = true;
            }
        }

        private void FaceFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            var viewModel = this.DataContext as FaceSearchViewModel;
            if (viewModel != null)
            {
                viewModel.IsMouseEnter = false;
            }
        }

        /// <summary>
        /// Clears the flag before closing, so FaceSearchPopup_Closed finds nothing to reset and
        /// only clears the list.
        /// </summary>
        private async void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            _IsPreviousOpen = false;
            FaceSearchPopup.IsOpen = false;
            await Task.Run(ClearFaceRegistered);
        }

        /// <summary>
        /// Works through Dispatcher.Invoke because it changes view-model state bound to the UI, and
        /// callers run it from Task.Run. It acts only on the watchlist tab: it resets the zoom
        /// value, empties FaceRegisteredList, clears the loading flag and calls
        /// FaceRegisteredSearchResult(false).
        /// </summary>
        private void ClearFaceRegistered()
        {
            Application.Current.Dispatcher.Invoke(() =>
             {
                 var viewModel = this.DataContext as FaceSearchViewModel;
                 if (viewModel == null || viewModel.SelectedTab != 0)
                     return;
                 ConditionSearchViewModel conditionSearch = viewModel.ConditionSearchModel;
                 conditionSearch.ZoomValue = 7;
                 if (conditionSearch.FaceRegisteredList != null && conditionSearch.FaceRegisteredList.Any())
                     conditionSearch.FaceRegisteredList.Clear();
                 conditionSearch.IsLoadingDataFaceRegistered = false;
                 conditionSearch.FaceRegisteredSearchResult(false);
             });
        }

        #region IDisposable Support
        /// <summary>
        /// Unhooks the PhotoFillterControl events before that control is set to null, then clears
        /// both child DataContexts, disposes the view model only when its type is exactly
        /// FaceSearchViewModel, and clears this DataContext.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    this.PhotoFillterControl.OnSuitableExampleClosing -= OnSuitablExampleClosing;
                    this.PhotoFillterControl.OnSelectPhoto -= OnSelectPhoto;
                    if (this.FaceRegisteredControl != null)
                    {
                        this.FaceRegisteredControl.DataContext = null;
                        this.FaceRegisteredControl = null;
                    }
                    if (this.PhotoFillterControl != null)
                    {
                        this.PhotoFillterControl.DataContext = null;
                        this.PhotoFillterControl = null;
                    }
                    if (DataContext != null && DataContext.GetType() == typeof(FaceSearchViewModel))
                        ((FaceSearchViewModel)this.DataContext).Dispose();
                    this.DataContext = null;
                }
            }
            // Set outside the check, so any call, even with disposing false, makes later calls do
            // nothing.
            _DisposedValue = true;
        }

        /// <summary>
        /// Runs the managed cleanup and tells the garbage collector not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
