/*
 * Acts as a process-wide static event hub. One part of the program calls a static method here, and
 * any code subscribed to the matching static event reacts, without either side holding a reference
 * to the other. Each raise method uses a null-conditional invoke, so raising an event that has no
 * subscribers does nothing. Because the events are static, subscribers stay reachable until they
 * unsubscribe. Two methods hand a handler's result back to the caller, and two others change
 * shared data: SetLocalModeCameras raises nothing, while RaiseClearThumbnailImage changes the
 * thumbnails first and then raises.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VXToolLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Threading.Tasks;
using DrawingImage = System.Drawing.Image;

namespace DraroDex.Plugins.Logic.Common
{
    /// <summary>
    /// Holds only static members, so every caller shares the same set of events and there is no
    /// per-instance state.
    /// </summary>
    public class CallBack
    {
        public delegate void OnHandleAddPlaybackDemoEventHandler();

        public static event OnHandleAddPlaybackDemoEventHandler OnHandleAddPlaybackDemoEvent;

        public delegate void OnHandleCameraSelectChangedEventHandler();
        public delegate void OnHandleChangeButtonSearchBackgroundEventHandler();
        /// <summary>
        /// Handlers receive the file path by ref, but CheckExistsVideoDemo starts it empty and
        /// discards whatever a handler writes there, so only the bool result reaches the caller.
        /// </summary>
        public delegate bool OnHandleCheckExistsVideoDemoEventHandler(BaseThumbnail thumbnail, ref string filePath);
        public delegate void OnHandleCollapsedFilterAreaEventHandler();
        public delegate void OnHandleDeletePresetEventHandler(MenuItem item);
        public delegate void OnHandleExportVIPlaybackVideoPlayerV2EventHandler(List<BaseThumbnail> BaseThumbnails);
        public delegate void OnHandleExportVideoClipAlarm(List<string> cameras, DateTime startTime, DateTime endTime, string fileName);
        public delegate void OnHandleFilterItemSizeChangedEventHandler();
        public delegate Camera OnHandleGetCameraExtendInformationEventHandler(string cameraID);
        public delegate void OnHandleGetMapContainerInfoEventHandler(string cameraId, double width, double height);
        public delegate void OnHandleGetMapSelectedEventHandler(string mapId, CameraSearchViewModel cameraSearchViewModel);
        public delegate void OnHandleOnHandleShowMapTabEventHandler();
        public delegate void OnHandleOpenFilterAreaEventHandler();
        public delegate void OnHandleOpenUpdateNewVersionWindowEventHandler();
        public delegate void OnHandlePastEventAlarmResultSizeChanged();
        /// <summary>
        /// The default values on optionSearch and isResearchPhoto matter only when the delegate is
        /// called directly, because ResearchThumbnailCB always passes both flags explicitly.
        /// </summary>
        public delegate void OnHandleResearchThumbnailEventHandler(Guid searchId, AlarmItemViewModel alarm, Constants.SystemType systemType, bool optionSearch = false, bool isResearchPhoto = false);
        /// <summary>
        /// Handlers return a Task, but SaveHistoryTextSearchCB drops it without awaiting. Handlers
        /// run only until their first await, and the caller never observes their completion or
        /// exceptions.
        /// </summary>
        public delegate Task OnHandleSaveHistoryTextSearchEventHandler();
        public delegate void OnHandleSaveUsersAgreeSearchFreeTextEventHandler();
        public delegate void OnHandleSaveWholeImageEventHandler(List<BaseThumbnail> BaseThumbnails);
        public delegate void OnHandleSearchTimelineLayoutChange();
        public delegate void OnHandleSetPopupMessageWitdhEventHandler();
        public delegate void OnHandleStartUpCalendarEventEventHandler();
        /// <summary>
        /// The null default for ocrName applies only to direct delegate calls, because
        /// ChangeOCRDisplayFilterNameCB always forwards its argument.
        /// </summary>
        public delegate void OnHandleSupportedCameraTextChangeEventHandler(string ocrName = null);
        public delegate void OnHandleUpdateConfigurationEventHandler();
        public delegate void OnRefreshFilterStatusControlEventHandler();
        public delegate void OnhandleClearExportThumbnailImageEventHandler();
        public delegate void OnhandleGetImageByCameraEventHandler(string cameraID);
        public delegate void OnhandleLoadAnalysisInformationEventHandler(PastEventResultViewModel pastEventResultViewModel);
        public delegate void OnhandleOnhandleOpenPreferenceEventMonitorWindowEventHandler();
        public delegate void OnhandleOnhandleOpenPreferenceWindowEventHandler();

        public static event OnRefreshFilterStatusControlEventHandler OnRefreshFilterStatusControlEvent;

        public static event OnHandleSupportedCameraTextChangeEventHandler OnHandleSupportedCameraTextChangeEvent;
        public static event OnHandleStartUpCalendarEventEventHandler OnHandleStartUpCalendarEvent;

        public static event OnHandleCheckExistsVideoDemoEventHandler OnHandleCheckExistsVideoDemoEvent;

        public static event OnHandleResearchThumbnailEventHandler OnHandleResearchThumbnailEvent;
        public static event OnHandleSetPopupMessageWitdhEventHandler OnHandleSetPopupMessageWitdhEvent;

        public static event OnHandleCollapsedFilterAreaEventHandler OnHandleCollapsedFilterAreaEvent;
        public static event OnHandleOpenFilterAreaEventHandler OnHandleOpenFilterAreaEvent;
        public static event OnHandleChangeButtonSearchBackgroundEventHandler OnHandleChangeButtonSearchBackgroundEvent;
        public static event OnHandleUpdateConfigurationEventHandler OnHandleUpdateConfigurationEvent;
        public static event OnHandleDeletePresetEventHandler OnHandleDeletePresetEvent;

        /// <summary>
        /// Raised by SearchTimelineChangelayout.
        /// </summary>
        public static event OnHandleSearchTimelineLayoutChange SearchTimelineLayoutChange;
        /// <summary>
        /// Raised by PastEventLayoutChange.
        /// </summary>
        public static event OnHandlePastEventAlarmResultSizeChanged PastEventAlarmResultSizeChanged;

        /// <summary>
        /// RecordingSearchThumbnailSizeChangedEventHandler
        /// </summary>
        public static event OnHandleFilterItemSizeChangedEventHandler OnHandleFilterItemSizeChanged;
        
        /// <summary>
        /// RecordingExportVideoClipEventHandler
        /// </summary>
        public static event OnHandleExportVIPlaybackVideoPlayerV2EventHandler OnHandleExportVIPlaybackVideoPlayerV2;

        /// <summary>
        /// ExportVideoClipAlarmEventHandler
        /// </summary>
        public static event OnHandleExportVideoClipAlarm OnHandleExportVideoAlarm;

        /// <summary>
        /// ClearThumbnailImageEvent
        /// </summary>
        public static event OnhandleClearExportThumbnailImageEventHandler OnhandleClearExportThumbnailImage;
        
        /// <summary>
        /// GetImageByCameraEventHandler
        /// </summary>
        public static event OnhandleGetImageByCameraEventHandler OnhandleGetImageByCamera;

        /// <summary>
        /// This plain Action event carries an image and is raised by PassImageToEventPage. It is
        /// independent of OnhandleGetImageByCamera, which carries only a camera ID; nothing here
        /// links the two.
        /// </summary>
        public static event Action<DrawingImage> RequestImageEventByCamera;

        /// <summary>
        /// LoadAnalysisInormationEventHandler
        /// </summary>
        public static event OnhandleLoadAnalysisInformationEventHandler OnhandleLoadAnalysisInformation;

        /// <summary>
        /// OnHandleSaveUsersAgreeSearchFreeText
        /// </summary>
        public static event OnHandleSaveUsersAgreeSearchFreeTextEventHandler OnHandleSaveUsersAgreeSearchFreeText;

        /// <summary>
        /// OpenPreferenceWindowEventHandler
        /// </summary>
        public static event OnhandleOnhandleOpenPreferenceWindowEventHandler OnhandleOpenPreferenceWindow;

        /// <summary>
        /// OpenPreferenceEventMonitorWindowEventHandler
        /// </summary>
        public static event OnhandleOnhandleOpenPreferenceEventMonitorWindowEventHandler OnhandleOpenPreferenceEventMonitorWindow;

        public static event OnHandleOnHandleShowMapTabEventHandler OnHandleShowMapTabEvent;

        public static event OnHandleOpenUpdateNewVersionWindowEventHandler OnHandleOpenUpdateNewVersionWindowEvent;

        /// <summary>
        /// Subscribers map a camera ID to a Camera. See
        /// RaiseOnHandleGetCameraExtendInformationEvent for what the caller gets back when there
        /// are zero or several subscribers.
        /// </summary>
        public static event OnHandleGetCameraExtendInformationEventHandler OnHandleGetCameraExtendInformationEvent;

        public static event OnHandleGetMapSelectedEventHandler OnHandleGetMapSelected;

        public static event OnHandleGetMapContainerInfoEventHandler OnHandleGetMapContainerInfo;

        /// <summary>
        /// Raised by CameraSelectChanged.
        /// </summary>
        public static event OnHandleCameraSelectChangedEventHandler OnHandleCameraSelectChanged;

        public static event OnHandleSaveHistoryTextSearchEventHandler OnHandleSaveHistoryTextSearchEvent;

        /// <summary>
        /// Raised by SaveWholeImage; the thumbnail list is passed to handlers as is, not copied.
        /// </summary>
        public static event OnHandleSaveWholeImageEventHandler OnHandleSaveWholeImage;

        public static void RaiseOnhandleLoadAnalysisInformationEvent(PastEventResultViewModel pastEventResultViewModel)
        {
            OnhandleLoadAnalysisInformation?.Invoke(pastEventResultViewModel);
        }

        public static void PassImageToEventPage(DrawingImage image)
        {
            RequestImageEventByCamera?.Invoke(image);
        }

        public static void RaiseGetImageByCamera(string cameraID)
        {
            OnhandleGetImageByCamera?.Invoke(cameraID);
        }

        public static void AddPlaybackDemoCB()
        {
            OnHandleAddPlaybackDemoEvent?.Invoke();
        }

        public static void ChangeOCRDisplayFilterNameCB(string ocrName)
        {
            OnHandleSupportedCameraTextChangeEvent?.Invoke(ocrName);
        }

        /// <summary>
        /// Forwards every argument unchanged to each subscriber, including both flags.
        /// </summary>
        public static void ResearchThumbnailCB(Guid searchId, AlarmItemViewModel alarm, Constants.SystemType systemType, bool optionSearch = false, bool isResearchPhoto = false)
        {
            OnHandleResearchThumbnailEvent?.Invoke(searchId, alarm, systemType, optionSearch, isResearchPhoto);
        }

        public static void RefreshFilterStatusControlCB()
        {
            OnRefreshFilterStatusControlEvent?.Invoke();
        }

        public static void SetPopupMessageWitdhCB()
        {
            OnHandleSetPopupMessageWitdhEvent?.Invoke();
        }

        public static void ChangeButtonSearchBackgroundCB()
        {
            OnHandleChangeButtonSearchBackgroundEvent?.Invoke();
        }

        /// <summary>
        /// Handlers receive the WPF MenuItem itself, so they can read its header or data context
        /// directly.
        /// </summary>
        public static void DeletePresetCB(MenuItem item)
        {
            OnHandleDeletePresetEvent?.Invoke(item);
        }

        /// <summary>
        /// Check Exists Video Demo
        /// </summary>
        public static bool CheckExistsVideoDemo(BaseThumbnail thumbnail)
        {
            var filePath = string.Empty;
            // With no subscriber, the demo video is treated as missing and the method returns
            // false. With several subscribers, all of them run and the value from the last one
            // added is returned.
            if (OnHandleCheckExistsVideoDemoEvent != null)
            {
                return OnHandleCheckExistsVideoDemoEvent.Invoke(thumbnail, ref filePath);
            }

            return false;
        }

        /// <summary>
        /// StartupCalendar
        /// </summary>
        public static void StartupCalendarCB()
        {
            OnHandleStartUpCalendarEvent?.Invoke();
        }

        public static void OpenFilterAreaCB()
        {
            OnHandleOpenFilterAreaEvent?.Invoke();
        }

        public static void CollapsedFilterAreaCB()
        {
            OnHandleCollapsedFilterAreaEvent?.Invoke();
        }

        public static void UpdateConfigurationCB()
        {
            OnHandleUpdateConfigurationEvent?.Invoke();
        }

        public static void SearchTimelineChangelayout()
        {
            SearchTimelineLayoutChange?.Invoke();
        }

        public static void PastEventLayoutChange()
        {
            PastEventAlarmResultSizeChanged?.Invoke();
        }

        public static void RecordingSearchFilterSizeChange()
        {
            OnHandleFilterItemSizeChanged?.Invoke();
        }

        public static void RaiseRecordingExportVideoClip(List<BaseThumbnail> BaseThumbnails)
        {
            OnHandleExportVIPlaybackVideoPlayerV2?.Invoke(BaseThumbnails);
        }

        /// <summary>
        /// The four export arguments pass through unchanged. Nothing here checks that startTime
        /// precedes endTime or that cameras has entries, so those rules belong to the handler.
        /// </summary>
        public static void ExportVideoAlarm(List<string> cameras, DateTime startTime, DateTime endTime, string fileName)
        {
            OnHandleExportVideoAlarm?.Invoke(cameras, startTime, endTime, fileName);
        }

        public static void SaveWholeImage(List<BaseThumbnail> BaseThumbnails)
        {
            OnHandleSaveWholeImage?.Invoke(BaseThumbnails);
        }

        /// <summary>
        /// Resets selection on every thumbnail before notifying, so subscribers already see cleared
        /// items. A null or empty list skips the reset, but the event is still raised.
        /// </summary>
        public static void RaiseClearThumbnailImage(List<BaseThumbnail> BaseThumbnails)
        {
            if (BaseThumbnails != null && BaseThumbnails.Count > 0)
            {
                for (var i = 0; i < BaseThumbnails.Count; i++)
                {
                    BaseThumbnails[i].IsSelected = false;
                    // The border is reset together with the flag so the drawn border matches the
                    // unselected state.
                    BaseThumbnails[i].SelectedBorder = AppConstant.DefaultBorderColor;
                }
            }

            OnhandleClearExportThumbnailImage?.Invoke();
        }

        public static void OpenPreferenceWindowCB()
        {
            OnhandleOpenPreferenceWindow?.Invoke();
        }

        /// <summary>
        /// OpenPreferenceEventMonitorWindowEventHandler
        /// </summary>
        public static void OpenPreferenceEventMonitorWindowCB()
        {
            OnhandleOpenPreferenceEventMonitorWindow?.Invoke();
        }

        public static void ShowMapTabCB()
        {
            OnHandleShowMapTabEvent?.Invoke();
        }

        public static void OpenUpdateNewVersionWindowCB()
        {
            OnHandleOpenUpdateNewVersionWindowEvent?.Invoke();
        }

        /// <summary>
        /// The view model is passed along so the handler can update the search state for the chosen
        /// map directly.
        /// </summary>
        public static void GetMapSelected(string mapId, CameraSearchViewModel cameraSearchViewModel)
        {
            OnHandleGetMapSelected?.Invoke(mapId, cameraSearchViewModel);
        }

        /// <summary>
        /// CameraSelectChangedCB
        /// </summary>
        public static void CameraSelectChanged()
        {
            OnHandleCameraSelectChanged?.Invoke();
        }

        public static void GetMapContainerInfo(string mapId, double width, double height)
        {
            OnHandleGetMapContainerInfo?.Invoke(mapId, width, height);
        }

        public static void SaveHistoryTextSearchCB()
        {
            OnHandleSaveHistoryTextSearchEvent?.Invoke();
        }

        /// <summary>
        /// Rebuilds the shared DraroDexFactory.CamerasInfoItems list from local-mode cameras.
        /// Existing entries are always removed first, so a null or empty argument leaves the list
        /// empty rather than unchanged.
        /// </summary>
        public static void SetLocalModeCameras(List<LocalModeCamera> localModeCameras)
        {
            if (DraroDexFactory.CamerasInfoItems.Count > 0)
            {
                DraroDexFactory.CamerasInfoItems.Clear();
            }

            if (localModeCameras != null && localModeCameras.Count > 0)
            {
                foreach (var camera in localModeCameras)
                {
                    // Capability is a comma-separated string that is split and trimmed. For
                    // example, "Face, Vehicle" becomes ["Face", "Vehicle"], while "a,,b" keeps an
                    // empty middle entry and a null Capability throws. HttpPort is always "8080"
                    // here and is not taken from the camera.
                    var cameraInfoItem = new CamerasInfoItem
                    {
                        CameraId = camera.CameraID,
                        CameraName = camera.CameraName,
                        CameraModel = camera.CameraModel,
                        CameraIP = camera.CameraIP,
                        AICapability = camera.Capability.Split(',').Select(item => item.Trim()).ToList(),
                        HttpPort = "8080",
                        CommunicationMode = camera.CommunicationMode
                    };

                    // Cameras are appended in input order, and duplicate camera IDs are not
                    // filtered out.
                    DraroDexFactory.CamerasInfoItems.Add(cameraInfoItem);
                }
            }
        }

        public static void RaiseOnHandleSaveUsersAgreeSearchFreeTextEvent()
        {
            OnHandleSaveUsersAgreeSearchFreeText?.Invoke();
        }

        public static Camera RaiseOnHandleGetCameraExtendInformationEvent(string cameraId)
        {
            // Returns null when nothing is subscribed. With several subscribers, the Camera from
            // the last one added is what the caller receives.
            return OnHandleGetCameraExtendInformationEvent?.Invoke(cameraId);
        }
    }
}
