/*
 * Partial view-model logic for the past-event tab that cancels and tracks remote searches, wires
 * the filter controls and result panel to this class's handlers, and answers their lookups. A
 * cancel request is registered in the shared DraroDexFactory.DraroDexMessage collection, sent, and
 * polled until a response arrives or the wait runs out. The message is removed again in every
 * case. Face watchlist entries are gathered from every server on thread-pool threads into
 * FaceAlarmDetails, which the face lookup later searches. AddHandlerPastEventMonitorTab must run
 * after the filter and result models exist, because it only subscribes to models that are non-null
 * at that moment.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Utilities;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel
    {
        #region Common

        /// <summary>
        /// The message is added to the shared collection before sending so that a reply arriving
        /// for messageId can be matched to it. The wait allows up to 1800 ms, checked every 100 ms.
        /// The message is then looked up again by id, and its Response text is parsed as JSON into
        /// a BaseResponse. Null is returned when no response arrived in time.
        /// </summary>
        private async System.Threading.Tasks.Task<BaseResponse?> SendDraroDexCancelRequestAsync(string serverName, Domain.Request.ThumbnailRequest.CancelSearchThumbnailRequest cancelRequest)
        {
            // Create a unique identifier for the message
            Guid messageId = Guid.NewGuid();

            // Prepare the actual message with additional details
            iAGMessage message = new iAGMessage
            {
                MessageId = messageId,
                ServerName = serverName,
                Request = cancelRequest,
                ApiName = "CancelThumbnailSearchResult"
            };
            // The finally block removes the message on success, on timeout and on any exception,
            // so the shared collection does not keep finished requests.
            try
            {

                // Add the message to the DraroDexMessage collection or relevant tracking mechanism
                DraroDexFactory.DraroDexMessage.Add(message);

                // If no response is available yet, send the request to the server
                if (message.Response == null)
                {
                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    // wait for a maximum timeout in a loop to allow the server time to respond
                    await WaitForResponseAsync(message, 1800).ConfigureAwait(false);

                }

                // Get the response message for the current request
                iAGMessage responseMessage = GetProgressingMessage(messageId);
                // Process and return the response if it exists
                if (responseMessage?.Response != null)
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(responseMessage.Response.ToString());
                }

                // Handle cases where the response is null or not available
                return null;
            }
            finally
            {
                // Ensure the message is removed after the operation
                DraroDexFactory.DraroDexMessage.Remove(message);
            }
        }
        /// <summary>
        /// Polls instead of being signalled, so the real wait can exceed timeoutMs by up to one 100
        /// ms delay. For example, with 1800 ms the last check can happen at about 1800 to 1900 ms.
        /// The method returns silently either way, so callers must check Response themselves.
        /// </summary>
        private static async System.Threading.Tasks.Task WaitForResponseAsync(iAGMessage message, int timeoutMs)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // The loop ends as soon as another thread sets message.Response or the stopwatch
            // passes the limit, whichever comes first.
            while (message.Response == null && stopwatch.ElapsedMilliseconds < timeoutMs)
            {
                // ConfigureAwait(false) lets each continuation run on a pool thread rather than
                // the UI context.
                await System.Threading.Tasks.Task.Delay(100).ConfigureAwait(false); // Wait for a while before checking again
            }
        }
        /// <summary>
        /// Marks the search as cancelled, hides the loading state and the load-more button, and
        /// raises the size-changed callback so the layout adapts. It then stops the background
        /// alarm thread.
        /// </summary>
        private void UpdateCancellationState()
        {
            IsCancelRequestSearch = true;
            IsLoadingDataPastEventTab = false;
            PastEventResultModel.IsDisplayLoadMoreButton = false;
            OnHandleEventMonitorSizeChanged?.Invoke();
            StopThreadGetAlarmBackground();
        }
        protected void CancelSearchAlarmRequest(bool isCancelClicked = false)
        {
            // Blocks the calling thread until the asynchronous cancel finishes, so callers get a
            // synchronous result.
            CancelSearchAlarmRequestAsync(isCancelClicked).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Stop thread get alarm events
        /// </summary>
        private void StopThreadGetAlarmBackground()
        {
            // The running flags are cleared before the abort, so any check of them already sees
            // the search as stopped.
            _IsPastEventThreadRunning = false;
            _IsGettingAlarmPastEvent = false;
            // The null check and the reset to null make repeated calls harmless; a second call
            // finds no thread and only clears the flags again.
            if (_SearchPastAlarmItemThread != null)
            {
                // Thread.Abort raises a ThreadAbortException inside the worker rather than waiting
                // for it to finish on its own.
                _SearchPastAlarmItemThread.Abort();               
                _SearchPastAlarmItemThread = null;
            }
        }

        /// <summary>
        /// Change mode display to Timeline
        /// </summary>
        /// <param name="eventResultViewModel"></param>
        public void ActivePastEventTimelineDisplayMode(PastEventResultViewModel eventResultViewModel)
        {
            try
            {
                // Returns early when the view is already visible with index 1 and a TimeLine
                // selection, so that state is left untouched.
                if (eventResultViewModel.IsActiveTimeline == Visibility.Visible && eventResultViewModel.ModeDisplayIndex == 1 && eventResultViewModel.ModeDisplayItemSelected.ModeDisplayType == ModeDisplayType.TimeLine)
                {
                    return;
                }

                // If the view is already visible but not in that exact state, the selected item is
                // switched to List before the index is reset. For example, visible with index 0
                // ends as List with index 0, while a hidden view only becomes visible with index
                // 0.
                if (eventResultViewModel.IsActiveTimeline == Visibility.Visible)
                {
                    eventResultViewModel.ModeDisplayItemSelected.ModeDisplayType = ModeDisplayType.List;
                }

                eventResultViewModel.ModeDisplayIndex = 0;
                eventResultViewModel.IsActiveTimeline = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Any exception here is only logged with its message and the method name, so the
                // display mode may be left partly changed.
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Reset filter control data to default
        /// </summary>
        public void ResetFilterControlData()
        {
            // Only the past-event tab resets anything; each model is reset only if it exists, and
            // the others are skipped.
            switch (SelectedTab)
            {
                case EventMonitorTabSelected.PastEventTab:
                    if (FacePastEventModel != null)
                        FacePastEventModel.ResetValueToDefault();
                    if (PeoplePastEventModel != null)
                        PeoplePastEventModel.ResetValueToDefault();
                    if (AIVMDPastEventModel != null)
                        AIVMDPastEventModel.ResetValueToDefault();
                    if (SoundPastEventModel != null)
                        SoundPastEventModel.ResetValueToDefault();
                    if (OtherPastEventModel != null)
                        OtherPastEventModel.ResetValueToDefault();
                    if (LPRPastEventModel != null)
                        LPRPastEventModel.ResetValueToDefault();
                    if (VehiclePastEventModel != null)
                        VehiclePastEventModel.ResetValueToDefault();
                    if (AnomalyPastEventModel != null)
                        AnomalyPastEventModel.ResetValueToDefault();
                    if (CustomPastEventModel != null)
                        CustomPastEventModel.ResetValueToDefault();
                    if (OCRPastEventModel != null)
                        OCRPastEventModel.ResetValueToDefault();
                    if (ContainerPastEventModel != null)
                        ContainerPastEventModel.ResetValueToDefault();
                    if (OccupancyPastEventModel != null)
                        OccupancyPastEventModel.ResetValueToDefault();
                    if (FreeTextPastEventModel != null)
                        FreeTextPastEventModel.ResetValueToDefault();
                    break;
                default:
                    break;
            }

            // The size-changed callback is raised for every tab, including ones where nothing was
            // reset, because reset controls can change height.
            OnHandleEventMonitorSizeChanged?.Invoke();
        }


        public void ResizeItemSearch()
        {
            OnHandleEventMonitorSizeChanged?.Invoke();
        }

        public void SetCurrentFilterData()
        {
        }

        /// <summary>
        /// Get all matching face list
        /// </summary>
        public void GetAllFaceRegisteredItem()
        {
            // The bag is replaced before any worker starts, so results from an earlier call are
            // dropped and new ones land in a fresh collection.
            FaceAlarmDetails = new ConcurrentBag<SectionFaceGetResponseItem>();
            // Each server gets its own thread-pool work item, and the method returns at once
            // without waiting for any of them. Readers of FaceAlarmDetails can therefore see
            // partial results for a while.
            for (int i = 0; i < RequestApi.GetInstance().ClientAPIByServer.Count; i++)
            {
                // serverName is declared inside the loop body, so each queued lambda captures its
                // own value rather than the last server's.
                string serverName = RequestApi.GetInstance().ClientAPIByServer.ElementAt(i).Key;
                System.Threading.ThreadPool.QueueUserWorkItem(x => GetFaceMatchingListFromAIServer(serverName));
            }
        }

        private void GetFaceMatchingListFromAIServer(string serverName)
        {
            try
            {
                // Requests the full list starting at result 1, up to _ResultCount items, with an
                // empty condition list so no filter is applied.
                GetMatchingRequests matchingRequests = new GetMatchingRequests();
                matchingRequests.SectionFace = new SectionFaceGetRequest();
                matchingRequests.SectionFace.SearchType = "list";
                matchingRequests.SectionFace.Result_From = "1";
                matchingRequests.SectionFace.Result_Count = _ResultCount.ToString();
                matchingRequests.SectionFace.Cond = new List<SectionFaceItemGetRequest>();
                SectionFaceGetResponse sectionFaceGetResponse = ResponseWrapper.GetFaceRegisteredFromServer(matchingRequests, serverName);
                // Items are accepted only when the status string is exactly "true", compared
                // case-sensitively, and a matching list is present. Any other reply adds nothing.
                if (sectionFaceGetResponse != null && sectionFaceGetResponse.StatusBody != null && "true".Equals(sectionFaceGetResponse.StatusBody.Status) &&
                    sectionFaceGetResponse.ResultBody != null && sectionFaceGetResponse.ResultBody.MatchingList != null)
                {
                    foreach (SectionFaceGetResponseItem item in sectionFaceGetResponse.ResultBody.MatchingList)
                    {
                        // Each item is tagged with the server it came from before it is added to
                        // the shared bag, so later lookups can tell the servers apart.
                        item.MultiAIServerName = serverName;
                        FaceAlarmDetails.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged per server, so one failing server does not stop the
                // others' workers.
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Check visible for button search
        /// </summary>
        /// <param name="isBeginSearch"></param>
        public void DisplaySearchButtonCenterScreen(bool isBeginSearch)
        {
            if (PastEventResultModel != null)
            {
                // Starting a search always hides the centre button. Otherwise it is shown only
                // when there are no results, whether the list is null or empty.
                if (isBeginSearch)
                {
                    PastEventResultModel.ShowSearchButtonCenter = false;
                }
                else
                {
                    if (PastEventResultModel.AlarmResults == null || PastEventResultModel.AlarmResults.Count < 1)
                    {
                        PastEventResultModel.ShowSearchButtonCenter = true;
                    }
                    else
                    {
                        PastEventResultModel.ShowSearchButtonCenter = false;
                    }
                }
            }
        }


        public void CheckAICameraIsAvailable()
        {
            try
            {
                // The search button is enabled if any server lists at least one camera; the loop
                // stops at the first such server. A missing model or server list gives false.
                bool isAIcamera = false;
                if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                {
                    foreach (ServerViewModel itemServerModel in CameraSearchModel.Servers)
                    {
                        if (itemServerModel.CameraInfo.Count > 0)
                        {
                            isAIcamera = true;
                            break;
                        }
                    }
                }
                // If the loop throws before this assignment, the button keeps its previous enabled
                // state and the error is only logged.
                IsEnableSearchButton = isAIcamera;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion

        #region Handler filter control event
        /// <summary>
        /// Uses += for every subscription, so each call adds another handler and events would then
        /// fire the same handler twice. It should run once per model instance, after the models are
        /// created.
        /// </summary>
        private void AddHandlerPastEventMonitorTab()
        {
            if (SearchTimePastEventModel != null)
            {
                SearchTimePastEventModel.OnHandleFilterItemSelectionChanged += FilterItem_SelectionChanged;
            }

            if (CameraSearchModel != null)
            {
                CameraSearchModel.OnHandleCameraItemCheckedChanged += FilterItem_SelectionChanged;
            }
            if (FacePastEventModel != null)
            {
                FacePastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                FacePastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (PeoplePastEventModel != null)
            {
                PeoplePastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                PeoplePastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (AIVMDPastEventModel != null)
            {
                AIVMDPastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                AIVMDPastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (SoundPastEventModel != null)
            {
                SoundPastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                SoundPastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (LPRPastEventModel != null)
            {
                LPRPastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                LPRPastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (AnomalyPastEventModel != null)
            {
                AnomalyPastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                AnomalyPastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            if (CustomPastEventModel != null)
            {
                CustomPastEventModel.OnHandleFilterControlChanged += FilterItem_SelectionChanged;
                CustomPastEventModel.OnHandleRefreshBorderBrush += RefreshFilterControl;
            }

            // The result panel raises these events to borrow data and actions from this class:
            // detail lookups, permission checks, server lists, search triggers and video export.
            if (_PastEventResultModel != null)
            {
                _PastEventResultModel.OnHandleGetDetailPeopleAlarmItem += GetDetailPeopleAlarmItem;
                _PastEventResultModel.OnHandleGetDetailVehicleAlarmItem += GetDetailVehicleAlarmItem;
                _PastEventResultModel.OnHandleGetDetailLPRAlarmItem += GetDetailLRPAlarmItem;
                _PastEventResultModel.OnHandleValidPermissionWatchlist += ValidPermissionWatchlist;
                _PastEventResultModel.OnHandleGetMultiAIServerList += GetMultiAIServerBySystemType;
                _PastEventResultModel.OnHandleSearchAlarmBySearchButton += SearchAlarmPastEventTab;
                _PastEventResultModel.OnHandleSearchAlarmByLoadMoreButton += SearchAlarmByLoadMoreButton;
                _PastEventResultModel.OnHandleSearchAlarmByScrollChanged += SearchAlarmByScrollChanged;
                _PastEventResultModel.OnHandleExportVideoClip += ExportVIPlaybackVideoPlayer;
            }
        }
        /// <summary>
        /// Copies the matching permission flag into hasPermission. For any other watchlist type the
        /// caller's value is left unchanged.
        /// </summary>
        private void ValidPermissionWatchlist(PermissionWatchlistType watchlistType, ref bool hasPermission)
        {
            switch (watchlistType)
            {
                case PermissionWatchlistType.FaceWatchlist:
                    hasPermission = HasFacewatchlistPermission;
                    break;
                case PermissionWatchlistType.PeopleWatchlist:
                    hasPermission = HasPeoplewatchlistPermission;
                    break;
                case PermissionWatchlistType.VehicleWatchlist:
                    hasPermission = HasVehiclewatchlistPermission;
                    break;
                case PermissionWatchlistType.LPRWatchlist:
                    hasPermission = HasLPRWatchlistPermission;
                    break;
                case PermissionWatchlistType.OCRWatchList:
                    hasPermission = HasOCRWatchlistPermission;
                    break;
                case PermissionWatchlistType.ContainerWatchlist:
                    hasPermission = HasContainerWatchlistPermission;
                    break;
                default:
                    break;
            }
        }
        public void UpdateFilterControlBorderBrush(FilterSearchItemType filterItem, FilterBorderThicknessStyle value, EventMonitorTabSelected selectedTab)
        {

            // Only the PastEventTab case changes a border; any other tab leaves every border as it
            // was. The target model is used without a null check, so it has to exist.
            switch (filterItem)
            {
                case FilterSearchItemType.DatetimeSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        SearchtimePastEventBorderthickness = value;
                    }
                    break;
                case FilterSearchItemType.CameraSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        CameraSearchModel.CameraBorderthickness = value;
                    }
                    break;
                case FilterSearchItemType.FaceSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        FacePastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.PeopleSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        PeoplePastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.VehicleSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        VehiclePastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.AIVMDAlarmEvent:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        AIVMDPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.SoundAlarmEvent:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        SoundPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.LPRSearch:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        LPRPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.OCREvent:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        OCRPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.ContainerEvent:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        ContainerPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                case FilterSearchItemType.OccupancyEvent:
                    if (selectedTab == EventMonitorTabSelected.PastEventTab)
                    {
                        OccupancyPastEventModel.FilterBorderThickness = value;
                    }
                    break;
                default:
                    break;
            }
        }

        public void FilterItem_SelectionChanged()
        {
            // Changes raised while IsInitializeModels is false are ignored, so setting default
            // values during setup does not mark the filter as changed.
            if (IsInitializeModels)
            {
                IsFilterDataSearchChanged = true;
            }
        }

        public void GetMultiAIServerBySystemType(ref List<string> serverList, SystemType systemType)
        {
            // serverList is always replaced with a new list, so the result is empty when
            // CameraSearchModel is null.
            serverList = new List<string>();
            if (CameraSearchModel != null)
            {
                foreach (ServerViewModel item in CameraSearchModel.Servers)
                {
                    // The enum name is lowercased and tested with Contains against each camera's
                    // Capability. A server is added once if any of its cameras matches.
                    var isMatch = item.CameraInfo.Where(a => a.Capability.Contains(systemType.ToString().ToLower())).Any();
                    if (isMatch)
                        serverList.Add(item.ServerName);
                }
            }
        }

        private void GetDetailPeopleAlarmItem(ref PeopleAlarmEventItem peopleDetailAlarmItem, string matchingListId)
        {
            // The explicit cast passes a null result through as null but throws if the found item
            // has a different type. The same holds for the vehicle and LPR lookups below.
            peopleDetailAlarmItem = (PeopleAlarmEventItem)GetDetailPeopleAlarmByMatchingListID(matchingListId);
        }

        private void GetDetailVehicleAlarmItem(ref VehicleAlarmEventItem vehicleDetailAlarmItem, string matchingListId)
        {
            vehicleDetailAlarmItem = (VehicleAlarmEventItem)GetDetailVehicleAlarmByMatchingListID(matchingListId);
        }

        private void GetDetailLRPAlarmItem(ref LPRAlarmEventItem lprDetailAlarmItem, string matchingListId)
        {
            lprDetailAlarmItem = (LPRAlarmEventItem)GetDetailLPRAlarmByMatchingListID(matchingListId);
        }

        private AlarmEventItem GetDetailLPRAlarmByMatchingListID(string matchingListId)
        {
            AlarmEventItem singleAlarmDetail = null;
            // Only the past-event tab is searched; for other tabs, a null list or no match, the
            // result is null.
            switch (SelectedTab)
            {
                case EventMonitorTabSelected.PastEventTab:
                    if (LPRPastEventModel != null && LPRPastEventModel.AlarmEventList != null)
                        singleAlarmDetail = LPRPastEventModel.AlarmEventList.FirstOrDefault(a => a.MatchingListId.Equals(matchingListId));
                    break;
                default:
                    break;
            }

            return singleAlarmDetail;
        }

        private void GetDetailFaceAlarmItem(ref SectionFaceGetResponseItem detailFaceAlarmItem, string matchingListId)
        {
            // When the bag is null the ref value is left unchanged. Because the bag is filled in
            // the background, a lookup soon after loading starts may miss items that have not
            // arrived yet.
            if (FaceAlarmDetails != null)
                detailFaceAlarmItem = FaceAlarmDetails.FirstOrDefault(a => a.matchingListId.Equals(matchingListId));
        }

        private void GetCameraPeopleWatchlist(ref CameraSearchViewModel cameraPeopleWatchlist)
        {
            // Returns the view model instance itself, so changes made by the caller affect this
            // section's camera search.
            cameraPeopleWatchlist = CameraSearchModel;
        }

        private void GetCameraByCameraID(ref AICameraInfo aiCameraInfo, string cameraId)
        {
        }

        private void RefreshFilterControl(SystemType systemType)
        {
            // Forwards the system type to whoever listens on OnHandleRefreshBorderBrushColor; with
            // no listener nothing happens.
            OnHandleRefreshBorderBrushColor?.Invoke(systemType);
        }

        private void GetFaceControlTabSelected(ref int selectedTab)
        {
            // selectedTab keeps the caller's value when the face model does not exist.
            if (FacePastEventModel != null)
            {
                selectedTab = FacePastEventModel.SelectedFaceAlarmTab;
            }
        }

        private void OpenWatchlistSetUp()
        {
            // Permissions are refreshed first so the flags passed to the setup view model reflect
            // the current user.
            GetUserPermision();
            // The window is placed relative to ResultContentLayout's on-screen rectangle.
            Rect rect = GetAbsolutePlacement(ResultContentLayout, true);
            WatchlistSetupViewModel watchlistSetupModel = new WatchlistSetupViewModel(HasFacewatchlistPermission, HasPeoplewatchlistPermission, HasVehiclewatchlistPermission, HasLPRWatchlistPermission, HasOCRWatchlistPermission, HasContainerWatchlistPermission);
            ServiceHub.OpenWatchlistSetUp(watchlistSetupModel, rect, CameraSearchModel);
        }
        #endregion
    }
}
