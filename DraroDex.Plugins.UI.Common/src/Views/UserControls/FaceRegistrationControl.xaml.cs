/*
 * Shows a window for registering a detected face. Either constructor turns its input, a selected
 * thumbnail or a detected image, into a DetectFaceThumbnailItem. Once the window has loaded, it
 * builds a FaceRegistrationViewModel on a worker task and then binds it on the UI thread. The view
 * model asks for an information-registration dialog through an event, and this window opens it.
 * Callers subscribe to OnFaceWatchlistDataChanged, which only FaceWatchlistDataChanged raises.
 * Double-clicking the header toggles between maximized and normal and keeps the view model's
 * restore and maximize visibility flags in step.
 */
namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    using DraroDex.Plugins.Logic.Common.Common.Logs;
    using static DraroDex.Plugins.Logic.Common.Constants;
    using DraroDex.Plugins.Logic.Common.Domain.Models;
    using DraroDex.Plugins.Logic.Common.Domain.Response;
    using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
    using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
    using DraroDex.Plugins.Logic.Common.ViewModels;
    using Microsoft.VisualBasic.Devices;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;

    public partial class FaceRegistrationControl : Window
    {
        /// <summary>
        /// Assigned inside the worker task in InitializeScreen, so it stays null until that task
        /// has run after Loaded.
        /// </summary>
        private FaceRegistrationViewModel _ViewModel;
        /// <summary>
        /// Stays null when the input is null, is not an exact supported thumbnail type, or
        /// conversion throws; it is passed to the view model either way.
        /// </summary>
        private readonly DetectFaceThumbnailItem _DetectFaceThumbnailItem;
        private readonly List<string> _MultiAIServers;
        private readonly string _CameraId;

        /// <summary>
        /// Raised only from FaceWatchlistDataChanged, with the matching list id and server name
        /// passed through unchanged.
        /// </summary>
        public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;
        public delegate void OnFaceWatchlistDataChangedEventHandler(string matchingListId, string serverName);

        public FaceRegistrationControl(string cameraId, BaseThumbnail thumbnailSelected, List<string> multiAIServers)
        {
            this.InitializeComponent();
            // Positions the window using the Width and Height it has at this point, before Width
            // is set to 950 below.
            this.InitializeWindow();

            _CameraId = cameraId;
            _MultiAIServers = multiAIServers;
            // Converts the selected thumbnail; People thumbnails become Bigdata items and Face
            // thumbnails become Edge items.
            _DetectFaceThumbnailItem = CreateDetectFaceThumbnailItem(thumbnailSelected);
            Width = 950;
            // The handler removes itself after its first run, so screen setup happens once per
            // window.
            Loaded += new RoutedEventHandler(FaceRegistration_Loaded);
        }

        public FaceRegistrationControl(string cameraId, DetectedImage faceDetected, List<string> multiAIServers)
        {
            this.InitializeComponent();
            this.InitializeWindow();

            _CameraId = cameraId;
            _MultiAIServers = multiAIServers;
            // A null detected image leaves _DetectFaceThumbnailItem null rather than building an
            // empty item.
            if (faceDetected != null)
            {
                // A detected image carries no upper-body box, so those fields are null. The
                // numeric face box is turned into strings by interpolation, for example
                // CoordinateX 120 becomes "120".
                _DetectFaceThumbnailItem = new DetectFaceThumbnailItem
                {
                    SourceType = SystemType.Edge,
                    Base64Thumbnail = faceDetected.Base64Image,
                    UpperBodyCoordinateX = null,
                    UpperBodyCoordinateY = null,
                    UpperBodyWidth = null,
                    UpperBodyHeight = null,
                    FaceCoordinateXStr = $"{faceDetected.CoordinateX}",
                    FaceCoordinateYStr = $"{faceDetected.CoordinateY}",
                    FaceWidthStr = $"{faceDetected.Width}",
                    FaceHeightStr = $"{faceDetected.Height}"
                };
            }
            Width = 950;
            Loaded += new RoutedEventHandler(FaceRegistration_Loaded);
        }

        /// <summary>
        /// Matches on the exact runtime type via GetType(), so a subclass of PeopleThumbnail or
        /// FaceThumbnail falls through both branches and yields null.
        /// </summary>
        private DetectFaceThumbnailItem CreateDetectFaceThumbnailItem(BaseThumbnail item)
        {
            try
            {
                if (item == null)
                {
                    return null;
                }

                DetectFaceThumbnailItem detectFaceThumbnailItem = null;
                if (item.GetType() == typeof(PeopleThumbnail))
                {
                    var data = (PeopleThumbnail)item;
                    detectFaceThumbnailItem = new DetectFaceThumbnailItem
                    {
                        SourceType = SystemType.Bigdata,
                        Base64Thumbnail = data.ThumbnailBase64,
                        UpperBodyCoordinateX = data.UpperbodyCoordinateX,
                        UpperBodyCoordinateY = data.UpperbodyCoordinateY,
                        UpperBodyWidth = data.UpperbodyWidth,
                        UpperBodyHeight = data.UpperbodyHeight,
                        FaceCoordinateXStr = data.FaceCoordinateXStr,
                        FaceCoordinateYStr = data.FaceCoordinateYStr,
                        FaceWidthStr = data.FaceWidthStr,
                        FaceHeightStr = data.FaceHeightStr
                    };
                }

                if (item.GetType() == typeof(FaceThumbnail))
                {
                    var data = (FaceThumbnail)item;
                    detectFaceThumbnailItem = new DetectFaceThumbnailItem
                    {
                        SourceType = SystemType.Edge,
                        Base64Thumbnail = data.ThumbnailBase64,
                        UpperBodyCoordinateX = null,
                        UpperBodyCoordinateY = null,
                        UpperBodyWidth = null,
                        UpperBodyHeight = null,
                        FaceCoordinateXStr = data.FaceCoordinateXStr,
                        FaceCoordinateYStr = data.FaceCoordinateYStr,
                        FaceWidthStr = data.FaceWidthStr,
                        FaceHeightStr = data.FaceHeightStr
                    };

                    // When the thumbnail response has at least one recommended size, the first
                    // entry's detect pixel width and height replace the face width and height. The
                    // face coordinates keep the thumbnail's values.
                    if (data.ThumbnailResponseData != null && data.ThumbnailResponseData.ResultBody != null && data.ThumbnailResponseData.ResultBody.RecommendedSize != null && data.ThumbnailResponseData.ResultBody.RecommendedSize.Count > 0)
                    {
                        detectFaceThumbnailItem.FaceWidthStr = data.ThumbnailResponseData.ResultBody.RecommendedSize[0].DetectPixelWidth;
                        detectFaceThumbnailItem.FaceHeightStr = data.ThumbnailResponseData.ResultBody.RecommendedSize[0].DetectPixelHeight;
                    }
                }

                return detectFaceThumbnailItem;
            }
            catch (Exception ex)
            {
                // Any exception during conversion is logged and the method returns null instead of
                // throwing to the constructor.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        private void FaceRegistration_Loaded(object sender, EventArgs e)
        {
            // Deferred at Loaded priority so the background colour and view model setup run after
            // the window's initial layout pass.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(async () =>
            {
                this.ConditionSearchControl.GridBodyConditonSearch.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#373737"));
                await InitializeScreen();
            }));

            // Loaded can fire again, for example after the window is re-shown, so unsubscribing
            // keeps InitializeScreen from running twice.
            this.Loaded -= FaceRegistration_Loaded;
        }

        private async System.Threading.Tasks.Task InitializeScreen()
        {
            try
            {
                // The view model is constructed off the UI thread. Wiring its event and setting
                // DataContext are marshalled back through Dispatcher.Invoke because WPF elements
                // may only be touched on their own thread.
                System.Threading.Tasks.Task taskrun = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    _ViewModel = new FaceRegistrationViewModel(_CameraId, _DetectFaceThumbnailItem);
                    this.Dispatcher.Invoke(() =>
                    {
                        if (_ViewModel is not null)
                        {
                            _ViewModel.ShowInformationRegistrationControlEventHandler += ShowInformationRegistrationControl;
                            _ViewModel.ConditionSearchModel.InitializeMultiAIServers(_MultiAIServers);

                            // The condition search control gets its own sub-model before the
                            // window's DataContext is set to the whole view model.
                            this.ConditionSearchControl.DataContext = _ViewModel.ConditionSearchModel;
                            this.DataContext = _ViewModel;
                        }
                    });
                });

                // Awaiting the task brings any exception from the worker or the Invoke call into
                // the catch below, where it is logged.
                await taskrun;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void FaceWatchlistDataChanged(string matchingListId, string serverName)
        {
            OnFaceWatchlistDataChanged?.Invoke(matchingListId, serverName);
        }

        public void InitializeWindow()
        {
            // Top is fixed at 60 only when the window is shorter than the primary screen. Left
            // centres it horizontally, for example screen width 1920 and Width 950 give Left 485.
            var screenHeight = System.Windows.SystemParameters.FullPrimaryScreenHeight;
            var screenWidth = System.Windows.SystemParameters.FullPrimaryScreenWidth;
            if ((screenHeight - Height) > 0)
            {
                this.Top = 60;
            }
            if ((screenWidth - Width) > 0)
            {
                this.Left = (screenWidth - Width) / 2;
            }
        }

        private void ShowInformationRegistrationControl(InformationRegistrationViewModel viewModel)
        {
            // The dialog receives the view model supplied by the FaceRegistrationViewModel event
            // and does not appear in the taskbar.
            var showbox = new InformationRegistrationControl() { ShowInTaskbar = false, DataContext = viewModel };
            Utilities.ShowDialog(showbox);
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A single press starts a drag, which DragMove allows because the left button is down
            // in this handler; a double click toggles maximize.
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
            else if (e.ClickCount == 2)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                    _ViewModel.IsVisibleRestore = false;
                    _ViewModel.IsVisibleMaximize = true;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                    _ViewModel.IsVisibleRestore = true;
                    _ViewModel.IsVisibleMaximize = false;
                }
            }
        }
    }
}
