using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TextModeration;
using Input = System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
	/// <summary>
	///     Defines the <see cref="FaceRegistrationViewModel" />
	/// </summary>
	public class FaceRegistrationViewModel : ViewModelBase, IDisposable
	{
		#region Definition

		/// <summary>
		///     Define delegates to notify that a warning message is displayed
		/// </summary>
		public delegate void OnDisplayWarningMessageEventHandler();

		/// <summary>
		///     Define delegates to notify that face watchlist data has changed
		/// </summary>
		/// <param name="matchingListId"></param>
		/// <param name="serverName"></param>
		public delegate void OnFaceWatchlistDataChangedEventHandler(string matchingListId, string serverName);

		/// <summary>
		///     Define handle for show information registration control
		/// </summary>
		public delegate void OnHandleShowInformationRegistrationControlEvent(InformationRegistrationViewModel viewModel);

		/// <summary>
		///     Public event for displaying the warning message
		/// </summary>
		public event OnDisplayWarningMessageEventHandler OnDisplayWarningMessage;

		/// <summary>
		///     Public event for face watchlist data changed
		/// </summary>
		public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;

		/// <summary>
		///     Define handle for event show information registration control
		/// </summary>
		public event OnHandleShowInformationRegistrationControlEvent ShowInformationRegistrationControlEventHandler;

		#endregion Definition

		#region Private Member

		/// <summary>
		///     Define the _CameraId
		/// </summary>
		private readonly string _CameraId;

		/// <summary>
		///    Defines the MinTimerInterval
		/// </summary>
		private const int MinTimerInterval = 10;

		/// <summary>
		///    Defines the FaceTrackInterval
		/// </summary>
		private const double FaceTrackInterval = 500;

		/// <summary>
		///    Defines the FaceTrackingSpan
		/// </summary>
		private const double FaceTrackingSpan = 5000;

		/// <summary>
		///     Defines the _FaceTrackingTimer
		/// </summary>
		private DispatcherTimer _FaceTrackingTimer = null;

		/// <summary>
		///     Defines the _StopWatchTraking
		/// </summary>
		private Stopwatch _StopWatchTraking = new Stopwatch();

		/// <summary>
		///     Defines the _StopWatchTrakingLastElapsed
		/// </summary>
		private long _StopWatchTrakingLastElapsed = 0;

		/// <summary>
		///     Defines the _IsVisibleRestore
		/// </summary>
		private bool _IsVisibleRestore = false;

		/// <summary>
		///     Defines the _IsVisibleMaximize
		/// </summary>
		private bool _IsVisibleMaximize = true;

		/// <summary>
		///     Defines the _PauseImage
		/// </summary>
		private System.Drawing.Image _PauseImage;

		/// <summary>
		///     Defines the _IsEnableNewRegistrationButton
		/// </summary>
		private bool _IsEnableNewRegistrationButton;

		/// <summary>
		///     Defines the _IsEnableAddRegistration
		/// </summary>
		private bool _IsEnableAddRegistration;

		/// <summary>
		///     Defines the _ConditionSearchModel
		/// </summary>
		private ConditionSearchViewModel _ConditionSearchModel;

		/// <summary>
		///     Defines the _DetectFaceImageList
		/// </summary>
		private ObservableCollection<DetectObject> _DetectFaceImageList;

		/// <summary>
		///     Defines the _FaceImageSelected
		/// </summary>
		private DetectObject _FaceImageSelected;

		/// <summary>
		///     Defines the _IsShowDetectFaceList
		/// </summary>
		private bool _IsShowDetectFaceList;

		/// <summary>
		///    Defines the IsVisibleFaceNotMeetRecommendedPixelMessages
		/// </summary>
		private bool _IsVisibleFaceNotMeetRecommendedPixelMessages = false;

		/// <summary>
		///    Defines the FaceNotMeetRecommendedPixelMessages
		/// </summary>
		private string _FaceNotMeetRecommendedPixelMessages;

		/// <summary>
		///     Defines the _DisposedValue
		/// </summary>
		private bool _DisposedValue;

		#endregion Private Member

		#region Public Propertis

		/// <summary>
		///     Defines the NewRegistrationCommand
		/// </summary>
		public System.Windows.Input.ICommand NewRegistrationCommand { get; set; }

		/// <summary>
		///     Defines the AddRegistrationCommand
		/// </summary>
		public System.Windows.Input.ICommand AddRegistrationCommand { get; set; }

		/// <summary>
		///     Defines the CloseCommand
		/// </summary>
		public System.Windows.Input.ICommand CloseCommand { get; set; }

		/// <summary>
		///    Defines the MaximizeCommand
		/// </summary>
		public System.Windows.Input.ICommand MaximizeCommand { get; set; }

		/// <summary>
		///    Defines the MinimizeCommand
		/// </summary>
		public System.Windows.Input.ICommand MinimizeCommand { get; set; }

		/// <summary>
		///    Defines the RestoreCommand
		/// </summary>
		public System.Windows.Input.ICommand RestoreCommand { get; set; }

		/// <summary>
		///    Defines the MouseLeftButtonDownCommand
		/// </summary>
		public System.Windows.Input.ICommand MouseLeftButtonDownCommand { get; set; }

		/// <summary>
		///     Gets or sets the Base64DetectedFaceImage
		/// </summary>
		public string Base64DetectedFaceImage { get; set; }

		/// <summary>
		///     Gets or sets the PauseImage
		/// </summary>
		public System.Drawing.Image PauseImage
		{
			get { return _PauseImage; }
			set
			{
				_PauseImage = value;
				OnPropertyChanged("PauseImage");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsEnableNewRegistrationButton
		/// </summary>
		public bool IsEnableNewRegistrationButton
		{
			get { return _IsEnableNewRegistrationButton; }
			set
			{
				_IsEnableNewRegistrationButton = value;
				OnPropertyChanged("IsEnableNewRegistrationButton");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsEnableAddRegistration
		/// </summary>
		public bool IsEnableAddRegistration
		{
			get { return _IsEnableAddRegistration; }
			set
			{
				_IsEnableAddRegistration = value;
				OnPropertyChanged("IsEnableAddRegistration");
			}
		}

		/// <summary>
		///     Gets or sets the ConditionSearchModel
		/// </summary>
		public ConditionSearchViewModel ConditionSearchModel
		{
			get { return _ConditionSearchModel; }
			set
			{
				_ConditionSearchModel = value;
				OnPropertyChanged("ConditionSearchModel");
			}
		}

		/// <summary>
		///     Gets or sets the DetectFaceImageList
		/// </summary>
		public ObservableCollection<DetectObject> DetectFaceImageList
		{
			get { return _DetectFaceImageList; }
			set
			{
				_DetectFaceImageList = value;
				OnPropertyChanged("DetectFaceImageList");
			}
		}

		/// <summary>
		///     Gets or sets the FaceImageSelected
		/// </summary>
		public DetectObject FaceImageSelected
		{
			get { return _FaceImageSelected; }
			set
			{
				_FaceImageSelected = value;
				OnPropertyChanged("FaceImageSelected");
				FaceRegisteredItemSelectionChanged();
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsShowDetectFaceList
		/// </summary>
		public bool IsShowDetectFaceList
		{
			get { return _IsShowDetectFaceList; }
			set
			{
				_IsShowDetectFaceList = value;
				OnPropertyChanged("IsShowDetectFaceList");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsVideoPaused
		/// </summary>
		public bool IsVideoPaused { get; set; }

		/// <summary>
		///     Gets or sets a value indicating whether IsVisibleRestore
		/// </summary>
		public bool IsVisibleRestore
		{
			get { return _IsVisibleRestore; }
			set
			{
				_IsVisibleRestore = value;
				OnPropertyChanged("IsVisibleRestore");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsVisibleMaximize
		/// </summary>
		public bool IsVisibleMaximize
		{
			get { return _IsVisibleMaximize; }
			set
			{
				_IsVisibleMaximize = value;
				OnPropertyChanged("IsVisibleMaximize");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsVisibleFaceNotMeetRecommendedPixelMessages
		/// </summary>
		public bool IsVisibleFaceNotMeetRecommendedPixelMessages
		{
			get { return _IsVisibleFaceNotMeetRecommendedPixelMessages; }
			set
			{
				_IsVisibleFaceNotMeetRecommendedPixelMessages = value;
				OnPropertyChanged("IsVisibleFaceNotMeetRecommendedPixelMessages");
			}
		}

		/// <summary>
		///     Gets or sets the message of face not meet recommended pixel
		/// </summary>
		public string FaceNotMeetRecommendedPixelMessages
		{
			get { return _FaceNotMeetRecommendedPixelMessages; }
			set
			{
				_FaceNotMeetRecommendedPixelMessages = value;
				OnPropertyChanged("FaceNotMeetRecommendedPixelMessages");
			}
		}

		#endregion Public Propertis

		#region Public Method

		/// <summary>
		///     Method to initinalize data
		/// </summary>
		/// <param name="cameraId">
		///     The cameraId<see cref="string" />
		/// </param>
		/// <param name="detectFaceThumbnailItem">
		///     The detectFaceThumbnailItem
		/// </param>
		public FaceRegistrationViewModel(string cameraId, Domain.Models.DetectFaceThumbnailItem detectFaceThumbnailItem)
		{
			// Builds the one-item detected face list before anything else, so the tracking tick
			// started below always finds a list; if the thumbnail is null, empty or fails to
			// decode, the list is empty and the first tick fails and stops tracking.
			CreateDetectFaceItemFromThumbnail(detectFaceThumbnailItem);
			_IsShowDetectFaceList = false;
			_CameraId = cameraId;
			_ConditionSearchModel = new ConditionSearchViewModel();
			_ConditionSearchModel.OnHandleDisableButton += this.DisableButton;
			_ConditionSearchModel.OnHandleUpdateStatusButton += this.UpdateButtonStatus;
			// Runs StartFaceTracking on the UI thread because the DispatcherTimer it creates ticks
			// on the dispatcher of the thread that created it.
			Application.Current.Dispatcher.Invoke(() =>
			{
				StartFaceTracking();
			});

			// Every command can always execute; the enabled state the view shows comes from
			// IsEnableNewRegistrationButton and IsEnableAddRegistration instead.
			NewRegistrationCommand = new RelayCommand<object>(parm => true, param => OpenInformationRegistrationWindow(true));
			AddRegistrationCommand = new RelayCommand<object>(parm => true, param => OpenInformationRegistrationWindow(false));
			CloseCommand = new RelayCommand<object>(parm => true, param => CloseWindow(param));
			MaximizeCommand = new RelayCommand<object>(parm => true, param => MaximizeWindow(param));
			MinimizeCommand = new RelayCommand<object>(parm => true, param => MinimizeWindow(param));
			RestoreCommand = new RelayCommand<object>(parm => true, param => RestoreWindow(param));
			MouseLeftButtonDownCommand = new RelayCommand<object>(parm => true, param => OnMouseLeftButtonDown(param));
		}

		/// <summary>
		/// Replaces DetectFaceImageList with zero or one face. Any exception is logged and
		/// swallowed, so a failed decode or crop leaves an empty list rather than throwing.
		/// </summary>
		public void CreateDetectFaceItemFromThumbnail(Domain.Models.DetectFaceThumbnailItem detectFaceThumbnailItem)
		{
			var detectFaceItem = new List<DetectObject>();
			try
			{
				if (detectFaceThumbnailItem != null
				    && !string.IsNullOrWhiteSpace(detectFaceThumbnailItem.Base64Thumbnail))
				{
					string base64Data = detectFaceThumbnailItem.Base64Thumbnail;
					DetectObject detectedObject = null;
					switch (detectFaceThumbnailItem.SourceType)
					{
						case SystemType.People:
							// Crop the upper body image
							int selectedCoordinateX;
							int selectedCoordinateY;
							int selectedCoordinateWidth;
							int selectedCoordinateHeight;
							// The upper body is cropped only when all four coordinates parse and
							// are strictly positive; a box at x = 0 or y = 0 keeps the whole
							// thumbnail.
							if (int.TryParse(detectFaceThumbnailItem.UpperBodyCoordinateX.ToString(), out selectedCoordinateX)
							    && int.TryParse(detectFaceThumbnailItem.UpperBodyCoordinateY.ToString(), out selectedCoordinateY)
							    && int.TryParse(detectFaceThumbnailItem.UpperBodyWidth.ToString(), out selectedCoordinateWidth)
							    && int.TryParse(detectFaceThumbnailItem.UpperBodyHeight.ToString(), out selectedCoordinateHeight)
							    && selectedCoordinateX > 0 && selectedCoordinateY > 0 && selectedCoordinateWidth > 0 && selectedCoordinateHeight > 0)
							{
								base64Data = Domain.Models.BaseViewModel.CropImage(Utilities.Base64StringToBitmap(detectFaceThumbnailItem.Base64Thumbnail),
									selectedCoordinateX, selectedCoordinateY, selectedCoordinateWidth, selectedCoordinateHeight);
							}

							// A face size that fails to parse becomes 0, so FaceWidth is stored as
							// "0", and selecting that face later shows the too-small warning.
							int currentFaceWidth;
							int.TryParse(detectFaceThumbnailItem.FaceWidthStr, out currentFaceWidth);
							int currentFaceHeight;
							int.TryParse(detectFaceThumbnailItem.FaceHeightStr, out currentFaceHeight);
							detectedObject = new DetectObject
							{
								FaceImage = Domain.Models.BaseViewModel.Base64ToImage(base64Data),
								Base64DetectFaceItem = base64Data,
								FaceWidth = currentFaceWidth.ToString(),
								FaceHeight = currentFaceHeight.ToString()
							};
							break;

						case SystemType.Face:
							int currentAgeWidth;
							int.TryParse(detectFaceThumbnailItem.FaceWidthStr, out currentAgeWidth);
							int currentAgeHeight;
							int.TryParse(detectFaceThumbnailItem.FaceHeightStr, out currentAgeHeight);
							detectedObject = new DetectObject
							{
								FaceImage = Domain.Models.BaseViewModel.Base64ToImage(base64Data),
								Base64DetectFaceItem = base64Data,
								FaceWidth = currentAgeWidth.ToString(),
								FaceHeight = currentAgeHeight.ToString()
							};
							break;
					}

					// A source type other than People or Face leaves detectedObject null, and the
					// list ends up empty.
					if (detectedObject != null)
					{
						detectFaceItem.Add(detectedObject);
					}
				}
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
			// The list is assigned outside the try, so the property is always replaced, even after
			// a failure.
			DetectFaceImageList = new ObservableCollection<DetectObject>(detectFaceItem);
		}

		/// <summary>
		/// Called while a search is running, so neither registration can start against a list that
		/// is changing.
		/// </summary>
		private void DisableButton()
		{
			IsEnableNewRegistrationButton = false;
			IsEnableAddRegistration = false;
		}

		/// <summary>
		/// New registration needs exactly one detected face selected. Adding to an entry also needs
		/// exactly one registered entry selected; zero or two entries disable it.
		/// </summary>
		private void UpdateButtonStatus()
		{
			bool isSelectedFaceRegisteredList = false;
			bool isSelectedDetectFaceImageList = false;
			if (ConditionSearchModel != null && ConditionSearchModel.FaceRegisteredList != null
			    && ConditionSearchModel.FaceRegisteredList.Count(a => a.IsSelected) == 1)
			{
				isSelectedFaceRegisteredList = true;
			}

			if (DetectFaceImageList != null && DetectFaceImageList.Count(a => a.IsSelected) == 1)
			{
				isSelectedDetectFaceImageList = true;
			}

			IsEnableNewRegistrationButton = isSelectedDetectFaceImageList;
			IsEnableAddRegistration = isSelectedDetectFaceImageList && isSelectedFaceRegisteredList;
		}

		/// <summary>
		///     The StartFaceTracking
		/// </summary>
		public void StartFaceTracking()
		{
			// reset stopwatch
			_StopWatchTraking.Reset();

			// The timer is created only once. Calling this again only restarts the stopwatch,
			// which opens a new tracking window of FaceTrackingSpan.
			if (_FaceTrackingTimer == null)
			{
				// create timer and start again stopwatch
				_FaceTrackingTimer = new DispatcherTimer();
				_FaceTrackingTimer.Tick += FaceTracking_Tick;
				_FaceTrackingTimer.Interval = TimeSpan.FromMilliseconds(FaceTrackInterval);
				_FaceTrackingTimer.Start();
			}

			_StopWatchTraking.Start();

			// reset stopwatch last elapsed ms value
			_StopWatchTrakingLastElapsed = 0;
		}

		/// <summary>
		///     The StopFaceTracking
		/// </summary>
		public void StopFaceTracking()
		{
			// After this the stopwatch is null, so calling StartFaceTracking again would throw.
			if (_FaceTrackingTimer != null)
			{
				_FaceTrackingTimer.Tick -= FaceTracking_Tick;
				_FaceTrackingTimer.Stop();
				_FaceTrackingTimer = null;
				_StopWatchTraking = null;
			}
		}

		#endregion Public Method

		#region Private Methods

		/// <summary>
		///    Handle the FaceTracking_Tick event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FaceTracking_Tick(object sender, EventArgs e)
		{
			try
			{
				// The timer is stopped during the work so that ticks do not pile up when decoding
				// takes longer than the interval.
				DispatcherTimer timer = (DispatcherTimer)sender;

				// pause timer to wait finishing job
				if (timer != null)
				{
					timer.Stop();
				}

				// After about 5000 ms the image stops refreshing and the detected face list is
				// shown. The timer is not restarted, so it stays stopped.
				if (_StopWatchTraking.ElapsedMilliseconds > FaceTrackingSpan)
				{
					// reach the limit time then stop counting
					_StopWatchTraking.Stop();
					IsShowDetectFaceList = true;
				}
				else
				{
					_StopWatchTrakingLastElapsed = _StopWatchTraking.ElapsedMilliseconds;

					// Throws when the list is empty; the catch below then logs it and stops
					// tracking.
					System.Drawing.Image cropImage = Utilities.Base64StringToBitmap(DetectFaceImageList.FirstOrDefault().Base64DetectFaceItem);
					System.Drawing.Image previousImage = PauseImage;
					PauseImage = cropImage;
					previousImage?.Dispose();

					// calculate time interval for next tracking
					var processingTime = _StopWatchTraking.ElapsedMilliseconds - _StopWatchTrakingLastElapsed;
					var nextInterval = FaceTrackInterval - processingTime;
					if (nextInterval < MinTimerInterval)
					{
						nextInterval = MinTimerInterval;
					}

					// next timer
					if (timer != null)
					{
						timer.Interval = TimeSpan.FromMilliseconds(nextInterval);
						timer.Start();
					}
				}
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
				StopFaceTracking();
			}
		}

		/// <summary>
		///     Method to get face registered item selected
		/// </summary>
		/// <returns></returns>
		public Domain.Models.FaceRegisteredItem GetFaceRegisteredItemSelected()
		{
			if (ConditionSearchModel != null && ConditionSearchModel.FaceRegisteredList != null)
			{
				// Takes the first selected entry even when several are selected; callers reach
				// this only when the add button is enabled, which needs exactly one.
				Domain.Models.FaceRegisteredItem matchedFaceItemSelected = ConditionSearchModel.FaceRegisteredList.FirstOrDefault(a => a.IsSelected == true);

				if (matchedFaceItemSelected != null)
					return matchedFaceItemSelected;
			}
			return null;
		}

		/// <summary>
		///     Method to open information registration window
		/// </summary>
		/// <param name="isNewRegistration">
		///     The isNewRegistration<see cref="bool" />
		/// </param>
		public void OpenInformationRegistrationWindow(bool isNewRegistration)
		{
			// If ConditionSearchModel is null the category list stays empty, but
			// GetMultiAIServerForInformationWindow below would still dereference it.
			List<string> fullCategoryList = new List<string>();
			if (ConditionSearchModel != null)
			{
				fullCategoryList = ConditionSearchModel.CategoryList.ToList<string>();
			}
			InformationRegistrationViewModel viewModel = null;
			if (!isNewRegistration)
			{
				var selectedFace = GetFaceRegisteredItemSelected();

				// Adding with no entry selected falls back to the same view model as a new
				// registration.
				if (selectedFace != null)
					viewModel = new InformationRegistrationViewModel(FaceImageSelected, selectedFace);
				else
					viewModel = new InformationRegistrationViewModel(FaceImageSelected);
			}
			else
			{
				viewModel = new InformationRegistrationViewModel(FaceImageSelected);
			}

			viewModel.CreateCategoryList(fullCategoryList);
			viewModel.OnFaceWatchlistDataChanged += this.FaceWatchlistDataChanged;
			viewModel.OnHandleUpdateFaceRegisteredItem += this.UpdateRegisteredItemByMatchingListID;
			viewModel.OnHandleUpdateCategoryList += this.UpdateCageoryList;
			var serverList = ConditionSearchModel.GetMultiAIServerForInformationWindow();

			viewModel.InitializeMultiAIServers(isNewRegistration, serverList);

			// The handler is expected to show the dialog modally. The subscriptions are removed as
			// soon as it returns, so callbacks raised after that are lost.
			ShowInformationRegistrationControlEventHandler?.Invoke(viewModel);
			viewModel.OnFaceWatchlistDataChanged -= this.FaceWatchlistDataChanged;
			viewModel.OnHandleUpdateFaceRegisteredItem -= this.UpdateRegisteredItemByMatchingListID;
			viewModel.OnHandleUpdateCategoryList -= this.UpdateCageoryList;
		}

		private void UpdateCageoryList(string newCategory)
		{
			if (ConditionSearchModel != null)
			{				
				// Reloads categories from the selected AI server rather than appending
				// newCategory, so the list matches the server.
				AIPluginViewModel.RefreshFaceCategories(ConditionSearchModel.AIServerSelectedItem);
				var fullCategoryList = new ObservableCollection<string>(AIPluginViewModel.FaceCategories);
				if (ConditionSearchModel != null)
				{
					ConditionSearchModel.CategoryList = fullCategoryList;
				}
			}
		}

		private void UpdateRegisteredItemByMatchingListID(string matchingListId)
		{
			if (ConditionSearchModel != null)
			{
				ConditionSearchModel.GetFaceRegisteredByMatchingId(matchingListId);
			}
		}

		/// <summary>
		///     The FaceRegisteredItemSelectionChanged
		/// </summary>
		private void FaceRegisteredItemSelectionChanged()
		{
			if (DetectFaceImageList != null && FaceImageSelected != null)
			{
				// A width of 75 px or less counts as below the recommended size. int.Parse throws
				// on text that is not a number; widths built by this class are always numeric.
				if (FaceImageSelected.FaceWidth != null && int.Parse(FaceImageSelected.FaceWidth) <= 75)
				{
					IsVisibleFaceNotMeetRecommendedPixelMessages = true;
					FaceNotMeetRecommendedPixelMessages = string.Format(Properties.Resources.FaceNotMeetRecommendedPixelMessages,
						"\r\n", FaceImageSelected.FaceWidth);
					OnDisplayWarningMessage?.Invoke();
				}
				else
				{
					IsVisibleFaceNotMeetRecommendedPixelMessages = false;
				}

				// Keeps exactly one detected face marked as selected so that UpdateButtonStatus
				// sees a count of one.
				foreach (DetectObject detectedFace in DetectFaceImageList)
				{
					if (detectedFace.Equals(FaceImageSelected))
					{
						detectedFace.IsSelected = true;
					}
					else
					{
						detectedFace.IsSelected = false;
					}
				}

				// update button status
				UpdateButtonStatus();

			}
		}

		/// <summary>
		///     The FaceWatchlistDataChanged
		/// </summary>
		public void FaceWatchlistDataChanged(string matchingListId, string serverName)
		{
			OnFaceWatchlistDataChanged?.Invoke(matchingListId, serverName);
		}

		private void CloseWindow(object param)
		{
			Window window = (Window)param;
			window.Close();
		}

		private void MaximizeWindow(object param)
		{
			Window window = (Window)param;
			window.WindowState = WindowState.Maximized;
			IsVisibleRestore = true;
			IsVisibleMaximize = false;
		}

		private void MinimizeWindow(object param)
		{
			Window window = (Window)param;
			window.WindowState = WindowState.Minimized;
		}

		private void RestoreWindow(object param)
		{
			Window window = (Window)param;
			window.WindowState = WindowState.Normal;
			IsVisibleRestore = false;
			IsVisibleMaximize = true;
		}

		private void OnMouseLeftButtonDown(object param)
		{
			// The parameter must be an ObjectEventParameter carrying MouseButtonEventArgs and the
			// Window; any other type throws an InvalidCastException.
			ObjectEventParameter objectEventParams = (ObjectEventParameter)param;
			Input.MouseButtonEventArgs e = (Input.MouseButtonEventArgs)objectEventParams.EventArgs;
			Window window = (Window)objectEventParams.Param;
			if (e.ClickCount == 1)
			{
				// DragMove is only valid while the left button is down, which this command is
				// bound to.
				window.DragMove();
			}
			else if (e.ClickCount == 2)
			{
				// A double click toggles between maximized and normal and keeps the restore and
				// maximize buttons in step with the state.
				if (window.WindowState == WindowState.Maximized)
				{
					window.WindowState = WindowState.Normal;
					IsVisibleRestore = false;
					IsVisibleMaximize = true;
				}
				else
				{
					window.WindowState = WindowState.Maximized;
					IsVisibleRestore = true;
					IsVisibleMaximize = false;
				}
			}
		}

		#endregion Private Methods

		#region IDisposable Support
		/// <summary>
		///    Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Runs only once, and only for an explicit Dispose. _DisposedValue is set either way,
			// so a later call does nothing.
			if (!_DisposedValue && disposing)
			{
				// here is stop face tracking timer
				StopFaceTracking();

				this.PauseImage?.Dispose();
				this.PauseImage = null;
				this.Base64DetectedFaceImage = null;
				if (FaceImageSelected != null)
				{
					// The selected face is also an item of the list, so Dispose is called on it
					// twice below; DetectObject.Dispose must tolerate a second call.
					FaceImageSelected.Dispose();
					FaceImageSelected = null;
				}

				if (DetectFaceImageList != null)
				{
					foreach (DetectObject item in DetectFaceImageList)
					{
						item.Dispose();
					}
					DetectFaceImageList.Clear();
					DetectFaceImageList = null;
				}

				if (ConditionSearchModel != null)
				{
					// The handlers are detached before disposing the search model so that it
					// cannot call back into this disposed object.
					this._ConditionSearchModel.OnHandleDisableButton -= this.DisableButton;
					this._ConditionSearchModel.OnHandleUpdateStatusButton -= this.UpdateButtonStatus;
					ConditionSearchModel.Dispose();
					ConditionSearchModel = null;
				}
			}
			_DisposedValue = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
