/*
 * Drives a WPF people watchlist screen that sits on top of a shared CameraSearchViewModel passed
 * in by the owner. On first load it builds a PeoplewatchlistViewModel from the names of servers
 * whose cameras report a people capability. It hooks the view model's callbacks back into this
 * control, loads matching data while the body is dimmed and disabled, and then restores the body.
 * Mouse-wheel input is forwarded to the embedded camera and map lists according to stop-scroll
 * flags that the embedded camera search control sets through callbacks. The photo flow runs from
 * UploadPictureControl through OnSelectPhoto and OnSelectImage, and ends with detection
 * coordinates written into the view model's RelationThumbnailParam. Dispose unhooks those
 * callbacks and disposes the view model.
 */
namespace DraroDex.Plugins.UI.Common.Views
{
    using DraroDex.Plugins.Logic.Common;
    using DraroDex.Plugins.Logic.Common.Common.Utitlity;
    using static DraroDex.Plugins.Logic.Common.Constants;
    using DraroDex.Plugins.Logic.Common.Models;
    using DraroDex.Plugins.Logic.Common.Models.Class;
    using DraroDex.Plugins.Logic.Common.Properties;
    using DraroDex.Plugins.Logic.Common.ViewModels;
    using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
    using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
    using DraroDex.Plugins.UI.Common.Views.UserControls;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using UI.Common.Views;

    public partial class PeopleWatchlistControl : UserControl
    {
        /// <summary>
        /// Created in InitializeScreen, so it stays null until the control has loaded, and Dispose
        /// sets it back to null.
        /// </summary>
        private PeoplewatchlistViewModel _ViewModel;
        /// <summary>
        /// Supplies the server list for GetMultiAIServerForPeople, and is handed to the view model
        /// whenever it raises OnHandleGetCameraSearchViewModel.
        /// </summary>
        private readonly CameraSearchViewModel _CameraPeopleWatchlist;
        /// <summary>
        /// A new upload dialog is created on every InitUploadPhotoControl call, and the photo
        /// callbacks always write into whichever instance is current.
        /// </summary>
        private UploadPictureControl PeopleFillterControl;

        /// <summary>
        /// Only stores the shared camera search model. All view-model setup waits for the Loaded
        /// event, because it needs the named XAML elements and a live visual tree.
        /// </summary>
        public PeopleWatchlistControl(CameraSearchViewModel cameraSearchViewModel)
        {
            this.InitializeComponent();
            this.Loaded += this.Window_Loaded;
            this._CameraPeopleWatchlist = cameraSearchViewModel;
        }

        /// <summary>
        /// The lambda discards the Task from InitializeScreen. Invoke therefore returns once that
        /// method reaches its first await, and the handler unsubscribes while the server load may
        /// still be running.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.InitializeScreen();
            });

            // Unsubscribing makes initialisation run once, even if the control is later unloaded
            // and loaded again.
            this.Loaded -= this.Window_Loaded;
        }

        /// <summary>
        /// The order matters here: the view-model callbacks are wired, then the view model is
        /// bound, the body is locked, data is fetched, and only then is the default server opened.
        /// </summary>
        private async Task InitializeScreen()
        {
            try
            {
                // The view model receives only the server names filtered for people capability; an
                // empty list is passed when none qualify.
                this._ViewModel = new PeoplewatchlistViewModel(this.GetMultiAIServerForPeople());

                // These callbacks are attached before DataContext is set and before the load, so
                // the view model can already ask for the camera search model and request a rebind
                // while it initialises.
                this._ViewModel.OnHandleGetCameraSearchViewModel += this.GetCameraSearchViewModel;
                this._ViewModel.OnHandleUpdateCameraSearchDataContext += this.AddHandlerForCameraLayoutPeople;
                this.DataContext = this._ViewModel;

                // The body is made half transparent and disabled, so the user cannot edit while
                // GetPeopleMatchingFromServer is awaited.
                this._ViewModel.IsLoadingProgress = true;
                this.gridBody.Opacity = 0.5;
                this.gridBody.IsEnabled = false;
                await this._ViewModel.GetPeopleMatchingFromServer();

                // Runs only after matching data has arrived, so opening the default server works
                // on loaded data.
                this._ViewModel.OpenDefaultAIServerSelected();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and nothing is rethrown, so a failed load
                // leaves an empty but usable screen.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs on success and on failure alike, so the body never stays dimmed or
                // disabled.
                this.gridBody.Opacity = 1;
                this.gridBody.IsEnabled = true;
                this._ViewModel.IsLoadingProgress = false;
                // The list contents have just changed, so the viewport is recalculated here and
                // not only on size changes.
                this.UpdatePeopleWatchlistListViewport();
            }
        }

        /// <summary>
        /// Marking the preview event handled keeps the server item from receiving the mouse-up,
        /// which blocks the selection while edits are unsaved.
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.CanChangeServer())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses an exact type comparison, so a subclass of PeoplewatchlistViewModel would be
        /// treated as having no unsaved data. When IsChangedData is set it shows the
        /// unsaved-changes dialog and returns false.
        /// </summary>
        public bool CanChangeServer()
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                if (((PeoplewatchlistViewModel)this.DataContext).IsChangedData)
                {
                    MessageBoxHub.ShowDialog(Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty, MessageLayoutType.Ok, null, true, null, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lets wheel input reach the inner camera and map lists, which would otherwise not scroll
        /// while the pointer is over this outer ScrollViewer.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                var owner = (ScrollViewer)sender;
                if (owner != null)
                {
                    // Debug.Print is compiled only into DEBUG builds, so this trace has no effect
                    // in release builds.
                    Debug.Print("SrollFlag changed: " + ((PeoplewatchlistViewModel)this.DataContext).StopParentScrollCameraList);
                    // Forwards unless the container, camera and map-list flags are all set. For
                    // example, with container true, camera true and map false, the first part is
                    // false but the second is true, so the event is forwarded. With all three
                    // true, nothing is forwarded and the outer viewer scrolls normally.
                    if (!(((PeoplewatchlistViewModel)this.DataContext).StopParentScrollMapContainer && ((PeoplewatchlistViewModel)this.DataContext).StopParentScrollCameraList) || !((PeoplewatchlistViewModel)this.DataContext).StopParentScrollMapList)
                    {
                        // Marking the original event handled stops the outer viewer from also
                        // scrolling by the same delta.
                        e.Handled = true;
                        // Each inner list is raised its own event args object, so the camera
                        // list marking its args handled does not stop the map list.
                        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                        {
                            RoutedEvent = UIElement.MouseWheelEvent,
                            Source = sender
                        };

                        // The camera list receives the wheel only while its flag says the parent
                        // should not take over scrolling.
                        if (!((PeoplewatchlistViewModel)this.DataContext).StopParentScrollCameraList)
                        {
                            // Finds the first ScrollViewer inside the side list's visual tree.
                            // This can be null before the template is applied, which is why the
                            // call is guarded.
                            var scrollCameraList = Utilities.FindVisualChild<ScrollViewer>(this.CameraSearchPeopleWatchlist.CameraSideList);
                            if (scrollCameraList != null)
                            {
                                scrollCameraList.RaiseEvent(eventArg);
                            }
                        }

                        if (!((PeoplewatchlistViewModel)this.DataContext).StopParentScrollMapList)
                        {
                            var scrollMapList = Utilities.FindVisualChild<ScrollViewer>(this.CameraSearchPeopleWatchlist.MapContainerList);
                            if (scrollMapList != null)
                            {
                                scrollMapList.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                                {
                                    RoutedEvent = UIElement.MouseWheelEvent,
                                    Source = sender
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the view model through OnHandleUpdateCameraSearchDataContext. It rebinds the
        /// embedded camera search control to CameraPeopleWatchlistModel and routes that control's
        /// layout, border and scroll callbacks to this class.
        /// </summary>
        private void AddHandlerForCameraLayoutPeople()
        {
            this.CameraSearchPeopleWatchlist.DataContext = this._ViewModel.CameraPeopleWatchlistModel;
            this.CameraSearchPeopleWatchlist.OnHandleRenderPositionLayout += this.GetRenderPositionScreenPeople;
            this.CameraSearchPeopleWatchlist.OnHandleUpdateBorderBrushColor += this.UpdateborderThicknessPeople;
            this.CameraSearchPeopleWatchlist.OnHandleStopParentScrollForCamera += this.StopScrollCameraListPeople;
            this.CameraSearchPeopleWatchlist.OnHandleStopParentScrollForMapList += this.StopScrollMapLocationListPeolple;
        }

        /// <summary>
        /// The view model asks for the shared camera search model through a ref callback, and this
        /// fills in the instance given to the constructor.
        /// </summary>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchViewModel)
        {
            cameraSearchViewModel = this._CameraPeopleWatchlist;
        }

        /// <summary>
        /// Places a popup beside the embedded camera search control. Example: screen X 0 and width
        /// 1920, control X 300 and ActualWidth 400, so x is 700. A body width of 1500 would end at
        /// 2200, so the width is cut to 1920 - 700 = 1220.
        /// </summary>
        private void GetRenderPositionScreenPeople(ref Rect rect)
        {
            Rect gridCameraSearch = Utilities.GetAbsolutePlacement(this.gridBody, true);

            // area camera
            Rect cameraSearchPeopleWatchlist = Utilities.GetAbsolutePlacement(this.CameraSearchPeopleWatchlist, false);
            // The popup starts at the right edge of the embedded camera search control and takes
            // its top and height from gridBody.
            double xPopUp = cameraSearchPeopleWatchlist.X + this.CameraSearchPeopleWatchlist.ActualWidth;
            double wPopUp = gridCameraSearch.Width;
            System.Windows.Forms.Screen screen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            if (screen.Bounds.X + screen.Bounds.Width < xPopUp + wPopUp)
            {
                // Math.Max keeps the width at zero instead of negative when the popup's left edge
                // is already past the screen's right edge.
                wPopUp = Math.Max(0, screen.Bounds.X + screen.Bounds.Width - xPopUp);
            }

            rect = new Rect(xPopUp, gridCameraSearch.Y, wPopUp, gridCameraSearch.Height);
        }

        /// <summary>
        /// The filterControl argument is ignored; only the open state decides between the click
        /// border and the mouse-out border.
        /// </summary>
        private void UpdateborderThicknessPeople(bool IsOpenPopup, FilterSearchItemType filterControl)
        {
            this._ViewModel.CameraPeopleWatchlistModel.CameraBorderthickness = IsOpenPopup ? FilterBorderThicknessStyle.MouseClickBorder : FilterBorderThicknessStyle.MouseOutBorder;
        }

        /// <summary>
        /// Stores the flag that ScrollViewer_PreviewMouseWheel reads to decide whether the camera
        /// list gets forwarded wheel events.
        /// </summary>
        private void StopScrollCameraListPeople(bool stopParentScroll)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                ((PeoplewatchlistViewModel)this.DataContext).StopParentScrollCameraList = stopParentScroll;
            }
        }

        /// <summary>
        /// Stores the flag that ScrollViewer_PreviewMouseWheel reads to decide whether the map list
        /// gets forwarded wheel events.
        /// </summary>
        private void StopScrollMapLocationListPeolple(bool stopParentScroll)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                ((PeoplewatchlistViewModel)this.DataContext).StopParentScrollMapList = stopParentScroll;
            }
        }

        /// <summary>
        /// Returns the name of each server that has at least one camera whose Capability contains
        /// the lowercased name of SystemType.People. The list is empty when the camera search model
        /// or its Servers is null.
        /// </summary>
        public List<string> GetMultiAIServerForPeople()
        {
            var lstAiServer = new List<string>();
            bool checkAIServer;
            try
            {
                if (this._CameraPeopleWatchlist != null && this._CameraPeopleWatchlist.Servers != null)
                {
                    foreach (ServerViewModel server in this._CameraPeopleWatchlist.Servers)
                    {
                        // Any stops at the first matching camera, so each server is added at most
                        // once from this loop.
                        checkAIServer = server.CameraInfo.Any(a => a.Capability.Contains(SystemType.People.ToString().ToLower()));
                        if (checkAIServer)
                        {
                            lstAiServer.Add(server.ServerName);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // Clearing on an exception means callers get either a complete result or an empty
                // list, never a partial one.
                lstAiServer.Clear();
            }

            return lstAiServer;
        }

        private void PeopleImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.InitUploadPhotoControl();
        }

        private void PhotoPeopleWatchlist_Click(object sender, RoutedEventArgs e)
        {
            this.InitUploadPhotoControl();
        }

        /// <summary>
        /// Opens the upload dialog for the people watchlist. It first checks that the selected item
        /// has no MatchingListId and that the user confirms replacing selected features. It then
        /// restores the layout of any earlier registration, or resets the dialog when there is no
        /// preview image, and finally subscribes OnSelectPhoto and shows the dialog.
        /// </summary>
        public void InitUploadPhotoControl()
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                this.PeopleFillterControl = new UploadPictureControl(SystemType.People);

                var viewModel = (PeoplewatchlistViewModel)this.DataContext;
                // An item that already has a MatchingListId keeps its photo, so the dialog is not
                // opened for it.
                if (viewModel != null && viewModel.PeopleItemSelected != null && !string.IsNullOrEmpty(viewModel.PeopleItemSelected.MatchingListId))
                {
                    return;
                }

                // When feature items are selected, the user must confirm, because choosing a new
                // photo replaces them.
                if (viewModel.HasFeatureItemSelected())
                {
                    var lstMessage = new List<Messages>
                    {
                        new Messages(string.Format(Logic.Common.Properties.Resources.ImageDetectedWarningMessage, Environment.NewLine), MessageAlignment.MiddleCentre, MessageFontWeight.Bold, 16, 0, 0, 0, 0),
                    };
                    var messageResult = MessageBoxHub.ShowDialog(lstMessage, MessageLayoutType.YesNo, Logic.Common.Properties.Resources.YesContinue);
                    // Only an explicit Yes continues; No and Cancel both leave without showing the
                    // dialog.
                    if (messageResult == MessageConfirmAction.No || messageResult == MessageConfirmAction.Cancel)
                    {
                        return;
                    }
                }

                // All three no-detection labels get the people wording instead of the dialog's
                // defaults.
                this.PeopleFillterControl.lblNoDetected1.Text = Logic.Common.Properties.Resources.NoPeopleDetected;
                this.PeopleFillterControl.lblNoDetected2.Text = Logic.Common.Properties.Resources.NoPeopleDetected;
                this.PeopleFillterControl.lblNoDetected3.Text = Logic.Common.Properties.Resources.NoPeopleDetected;

                if (viewModel.RegistrationViewModel == null)
                {
                    // An empty registration is created and kept on the watchlist view model, so
                    // the next opening takes the restore branch.
                    viewModel.RegistrationViewModel = new NewRegistrationViewModel();
                    this.PeopleFillterControl.DataContext = viewModel.RegistrationViewModel;
                }
                else
                {
                    // Restores the earlier session: the selection rectangle size comes from the
                    // stored registration values.
                    this.PeopleFillterControl.DataContext = viewModel.RegistrationViewModel;
                    this.PeopleFillterControl.imageRecTangle.Width = viewModel.RegistrationViewModel.RectangleWidth;
                    this.PeopleFillterControl.imageRecTangle.Height = viewModel.RegistrationViewModel.RectangleHeight;

                    // A missing preview image counts as size 0, so the margin below becomes half
                    // the canvas size.
                    var zeroHeight = viewModel.RegistrationViewModel.PreviewImage?.Height == null ? 0 : viewModel.RegistrationViewModel.PreviewImage?.Height;
                    var zeroWidth = viewModel.RegistrationViewModel.PreviewImage?.Width == null ? 0 : viewModel.RegistrationViewModel.PreviewImage?.Width;

                    // Centres the image in the canvas. Example: canvas height 400 and image height
                    // 300 give a top margin of 50. The stored rectangle is relative to the image,
                    // so it is shifted by this margin.
                    double? imageMarginTop = (this.PeopleFillterControl.imageCanvas.Height - zeroHeight) / 2;
                    double? imageMarginLeft = (this.PeopleFillterControl.imageCanvas.Width - zeroWidth) / 2;

                    Canvas.SetLeft(this.PeopleFillterControl.imageRecTangle, viewModel.RegistrationViewModel.RectangleLeft + (double)imageMarginLeft);
                    Canvas.SetTop(this.PeopleFillterControl.imageRecTangle, viewModel.RegistrationViewModel.RectangleTop + (double)imageMarginTop);

                    // Zoom is reset to 7 and 0.5 each time the dialog reopens, and the slider
                    // below is set to the same 7 so both agree.
                    viewModel.RegistrationViewModel.ZoomValue = 7;
                    viewModel.RegistrationViewModel.ZoomImage = 0.5;

                    this.PeopleFillterControl.lblSelectedImageRespondingMessage.Text = viewModel.RegistrationViewModel.DetectImageWarningMessage;
                    this.PeopleFillterControl.SelectedImage.Visibility = Visibility.Visible;

                    // Hides the drag-and-drop and upload prompts, because an image is already
                    // shown.
                    this.PeopleFillterControl.imageDrag.Visibility = Visibility.Collapsed;
                    this.PeopleFillterControl.bd_Drag.Visibility = Visibility.Collapsed;
                    this.PeopleFillterControl.bd_SupportText.Visibility = Visibility.Collapsed;
                    this.PeopleFillterControl.UploadFile.Visibility = Visibility.Collapsed;
                    this.PeopleFillterControl.SliderImage.Value = 7;
                }

                if (((PeoplewatchlistViewModel)this.DataContext).RegistrationViewModel == null || ((PeoplewatchlistViewModel)this.DataContext).RegistrationViewModel.PreviewImage == null)
                {
                    // Raising Clear All's click resets the dialog through its own handler, and the
                    // threshold slider then starts at 1.
                    this.PeopleFillterControl.btnClearAll.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    this.PeopleFillterControl.SliderThreshold.Value = 1;
                }
            }

            // The photo callback is attached right before the modal dialog is shown, on the
            // instance created at the start of this method.
            this.PeopleFillterControl.OnSelectPhoto += this.OnSelectPhoto;
            Utilities.ShowDialog(this.PeopleFillterControl);
        }

        /// <summary>
        /// Replaces any earlier registration with a new one built from the chosen file and canvas,
        /// starting at similarity 1. It runs TrackingImage and rebinds the dialog to the new
        /// registration.
        /// </summary>
        private void OnSelectPhoto(string fileName, Canvas imageCanvas, Rectangle faceRectangle)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                var registrationViewModel = new NewRegistrationViewModel(fileName, imageCanvas, SystemType.People);
                ((PeoplewatchlistViewModel)this.DataContext).RegistrationViewModel = registrationViewModel;
                registrationViewModel.PhotoSimilarity = 1;
                registrationViewModel.IsLoadingDetectFace = false;
                Utilities.CurrentWatchlistTabIndex = 0;

                // The handlers below are attached after TrackingImage returns, so only events
                // raised afterwards reach this control.
                registrationViewModel.TrackingImage(fileName, imageCanvas, faceRectangle);

                registrationViewModel.OnSelectImage += this.OnSelectImage;
                registrationViewModel.OnHandleVisibleWarningMessageV2 += this.OnHandleVisibleWarningMessage;
                registrationViewModel.OnHandleDrawRectangle += this.OnHandleDrawRectangle;

                this.PeopleFillterControl.DataContext = registrationViewModel;
            }
        }

        /// <summary>
        /// Handles the user's pick among the detected people. A null item or an empty base64 image
        /// is ignored and leaves the dialog open. Otherwise it closes the dialog, runs detection on
        /// the picked image, and stores its body boxes and image as the first relation thumbnail.
        /// </summary>
        private void OnSelectImage(DetectObject detectPeopleItem)
        {
            if (detectPeopleItem == null || string.IsNullOrEmpty(detectPeopleItem.Base64DetectFaceItem))
            {
                return;
            }

            if (this.DataContext != null && this.DataContext.GetType() == typeof(PeoplewatchlistViewModel))
            {
                this.PeopleFillterControl.Close();

                PeoplewatchlistViewModel viewModel = (PeoplewatchlistViewModel)this.DataContext;

                if (viewModel.PeopleItemSelected != null)
                {
                    // DeselectAllFeatureItem can change IsEnableMatching, so the value is saved
                    // and put back afterwards.
                    var enableMatching = viewModel.IsEnableMatching;
                    viewModel.DeselectAllFeatureItem(viewModel.PeopleItemSelected, false);
                    viewModel.IsEnableMatching = enableMatching;
                }

                if (viewModel.RelationThumbnailParam == null)
                {
                    // Created lazily on the first pick and reused on later picks, so only its
                    // first item is overwritten.
                    viewModel.RelationThumbnailParam = new RelationThumbnailParam(SystemType.People);
                }

                // Get thumbnail
                string base64DetectItem = detectPeopleItem.Base64DetectFaceItem;
                var thumbnail = Convert.FromBase64String(base64DetectItem);
                string path = string.Empty;
                using (var memoryStream = new MemoryStream(thumbnail))
                {
                    using (var image = System.Drawing.Image.FromStream(memoryStream))
                    {
                        // A fixed file name in the temporary directory is overwritten on every
                        // pick, and it is written as PNG whatever the source format was.
                        path = System.IO.Path.Combine(Utilities.GetTemproraryFileDirectory(), "selectedImage.png");
                        image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }

                // Detection reads the image from disk by path, so the file must exist until this
                // call returns; it is deleted right after.
                var response = CODHelper.GetDetectData(path);

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // A null result leaves people as null, so the clearing branch runs.
                var thumbnailResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Logic.Common.Domain.Response.MatchingResponse.AnalyticImageResponse>(response);
                Logic.Common.Domain.Response.MatchingResponse.AnalyticImageItemResponse people = null;
                if (thumbnailResponse != null)
                {
                    // Takes the first thumbnail whose Lable equals the integer value of
                    // SystemType.People; any others are ignored.
                    people = thumbnailResponse.AnalyticThumbnails.FirstOrDefault(x => x.Lable == (int)SystemType.People);
                }

                if (people != null)
                {
                    // Boxes are stored as strings, with width and height taken as max minus min.
                    // For example, UpShotXMin 10 and UpShotXMax 110 give a width of "100".
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX = people.UpShotXMin.ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY = people.UpShotYMin.ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height = (people.UpshotYMax - people.UpShotYMin).ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width = (people.UpShotXMax - people.UpShotXMin).ToString();

                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX = people.XMin.ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY = people.YMin.ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width = (people.XMax - people.XMin).ToString();
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height = (people.YMax - people.YMin).ToString();
                }
                else
                {
                    // With no people detection, all box fields are cleared, so coordinates from an
                    // earlier pick do not remain.
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width = null;

                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width = null;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height = null;
                }

                viewModel.RelationThumbnailParam.RelationThumbnailItem1.Base64RelationThumbnaiItem = detectPeopleItem.Base64DetectFaceItem;
                // This is a direct cast, so FaceImage must be a BitmapImage or it throws
                // InvalidCastException.
                viewModel.RelationThumbnailParam.RelationThumbnailItem1.RelationThumbnaiItem = (System.Windows.Media.Imaging.BitmapImage)detectPeopleItem.FaceImage;

                viewModel.ImagePeopleThumbnail = detectPeopleItem.FaceImage;
                viewModel.HasImagePeopleThumbnail = true;

                // Runs after the thumbnail fields are filled, so it sees the new boxes and image.
                viewModel.SetAttributeThumbnailItem(viewModel.RelationThumbnailParam.RelationThumbnailItem1);
            }
        }

        private void OnHandleVisibleWarningMessage(string message)

        {
            // The text goes to whichever upload dialog is current, the one created by the latest
            // InitUploadPhotoControl.
            this.PeopleFillterControl.lblSelectedImageRespondingMessage.Text = message;
        }

        /// <summary>
        /// The rectangle values are relative to the image, so they are offset by the SelectedImage
        /// position on the dialog canvas.
        /// </summary>
        private void OnHandleDrawRectangle(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            this.PeopleFillterControl.imageRecTangle.Width = rectWidth;
            this.PeopleFillterControl.imageRecTangle.Height = rectHeight;
            Canvas.SetLeft(this.PeopleFillterControl.imageRecTangle, rectLeft + Canvas.GetLeft(this.PeopleFillterControl.SelectedImage));
            Canvas.SetTop(this.PeopleFillterControl.imageRecTangle, rectTop + Canvas.GetTop(this.PeopleFillterControl.SelectedImage));
        }

        private void imageCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.InitUploadPhotoControl();
        }

        private void Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is PeoplewatchlistViewModel viewModel)
            {
                // Toggles the colour-only option on each click of the border.
                viewModel.IsColorImageOnly = !viewModel.IsColorImageOnly;
            }
        }

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is PeoplewatchlistViewModel viewModel)
            {
                // Toggles the expired-date option on each click of the text.
                viewModel.IsCheckedExpiredDate = !viewModel.IsCheckedExpiredDate;
            }
        }

        private void listBox_Item_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdatePeopleWatchlistListViewport();
        }

        private void gridBody_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdatePeopleWatchlistListViewport();
        }

        private void UpdatePeopleWatchlistListViewport()
        {
            // Size events can fire before load or before the named elements exist; in those cases
            // the viewport update is skipped.
            if (!this.IsLoaded || this.listBox_Item == null || this.gridBody == null)
            {
                return;
            }

            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.UpdateWatchlistListViewport(this.gridBody, this.listBox_Item, 10, null);
        }

        #region IDisposable Support
        /// <summary>
        /// Set after the first Dispose call, so further calls do nothing.
        /// </summary>
        private bool _DisposedValue = false;

        /// <summary>
        /// Only a disposing call unhooks the embedded control's callbacks and the view model's
        /// callbacks, then disposes the view model and drops it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    if (this.CameraSearchPeopleWatchlist != null)
                    {
                        this.CameraSearchPeopleWatchlist.OnHandleRenderPositionLayout -= this.GetRenderPositionScreenPeople;
                        this.CameraSearchPeopleWatchlist.OnHandleUpdateBorderBrushColor -= this.UpdateborderThicknessPeople;
                        this.CameraSearchPeopleWatchlist.OnHandleStopParentScrollForCamera -= this.StopScrollCameraListPeople;
                        this.CameraSearchPeopleWatchlist.OnHandleStopParentScrollForMapList -= this.StopScrollMapLocationListPeolple;
                    }

                    if (this._ViewModel != null)
                    {
                        this._ViewModel.OnHandleGetCameraSearchViewModel -= this.GetCameraSearchViewModel;
                        this._ViewModel.OnHandleUpdateCameraSearchDataContext -= this.AddHandlerForCameraLayoutPeople;
                        this._ViewModel.Dispose();
                        this._ViewModel = null;
                    }
                }
            }

            // Set on both paths, so a call with disposing false also marks the control as
            // disposed.
            this._DisposedValue = true;
        }

        public void Dispose()
        {
            // The public entry always takes the managed cleanup path.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
