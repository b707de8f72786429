/*
 * View model for one alarm row in the event monitor: most properties raise change notifications
 * for binding, while a few are plain auto-properties that do not. Setting Comment or calling
 * UpdateAlarm sends an AlarmCheck request to the camera's AI servers one at a time until one
 * replies with status "true", and then sets Status to the localized text for the command.
 * CreateAlarmCheckRequest builds that request and derives the command from Status when none is
 * given, so Status text and commands map both ways. InitComment loads a comment without a server
 * call, and Dispose closes any playback view and releases images, camera info and thumbnail data.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
	public class AlarmItemViewModel : ViewModelBase, IDisposable
	{
		#region ============ GLOBAL METHODS ==========
		/// <summary>
		/// Asks the factory callback to close the player for VideoWorkspaceItem, even when that
		/// item is null, and then drops both the player and the analysis views; failures are
		/// logged, not thrown.
		/// </summary>
		public void ClosePlaybackDetailAlarmItem()
		{
			try
			{
				DraroDexFactory.CloseVideoPlayerCB(VideoWorkspaceItem);

				if (VideoWorkspaceItem != null)
				{
					VideoWorkspaceItem = null;
				}

				if (AnalysisItem != null)
				{
					AnalysisItem = null;
				}
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
			}
		}
        #endregion

        #region ============ PROPERTIES ============
        public bool IsSelect
		{
			get => _IsSelect;
			set
			{
				_IsSelect = value;
				OnPropertyChanged("IsSelect");
			}
		}

		public DateTime DateItem
		{
			get => _DateItem;
			set
			{
				_DateItem = value;
				OnPropertyChanged("DateItem");
			}
		}

		public string EventName
		{
			get => _EventName;
			set
			{
				_EventName = value;
				OnPropertyChanged("EventName");
			}
		}

		public object VideoWorkspaceItem
		{
			get => _VideoWorkspaceItem;
			set
			{
				_VideoWorkspaceItem = value;
				OnPropertyChanged("VideoWorkspaceItem");
			}
		}
		public UIElement AnalysisItem
		{
			get => _AnalysisItem;
			set
			{
				_AnalysisItem = value;
				OnPropertyChanged("AnalysisItem");
			}
		}

		public AICameraInfo CameraInfo
		{
			get => _CameraInfo;
			set
			{
				_CameraInfo = value;
				OnPropertyChanged("CameraInfo");
			}
		}
		public ImageSource BitmapDetection
		{
			get => _BitmapDetetion;
			set
			{
				_BitmapDetetion = value;
				OnPropertyChanged("BitmapDetection");
			}
		}
		public ImageSource BitmapRegistered
		{
			get => _BitmapRegistered;
			set
			{
				_BitmapRegistered = value;
				OnPropertyChanged("BitmapRegistered");
			}
		}
		public string Details
		{
			get => _Details;
			set
			{
				_Details = value;
				OnPropertyChanged("Details");
			}
		}

		public string Status
		{
			get => _Status;
			set
			{
				_Status = value;
				OnPropertyChanged("Status");
			}
		}



		private bool _IsUnknownStatus = false;
		public bool IsUnknownStatus
		{
			get => _IsUnknownStatus;
			set
			{
				_IsUnknownStatus = value;
				OnPropertyChanged("IsUnknownStatus");
			}
		}

		/// <summary>
		/// Plain auto-property, so changing it after binding raises no change notification.
		/// </summary>
		public bool IsVisibled { get; set; } = true;

		/// <summary>
		/// Every assignment, even of the same text, triggers UpdateAlarm and so a server round-trip
		/// whose command is derived from the current Status; InitComment sets the text without that
		/// call.
		/// </summary>
		public string Comment
		{
			get => _Comment;
			set
			{
				_Comment = value;
				OnPropertyChanged("Comment");

                UpdateAlarm();
			}
		}


		public bool IsRegisteredImage
		{
			get => _IsRegisteredImage;
			set
			{
				_IsRegisteredImage = value;
				OnPropertyChanged("IsRegisteredImage");
			}
		}

		public bool IsRegisteredFeature
		{
			get => _IsRegisteredFeature;
			set
			{
				_IsRegisteredFeature = value;
				OnPropertyChanged("IsRegisteredFeature");
			}
		}

		public bool IsRegisteredImageEmpty
		{
			get => _IsRegisteredImageEmpty;
			set
			{
				_IsRegisteredImageEmpty = value;
				OnPropertyChanged("IsRegisteredImageEmpty");
			}
		}

		private bool _IsDetailEmpty = false;

        public bool IsDetailEmpty
        {
			get => _IsDetailEmpty;
			set
			{
				_IsDetailEmpty = value;
				OnPropertyChanged("IsDetailEmpty");
			}
        }

		public string RegisteredText
		{
			get => _RegisteredText;
			set
			{
				_RegisteredText = value;
				OnPropertyChanged("RegisteredText");
			}
		}

		public bool IsMobileConnected
		{
			get => _IsMobileConnected;
			set
			{
				_IsMobileConnected = value;
				OnPropertyChanged("IsMobileConnected");
			}
		}

		public bool IsCollapsedFurtherAction
		{
			get => _IsCollapsedFurtherAction;
			set
			{
				_IsCollapsedFurtherAction = value;
				OnPropertyChanged("IsCollapsedFurtherAction");
			}
		}

		public bool IsPeopleAlarmItem
		{
			get => _IsPeopleAlarmItem;
			set
			{
				_IsPeopleAlarmItem = value;
				OnPropertyChanged("IsPeopleAlarmItem");
			}
		}
		public bool IsPeopleRegistered
		{
			get => _IsPeopleRegistered;
			set
			{
				_IsPeopleRegistered = value;
				OnPropertyChanged("IsPeopleRegistered");
			}

		}

		public bool IsFaceAlarmItem
		{
			get => _IsFaceAlarmItem;
			set
			{
				_IsFaceAlarmItem = value;
				OnPropertyChanged("IsFaceAlarmItem");
			}

		}
		public bool IsFaceRegistered
		{
			get => _IsFaceRegistered;
			set
			{
				_IsFaceRegistered = value;
				OnPropertyChanged("IsFaceRegistered");
			}
		}

		public bool IsVehicleAlarmItem
		{
			get => _IsVehicleAlarmItem;
			set
			{
				_IsVehicleAlarmItem = value;
				OnPropertyChanged("IsVehicleAlarmItem");
			}
		}
		public bool IsVehicleRegistered
		{
			get => _IsVehicleRegistered;
			set
			{
				_IsVehicleRegistered = value;
				OnPropertyChanged("IsVehicleRegistered");
			}
		}
		public bool IsLPRAlarmItem
		{
			get => _IsLPRAlarmItem;
			set
			{
				_IsLPRAlarmItem = value;
				OnPropertyChanged("IsLPRAlarmItem");
			}
		}
		public bool IsLPRRegistered
		{
			get => _IsLPRRegistered;
			set
			{
				_IsLPRRegistered = value;
				OnPropertyChanged("IsLPRRegistered");
			}
		}
		public bool IsLPRResearch
		{
			get => _IsLPRResearch;
			set
			{
				_IsLPRResearch = value;
				OnPropertyChanged("IsLPRResearch");
			}
		}
		public bool IsOCRRegistered
		{
			get => _IsOCRRegistered;
			set
			{
				_IsOCRRegistered = value;
				OnPropertyChanged("IsOCRRegistered");
			}
		}
		public bool IsOCRResearch
		{
			get => _IsOCRResearch;
			set
			{
				_IsOCRResearch = value;
				OnPropertyChanged("IsOCRResearch");
			}

		}
		public string OCRRegisteredTooltip
		{
			get => _OCRRegisteredTooltip;
			set
			{
				_OCRRegisteredTooltip = value;
				OnPropertyChanged("OCRRegisteredTooltip");
			}
		}

		public bool IsContainerRegistered
		{
			get => _IsContainerRegistered;
			set
			{
				_IsContainerRegistered = value;
				OnPropertyChanged("IsContainerRegistered");
			}
		}

		public bool IsContainerResearch
		{
			get => _IsContainerResearch;
			set
			{
				_IsContainerResearch = value;
				OnPropertyChanged("IsContainerResearch");
			}
		}

		public bool HasDetectedImage
		{
			get => _HasDetectedImage;
			set
			{
				_HasDetectedImage = value;
				OnPropertyChanged("HasDetectedImage");
			}
		}
		public string PlateNumber
		{
			get => _PlateNumber;
			set
			{
				_PlateNumber = value;
				OnPropertyChanged("PlateNumber");
			}
		}
		public string ConfirmedStatus
		{
			get => _ConfirmedStatus;
			set
			{
				_ConfirmedStatus = value;
				OnPropertyChanged("ConfirmedStatus");
			}
		}
		public bool IsAIVMDOrSoundItem
		{
			get => _IsAIVMDOrSoundItem;
			set
			{
				_IsAIVMDOrSoundItem = value;
				OnPropertyChanged("IsAIVMDOrSoundItem");
			}
		}
		public bool IsOnlySelected
		{
			get => _IsOnlySelected;
			set
			{
				_IsOnlySelected = value;
				OnPropertyChanged("IsOnlySelected");
			}
		}
		/// <summary>
		/// Filled by factory methods such as AIVmdAlarmViewModel.CreateAlarmPastEventTab; like the
		/// other auto-properties it raises no change notification.
		/// </summary>
		public string ObjectType { get; set; }

		public string MatchingListId { get; set; }

		public bool IsPeopleSearchExactlyPhoto
		{
			get => _IsPeopleSearchExactlyPhoto;
			set
			{
				_IsPeopleSearchExactlyPhoto = value;
				OnPropertyChanged("IsPeopleSearchExactlyPhoto");
			}
		}
		public bool IsPeopleSearchPhoto
		{
			get => _IsPeopleSearchPhoto;
			set
			{
				_IsPeopleSearchPhoto = value;
				OnPropertyChanged("IsPeopleSearchPhoto");
			}
		}

		public bool IsPeopleSearchAttribute
		{
			get => _IsPeopleSearchAttribute;
			set
			{
				_IsPeopleSearchAttribute = value;
				OnPropertyChanged("IsPeopleSearchAttribute");
			}
		}
		public string PeopleSearchAttributeTitle
		{
			get => _PeopleSearchAttributeTitle;
			set
			{
				_PeopleSearchAttributeTitle = value;
				OnPropertyChanged("PeopleSearchAttributeTitle");
			}
		}
		public bool IsVisibleBoder
		{
			get => _IsVisibleBoder;
			set
			{
				_IsVisibleBoder = value;
				OnPropertyChanged("IsVisibleBoder");
			}
		}

		public Brush ItemBackground
		{
			get => _ItemBackground;
			set
			{
				_ItemBackground = value;
				OnPropertyChanged("ItemBackground");
			}
		}

		public string MultiAIServerIp { get; set; }
		public string MultiAIServerName { get; set; }
		public string AlarmCategory { get; set; }

		public string Base64Detection { get; set; }
		public string Base64Registered { get; set; }

		/// <summary>
		/// Selects which part of ThumbnailResponseData GraphicsObjectID parses.
		/// </summary>
		public Constants.SystemType EventType { get; set; }

		public bool IsOccupancyAlarmItem
		{
			get => _IsOccupancyAlarmItem;
			set
			{
				_IsOccupancyAlarmItem = value;
				OnPropertyChanged("IsOccupancyAlarmItem");
			}
		}

		public string DetectedThumbnailKey { get; set; }

		public string RegisteredThumbnailKey { get; set; }

		public ThumbnailResponse ThumbnailResponseData { get; set; }

		public string Similarity { get; set; }

		public bool HasCameraSupportPhoto { get; set; } = false;

		public int IndexDisplay { get; set; }

		public string DisplayTextResearchOCR { get; set; }

		public string OCRTitleDisplay { get; set; }

		public string ObjectID { get; set; }

		public int SimilarityPhotoSearch { get; set; }

		public DateTime DateTimeToUtc { get; set; }

		/// <summary>
		/// Parsed again on every read: Face uses the first RecommendedSize entry, while People and
		/// Vehicle use the body's own GraphicsObjectID. Any other type, missing data or text that
		/// is not an integer gives 0, for example "12" gives 12 and "abc" gives 0.
		/// </summary>
		public int GraphicsObjectID
		{
			get
			{
				var results = 0;

				if (ThumbnailResponseData != null && ThumbnailResponseData.ResultBody != null)
				{
					switch (EventType)
					{
						case Constants.SystemType.Face:

							// Only the TryParse is guarded by this if, and the break applies
							// either way, so an empty RecommendedSize list leaves the result at 0.
							if (ThumbnailResponseData.ResultBody.RecommendedSize != null && ThumbnailResponseData.ResultBody.RecommendedSize.Count > 0)
								int.TryParse(ThumbnailResponseData.ResultBody.RecommendedSize[0].GraphicsObjectID, out results);
								break;
						case Constants.SystemType.People:

							int.TryParse(ThumbnailResponseData.ResultBody.GraphicsObjectID, out results);

							break;
						case Constants.SystemType.Vehicle:
							int.TryParse(ThumbnailResponseData.ResultBody.GraphicsObjectID, out results);

							break;
					}
				}

				return results;
			}
		}

		public string CameraID { get; set; }

		public UIElement PeopleSearchResult { get; set; }

		double _Sublikelihood = 0;
		/// <summary>
		/// The setter raises no change notification, unlike most properties in this class.
		/// </summary>
		public double Sublikelihood { get=> _Sublikelihood;
			set
			{
				_Sublikelihood = value;
			}
		}
		
		public bool IsVisibleButtonSaveClip { get; set; }

        public bool HasVisibleActionButton
        {
            get => _HasVisibleActionButton;
			set
			{
				_HasVisibleActionButton = value;
				OnPropertyChanged("HasVisibleActionButton");
			}
        }
        #endregion
        #region ============ ATTRIBUTES ============

        private bool _IsSelect;
		private DateTime _DateItem;
		private string _EventName;
		private object _VideoWorkspaceItem;
		private UIElement _AnalysisItem;
		private AICameraInfo _CameraInfo;
		private ImageSource _BitmapDetetion;
		private ImageSource _BitmapRegistered;
		private string _Details;
		private string _Status;
		private string _Comment;
		private bool _IsRegisteredImage;
		private bool _IsRegisteredFeature;
		private bool _IsRegisteredImageEmpty;
		private string _RegisteredText;
		private bool _IsMobileConnected;
		private bool _IsCollapsedFurtherAction;
		private bool _IsPeopleAlarmItem;
		private bool _IsPeopleRegistered;
		private bool _IsFaceAlarmItem;
		private bool _IsFaceRegistered;
		private bool _IsVehicleAlarmItem;
		private bool _IsVehicleRegistered;
		private bool _IsLPRAlarmItem;
		private bool _IsLPRRegistered;
		private bool _IsLPRResearch;
		private bool _IsOCRRegistered;
		private bool _IsOCRResearch;
		private string _OCRRegisteredTooltip;
		private bool _IsContainerRegistered;
		private bool _IsContainerResearch;
		private bool _HasDetectedImage;
		private string _PlateNumber;
		private string _ConfirmedStatus;
		private bool _IsAIVMDOrSoundItem;
		private bool _IsOnlySelected;
		private bool _IsPeopleSearchExactlyPhoto;
		private bool _IsPeopleSearchPhoto;
		private bool _IsPeopleSearchAttribute;
		private string _PeopleSearchAttributeTitle;
		private bool _IsVisibleBoder;
		private Brush _ItemBackground;

		private bool _IsOccupancyAlarmItem;

        private bool _HasVisibleActionButton;
        #endregion

        #region ============ METHODS ============

        /// <summary>
        /// The OCR tooltip uses the current user's OCR display name and falls back to the default
        /// OCR title resource when there is no user or the name is empty. The save-clip button is
        /// shown only when shared save is off.
        /// </summary>
        public AlarmItemViewModel()
		{
			_IsRegisteredImage = false;
			_IsRegisteredFeature = false;

			string titleOCRCode = string.IsNullOrEmpty(DraroDexFactory.CurrentUser?.OCRCodeDisplayName) ? Properties.Resources.OCRCodeTitle : DraroDexFactory.CurrentUser?.OCRCodeDisplayName;
			OCRRegisteredTooltip = string.Format(Properties.Resources.RegisterOCRTitle, titleOCRCode);

            IsVisibleButtonSaveClip = !DraroDexFactory.UseSharedSave;
        }

        /// <summary>
        /// Returns at once when CameraInfo is null. Each name in CameraInfo.AIServerNames is tried
        /// in order, with a fresh request and message id. The first reply whose StatusBody.Status
        /// equals "true" updates Status and ends the loop. When no server succeeds, including when
        /// the list is empty, a dialog shows the last detail message received, or an empty message
        /// if no reply carried details.
        /// </summary>
        public void UpdateAlarm(string command = null)
		{
			try
			{
				bool result = false;
				var currentErrorMessage = string.Empty;
				AlarmCheckRequest request = null;
				BaseResponse response = null;

				if (CameraInfo == null)
				{
					return;
				}

				foreach (var aIServerName in CameraInfo.AIServerNames)
				{
					request = CreateAlarmCheckRequest(command);
					var messageId = Guid.NewGuid();
					// Mode 2 sends through the message relay and waits on a reply matched by
					// messageId. Without a reply the message stays in DraroDexMessage, because
					// it is only removed when a response arrives.
					if (Utilities.GetNetworkCommunicationMode() == 2)
					{
						var message = new iAGMessage
						{
							MessageId = messageId,
							ApiName = "AlarmCheck",
							Request = request,
							ServerName = aIServerName
						};

                        DraroDexFactory.DraroDexMessage.Add(message);
						DraroDexFactory.SendRequestTo3rdServerCB(message);
						// The reply is read back by messageId only after this wait returns.
						Utilities.WaitForReceiveRespone(message, 1800);
                        
						var alarmCheckMessage = Utilities.GetProgressingMessage(messageId);

						if (alarmCheckMessage != null && alarmCheckMessage.Response != null)
						{
							// The relay reply is turned into text with ToString and parsed as a
							// BaseResponse; a parse failure jumps to the outer catch, which logs
							// it and shows no dialog.
							response = JsonConvert.DeserializeObject<BaseResponse>(alarmCheckMessage.Response.ToString());
                            DraroDexFactory.DraroDexMessage.Remove(message);
						}
					}
					else
					{
						// Other modes call the AlarmCheck API directly for this server.
						response = RequestApi.GetInstance().AlarmCheck(request, aIServerName);
					}

					if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
					{
						// A command outside these three, including null when the command was
						// derived from Status, leaves Status unchanged but still counts as success
						// and stops the loop.
						switch (command)
						{
							//Unchecked:New
							case "unchecked":
								Status = Properties.Resources.AlarmStatusNew;
								break;
							//Viewed:Viewed
							case "viewed":
								Status = Properties.Resources.Viewed;
								break;
							//Checked:Dismissed
							case "checked":
								Status = Properties.Resources.Dismissed;
								break;
						}
						result = true;
						break;
					}
					else if (response?.StatusBody?.Details != null && response.StatusBody.Details.Any())
					{
						currentErrorMessage = response.StatusBody.Details[0].Message;
					}
				}

				if (!result)
				{
					MessageBoxHub.ShowBasicDialog(currentErrorMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
				}

			}
			catch (Exception ex)
			{
				// Any exception, including one from CreateAlarmCheckRequest, ends all remaining
				// server attempts and is only logged.
				Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Needs a non-null CameraInfo, which UpdateAlarm checks first. DateItem holds server time,
		/// is converted to UTC and is formatted with the invariant culture down to milliseconds, so
		/// the text does not depend on the user's locale.
		/// </summary>
		private AlarmCheckRequest CreateAlarmCheckRequest(string command)
		{
			var alarmCheckRequest = new AlarmCheckRequest
			{
				AlarmDateTime = Utilities.ConvertServerTimeToUTCTime(DateItem).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture),
				CameraId = CameraInfo.CameraID,
				Comment = Comment
			};

			// An explicit command is sent unchanged. Without one, a Status holding the localized
			// "New" text, for example, matches the second label and sends "unchecked".
			if (command != null)
				alarmCheckRequest.Command = command;
			else
			{
				// Compares Status with resource key names and with the localized text that
				// UpdateAlarm assigns. Anything else maps to "unchecked".
				switch (Status)
				{
					//"AlarmStatusNew":"Unchecked"
					case "AlarmStatusNew":
					case var s when s == Properties.Resources.AlarmStatusNew:
						alarmCheckRequest.Command = "unchecked";
						break;
					//"Viewed":"Viewed"
					case "Viewed":
					case var s when s == Properties.Resources.Viewed:
						alarmCheckRequest.Command = "viewed";
						break;
					//"Dismissed":"Checked"
					case "Dismissed":
					case var s when s == Properties.Resources.Dismissed:
						alarmCheckRequest.Command = "checked";
						break;
					default:
						alarmCheckRequest.Command = "unchecked";
						break;
				}
			}
			return alarmCheckRequest;
		}

		/// <summary>
		/// Writes the backing field directly, so no change notification is raised and no AlarmCheck
		/// request is sent.
		/// </summary>
		public void InitComment(string comment)
		{
			_Comment = comment;
		}

		#region Dispose

		private bool _DisposedValue = false;

		/// <summary>
		/// Cleanup runs only on the first call; after that _DisposedValue is set and later calls do
		/// nothing. Setting the properties to null raises change notifications for bound views, and
		/// CameraInfo is disposed before it is dropped.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_DisposedValue)
			{
				if (disposing)
				{
					ClosePlaybackDetailAlarmItem();

					EventName = null;
					if (CameraInfo != null)
					{
						CameraInfo.Dispose();
						CameraInfo = null;
					}
					BitmapDetection = null;
					BitmapRegistered = null;
					Details = null;
					RegisteredText = null;
					MatchingListId = null;
					AlarmCategory = null;
					Base64Detection = null;
					Base64Registered = null;
					DetectedThumbnailKey = null;
					ThumbnailResponseData = null;
					AnalysisItem = null;
				}

				_DisposedValue = true;
			}
		}

		public void Dispose()
		{
			// Always passes true, so the first call runs the full cleanup, including closing the
			// playback view.
			Dispose(true);
		}
		#endregion
		#endregion
	}
}
