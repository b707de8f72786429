/*
 * Builds the camera-by-time-slot grid behind the past-event timeline, decides which cameras and
 * which display mode the active filters allow, and tears the view model down. GetSupportedCamera
 * turns the on/off state of the per-type filter models into lowercase capability names and keeps
 * only checked cameras that share one of them; GetCameraForTimeline stores that list in
 * PastEventResultModel.ListCamera. GetFilterControlStatusPastEvent feeds SetDisplayMode, which
 * allows the timeline only while exactly one filter is on.
 * GetPastEventAlarmTimelineByScrollChanged extends each camera row of ListAlarmModelResult to the
 * length of ListTimeHeader, taking items from AlarmResults, and ClearDataTimeline resets those
 * collections. Dispose first detaches handlers from the filter, search and result models and
 * disposes them, then cancels background work and empties the caches.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmSearch;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Get Past Event Alarm Timeline By Scroll Changed
        /// </summary>
        private async void GetPastEventAlarmTimelineByScrollChanged()
        {
            // Any exception in the fill is logged by the catch and not rethrown; because the
            // method is async void, an exception that escaped could not be awaited or caught by a
            // caller.
            try
            {
                // Nothing is filled when there are no alarm results, but the loading flag is still
                // cleared further down.
                if (PastEventResultModel.AlarmResults != null && PastEventResultModel.AlarmResults.Count > 0)
                {
                    // The loading flag is set through the application dispatcher at Loaded
                    // priority, and the await resumes only after that assignment has run.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        IsLoadingDataPastEventTab = true;
                    }, DispatcherPriority.Loaded);
                    // Two brushes alternate by slot: an even IndexDisplay gets the first and an
                    // odd one the second, which gives the rows a striped look.
                    Brush background1 =
                                   (Brush)new BrushConverter().ConvertFrom("#111");
                    Brush background2 =
                        (Brush)new BrushConverter().ConvertFrom("#292929");  //#292929       
                    // The fill resumes where the previous pass stopped: the length of the first
                    // camera row is the start index for every row, so all rows are expected to
                    // hold the same number of slots. Example: with 20 slots already shown and
                    // ListTimeHeader grown to 30, headers 20 through 29 are appended to each row.
                    // This indexing throws when ListAlarmModelResult is empty, and the catch logs
                    // it.
                    int totalCnt = PastEventResultModel.ListAlarmModelResult[0].ListAlarm.Count;
                    // Rows are filled one camera at a time, with a yield to the dispatcher after
                    // each row.
                    foreach (var listAlarmItem in PastEventResultModel.ListAlarmModelResult)
                    {
                        //Add Time header
                        for (int timeIndex = totalCnt; timeIndex <= PastEventResultModel.ListTimeHeader.Count - 1; timeIndex++)
                        {
                            // Each slot starts as a new empty item and is replaced below only when
                            // AlarmResults holds an alarm for this camera name and this header's
                            // DateItem, so slots without an alarm still occupy a cell and keep the
                            // columns aligned.
                            _AlarmItemViewModel = new AlarmItemViewModel();
                            var timeHeaderItem = PastEventResultModel.ListTimeHeader[timeIndex];
                            // Matching uses the camera name, not the camera ID, together with
                            // exact equality between the alarm's DateItem and the header's
                            // DateItem.
                            var alarmtItem = PastEventResultModel.AlarmResults.FirstOrDefault(x =>
                                x.CameraInfo.CameraName == listAlarmItem.Camera.CameraName &&
                                timeHeaderItem.DateItem == x.DateItem);
                            if (alarmtItem != null)
                            {
                                //Kiểm tra lấy lại thông tin mới của item 
                                if (listAlarmItem.ListAlarm.Contains(alarmtItem))
                                {
                                    // When the first match is already in the row, because several
                                    // alarms share one slot time, the other matches are scanned
                                    // and the first one not yet in the row is taken instead, so
                                    // later passes pick up further alarms for the same slot. If
                                    // every match is already present, the first match stays
                                    // selected.
                                    var alarmtItems = PastEventResultModel.AlarmResults.Where(x =>
                                        x.CameraInfo.CameraName == listAlarmItem.Camera.CameraName &&
                                        timeHeaderItem.DateItem == x.DateItem).ToList();
                                    foreach (var item in alarmtItems)
                                    {
                                        if (!listAlarmItem.ListAlarm.Contains(item))
                                        {
                                            alarmtItem = item;
                                            break;
                                        }
                                    }
                                }
                                _AlarmItemViewModel = alarmtItem;
                            }

                            // The header's Id, not the loop index, sets both the display index and
                            // the stripe: Id 4 gets the first brush and Id 5 the second.
                            _AlarmItemViewModel.IndexDisplay = timeHeaderItem.Id;
                            if (_AlarmItemViewModel.IndexDisplay % 2 == 0)
                                _AlarmItemViewModel.ItemBackground = background1;
                            else
                                _AlarmItemViewModel.ItemBackground = background2;
                            // Slots are appended in header order, so position n in a row lines up
                            // with ListTimeHeader[n] as long as the row was aligned before this
                            // pass.
                            listAlarmItem.ListAlarm.Add(_AlarmItemViewModel);

                        }

                        //Cho UI update
                        var frame = new DispatcherFrame();
                        // Queuing a callback at Input priority and awaiting it yields to the
                        // dispatcher after each camera row, so queued work of higher priority,
                        // such as rendering the rows just added, can run before the next row is
                        // filled.
                        await Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input,
                            new DispatcherOperationCallback(parameter =>
                            {
                                // Clearing Continue ends the nested message loop that PushFrame
                                // runs for this frame.
                                frame.Continue = false;
                                return null;
                            }), null);
                        // PushFrame keeps pumping the current thread's dispatcher until
                        // frame.Continue is false.
                        Dispatcher.PushFrame(frame);
                    }
                }

                // This runs after the fill and also when there were no results, and it hides the
                // loading indicator.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsLoadingDataPastEventTab = false;
                }, DispatcherPriority.Loaded);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Compare date time
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <returns></returns>
        private bool CompareDate(DateTime date1, DateTime date2)
        {
            bool isTrue = false;
            // Only the date parts are compared. Times of 09:00 and 23:30 on the same day give
            // true, while 23:59 on one day and 00:01 on the next give false.
            if (DateTime.Compare(date1.Date, date2.Date) == 0)
                isTrue = true;
            return isTrue;
        }

        /// <summary>
        /// Clear data timeline
        /// </summary>
        protected void ClearDataTimeline()
        {
            try
            {
                // Without a result model there is nothing to reset.
                if (PastEventResultModel != null)
                {
                    // New empty collections replace the old ones instead of clearing them, so any
                    // code still holding the previous instances keeps their contents.
                    PastEventResultModel.ListCamera = new ObservableCollection<AICameraInfo>();
                    PastEventResultModel.ListTimeHeader = new ObservableCollection<TimeHeader>();
                    PastEventResultModel.ListAlarmModelResult = new ObservableCollection<AlarmlModel>();

                    // AlarmResults is replaced only when it already exists. A null value stays
                    // null, and the scroll fill above treats that as having no results.
                    if (PastEventResultModel.AlarmResults != null)
                        PastEventResultModel.AlarmResults = new ObservableCollection<AlarmItemViewModel>();
                    if (PastEventResultModel.ListAlarmModelResult != null)
                        PastEventResultModel.ListAlarmModelResult = new ObservableCollection<AlarmlModel>();
                    // Both counters restart at zero together with the collections.
                    PastEventResultModel.ResultCount = 0;
                    PastEventResultModel.TotalResultCount = 0;
                }

            }
            catch (Exception e)
            {
                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Get camera for timeline
        /// </summary>
        /// <returns></returns>
        public void
            GetCameraForTimeline()
        {
            // Does nothing when the result model is absent.
            if (PastEventResultModel != null)
            {
                PastEventResultModel.ListCamera = new ObservableCollection<AICameraInfo>();
                // The list comes from the virtual GetSupportedCamera, so a derived view model can
                // change which cameras the timeline shows.
                PastEventResultModel.ListCamera = GetSupportedCamera();
            }
        }

        /// <summary>
        /// Get Supported Camera
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<AICameraInfo> GetSupportedCamera()
        {
            // The result list is created first, so every path returns a list: empty on the early
            // return, and possibly partial after a logged exception.
            var listSelectedCamera = new ObservableCollection<AICameraInfo>();
            try
            {
                // Without a camera search model no camera can be selected.
                if (CameraSearchModel == null)
                    return listSelectedCamera;
                // Holds lowercase type names, and each camera's capabilities are matched against
                // it.
                var listCameraCapability = new List<string>();

                #region Add selected system type

                // When IsAllFilterOff reports true, all thirteen type names are added, so any
                // checked camera with one of those capabilities qualifies.
                if (IsAllFilterOff())
                {
                    //All camera on filter are off
                    listCameraCapability.Add(SystemType.People.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Face.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Vehicle.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Sound.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Aivmd.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Anomaly.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Occupancy.ToString().ToLower());
                    listCameraCapability.Add(SystemType.LPR.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Genesis.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Container.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Custom.ToString().ToLower());
                    listCameraCapability.Add(SystemType.FreeText.ToString().ToLower());
                    listCameraCapability.Add(SystemType.Other.ToString().ToLower());
                }
                else
                {

                    #region add camera filter onn 

                    // Otherwise only the types whose filter model exists and is switched on are
                    // added. A missing model counts as off.
                    if (PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.People.ToString().ToLower());
                    if (FacePastEventModel != null && FacePastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Face.ToString().ToLower());
                    if (VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Vehicle.ToString().ToLower());
                    if (SoundPastEventModel != null && SoundPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Sound.ToString().ToLower());
                    if (AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Aivmd.ToString().ToLower());
                    if (AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Anomaly.ToString().ToLower());
                    if (LPRPastEventModel != null && LPRPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.LPR.ToString().ToLower());
                    // The OCR filter maps to the Genesis type name, the same key that
                    // GetFilterControlStatusPastEvent uses for it.
                    if (OCRPastEventModel != null && OCRPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Genesis.ToString().ToLower());
                    if (OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Occupancy.ToString().ToLower());
                    if (ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Container.ToString().ToLower());
                    if (CustomPastEventModel != null && CustomPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Custom.ToString().ToLower());
                    if (FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.FreeText.ToString().ToLower());
                    if (OtherPastEventModel != null && OtherPastEventModel.IsOnFilter)
                        listCameraCapability.Add(SystemType.Other.ToString().ToLower());

                    #endregion

                }

                #endregion

                // Each camera in CameraSearchModel is tested on its own, and the result keeps the
                // order of CameraModels.
                foreach (var cameraViewItem in CameraSearchModel.CameraModels)
                {
                    var valid = false;

                    // Camera capabilities are lowercased before the intersection, so matching
                    // ignores case. Example: with only the People filter on, the list holds
                    // "people", and a camera with capabilities "People" and "LPR" intersects on
                    // "people" and is valid.
                    var commonListItem = listCameraCapability.Intersect((cameraViewItem.Capability
                        .ConvertAll(c => c.ToLower()))).Any();
                    if (commonListItem)
                        valid = true;

                    #region Custom for Freetext
                    // The intersection alone would miss a camera that lists only "freetext-clip",
                    // so this check adds it whenever the FreeText type is selected. It compares
                    // the stored strings as they are, so only these lowercase spellings match
                    // here.
                    if (cameraViewItem.Capability.Contains("freetext") || cameraViewItem.Capability.Contains("freetext-clip"))
                    {
                        if (listCameraCapability.Contains(SystemType.FreeText.ToString().ToLower()))
                            valid = true;
                    }
                    #endregion
                    // A camera is kept only when it is both checked and valid. IsChecked.Value
                    // throws when IsChecked is null; the catch then logs the error and the cameras
                    // gathered so far are returned.
                    if (cameraViewItem.IsChecked.Value == true && valid == true)
                    {
                        listSelectedCamera.Add(new AICameraInfo
                        {
                            CameraID = cameraViewItem.CameraId,
                            CameraIP = cameraViewItem.CameraIP,
                            CameraName = cameraViewItem.CameraName,
                            ServerName = cameraViewItem.ServerId,
                            ServerID = cameraViewItem.ServerId
                        });
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name);
            }

            return listSelectedCamera;
        }

        #region AI Past Event Method

        protected virtual void SetDisplayMode()
        {
            // Display mode can be switched only when exactly one filter reports on. Two active
            // filters, such as Face and People, give a count of two and disable it, and null
            // models are not counted.
            PastEventResultModel.IsEnabledDisplayMode = GetFilterControlStatusPastEvent().Where(x => x.Value == true).Count() == 1;
            bool isTimeLine = PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType ==
                                    ModeDisplayType.TimeLine;
            // The timeline is used only when it is both allowed and chosen; every other case falls
            // back to the list.
            if (PastEventResultModel.IsEnabledDisplayMode && isTimeLine)
            {
                PastEventResultModel.DisplayModeType = ModeDisplayType.TimeLine;
            }
            else
            {
                PastEventResultModel.DisplayModeType = ModeDisplayType.List;
            }
        }

        private void ChangedDisplayTimeLineMode()
        {
            // Applies when the effective mode is List while the selector still shows TimeLine, for
            // example after SetDisplayMode has seen a second filter switched on.
            if (PastEventResultModel.DisplayModeType == ModeDisplayType.List && PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType == ModeDisplayType.TimeLine)
            {
                // The search button is shown in the center and the display selector is disabled.
                PastEventResultModel.ShowSearchButtonCenter = true;
                PastEventResultModel.IsEnabledDisplayMode = false;
                // IsChangeDisplayMode is true only while the selector is reset to the first entry
                // of ListModeDisplayItems, and it is false again right after that assignment.
                PastEventResultModel.IsChangeDisplayMode = true;
                PastEventResultModel.ModeDisplayItemSelected = PastEventResultModel.ListModeDisplayItems[0];
                PastEventResultModel.IsChangeDisplayMode = false;
            }
        }
        /// <summary>
        /// Get status of all filter controls
        /// </summary>
        /// <returns> Return dictionary with key is system type, value is IsEnable status </returns>
        public Dictionary<SystemType, bool> GetFilterControlStatusPastEvent()
        {
            // Holds one entry per existing filter model with its IsOnFilter value. A null model
            // leaves its type out, and Other is never a key, so it does not count toward the
            // single-filter rule in SetDisplayMode.
            Dictionary<SystemType, bool> listFilterControlStatusPastEvent = new Dictionary<SystemType, bool>();

            if (FacePastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Face, FacePastEventModel.IsOnFilter);

            if (PeoplePastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.People, PeoplePastEventModel.IsOnFilter);

            if (AIVMDPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Aivmd, AIVMDPastEventModel.IsOnFilter);

            if (SoundPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Sound, SoundPastEventModel.IsOnFilter);

            if (OccupancyPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Occupancy, OccupancyPastEventModel.IsOnFilter);

            if (VehiclePastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Vehicle, VehiclePastEventModel.IsOnFilter);

            if (AnomalyPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Anomaly, AnomalyPastEventModel.IsOnFilter);

            if (LPRPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.LPR, LPRPastEventModel.IsOnFilter);

            // The OCR model is stored under the Genesis key.
            if (OCRPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Genesis, OCRPastEventModel.IsOnFilter);

            if (ContainerPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Container, ContainerPastEventModel.IsOnFilter);

            if (CustomPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.Custom, CustomPastEventModel.IsOnFilter);

            if (FreeTextPastEventModel != null)
                listFilterControlStatusPastEvent.Add(SystemType.FreeText, FreeTextPastEventModel.IsOnFilter);
            return listFilterControlStatusPastEvent;
        }

        /// <summary>
        /// Set alarm ai free text preset setting
        /// </summary>
        /// <param name="aIFreetextAlarmPreset"></param>
        /// <returns></returns>
        private List<SettingAlarmPresetItem> SetAlarmAIFreeTextPresetSetting(AIFreeTextAlarmItemPreset aIFreetextAlarmPreset)
        {
            // Returns at most two items, Include first and then Exclude. It returns an empty list
            // when the preset has no alarm types or the FreeText filter model is absent. The
            // preset itself must not be null, since its AlarmType is read before any check.
            List<SettingAlarmPresetItem> listSettingItems = new List<SettingAlarmPresetItem>();
            if (aIFreetextAlarmPreset.AlarmType != null && aIFreetextAlarmPreset.AlarmType.Count > 0 && FreeTextPastEventModel != null)
            {
                SettingAlarmPresetItem item;
                // The FreeText filter model builds the text for each side from the preset, and an
                // empty result leaves that side out.
                string contentIncludeItem = FreeTextPastEventModel.SetTooltipAlarmPresetSetting(aIFreetextAlarmPreset, "Include");
                if (!string.IsNullOrEmpty(contentIncludeItem))
                {
                    // The title comes from the resources with a colon appended, and the trailing
                    // CRLF is removed so the content does not end in a line break.
                    item = new SettingAlarmPresetItem
                    {
                        Title = Resources.FreeTextIncludeTitle + ":",
                        ImageThumbnail = null,
                        ContentText = RemoveTrailingCrLf(contentIncludeItem),
                        HasContent = true
                    };
                    listSettingItems.Add(item);
                }

                string contentExcludeItem = FreeTextPastEventModel.SetTooltipAlarmPresetSetting(aIFreetextAlarmPreset, "Exclude");
                if (!string.IsNullOrEmpty(contentExcludeItem))
                {
                    item = new SettingAlarmPresetItem
                    {
                        Title = Resources.FreeTextExcludeTitle + ":",
                        ImageThumbnail = null,
                        ContentText = RemoveTrailingCrLf(contentExcludeItem),
                        HasContent = true
                    };
                    listSettingItems.Add(item);
                }
            }

            return listSettingItems;
        }

        /// <summary>
        /// Removes a "\r\n" at the end of the specified string
        /// </summary>
        /// <param name="originalString"></param>
        /// <returns></returns>
        public static string RemoveTrailingCrLf(string originalString)
        {
            // Null and empty strings are returned unchanged.
            if (string.IsNullOrEmpty(originalString))
            {
                return originalString;
            }

            // Only one trailing pair is removed: "a\r\n\r\n" becomes "a\r\n", and a string that
            // ends in a lone "\n" is returned as it is.
            if (originalString.EndsWith("\r\n")) return originalString.Substring(0, (originalString.Length - 2));
            return originalString;
        }

        #endregion

        #region  ====  Dispose this instance release memory  ====

        /// <summary>
        /// Unhooks the export and search-button handlers, cancels the past-event token, stops the
        /// background alarm thread, and empties the caches and the session map.
        /// </summary>
        private void ReleaseMemoryProperties()
        {
            if (_PastEventResultModel != null)
            {
                _PastEventResultModel.OnHandleExportVideoClip -= ExportVIPlaybackVideoPlayer;
            }

            CallBack.OnHandleChangeButtonSearchBackgroundEvent -= ChangeButtonSearchBackground;
            if (FaceAlarmDetails != null) FaceAlarmDetails = null;
            // Cancelling lets any work that observes _CancelTokenPastEventTab stop.
            if (_CancelTokenPastEventTab != null)
                _CancelTokenPastEventTab.Cancel();
            StopThreadGetAlarmBackground();
            if (_LogMultiThreadGetThumbnailPastEvent != null) _LogMultiThreadGetThumbnailPastEvent.Clear();
            if (_LocalAlarmPastEventThread != null) _LocalAlarmPastEventThread.Clear();
            if (_LocalCachePastAlarmModels != null)
                _LocalCachePastAlarmModels.Clear();
            // _SessionIDByAIServer is cleared without a null check, so it must exist when disposal
            // runs.
            _SessionIDByAIServer.Clear();
            SearchButtonName = null;
        }


        /// <summary>
        /// Each search, filter, result and alarm-search model goes through the same steps: the
        /// handlers of this view model are detached, the model is disposed, and then its reference
        /// is set to null, so a repeated call finds nothing left to do.
        /// </summary>
        private void RemoveHandlerFilterControlModel()
        {
            if (SearchTimePastEventModel != null)
            {
                SearchTimePastEventModel.OnHandleFilterItemSelectionChanged -= FilterItem_SelectionChanged;
                SearchTimePastEventModel.Dispose();
                SearchTimePastEventModel = null;
            }

            if (CameraSearchModel != null)
            {
                // The camera model's checked-changed event shares FilterItem_SelectionChanged with
                // the filter models.
                CameraSearchModel.OnHandleCameraItemCheckedChanged -= FilterItem_SelectionChanged;
                CameraSearchModel.Dispose();
                CameraSearchModel = null;
            }

            if (FacePastEventModel != null)
            {
                // Each filter model has two handlers removed, one for filter changes and one for
                // the border refresh.
                FacePastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                FacePastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                FacePastEventModel.Dispose();
                FacePastEventModel = null;
            }

            if (PeoplePastEventModel != null)
            {
                PeoplePastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                PeoplePastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                PeoplePastEventModel.Dispose();
                PeoplePastEventModel = null;
            }

            if (VehiclePastEventModel != null)
            {
                VehiclePastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                VehiclePastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                VehiclePastEventModel.Dispose();
                VehiclePastEventModel = null;
            }

            if (AIVMDPastEventModel != null)
            {
                AIVMDPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                AIVMDPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                AIVMDPastEventModel.Dispose();
                AIVMDPastEventModel = null;
            }

            if (SoundPastEventModel != null)
            {
                SoundPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                SoundPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                SoundPastEventModel.Dispose();
                SoundPastEventModel = null;
            }

            if (AnomalyPastEventModel != null)
            {
                AnomalyPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                AnomalyPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                AnomalyPastEventModel.Dispose();
                AnomalyPastEventModel = null;
            }

            if (CustomPastEventModel != null)
            {
                CustomPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                CustomPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                CustomPastEventModel.Dispose();
                CustomPastEventModel = null;
            }

            if (LPRPastEventModel != null)
            {
                LPRPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                LPRPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                LPRPastEventModel.Dispose();
                LPRPastEventModel = null;
            }

            if (OCRPastEventModel != null)
            {
                OCRPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                OCRPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                OCRPastEventModel.Dispose();
                OCRPastEventModel = null;
            }

            if (ContainerPastEventModel != null)
            {
                ContainerPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                ContainerPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                ContainerPastEventModel.Dispose();
                ContainerPastEventModel = null;
            }

            if (FreeTextPastEventModel != null)
            {
                FreeTextPastEventModel.OnHandleFilterControlChanged -= FilterItem_SelectionChanged;
                FreeTextPastEventModel.OnHandleRefreshBorderBrush -= RefreshFilterControl;
                FreeTextPastEventModel.Dispose();
                FreeTextPastEventModel = null;
            }

            if (_PastEventResultModel != null)
            {
                // The result model drops all eight handlers that route its requests back to this
                // view model (alarm details, watchlist permission, the AI server list, and the
                // three search triggers) before it is disposed.
                _PastEventResultModel.OnHandleGetDetailPeopleAlarmItem -= GetDetailPeopleAlarmItem;
                _PastEventResultModel.OnHandleGetDetailVehicleAlarmItem -= GetDetailVehicleAlarmItem;
                _PastEventResultModel.OnHandleGetDetailLPRAlarmItem -= GetDetailLRPAlarmItem;
                _PastEventResultModel.OnHandleValidPermissionWatchlist -= ValidPermissionWatchlist;
                _PastEventResultModel.OnHandleGetMultiAIServerList -= GetMultiAIServerBySystemType;
                _PastEventResultModel.OnHandleSearchAlarmByLoadMoreButton -= SearchAlarmByLoadMoreButton;
                _PastEventResultModel.OnHandleSearchAlarmByScrollChanged -= SearchAlarmByScrollChanged;
                _PastEventResultModel.OnHandleSearchAlarmBySearchButton -= SearchAlarmPastEventTab;

                PastEventResultModel.Dispose();
                PastEventResultModel = null;
            }

            if (AlarmSearchViewModel != null)
            {
                // The alarm search model drops its three preset and filter-status handlers before
                // it is disposed.
                AlarmSearchViewModel.OnHandleGetStatusFilter -= CheckStatusSaveFilter;
                AlarmSearchViewModel.OnHandleSetPresetItem -= SetPresetForCurrentUser;
                AlarmSearchViewModel.OnHandleRestorePresetItem -= RestorePresetByItem;
                AlarmSearchViewModel.Dispose();
                AlarmSearchViewModel = null;
            }
        }


        /// <summary>
        /// Cleanup runs only on the first call. Handlers are removed and models disposed before the
        /// memory release step, and both steps run whatever the value of disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                RemoveHandlerFilterControlModel();
                ReleaseMemoryProperties();
            }

            // Set after cleanup, so any later call does nothing.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            // Calling Dispose(bool disposing) function for managed and unmanaged resources.
            Dispose(true);
            // A full garbage collection is forced right after cleanup, and then finalization is
            // suppressed for this object.
            GC.Collect();

            // Prevent GC(Garbage collector) to call Destructor(if implemented)
            // for this class．
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
