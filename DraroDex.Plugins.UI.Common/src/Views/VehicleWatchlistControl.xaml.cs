/*
 * Hosts the vehicle watchlist screen: when first loaded it builds a VehicleWatchlistViewModel for
 * the servers with LPR cameras, binds it as DataContext and loads the matching list from the
 * server while the body grid is dimmed and disabled. The view model raises events back into the
 * control to fetch the shared CameraSearchViewModel given to the constructor and to bind the
 * embedded camera search control, whose layout, border and scroll events the control then handles.
 * Mouse wheel input over the body is forwarded to the camera and map lists inside that embedded
 * control, depending on three stop flags kept on the view model. The photo upload dialog is opened
 * from the vehicle image or photo button and its results flow back through OnSelectPhoto and
 * OnSelectImage into the view model's thumbnail parameters. Dispose detaches every handler this
 * control added and disposes the view model.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Microsoft.VisualBasic.Devices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Utilities = DraroDex.Plugins.Logic.Common.Utilities;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for VehicleWatchlistControl.xaml
    /// </summary>
    public partial class VehicleWatchlistControl : UserControl
    {
        #region Field

        /// <summary>
        /// Set by Dispose(bool) so that later calls do nothing.
        /// </summary>
        bool _DisposedValue;

        #endregion Field

        #region Define variables

        /// <summary>
        /// Created in InitializeScreen and normally the same object as DataContext; kept separately
        /// so Dispose can still detach its events after DataContext is cleared.
        /// </summary>
        VehicleWatchlistViewModel _ViewModel;
        /// <summary>
        /// Shared camera search view model from the constructor; it supplies the server list for
        /// GetMultiAIServerForVehicle and is handed to the view model through
        /// GetCameraSearchViewModel.
        /// </summary>
        CameraSearchViewModel _CameraVehicleWatchlist = null;
        /// <summary>
        /// Upload dialog from the latest InitUploadPhotoControl call; the photo, draw and warning
        /// callbacks write to whichever instance this field holds.
        /// </summary>
        UploadPictureControl VehicleFillterControl;

        #endregion Define variables

        #region Constructor

        /// <summary>
        /// Setup is deferred to the first Loaded event, because InitializeScreen works on named
        /// elements such as gridBody and reads IsLoaded through UpdateWatchlistListViewport.
        /// </summary>
        public VehicleWatchlistControl(CameraSearchViewModel cameraSearchViewModel)
        {
            InitializeComponent();
            this.Loaded += Window_Loaded;
            _CameraVehicleWatchlist = cameraSearchViewModel;
        }

        #endregion Constructor

        #region Methods

        #region IDisposable method

        /// <summary>
        /// Detaches from the embedded camera search control the four handlers that
        /// AddHandlerForCameraLayout attached, then disposes the view model. The _DisposedValue
        /// guard turns any later call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!_DisposedValue)
                {
                    if (disposing)
                    {
                        if (CameraSearchVehicleWatchlist != null)
                        {
                            CameraSearchVehicleWatchlist.OnHandleRenderPositionLayout -= GetRenderPositionScreen;

                            CameraSearchVehicleWatchlist.OnHandleUpdateBorderBrushColor -= UpdateborderThickness;
                            CameraSearchVehicleWatchlist.OnHandleStopParentScrollForCamera -= StopScrollCameraList;
                            CameraSearchVehicleWatchlist.OnHandleStopParentScrollForMapList -= StopScrollMapLocationList;
                        }
                        // GetType() == typeof(...) is an exact type test, so a view model of a
                        // derived type would not pass here or in the other handlers that use the
                        // same check.
                        if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
                        {
                            ((VehicleWatchlistViewModel)DataContext).Dispose();
                            DataContext = null;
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
                // Set even when disposing is false, so a later Dispose(true) would not release
                // anything.
                _DisposedValue = true;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Public entry point; suppressing finalization is harmless even though no finalizer is
        /// declared in this class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable method

        /// <summary>
        /// The handler removes itself, so the screen is set up only on the first Loaded, even if
        /// the control is unloaded and loaded again.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The lambda drops the Task returned by InitializeScreen, so Invoke returns once the
            // method reaches its first await (the server fetch), not when loading has finished.
            // Exceptions are caught inside InitializeScreen.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                InitializeScreen();
            }));
            this.Loaded -= Window_Loaded;
        }
        /// <summary>
        /// The order matters: the view model's events are subscribed before it becomes the
        /// DataContext and before the fetch, so callbacks raised during loading already reach this
        /// control.
        /// </summary>
        private async Task InitializeScreen()
        {
            try
            {
                _ViewModel = new VehicleWatchlistViewModel(GetMultiAIServerForVehicle());
                _ViewModel.OnHandleGetCameraSearchViewModel += GetCameraSearchViewModel;
                _ViewModel.OnHandleUpdateCameraSearchDataContext += AddHandlerForCameraLayout;
                this.DataContext = _ViewModel;

                // The grid is dimmed to half opacity and disabled during the server call; the
                // finally block restores it whether the call succeeds or throws.
                _ViewModel.IsLoadingProgress = true;

                gridBody.Opacity = 0.5;
                gridBody.IsEnabled = false;

                await _ViewModel.GetVehicleMatchingFromServer();

                // Runs only after the matching list has arrived from the server.
                _ViewModel.OpenDefaultAIServerSelected();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                gridBody.Opacity = 1.0d;
                gridBody.IsEnabled = true;

                _ViewModel.IsLoadingProgress = false;
                // The list viewport is resized once the data is present, because the SizeChanged
                // handlers may have run earlier while the list was still empty.
                UpdateWatchlistListViewport();
            }
        }
        /// <summary>
        /// Answers the view model's request through a ref parameter and hands back the camera
        /// search view model given to the constructor.
        /// </summary>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            cameraSearchModel = _CameraVehicleWatchlist;
        }
        /// <summary>
        /// Returns the ServerName of each server with at least one camera whose Capability string
        /// contains the lowercased LPR system type name. Server order is kept and duplicate names
        /// are not removed. For example, servers A (cameras "lpr,face") and B (camera "face") give
        /// ["A"]. If the camera search view model or its Servers is null, the result is empty.
        /// </summary>
        private List<string> GetMultiAIServerForVehicle()
        {
            List<string> listServerForFace = new List<string>();
            bool isCheckServerCapability;
            try
            {
                if (_CameraVehicleWatchlist != null && _CameraVehicleWatchlist.Servers != null)
                {
                    foreach (var server in _CameraVehicleWatchlist.Servers)
                    {
                        isCheckServerCapability = server.CameraInfo.Any(a => a.Capability.Contains(SystemType.LPR.ToString().ToLower()));
                        if (isCheckServerCapability)
                        {
                            listServerForFace.Add(server.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                // On any exception the names gathered so far are thrown away, so the caller gets
                // an empty list and never a partial one.
                listServerForFace.Clear();
            }
            return listServerForFace;
        }
        /// <summary>
        /// Marshals to this control's dispatcher because the view model may raise the event from
        /// another thread. Binds the embedded camera search control to the view model's
        /// CameraVehicleWatchlistModel and attaches the four handlers that Dispose removes.
        /// </summary>
        private void AddHandlerForCameraLayout()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (_ViewModel != null)
                {
                    CameraSearchVehicleWatchlist.DataContext = _ViewModel.CameraVehicleWatchlistModel;
                    CameraSearchVehicleWatchlist.OnHandleRenderPositionLayout += GetRenderPositionScreen;
                    CameraSearchVehicleWatchlist.OnHandleUpdateBorderBrushColor += UpdateborderThickness;
                    CameraSearchVehicleWatchlist.OnHandleStopParentScrollForCamera += StopScrollCameraList;
                    CameraSearchVehicleWatchlist.OnHandleStopParentScrollForMapList += StopScrollMapLocationList;
                }
            });

        }
        /// <summary>
        /// Shows the larger border while a filter popup is open and the normal border once it
        /// closes; filterControl does not change the result.
        /// </summary>
        private void UpdateborderThickness(bool IsOpenPopup, FilterSearchItemType filterControl)
        {
            if (_ViewModel != null)
            {
                _ViewModel.CameraVehicleWatchlistModel.CameraBorderthickness = IsOpenPopup ? FilterBorderThicknessStyle.Large : FilterBorderThicknessStyle.Normal;
            }
        }
        /// <summary>
        /// Works out where the side popup goes: just to the right of the camera search control, as
        /// tall as and level with gridBody, and as wide as gridBody unless that would run past the
        /// right edge of the main window's screen. Example: screen X 0 and width 1920, control X
        /// 1200 and width 300 give positionX 1500; a grid width of 600 would end at 2100, so the
        /// width is cut to 1920 - 1500 = 420. The width is never negative.
        /// </summary>
        private void GetRenderPositionScreen(ref Rect rect)
        {
            var rectMainWindow = Utilities.GetAbsolutePlacement(gridBody, true);
            var rectControl = Utilities.GetAbsolutePlacement(CameraSearchVehicleWatchlist, false);

            double positionX = rectControl.X + CameraSearchVehicleWatchlist.ActualWidth;
            double SubPopupWith = rectMainWindow.Width;

            var application = System.Windows.Application.Current;
            var mainWindow = application.MainWindow;

            var screen = Utilities.GetScreenFrom(mainWindow);

            if (screen.Bounds.X + screen.Bounds.Width < positionX + SubPopupWith)
            {
                SubPopupWith = Math.Max(0, screen.Bounds.X + screen.Bounds.Width - positionX);
            }
            rect = new Rect(positionX, rectMainWindow.Y, SubPopupWith, rectMainWindow.Height);
        }
        /// <summary>
        /// Sets the map container flag, one of the three flags that ScrollViewer_PreviewMouseWheel
        /// checks; errors are logged and not rethrown.
        /// </summary>
        private void StopScrollMapContainer(bool stopParentScroll)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
                {
                    ((VehicleWatchlistViewModel)DataContext).StopParentScrollMapContainer = stopParentScroll;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Called by the embedded camera control to set the camera list flag that
        /// ScrollViewer_PreviewMouseWheel reads.
        /// </summary>
        private void StopScrollCameraList(bool stopParentScroll)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                ((VehicleWatchlistViewModel)DataContext).StopParentScrollCameraList = stopParentScroll;
            }
        }
        /// <summary>
        /// Called by the embedded camera control to set the map list flag that
        /// ScrollViewer_PreviewMouseWheel reads.
        /// </summary>
        private void StopScrollMapLocationList(bool stopParentScroll)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                ((VehicleWatchlistViewModel)DataContext).StopParentScrollMapList = stopParentScroll;
            }
        }
        /// <summary>
        /// When all three stop flags are true the wheel event is left alone and the outer
        /// ScrollViewer scrolls as usual. Otherwise the outer scroll is suppressed and a copy of
        /// the event is raised on the inner ScrollViewer of the camera list, the map list, or both,
        /// whichever has its flag false.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
                {
                    ScrollViewer scrollViewer = (ScrollViewer)sender;
                    if (scrollViewer != null)
                    {
                        if (!(((VehicleWatchlistViewModel)DataContext).StopParentScrollMapContainer &&
                            ((VehicleWatchlistViewModel)DataContext).StopParentScrollCameraList &&
                            ((VehicleWatchlistViewModel)DataContext).StopParentScrollMapList))
                        {
                            // Marking the original handled stops the outer ScrollViewer from
                            // scrolling; a new MouseWheelEventArgs is built because the original
                            // has been consumed.
                            e.Handled = true;
                            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                            {
                                RoutedEvent = MouseWheelEvent,
                                Source = sender
                            };

                            // The same event object may be raised on both inner ScrollViewers in
                            // turn.
                            if (!((VehicleWatchlistViewModel)DataContext).StopParentScrollCameraList)
                            {
                                var cameraScrollViewer = Utilities.FindVisualChild<ScrollViewer>(CameraSearchVehicleWatchlist.CameraSideList);
                                if (cameraScrollViewer != null)
                                {
                                    cameraScrollViewer.RaiseEvent(eventArg);
                                }
                            }

                            if (!((VehicleWatchlistViewModel)DataContext).StopParentScrollMapList)
                            {
                                var mapScrollViewer = Utilities.FindVisualChild<ScrollViewer>(CameraSearchVehicleWatchlist.MapContainerList);
                                if (mapScrollViewer != null)
                                {
                                    mapScrollViewer.RaiseEvent(eventArg);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Vehicle Search Feature
        /// <summary>
        /// The vehicle image and the photo button both open the same upload dialog.
        /// </summary>
        private void VehicleImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InitUploadPhotoControl();
        }
        private void PhotoVehicleWatchlist_Click(object sender, RoutedEventArgs e)
        {
            InitUploadPhotoControl();
        }
        #endregion

        /// <summary>
        /// Prevent to change when user add/modify existed data in Watchlist
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handling the preview mouse-up stops the server item from ever seeing it, so its
            // selection stays as it was.
            if (!CanChangeServer())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns false, after showing the unsaved changes message, when the view model reports
        /// changed data; returns true in every other case, including when the DataContext is not
        /// yet the view model.
        /// </summary>
        public bool CanChangeServer()
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel)
                && ((VehicleWatchlistViewModel)DataContext).IsChangedData)
            {
                MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The list item area and the body grid both recompute the list viewport when their size
        /// changes.
        /// </summary>
        private void listBox_Item_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        private void gridBody_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWatchlistListViewport();
        }

        /// <summary>
        /// Does nothing before the control is loaded or while either named element is missing;
        /// otherwise it passes 10 as the vertical margin to the shared viewport helper.
        /// </summary>
        private void UpdateWatchlistListViewport()
        {
            if (!IsLoaded || listBox_Item == null || gridBody == null)
                return;
            double Verticalmargins = 10;

            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.UpdateWatchlistListViewport(gridBody, listBox_Item, Verticalmargins);
        }

        /// <summary>
        /// Opens the modal upload dialog for the selected vehicle. A selection that already has a
        /// MatchingListId opens nothing. A selection that already has a type or colour first asks
        /// for confirmation. A new dialog is created on each call and is filled either fresh or
        /// from the stored RegistrationViewModel.
        /// </summary>
        public void InitUploadPhotoControl()
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                VehicleWatchlistViewModel viewModel = (VehicleWatchlistViewModel)this.DataContext;

                #region check object in ATS

                // An item that already belongs to a matching list returns silently, with no dialog
                // and no message.
                if (viewModel != null && viewModel.VehicleItemSelected != null && !string.IsNullOrEmpty(viewModel.VehicleItemSelected.MatchingListId))
                {
                    return;
                }

                if (viewModel != null && viewModel.VehicleItemSelected != null && (!string.IsNullOrEmpty(viewModel.VehicleItemSelected.VehicleType) || !string.IsNullOrEmpty(viewModel.VehicleItemSelected.VehicleColor)))
                {
                    var listMessageBox = new List<Messages>();

                    listMessageBox.Add(new Messages(string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.ImageDetectedWarningMessage, Environment.NewLine), MessageAlignment.Center, MessageFontWeight.Regular, 16, 0, 0, 0, 0));

                    var returnValue = MessageBoxHub.ShowDialog(listMessageBox, MessageLayoutType.YesNo, DraroDex.Plugins.Logic.Common.Properties.Resources.YesContinue);
                    // No ends the upload here. The picture dialog opens when the user chooses to
                    // continue.
                    if (returnValue == MessageConfirmAction.No)
                    {
                        return;
                    }
                }

                #endregion

                VehicleFillterControl = new UploadPictureControl(SystemType.LPR);
                VehicleFillterControl.lblNoDetected1.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.NoVehicleDetected;
                VehicleFillterControl.lblNoDetected2.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.NoVehicleDetected;
                VehicleFillterControl.lblNoDetected3.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.NoVehicleDetected;
                // The first upload creates an empty registration view model; later uploads reuse
                // the stored one so the dialog shows the earlier image and selection again.
                if (viewModel.RegistrationViewModel == null)
                {
                    viewModel.RegistrationViewModel = new NewRegistrationViewModel();
                    VehicleFillterControl.DataContext = viewModel.RegistrationViewModel;
                }
                else
                {
                    VehicleFillterControl.DataContext = viewModel.RegistrationViewModel;
                    VehicleFillterControl.imageRecTangle.Width = viewModel.RegistrationViewModel.RectangleWidth;
                    VehicleFillterControl.imageRecTangle.Height = viewModel.RegistrationViewModel.RectangleHeight;
                    // The preview image is centred in the canvas, so the stored rectangle is
                    // shifted by half the free space on each axis. Example: a canvas height of 300
                    // and an image height of 200 give a margin of 50, so a stored top of 20 is
                    // drawn at 70. A null PreviewImage counts as size 0.
                    var verticalMargin = (VehicleFillterControl.imageCanvas.Height - (viewModel.RegistrationViewModel.PreviewImage?.Height ?? 0)) / 2; // Margin -> padding/2
                    var horizontalMargin = (VehicleFillterControl.imageCanvas.Width - (viewModel.RegistrationViewModel.PreviewImage?.Width ?? 0)) / 2;   // Margin
                    Canvas.SetLeft(VehicleFillterControl.imageRecTangle,
                        viewModel.RegistrationViewModel.RectangleLeft + horizontalMargin);
                    Canvas.SetTop(VehicleFillterControl.imageRecTangle,
                        viewModel.RegistrationViewModel.RectangleTop + verticalMargin);
                    // The dialog reopens at zoom step 7 with an image scale of 0.5; the slider is
                    // set to the same step, and the drag, support text and upload parts are hidden
                    // in favour of the selected image.
                    viewModel.RegistrationViewModel.ZoomValue = 7;
                    viewModel.RegistrationViewModel.ZoomImage = 0.5;
                    VehicleFillterControl.lblSelectedImageRespondingMessage.Text = viewModel.RegistrationViewModel.DetectImageWarningMessage;
                    VehicleFillterControl.SelectedImage.Visibility = Visibility.Visible;
                    VehicleFillterControl.imageDrag.Visibility = Visibility.Collapsed;
                    VehicleFillterControl.bd_SupportText.Visibility = Visibility.Collapsed;
                    VehicleFillterControl.bd_Drag.Visibility = Visibility.Collapsed;
                    VehicleFillterControl.UploadFile.Visibility = Visibility.Collapsed;
                    VehicleFillterControl.SliderImage.Value = 7;
                }

                // With no image to restore, the dialog's Clear All button is clicked from code to
                // reset it, and the threshold slider is set to 1.
                if (((VehicleWatchlistViewModel)DataContext).RegistrationViewModel == null
                    || ((VehicleWatchlistViewModel)DataContext).RegistrationViewModel.PreviewImage == null)
                {
                    VehicleFillterControl.btnClearAll.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    VehicleFillterControl.SliderThreshold.Value = 1;
                }
            }

            // Reached even when the DataContext test above fails, in which case the field holds
            // whatever dialog an earlier call created.
            VehicleFillterControl.OnSelectPhoto += OnSelectPhoto;
            VehicleFillterControl.ShowInTaskbar = false;

            // ShowDialog is modal, so this call returns only after the dialog closes;
            // OnSelectImage closes it once a vehicle is picked.
            DraroDex.Plugins.Logic.Common.Utilities.ShowDialog(VehicleFillterControl);
        }

        /// <summary>
        /// Called by the dialog when a file is chosen. Each choice builds a new registration view
        /// model with similarity 1, stores it on the watchlist view model in place of the old one,
        /// starts tracking on the image and rebinds the dialog to it. Its image, warning and
        /// rectangle events are wired to this control.
        /// </summary>
        private void OnSelectPhoto(string fileName, Canvas imageCanvas, Rectangle faceRectangle)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                NewRegistrationViewModel registrationViewModel = new NewRegistrationViewModel(fileName, imageCanvas, SystemType.LPR);
                registrationViewModel.PhotoSimilarity = 1;
                ((VehicleWatchlistViewModel)DataContext).RegistrationViewModel = registrationViewModel;
                registrationViewModel.IsLoadingDetectFace = false;
                registrationViewModel.TrackingImage(fileName, imageCanvas, faceRectangle);
                registrationViewModel.OnSelectImage += OnSelectImage;
                registrationViewModel.OnHandleVisibleWarningMessageV2 += OnHandleVisibleWarningMessage;
                registrationViewModel.OnHandleDrawRectangle += OnHandleDrawRectangle;
                VehicleFillterControl.DataContext = registrationViewModel;
            }
        }

        /// <summary>
        /// Closes the dialog and puts the picked detection into RelationThumbnailItem2. The
        /// FaceCoordinate, FaceWidth and FaceHeight values of the detection become the Vehicle1
        /// position and size. A null detection still closes the dialog and deselects, but changes
        /// no thumbnail.
        /// </summary>
        private void OnSelectImage(DetectObject detectVehicleItem)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                VehicleFillterControl.Close();

                VehicleWatchlistViewModel viewModel = (VehicleWatchlistViewModel)DataContext;

                if (viewModel.VehicleItemSelected != null)
                {
                    // IsEnableMatching is saved before the deselect call and written back after
                    // it, so deselecting the current item leaves that setting unchanged.
                    bool status = viewModel.IsEnableMatching;
                    viewModel.DeselectAllFeatureItem(viewModel.VehicleItemSelected, false);
                    viewModel.IsEnableMatching = status;
                }

                // The relation parameter is created on first use and then kept, so later
                // selections overwrite the same item.
                if (viewModel.RelationThumbnailParam == null)
                {
                    viewModel.RelationThumbnailParam = new RelationThumbnailParam(SystemType.Vehicle);
                }

                if (detectVehicleItem != null)
                {
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.Base64RelationThumbnaiItem = detectVehicleItem.Base64DetectFaceItem;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateX = detectVehicleItem.FaceCoordinateX;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateY = detectVehicleItem.FaceCoordinateY;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Width = detectVehicleItem.FaceWidth;
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Height = detectVehicleItem.FaceHeight;
                    // A direct cast, so FaceImage must be a BitmapImage or the assignment throws.
                    viewModel.RelationThumbnailParam.RelationThumbnailItem2.RelationThumbnaiItem = (BitmapImage)detectVehicleItem.FaceImage;
                    viewModel.ImageVehicleThumbnail = detectVehicleItem.FaceImage;
                    viewModel.HasImageVehicleThumbnail = true;

                    // Runs after every thumbnail field has been set, so it sees the complete item.
                    viewModel.SetAttributeThumbnailItem(viewModel.RelationThumbnailParam.RelationThumbnailItem2);
                }
            }
        }

        /// <summary>
        /// Shows the registration view model's warning text in the current dialog.
        /// </summary>
        private void OnHandleVisibleWarningMessage(string message)
        {
            VehicleFillterControl.lblSelectedImageRespondingMessage.Text = message;
        }

        /// <summary>
        /// The rectangle arrives relative to the image, so the selected image's own canvas offset
        /// is added to place it on the dialog canvas.
        /// </summary>
        private void OnHandleDrawRectangle(double rectWidth, double rectHeight, double rectLeft, double rectTop)
        {
            VehicleFillterControl.imageRecTangle.Width = rectWidth;
            VehicleFillterControl.imageRecTangle.Height = rectHeight;
            Canvas.SetLeft(VehicleFillterControl.imageRecTangle, rectLeft + Canvas.GetLeft(VehicleFillterControl.SelectedImage));
            Canvas.SetTop(VehicleFillterControl.imageRecTangle, rectTop + Canvas.GetTop(VehicleFillterControl.SelectedImage));
        }
        #region ExpandCollapse from Vehicle

        /// <summary>
        /// Each click flips the colour-image-only filter on the view model.
        /// </summary>
        private void Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                VehicleWatchlistViewModel viewModel = (VehicleWatchlistViewModel)this.DataContext;
                viewModel.IsColorImageOnly = !viewModel.IsColorImageOnly;
            }
        }
        /// <summary>
        /// Each click flips the expired date check on the view model.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                VehicleWatchlistViewModel viewModel = (VehicleWatchlistViewModel)DataContext;
                viewModel.IsCheckedExpiredDate = !viewModel.IsCheckedExpiredDate;
            }
        }

        #endregion

        #region Event from Watchlist
        /// <summary>
        /// The item is taken from the menu item's DataContext, which is the row it was opened on;
        /// after removal the list's default view is refreshed so its sort and filter run again.
        /// </summary>
        private void MnuDeleteWatchlistItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                MenuItem menuItem = e.OriginalSource as MenuItem;
                if (menuItem != null)
                {
                    VehicleWatchlistItem VehicleWatchlistItem = menuItem.DataContext as VehicleWatchlistItem;
                    if (VehicleWatchlistItem != null)
                    {
                        ((VehicleWatchlistViewModel)DataContext).RemoveVehicleWachlistItem(VehicleWatchlistItem);

                        CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Hands the row item to AddOrCopyWatchlistItem, then refreshes the list's default view so
        /// the new entry appears in sorted and filtered order.
        /// </summary>
        private void MnuCopyWatchlistItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                MenuItem menuItem = e.OriginalSource as MenuItem;
                if (menuItem != null)
                {
                    VehicleWatchlistItem VehicleWatchlistItem = menuItem.DataContext as VehicleWatchlistItem;
                    if (VehicleWatchlistItem != null)
                    {
                        ((VehicleWatchlistViewModel)DataContext).AddOrCopyWatchlistItem(VehicleWatchlistItem);

                        CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// The same delete path as the context menu, but the item comes from the clicked button's
        /// DataContext.
        /// </summary>
        private void Button_DeleteWatchlistItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(VehicleWatchlistViewModel))
            {
                System.Windows.Controls.Button button = e.OriginalSource as System.Windows.Controls.Button;

                if (button != null)
                {
                    VehicleWatchlistItem VehicleWatchlistItem = button.DataContext as VehicleWatchlistItem;
                    if (VehicleWatchlistItem != null)
                    {
                        ((VehicleWatchlistViewModel)DataContext).RemoveVehicleWachlistItem(VehicleWatchlistItem);

                        CollectionViewSource.GetDefaultView(listBox_Item.ItemsSource).Refresh();
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
