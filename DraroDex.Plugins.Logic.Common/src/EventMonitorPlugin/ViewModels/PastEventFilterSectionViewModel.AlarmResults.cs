/*
 * Runs the past-event alarm search across every AI server and feeds the past event tab page by
 * page. A new search opens a session on each server in parallel, records the session IDs, fetches
 * each first page and draws it; a load-more request draws the next page from
 * _LocalCachePastAlarmModels, which a background fetch fills from those sessions. Results are
 * sorted newest first, split into chunks, converted to view models through the shared
 * _LocalAlarmPastEventThread and appended on the dispatcher with status filtering and a display
 * cap. _IsPastEventThreadRunning marks a running fetch so the load-more path can wait for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    /// <summary>
    /// Logics for search Alarm
    /// </summary>
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region Public Class Implementation

        /// <summary>
        /// Entry point for both a fresh search (scrollFlag false) and a load-more request. Being
        /// async void, callers cannot await it. Every exception ends in the catch below, which logs
        /// it and skips SearchAlarmCompleted and the prefetch. This includes the AggregateException
        /// that Task.WaitAll throws when a server task fails or is canceled.
        /// </summary>
        public virtual async void SearchAlarmRequest(CancellationToken token, bool scrollFlag)
        {
            try
            {
                if (token.IsCancellationRequested) return;
                if (!scrollFlag)
                {
                    // A fresh search discards the previous sessions, so later background fetches
                    // only continue sessions opened by this search; when no AI search runs, the
                    // map stays empty and those fetches find nothing.
                    _SessionIDByAIServer.Clear();
                    if (IsSearchAIAlarm() && RequestApi.GetInstance().ClientAPIByServer != null)
                    {
                        var taskGetSessions = new List<Task>();
                        List<AlarmItemResult> allAlarmItemResults = new List<AlarmItemResult>();
                        // Each server task stores its page under its own server name, so parallel
                        // tasks never write to the same list; the merged order does not matter
                        // because FillAlarmFromSearchResult re-sorts by AlarmDatetime.
                        ConcurrentDictionary<string, List<AlarmItemResult>> alarmItemResultsByAIServer = new ConcurrentDictionary<string, List<AlarmItemResult>>();
                        foreach (string serverName in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                        {
                            taskGetSessions.Add(Task.Run(async () =>
                            {
                                #region Advanced Search
                                            SearchSessionResponse response = null;
                                    // Servers with no checked camera open no session and add
                                    // nothing to the results or to _SessionIDByAIServer.
                                    if (HasCameraChecked(serverName))
                                    {
                                        AlarmSearchRequest request = new AlarmSearchRequest();
                                        CreateAlarmSearchRequest(ref request, false, serverName);
                                        Guid id = Guid.NewGuid();
                                        // When the communication mode is 2, the request travels as
                                        // an iAGMessage through DraroDexFactory instead of the
                                        // direct client API, and the reply is matched back by the
                                        // fresh Guid.
                                        if (Utilities.GetNetworkCommunicationMode() == 2)
                                        {
                                            iAGMessage msg = new iAGMessage()
                                            {
                                                MessageId = id,
                                                ApiName = "GetAlarmSearchSession",
                                                Request = request,
                                                ServerName = serverName
                                            };

                                            // The message is registered before sending so the
                                            // reply can be attached to it. After the wait,
                                            // GetProgressingMessage looks it up by id, and only
                                            // when a response arrived is it deserialized and
                                            // removed from DraroDexMessage.
                                            DraroDexFactory.DraroDexMessage.Add(msg);
                                            DraroDexFactory.SendRequestTo3rdServerCB(msg);
                                            Utilities.WaitForReceiveRespone(msg, 1800);

                                            iAGMessage iAGMessage = Utilities.GetProgressingMessage(id);
                                            if (iAGMessage != null && iAGMessage.Response != null)
                                            {
                                                response = JsonConvert.DeserializeObject<SearchSessionResponse>(iAGMessage.Response.ToString());
                                                DraroDexFactory.DraroDexMessage.Remove(msg);
                                            }
                                        }
                                        else
                                        {
                                            response = RequestApi.GetInstance().GetAlarmSearchSession(request, serverName);
                                        }

                                        // A session counts as opened only when Status is exactly
                                        // "true" and SessionId is non-empty; anything else goes to
                                        // the else branch.
                                        if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status) &&
                                            response.ResultBody != null && !string.IsNullOrEmpty(response.ResultBody.SessionId))
                                        {
                                            // The session is recorded before its first page is
                                            // read, so background fetches in
                                            // GetAlarmFromAnotherThread continue from it even if
                                            // this first read returns nothing.
                                            _SessionIDByAIServer.TryAdd(serverName, response.ResultBody.SessionId);
                                            if (!string.IsNullOrEmpty(serverName) && !string.IsNullOrEmpty(response.ResultBody.SessionId))
                                            {
                                                // Waits 2000 ms between opening the session and
                                                // requesting its first page; this delay does not
                                                // observe the token.
                                                await Task.Delay(2000);
                                                var alarmResponse = await SearchResultAlarmRequestAsync(token, new AlarmSearchResultRequest(), serverName, response.ResultBody.SessionId, scrollFlag);
                                                if (alarmResponse != null && alarmResponse.StatusBody != null && "true".Equals(alarmResponse.StatusBody.Status) && alarmResponse.ResultBody != null && alarmResponse.ResultBody.SearchResult != null)
                                                {
                                                    foreach (AlarmItemResult item in alarmResponse.ResultBody.SearchResult)
                                                    {
                                                        // Each item is tagged with its source server; on an
                                                        // IP lookup miss TryGetValue sets ip to null, so
                                                        // MultiAIServerIp becomes null rather than empty.
                                                        item.MultiAIServerName = serverName;
                                                        string ip = string.Empty;
                                                        RequestApi.ServerIpByServerName.TryGetValue(serverName, out ip);
                                                        item.MultiAIServerIp = ip;
                                                    }
                                                    alarmItemResultsByAIServer.TryAdd(serverName, alarmResponse.ResultBody.SearchResult);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (response !=null && response.StatusBody !=null && response.StatusBody.Details != null)
                                            {
                                                // Failure details set the two flags that
                                                // SearchAlarmCompleted turns into dialogs: code
                                                // S0001 with the message "Internal Server Error"
                                                // sets _SessionExceedLimit, and S0012 sets
                                                // _ExceedMaxConnection. Each failing server task
                                                // with details assigns both flags.
                                                _SessionExceedLimit = response.StatusBody.Details.Where(a => "S0001".Equals(a.Code) && "Internal Server Error".Equals(a.Message)).Any();
                                                _ExceedMaxConnection = response.StatusBody.Details.Where(a => "S0012".Equals(a.Code)).Any();
                                            }
                                        }
                                    }
                                #endregion
                            }, token));
                        }
                        

                        // Blocks the calling thread until every server task finishes, so the merge
                        // below sees all first pages.
                        Task.WaitAll(taskGetSessions.ToArray());
                        foreach (var alarmItemResults in alarmItemResultsByAIServer.Values)
                        {
                            if (alarmItemResults != null)
                                allAlarmItemResults.AddRange(alarmItemResults);
                        }
                        // Draws the merged first pages chunk by chunk; UpdateListAlarmPastEventTab
                        // marshals each chunk to the dispatcher, whatever thread resumed here.
                        await FillAlarmFromSearchResult(token, allAlarmItemResults);
                    }
                }
                else
                {
                    // Load-more path. The expiry flag is reset here and set again only by
                    // HandleFailedResponse on a C0005 detail. The button stays hidden until
                    // SearchAlarmCompleted decides again.
                    _SessionExpiredTime = false;
                    PastEventResultModel.IsDisplayLoadMoreButton = false;
                    // With no prefetch running and nothing cached, the next page is fetched
                    // inline; if a prefetch is running, FillAlarmFromCache waits for it instead.
                    if (!_IsPastEventThreadRunning && _LocalCachePastAlarmModels.Count == 0)
                        await GetAlarmFromAnotherThread(token);

                    // The same error flag also suppresses the next prefetch below.
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        IsLoadingDataPastEventTab = false;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.ConnectToServerErrorMessage, string.Empty, Constants.MessageLayoutType.OKLayout);
                        });
                    }
                    await FillAlarmFromCache(token);
                }
                // Runs on both paths, restoring the search button and deciding the load-more
                // button before the following page is prefetched.
                SearchAlarmCompleted();
                // The following page is prefetched only when no request error occurred and
                // UpdateListAlarmPastEventTab did not hit the display cap.
                if (!BaseClientApi.HasExceptionErrorRequest && !_ExceedSearchResultConfig)
                    StartNewThreadGetAlarm(token);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

        }
        #endregion

        #region Protected method

        /// <summary>
        /// Starts a background fetch only while fewer alarms are displayed than the server total
        /// and no cancel was requested. For example, 100 of 250 shown starts one. At 250 of 250, or
        /// after a cancel, both caches are emptied so a later load-more finds nothing stale.
        /// </summary>
        protected void StartNewThreadGetAlarm(CancellationToken token)
        {
            if (PastEventResultModel != null && PastEventResultModel.AlarmResults != null && PastEventResultModel.AlarmResults.Count < PastEventResultModel.TotalResultCount && !IsCancelRequestSearch)
            {
                StartThreadGetAlarmBackground(token);
            }
            else
            {
                _LocalAlarmPastEventThread.Clear();
                _LocalCachePastAlarmModels.Clear();
            }
        }

        protected void StartThreadGetAlarmBackground(CancellationToken token)
        {
            // The task is not awaited, so completion shows only through _IsPastEventThreadRunning,
            // and GetAlarmFromAnotherThread logs its own exceptions.
            Task.Run(() => GetAlarmFromAnotherThread(token), token);
        }

        /// <summary>
        /// Read the alarm items from _LocalCachePsstAlarmModel and draw it in past event tab
        /// </summary>

        protected async Task FillAlarmFromCache(CancellationToken token)
        {
            // Polls every 200 ms until the background fetch finishes, so the cache is complete
            // before it is read; a cancel during Task.Delay throws TaskCanceledException to the
            // caller and leaves the cache uncleared.
            while (_IsPastEventThreadRunning)
            {
                if (token.IsCancellationRequested)
                    return;
                await Task.Delay(200, token);
            }
            // Each cached entry is one chunk; null or empty chunks are skipped, and a 100 ms pause
            // separates consecutive UI updates.
            foreach (List<AlarmItemViewModel> alarmItemResults in _LocalCachePastAlarmModels)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }
                if (alarmItemResults?.Count > 0)
                {
                    await UpdateUIAsync(alarmItemResults).ConfigureAwait(false);
                    await Task.Delay(100);
                }
            }
            // The cache is emptied even after a cancel break, so each cached page is drawn at most
            // once.
            _LocalCachePastAlarmModels.Clear();
        }

        /// <summary>
        /// Returns a completed task when there is no application or its dispatcher is shutting
        /// down, so nothing is drawn; otherwise the update runs inline on the UI thread or is
        /// queued with InvokeAsync and that task is returned for awaiting.
        /// </summary>
        private Task UpdateUIAsync(List<AlarmItemViewModel> alarmItemModels)
        {
            var app = System.Windows.Application.Current;
            var dispatcher = app?.Dispatcher;
            if (dispatcher == null || dispatcher.HasShutdownStarted)
                return Task.CompletedTask;

            if (dispatcher.CheckAccess())
            {
                // already on UI thread
                UpdateListAlarmPastEventTab(alarmItemModels);
                UpdateResultSearchContent(PastEventResultModel.ResultCount, PastEventResultModel.TotalResultCount);
                return Task.CompletedTask;
            }
            else
            {
                return dispatcher.InvokeAsync(() =>
                {
                    UpdateListAlarmPastEventTab(alarmItemModels);
                    UpdateResultSearchContent(PastEventResultModel.ResultCount, PastEventResultModel.TotalResultCount);
                }).Task;
            }
        }

        /// <summary>
        /// Runs synchronously on the dispatcher. The load-more button shows only when some but not
        /// all results are displayed and no cancel was requested: 50 of 120 shows it, while 0 or
        /// 120 of 120 hides it.
        /// </summary>
        protected void SearchAlarmCompleted()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                SearchButtonName = Resources.DisplayTextSearchButton;
                IsLoadingDataPastEventTab = false;
                if (PastEventResultModel.ResultCount > 0 && PastEventResultModel.ResultCount < PastEventResultModel.TotalResultCount && !IsCancelRequestSearch)
                {
                    PastEventResultModel.IsDisplayLoadMoreButton = true;
                }
                else
                {
                    PastEventResultModel.IsDisplayLoadMoreButton = false;
                }
                // A filter edit made while the search ran keeps IsFilterDataSearchChanged set.
                if (!IsFilterDataSearchChangedWhileSearching)
                    IsFilterDataSearchChanged = false;
                // Both flags show the same dialog, so it appears twice when both are set; the
                // inner Invoke is already on the dispatcher thread and runs inline.
                if (_SessionExceedLimit)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.ShowDialog(Resources.SessionExceedLimitMessage, string.Empty, Constants.MessageLayoutType.OKLayout, Properties.Resources.SessionExceedLimitMessage2, true);
                    });
                }
                if (_ExceedMaxConnection)
                {
                    MessageBoxHub.ShowDialog(Resources.SessionExceedLimitMessage, string.Empty, Constants.MessageLayoutType.OKLayout, Properties.Resources.SessionExceedLimitMessage2, true);
                }
            });
        }

        /// <summary>
        /// Fetches the next page from every open session in turn and caches it for
        /// FillAlarmFromCache. A cancel makes ThrowIfCancellationRequested throw, and the catch
        /// logs it. The finally block clears both running flags on every exit.
        /// </summary>
        protected async Task GetAlarmFromAnotherThread(CancellationToken token)
        {
            try
            {
                _IsPastEventThreadRunning = true;
                List<AlarmItemResult> allAlarmItemResults = new List<AlarmItemResult>();
                PastEventResultModel.TotalAIAlarm = 0;
                if (IsSearchAIAlarm())
                {
                    foreach (var session in _SessionIDByAIServer)
                    {
                        token.ThrowIfCancellationRequested();
                        string serverName = session.Key;
                        string sessionID = session.Value;
                        var response = await SearchResultAlarmRequestAsync(token, new AlarmSearchResultRequest(), serverName, sessionID, true).ConfigureAwait(false);
                        // A response without StatusBody skips only that server; status values
                        // other than "true" and "false" are ignored as well.
                        if (response?.StatusBody == null) continue;
                        switch (response.StatusBody.Status)
                        {
                            case "false":
                                HandleFailedResponse(response);
                                // A "false" status from any server ends the whole fetch before
                                // CacheAlarmItem, so pages already collected from earlier servers
                                // in this loop are not cached.
                                return; 

                            case "true":
                                ProcessSuccessfulResponse(response, serverName, allAlarmItemResults);
                                break;
                        }
                    }
                }

                await CacheAlarmItem(token, allAlarmItemResults).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                _IsPastEventThreadRunning = false;
                _IsGettingAlarmPastEvent = false;
            }
        }
        /// <summary>
        /// Only detail code C0005 marks the session as expired; other failure details leave the
        /// flag unchanged.
        /// </summary>
        private void HandleFailedResponse(AlarmsResultResponse response)
        {
            if (response.StatusBody.Details?.Any(a => "C0005".Equals(a.Code)) == true)
            {
                _SessionExpiredTime = true;
            }
        }
        /// <summary>
        /// Null or empty pages add nothing. Unlike the first-page path, an IP lookup miss leaves
        /// MultiAIServerIp as it was instead of setting it to null.
        /// </summary>
        private void ProcessSuccessfulResponse(AlarmsResultResponse response, string serverName, List<AlarmItemResult> allAlarmItemResults)
        {           
            var items = response.ResultBody?.SearchResult;
            if (items == null || items.Count == 0) return;
            foreach (AlarmItemResult item in items)
            {
                item.MultiAIServerName = serverName;
                if (RequestApi.ServerIpByServerName.TryGetValue(serverName, out var ip))
                {
                    item.MultiAIServerIp = ip;
                }
            }
            allAlarmItemResults.AddRange(items);
        }

        /// <summary>
        /// Rebuilds the page cache from this fetch plus any _PendingAlarmItems, which are consumed
        /// once. searchResults starts as the caller's own list, so AddRange appends into that list
        /// before sorting creates a new one.
        /// </summary>
        protected virtual async Task CacheAlarmItem(CancellationToken token, List<AlarmItemResult> searchResult)
        {
            _LocalCachePastAlarmModels.Clear();
            List<AlarmItemResult> searchResults = searchResult;
            if (_PendingAlarmItems != null)
                searchResults.AddRange(_PendingAlarmItems);
            searchResults = searchResults.OrderByDescending(a => a.AlarmDatetime).ToList();
            _PendingAlarmItems.Clear();
            // Each chunk from SeparateAlarmList becomes one cache entry, and FillAlarmFromCache
            // later draws one entry per UI update.
            List<List<AlarmItemResult>> alarmResults = SeparateAlarmList(searchResults);
            foreach (List<AlarmItemResult> alarmItems in alarmResults)
            {
                // On cancel, the chunks converted so far stay cached and the running flags are
                // reset.
                if (token.IsCancellationRequested)
                {
                    _IsPastEventThreadRunning = false;
                    _IsGettingAlarmPastEvent = false;
                    break;
                }
                List<AlarmItemViewModel> alarmItemModels = await GetAlarmMultiThread(alarmItems);
                if (alarmItemModels != null && alarmItemModels.Count > 0)
                    _LocalCachePastAlarmModels.Add(alarmItemModels);

            }
        }

        /// <summary>
        /// Draws the first page directly rather than through the cache. Pending items are discarded
        /// because a new search starts, and null input yields an empty list. The running flag is
        /// cleared after the catch, so it is reset even when a chunk fails.
        /// </summary>
        protected async Task FillAlarmFromSearchResult(CancellationToken token, List<AlarmItemResult> aiResultItems)
        {
            _IsPastEventThreadRunning = true;
            try
            {
                _PendingAlarmItems.Clear();
                List<AlarmItemResult> alarmItems = new List<AlarmItemResult>();
                if (aiResultItems != null)
                    alarmItems.AddRange(aiResultItems);
                alarmItems = alarmItems.OrderByDescending(a => a.AlarmDatetime).ToList();
                List<List<AlarmItemResult>> alarmResults = SeparateAlarmList(alarmItems);
                foreach (List<AlarmItemResult> resultItems in alarmResults)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    List<AlarmItemViewModel> alarmItemModels = await GetAlarmMultiThread(resultItems);
                    if (alarmItemModels != null && alarmItemModels.Count > 0)
                    {
                        UpdateListAlarmPastEventTab(alarmItemModels);
                        UpdateResultSearchContent(PastEventResultModel.ResultCount, PastEventResultModel.TotalResultCount);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            _IsPastEventThreadRunning = false;
        }

        /// <summary>
        /// Hien thi thong tin cac alarm tren tab past event
        /// </summary>
        /// <param name="alarmItemResults">Alarm items to displaying</param>
        protected void UpdateListAlarmPastEventTab(List<AlarmItemViewModel> alarmItemResults)
        {
            // Returns without change for a null chunk or a missing result model; the Invoke is
            // synchronous and runs inline when already on the UI thread.
            if (alarmItemResults == null || PastEventResultModel == null) return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                int totalCountProceed = 0;
                // Re-sorted by DateItem newest first because GetAlarmMultiThread builds the chunk
                // from a collection's Values rather than from the sorted input.
                alarmItemResults = alarmItemResults.OrderByDescending(a => a.DateItem).ToList();
                foreach (var item in alarmItemResults)
                {
                    if (IsCancelRequestSearch)
                    {
                        _IsPastEventThreadRunning = false;
                        _IsGettingAlarmPastEvent = false;
                        break;
                    }
                    // The cap counts displayed items, not the server total: with a cap of 500 and
                    // 498 shown, two more are added and the third stops the loop.
                    // _ExceedSearchResultConfig then suppresses the prefetch in
                    // SearchAlarmRequest, and _IsContinueSearch lifts the cap.
                    if (PastEventResultModel.AlarmResults.Count >= _NumberMaxResultConfig && !_IsContinueSearch)
                    {
                        _ExceedSearchResultConfig = true;
                        _IsPastEventThreadRunning = false;
                        _IsGettingAlarmPastEvent = false;
                        break; //reset when total result item > limit setting
                    }

                    //neu item != status dc filter -> bo qua
                    if (PastEventResultModel.SelectedStatus == null || item.IsUnknownStatus
                        || PastEventResultModel.SelectedStatus.Any(x => x.Equals(item.Status)))
                    {
                        PastEventResultModel.AlarmResults.Add(item);
                        totalCountProceed++;
                    }
                    // Every processed item goes to ClonedAlarmResults, but only those passing the
                    // status filter are displayed and counted: no filter, unknown status, or a
                    // selected status.
                    PastEventResultModel.ClonedAlarmResults.Add(item);
                }
                // ResultCount grows by displayed items only: a chunk of 10 with 6 matching the
                // filter adds 6 here, while ClonedAlarmResults gains 10.
                PastEventResultModel.ResultCount += totalCountProceed;
            });
        }

        /// <summary>
        /// Fills in one alarm's detail view on a pool thread and, being async void, cannot be
        /// awaited. A missing RegisteredText becomes "_". Each type check is independent. The
        /// detail entry is found by MatchingListId, from FaceAlarmDetails for faces and from the
        /// past-event models for people and vehicles.
        /// </summary>
        public async void UpdateDetailAlarmItem(AlarmItemViewModel alarmItem)
        {
            var result = Task.Factory.StartNew(() =>
            {
                alarmItem.RegisteredText = (alarmItem.RegisteredText != null) ? alarmItem.RegisteredText : "_";

                if (alarmItem is FaceAlarmViewModel)
                {
                    FaceAlarmViewModel faceAlarmItem = (FaceAlarmViewModel)alarmItem;
                    if (FaceAlarmDetails != null)
                    {
                        faceAlarmItem.SetDetailFaceAlarmItem(faceAlarmItem, FaceAlarmDetails.FirstOrDefault(a => a.matchingListId.Equals(alarmItem.MatchingListId)), true);
                    }
                }
                if (alarmItem is PeopleAlarmViewModel)
                {
                    PeopleAlarmViewModel peopleAlarmItem = (PeopleAlarmViewModel)alarmItem;
                    peopleAlarmItem.SetDetailPeopleAlarmItem(peopleAlarmItem, GetDetailPeopleAlarmByMatchingListID(alarmItem.MatchingListId));
                }

                if (alarmItem is VehicleAlarmViewModel)
                {
                    VehicleAlarmViewModel vehicleAlarmItem = (VehicleAlarmViewModel)alarmItem;
                    vehicleAlarmItem.SetDetailVehicleAlarmItem(vehicleAlarmItem, GetDetailVehicleAlarmByMatchingListID(alarmItem.MatchingListId));
                }
            });
            await (result);
        }

        /// <summary>
        /// Only the past event tab has a lookup source; on the live tab or any other value this
        /// returns null, as it does when no entry matches.
        /// </summary>
        private AlarmEventItem GetDetailVehicleAlarmByMatchingListID(string matchingListId)
        {
            AlarmEventItem alarmEventItem = null;

            switch (this.SelectedTab)
            {
                case Constants.EventMonitorTabSelected.LiveEventTab:

                    break;
                case Constants.EventMonitorTabSelected.PastEventTab:

                    if (VehiclePastEventModel != null && VehiclePastEventModel.AlarmEventList != null)
                        alarmEventItem = VehiclePastEventModel.AlarmEventList.FirstOrDefault(a => a.MatchingListId.Equals(matchingListId));

                    break;
                default:
                    break;
            }

            return alarmEventItem;
        }

        /// <summary>
        /// Mirrors the vehicle lookup using PeoplePastEventModel, returning null outside the past
        /// event tab or when no entry matches.
        /// </summary>
        private AlarmEventItem GetDetailPeopleAlarmByMatchingListID(string matchingListId)
        {
            AlarmEventItem alarmEventItem = null;

            switch (this.SelectedTab)
            {
                case Constants.EventMonitorTabSelected.LiveEventTab:

                    break;
                case Constants.EventMonitorTabSelected.PastEventTab:

                    if (PeoplePastEventModel != null && PeoplePastEventModel.AlarmEventList != null)
                    {
                        alarmEventItem = PeoplePastEventModel.AlarmEventList.FirstOrDefault(a => a.MatchingListId.Equals(matchingListId));
                    }

                    break;
                default:
                    break;
            }

            return alarmEventItem;
        }

        #region Support Multi Thread

        /// <summary>
        /// Converts one chunk to view models through the shared _LocalAlarmPastEventThread, which
        /// is cleared, filled by OpenThreadGetAlarmPastEventTab, then read back. Because of this,
        /// only one conversion can use it at a time. Null or empty input returns a new empty list
        /// without touching the shared collection.
        /// </summary>
        protected async Task<List<AlarmItemViewModel>> GetAlarmMultiThread(List<AlarmItemResult> resultAlarmList, CancellationToken cancellationToken = default)
        {
            if (resultAlarmList == null || resultAlarmList.Count == 0)
                return new List<AlarmItemViewModel>();
            _LocalAlarmPastEventThread.Clear();

            var processingTask = Task.Run(() => OpenThreadGetAlarmPastEventTab(resultAlarmList), cancellationToken);

            try
            {
                // OperationCanceledException is swallowed and whatever the shared collection holds
                // is returned; the shown callers pass no token, so the default token never
                // cancels.
                await processingTask.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }

            // ToList takes a copy, so clearing the shared collection for the next chunk leaves the
            // returned list intact.
            return _LocalAlarmPastEventThread.Values.ToList();
        }
        #endregion

        #endregion
    }
}
