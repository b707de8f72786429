/*
 * A WPF window that shows an image analysed by ImageAnalyticViewModel on a canvas and lets the
 * user search, register, rotate and pan it. The constructor starts the analysis and makes the view
 * model the DataContext. It then subscribes to eight view model events, and each is raised again
 * unchanged through a public event of the same name, so the host only listens to the window. The
 * register and search clicks copy AIServerBySystemType into the view model first, so the host
 * should fill that property before the user clicks. Mouse handlers turn left-button drags into
 * DragMoveImage offsets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls {
    /// <summary>
    /// Logique d'interaction pour ImageAnalyticControl.xaml
    /// </summary>
    public partial class ImageAnalyticControl : Window {
        /// <summary>
        /// Created with the window and later set as its DataContext, so bindings and every command
        /// and forwarded event go through this one instance.
        /// </summary>
        ImageAnalyticViewModel _ViewModel = new ImageAnalyticViewModel();
        /// <summary>
        /// Canvas-relative point from which the next drag offset is measured. A button press resets
        /// it, and each applied move advances it.
        /// </summary>
        Point _PreviousMouseLocation = new Point();
        // Kept across mouse moves: one move arms it and the next one moves the image.
        bool _DoMove = false;

        #region Delegates

        /// <summary>
        /// These signatures match the view model's events one to one, so the private handlers below
        /// can pass their arguments straight through.
        /// </summary>
        public delegate void OnOpenPeopleRegistrationWindowEventHandler(string base64ThumbnailSelected, List<HighScoreAttribute> attributes);

        public delegate void OnOpenVehicleRegistrationWindowEventHandler(string base64ThumbnailSelected, List<HighScoreAttribute> attributes);

        public delegate void OnRegisterSelectedFaceImageEventHandler(DetectedImage faceDetected);

        public delegate void OnResearchPeopleLessFalseResultEventHandler(DetectedImage detectedItem, List<HighScoreAttribute> attributes);

        public delegate void OnResearchPeopleLessMissingResultEventHandler(DetectedImage detectedItem, List<HighScoreAttribute> attributes);

        public delegate void OnResearchPersonsPhotoEventHandler(string base64ThumbnailSelected, int wholebodyCoordinateX, int wholebodyCoordinateY, int wholebodyWidth, int wholebodyHeight, int photoSimilarity);

        public delegate void OnResearchVehicleEventHandler(List<HighScoreAttribute> attributes, VehicleAttributeResponseItem vehicleAttribute, System.Windows.Media.ImageSource imageSearch, DetectedImage detectedItem);

        public delegate void OnSearchByFaceImageEventHandler(FaceThumbnail faceThumbnail);

        #endregion

        #region Events

        /// <summary>
        /// Each event is null until a host subscribes. The forwarders use ?.Invoke, so an event
        /// raised with no subscriber does nothing.
        /// </summary>
        public event OnSearchByFaceImageEventHandler OnSearchByFaceImage;

        public event OnRegisterSelectedFaceImageEventHandler OnRegisterSelectedFaceImage;

        public event OnResearchPeopleLessFalseResultEventHandler OnResearchPeopleLessFalseResult;

        public event OnResearchPeopleLessMissingResultEventHandler OnResearchPeopleLessMissingResult;

        public event OnResearchVehicleEventHandler OnResearchVehicle;

        public event OnOpenPeopleRegistrationWindowEventHandler OnOpenPeopleRegistrationWindow;

        public event OnOpenVehicleRegistrationWindowEventHandler OnOpenVehicleRegistrationWindow;

        public event OnResearchPersonsPhotoEventHandler OnResearchPersonsPhoto;

        #endregion

        /// <summary>
        /// InitializeComponent must run first because it creates imageCanvas, which AnalyticImage
        /// receives. The camera-search flag is assigned only after AnalyticImage has been called.
        /// </summary>
        public ImageAnalyticControl(string imageUrl, WatchlistSetupViewModel watchlistModel, bool isCameraSearchPhoto) {
            InitializeComponent();
            _ViewModel.AnalyticImage(imageUrl, imageCanvas, watchlistModel);
            _ViewModel._IsCameraSearchPhoto = isCameraSearchPhoto;
            this.DataContext = _ViewModel;

            // subscribe event
            _ViewModel.OnSearchByFaceImage += SearchByFaceImage;
            _ViewModel.OnRegisterSelectedFaceImage += RegisterSelectedFaceImage;
            _ViewModel.OnResearchPeopleLessFalseResult += ResearchPeopleLessFalseResult;
            _ViewModel.OnResearchPeopleLessMissingResult += ResearchPeopleLessMissingResult;
            _ViewModel.OnResearchVehicle += ResearchVehicle;
            _ViewModel.OnOpenPeopleRegistrationWindow += OpenPeopleRegistrationWindow;
            _ViewModel.OnOpenVehicleRegistrationWindow += OpenVehicleRegistrationWindow;
            _ViewModel.OnResearchPersonsPhoto += ResearchPersonsPhoto;

            // The title comes from the shared resource strings rather than from the XAML.
            Title = DraroDex.Plugins.Logic.Common.Properties.Resources.DetectObjectTitle;
        }

        /// <summary>
        /// Passes the whole-body box (x, y, width, height) and the similarity value through
        /// unchanged.
        /// </summary>
        void ResearchPersonsPhoto(string base64ThumbnailSelected,  int wholebodyCoordinateX,  int wholebodyCoordinateY,  int wholebodyWidth, int wholebodyHeight,  int photoSimilarity) {
            OnResearchPersonsPhoto?.Invoke(base64ThumbnailSelected, wholebodyCoordinateX, wholebodyCoordinateY, wholebodyWidth, wholebodyHeight, photoSimilarity);
        }

        /// <summary>
        /// Starts empty. It is handed to the view model only by the register and search button
        /// clicks, not by the people or photo search clicks.
        /// </summary>
        public Dictionary<SystemType, List<string>> AIServerBySystemType { get; set; } = new Dictionary<SystemType, List<string>>();

        #region Events Handler


        void SearchByFaceImage(FaceThumbnail faceThumbnail) {
            OnSearchByFaceImage?.Invoke(faceThumbnail);
        }

        void RegisterSelectedFaceImage(DetectedImage faceDetected) {
            OnRegisterSelectedFaceImage?.Invoke(faceDetected);
        }

        void ResearchPeopleLessFalseResult(DetectedImage detectedItem, List<HighScoreAttribute> attributes) {
            OnResearchPeopleLessFalseResult?.Invoke(detectedItem, attributes);
        }

        void ResearchPeopleLessMissingResult(DetectedImage detectedItem, List<HighScoreAttribute> attributes) {
            OnResearchPeopleLessMissingResult?.Invoke(detectedItem, attributes);
        }

        /// <summary>
        /// The null default lets the view model raise this with three arguments, and the null is
        /// then passed on as detectedItem.
        /// </summary>
        void ResearchVehicle(List<HighScoreAttribute> attributes, VehicleAttributeResponseItem vehicleAttribute, System.Windows.Media.ImageSource imageSearch, DetectedImage detectedItem = null) {
            OnResearchVehicle?.Invoke(attributes, vehicleAttribute, imageSearch, detectedItem);
        }

        void OpenPeopleRegistrationWindow(string base64ThumbnailSelected, List<HighScoreAttribute> attributes) {
            OnOpenPeopleRegistrationWindow?.Invoke(base64ThumbnailSelected, attributes);
        }


        void OpenVehicleRegistrationWindow(string base64ThumbnailSelected, List<HighScoreAttribute> attributes) {
            OnOpenVehicleRegistrationWindow?.Invoke(base64ThumbnailSelected, attributes);
        }

        #endregion

        #region UI Event

        /// <summary>
        /// The assignment shares the same dictionary instance with the view model, so later changes
        /// by the host are also seen there.
        /// </summary>
        void RegisterButton_Click(object sender, RoutedEventArgs e) {
            _ViewModel.AIServerBySystemType = AIServerBySystemType;
            _ViewModel.RegisterBySelectedImage();
        }

        void SearchButton_Click(object sender, RoutedEventArgs e) {
            _ViewModel.AIServerBySystemType = AIServerBySystemType;
            _ViewModel.SearchBySelectedImage();
        }

        /// <summary>
        /// Passes true, the same argument that ResearchPeopleAttribute_Click uses. Option 2 passes
        /// false.
        /// </summary>
        void ResearchPeopleOption1_Click(object sender, RoutedEventArgs e) {
            _ViewModel.SearchBySelectedPeopleImage(true);
        }

        void ResearchPeopleOption2_Click(object sender, RoutedEventArgs e) {
            _ViewModel.SearchBySelectedPeopleImage(false);
        }

        /// <summary>
        /// Sets the start point so that the first applied move is measured from where the button
        /// went down.
        /// </summary>
        void MediaPlayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            _PreviousMouseLocation = e.GetPosition(imageCanvas);
        }

        /// <summary>
        /// Moves alternate while the button is held. One move only arms _DoMove, and the next
        /// applies the offset since _PreviousMouseLocation and then disarms. For example, press at
        /// (10,10), a move to (12,10) arms, and a move to (15,13) drags by (5,3).
        /// </summary>
        void MediaPlayer_MouseDrag(object sender, MouseEventArgs e) {
            // If mouse-button is held down

            if (e.LeftButton == MouseButtonState.Pressed) {
                Cursor = Cursors.Hand;

                // if _DoMove is set to True, move our image
                if (_DoMove) {
                    // Errors are logged and not rethrown. If the failure comes before _DoMove is
                    // reset, the next move tries again.
                    try {
                        // Get our current position
                        System.Windows.Point _CurrentPosition = e.GetPosition(imageCanvas);

                        // Find X and Y distances moved since last position
                        int _XDistanceMoved = (int)(_CurrentPosition.X - _PreviousMouseLocation.X);
                        // The cast truncates toward zero, so 2.7 becomes 2. The dropped fraction
                        // is not carried over, because the stored point takes the exact current
                        // position.
                        int _YDistanceMoved = (int)(_CurrentPosition.Y - _PreviousMouseLocation.Y);

                        // Move our image by the distance moved
                        _ViewModel.DragMoveImage(_XDistanceMoved, _YDistanceMoved);

                        // Set our _DoMove to False for now
                        _DoMove = false;

                        // Set our PreviousMouseLocation to our current position
                        _PreviousMouseLocation = _CurrentPosition;
                    } catch (Exception ex) {
                        WriteLogFile.LogError(ex.ToString());
                    }
                } else {
                    // Otherwise set to True next MouseMove event will be moved
                    _DoMove = true;
                }


            } else {
                // Releasing the button only restores the cursor. _DoMove keeps its state, so the
                // next drag may move on its first event.
                Cursor = Cursors.Arrow;
            }
        }



        void RotateImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Requires the exact view model type; a subclass would fail this check and nothing
            // would happen.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ImageAnalyticViewModel)) {
                var vm = (ImageAnalyticViewModel)this.DataContext;
                // Forces the detection list to measure, arrange and redraw before the rotation.
                lbDetectObject.InvalidateMeasure();
                lbDetectObject.InvalidateArrange();
                lbDetectObject.InvalidateVisual();
                lbDetectObject.UpdateLayout();
                // The detected count is cleared before RotateImage runs.
                vm.TotalDetectedImage = 0;
                vm.RotateImage();
            }
        }

        void ClosePopupButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }


        void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // DragMove runs only on a single click. A double click is ignored here.
            if (e.ClickCount == 1) {
                this.DragMove();
            }
        }

        #endregion

        /// <summary>
        /// Passes true for the exact-photo search and false for the plain photo search.
        /// </summary>
        private void ResearchPeopleExactlyPhoto_Click(object sender, RoutedEventArgs e) {
            _ViewModel.SearchByPeoplePhoto(true);
        }

        private void ResearchPeoplePhoto_Click(object sender, RoutedEventArgs e) {
            _ViewModel.SearchByPeoplePhoto(false);
        }

        /// <summary>
        /// Makes the same call as ResearchPeopleOption1_Click.
        /// </summary>
        private void ResearchPeopleAttribute_Click(object sender, RoutedEventArgs e) {
            _ViewModel.SearchBySelectedPeopleImage(true);
        }


    }
}
