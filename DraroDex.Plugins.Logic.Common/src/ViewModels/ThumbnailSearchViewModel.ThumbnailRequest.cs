/*
 * Runs a thumbnail search against every connected AI server, or against the local mode, and feeds
 * the results into the view model. The first search (scrollFlag false) opens one search session
 * per server in parallel and keeps the session IDs in _SessionIDByAIServer. It then fetches each
 * server's first result page in parallel and fills the display. A scroll either pages the local
 * results in blocks of 100 or drains _LocalCacheThumbnails. Afterwards, SearchRecordingIsCompleted
 * refreshes the UI state, and unless an error flag is set or local mode is on, a thread-pool work
 * item fills _LocalCacheThumbnails ahead of time through GetThumbnailFromAnotherThread and
 * CacheThumbnail. Shared flags such as _IsGettingAdvancedThumbnail keep the foreground scroll and
 * that background fetch apart.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Timers.Timer;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        #region Override Methods
        /// <summary>
        /// Search thumbnail request
        /// </summary>
        /// <param name="token"></param>
        /// <param name="scrollFlag"></param>
        public async void SearchThumbnailRequest(CancellationToken token, bool scrollFlag = false)
        {
            // The body contains no await, so it runs to completion on the calling thread.
            // Exceptions, including those from Task.WaitAll, reach only the catch at the end,
            // where they are logged and not rethrown.
            try
            {
                // Leaves before any shared state is cleared, so a search cancelled at this point
                // keeps the previous sessions and results intact.
                if (token.IsCancellationRequested)
                    return;
                //Screen first get thumbnail
                if (scrollFlag == false)
                {
                    // Sessions from the previous search are dropped, so each first search opens
                    // fresh sessions and only the servers that answer below are queried for
                    // thumbnails.
                    _SessionIDByAIServer.Clear();
                    //Get session

                    if (IsSearchAIThumbnail() && RequestApi.GetInstance().ClientAPIByServer != null)
                    {
                        // The timeline camera selection and the display-mode state are refreshed
                        // before the tasks start, because CreateThumbnailSearchRequest builds each
                        // request from that state.
                        var taskGetSessions = new List<Task>();
                        GetCameraSearchByTimeLine();
                        DisplayTimelineMode();
                        foreach (var serverName in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                        {
                            // One task runs per server; the token only stops tasks that have not
                            // started yet, and a task that has started runs to the end.
                            taskGetSessions.Add(Task.Factory.StartNew(() =>
                            {
                                if (HasCameraChecked(serverName))
                                {
                                    var request = new ThumbnailSearchRequest();
                                    ThumbnailSearchResponse response = null;
                                    // The request is filled in place for this server, and the two
                                    // flags pass on whether the sort order or the display mode
                                    // changed since the last search.
                                    CreateThumbnailSearchRequest(ref request, serverName, _IsChangedSortSearch, _IsChangedDisplayModeSearch);
                                    var requestID = Guid.NewGuid();
                                    // When the communication mode is 2, the request travels as a
                                    // message through DraroDexFactory and its callback instead of
                                    // a direct API call.
                                    if (Utilities.GetNetworkCommunicationMode() == 2)
                                    {
                                        var msg = new iAGMessage()
                                        {
                                            MessageId = requestID,
                                            ApiName = "GetThumbnailSearchSession",
                                            Request = request,
                                            ServerName = serverName
                                        };
                                        // The message is registered before it is sent, so the
                                        // response handler can find it by MessageId;
                                        // WaitForReceiveRespone then blocks this task with the
                                        // limit 1800.
                                        DraroDexFactory.DraroDexMessage.Add(msg);
                                        DraroDexFactory.SendRequestTo3rdServerCB(msg);
                                        Utilities.WaitForReceiveRespone(msg, 1800);
                                        var progressingObj = Utilities.GetProgressingMessage(requestID);
                                        if (progressingObj != null && progressingObj.Response != null)
                                        {
                                            response = JsonConvert.DeserializeObject<ThumbnailSearchResponse>(progressingObj.Response.ToString());
                                            DraroDexFactory.DraroDexMessage.Remove(msg);
                                        }
                                    }
                                    else
                                    {
                                        response = RequestApi.GetInstance().GetThumbnailSearchSession(request, serverName);
                                    }

                                    // Only a non-empty SessionId registers the server; a server
                                    // that returns none gets no thumbnail request in the fetch
                                    // stage below.
                                    if (response != null && response.ResultBody != null && !string.IsNullOrEmpty(response.ResultBody.SessionId))
                                    {
                                        // TryAdd on the concurrent dictionary lets the parallel
                                        // tasks write without locking; keys come from the server
                                        // dictionary, so they do not collide.
                                        _SessionIDByAIServer.TryAdd(serverName, response.ResultBody.SessionId);
                                    }
                                    else if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
                                    {
                                        // check status body error
                                        _SessionHasExceedLitmit = response.StatusBody.Details.Any(a => "S0001".Equals(a.Code) && "Internal Server Error".Equals(a.Message));
                                        
                                        // Each failing server's response assigns these flags
                                        // outright, so with several failing servers the value
                                        // reflects whichever task wrote last.
                                        _ExceedMaxConnection = response.StatusBody.Details.Any(a => "S0012".Equals(a.Code) && "Exceed the max connection".Equals(a.Message));

                                        _IsTokenCountExceeded = response.StatusBody.Details.Any(a => "C0009".Equals(a.Code));
                                    }
                                }

                            }, token));
                           
                        }

                         // Blocks until every session task is done, so _SessionIDByAIServer is
                         // complete before any results are fetched; a cancelled task makes WaitAll
                         // throw.
                         Task.WaitAll(taskGetSessions.ToArray());
                    }

                        //Get Thumbnails
                        var aiThumbnailResults = new List<ThumbnailItemResult>();

                        // Local mode skips the sessions entirely and takes the first page straight
                        // from the local search.
                        if (DraroDexFactory.IsLocalMode)
                        {
                            ResultSearch.AIThumbnailResultCount = 0;
                            PageNumber = 1;   //The initial page number placed on 1
                            var request = new ThumbnailSearchRequest();
                            CreateThumbnailSearchRequest(ref request, "Local Server", false, false);

                            var result = new List<ThumbnailItemResult>();
                            // SearchThumbnailLocalMode is called twice, and only the second result
                            // is kept. The count below is taken from
                            // DraroDexFactory.ThumbnailItemResults, not from the returned list.
                            SearchThumbnailLocalMode(request);
                            result = SearchThumbnailLocalMode(request);
                            aiThumbnailResults.AddRange(result);
                            // For example, if the local search stored 250 items in
                            // DraroDexFactory.ThumbnailItemResults, the count becomes 250,
                            // whatever the length of the returned list.
                            ResultSearch.AIThumbnailResultCount += DraroDexFactory.ThumbnailItemResults.Count;
                        }
                        else
                        {
                            // With no open session, aiThumbnailResults stays empty, yet
                            // FillThumbnailFromSearchResult below is still called with it.
                            if (_SessionIDByAIServer.Count > 0)
                            {
                                // Blocks this thread for a fixed two seconds before the first
                                // result request goes to any server.
                                Thread.Sleep(2000); // wait in 2 secs to get list of search result
                                ResultSearch.AIThumbnailResultCount = 0;

                                var thumbnailObjectsByAiServer = new ConcurrentDictionary<string, List<ThumbnailItemResult>>();
                                var taskGetThumbnailObjects = new List<Task>();
                                foreach (var item in _SessionIDByAIServer)
                                {
                                    // The key and value are copied into locals, so each lambda
                                    // captures its own server and session pair.
                                    var serverName = item.Key;
                                    var sessionId = item.Value;
                                    taskGetThumbnailObjects.Add(Task.Factory.StartNew(() =>
                                    {

                                        if (!string.IsNullOrEmpty(serverName) && !string.IsNullOrEmpty(sessionId))
                                        {
                                            // The retry counter is reset before each request; it
                                            // is one field shared by all tasks in this loop.
                                            _RetryTime = 0;
                                            var response = SearchResultThumbnailRequest(token, new SearchThumbnailResultRequest(), serverName, sessionId, scrollFlag);
                                            // The status is accepted when it is a suffix of the
                                            // TRUE constant, for example when it equals it.
                                            if (response != null && response.StatusBody != null && TRUE.EndsWith(response.StatusBody.Status))
                                            {
                                                if (response != null && response.ResultBody != null
                                            && response.ResultBody.SearchResult != null)
                                                {
                                                    foreach (var thumbnailItemResult in response.ResultBody.SearchResult)
                                                    {
                                                        // Each item is tagged with its origin server and IP;
                                                        // TryGetValue leaves the IP null for a server with
                                                        // no known address.
                                                        thumbnailItemResult.MultiAIServerName = serverName;
                                                        RequestApi.ServerIpByServerName.TryGetValue(serverName, out string value);
                                                        thumbnailItemResult.ServerIp = value;
                                                    }
                                                    // Results stay grouped per server until all tasks
                                                    // finish, so no list is shared between the tasks
                                                    // while they run.
                                                    thumbnailObjectsByAiServer.TryAdd(serverName, response.ResultBody.SearchResult);
                                                }
                                            }
                                        }

                                    }, token));
                                    
                                }

                                Task.WaitAll(taskGetThumbnailObjects.ToArray());

                                // The merged order follows the concurrent dictionary's
                                // enumeration, not the order in which the servers were listed or
                                // answered.
                                foreach(var thumbnailObjects  in thumbnailObjectsByAiServer.Values)
                                {
                                    if (thumbnailObjects != null)
                                    {
                                        aiThumbnailResults.AddRange(thumbnailObjects);
                                    }
                                }
                                
                            }
                        }

                        // The merged first page, possibly empty, is handed to the display step.
                        FillThumbnailFromSearchResult(token, aiThumbnailResults);
                }
                else
                {
                    if (DraroDexFactory.IsLocalMode)
                    {
                        if (!_IsGettingAdvancedThumbnail)
                        {
                            _IsGettingAdvancedThumbnail = true;
                        }
                        var result = new List<ThumbnailItemResult>();
                        // Pages hold 100 items, so PageNumber 3 skips 200 items and takes items
                        // 200 to 299; a page past the end yields an empty list.
                        result =
                            DraroDexFactory.ThumbnailItemResults.Skip((PageNumber - 1) * 100).Take(100).ToList();
                        // Each chunk from SeparateListThumbnail is loaded by
                        // GetThumbnailMultiThread and pushed to the list on its own, with
                        // cancellation checked between chunks.
                        var resultList = SeparateListThumbnail(result);
                        foreach (var thumbnailItemResult in resultList)
                        {
                            if (token.IsCancellationRequested)
                                break;
                            var tmpThumbnails = GetThumbnailMultiThread(thumbnailItemResult);
                            if (tmpThumbnails != null && tmpThumbnails.Count > 0)
                            {
                                UpdateListThumbnail(token, tmpThumbnails);
                                // The result summary is refreshed after each chunk, so the count
                                // grows while the page loads.
                                UpdateResultSearchContent(ResultSearch.ResultCount, ResultSearch.TotalDataResult);

                            }
                        }

                    }
                    else
                    {
                        // A fetch is started here, on the current thread, only when no background
                        // fetch is running and the cache is empty; otherwise the cache filled
                        // earlier is used.
                        if (!_IsGettingAdvancedThumbnail && _LocalCacheThumbnails.Count == 0)
                        {
                            GetThumbnailFromAnotherThread(token);
                        }
                        // A failed request ends the scroll with an error dialog and skips both the
                        // cache fill and the completion step below.
                        if (BaseClientApi.HasExceptionErrorRequest)
                        {
                            ResultSearch.IsLoadingSearchData = false;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {                        
                                MessageBoxHub.ShowDialog(Properties.Resources.ConnectToServerErrorMessage, string.Empty, MessageLayoutType.OKLayout, null, true, null, false, null);
                            }));
                            return;
                        }
                        FillThumbnailFromCache(token);
                    }
                }

                // Both paths end here: the UI state is reset first, and then, only if no error
                // flag is set and local mode is off, the next batch is fetched in the background.
                SearchRecordingIsCompleted();
                if (!BaseClientApi.HasExceptionErrorRequest && !_ExceedSearchMaxConfig && !_SessionExpiredTime && !DraroDexFactory.IsLocalMode) //any error in the search no need to continiue
                {
                    StartAnotherThreadGetThumbnail(token);
                }


            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.StackTrace + ":" + ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Check display tinmeline mode based on the last filter option.
        /// </summary>
        public void DisplayTimelineMode()
        {
            // IsEnabledDisplayMode simply mirrors ValidSearchOnlyFilter: true when the filter
            // check passes, otherwise false.
            var validResult = ValidSearchOnlyFilter();
            if (!validResult)
            {
                IsEnabledDisplayMode = false;
            }
            else
            {
                IsEnabledDisplayMode = true;

            }
        }

        /// <summary>
        /// Start another thread to get thumbnail objects
        /// </summary>
        /// <param name="token"></param>
        private void StartAnotherThreadGetThumbnail(CancellationToken token)
        {
            // The background fetch goes on only while fewer results are shown than exist, for
            // example 100 of 250, and the search was not cancelled.
            if (ResultSearch != null && ResultSearch.ResultCount < ResultSearch.TotalDataResult && IsCancelSearchRequest == false)
            {
                StartThreadGetThumbnailBackground(token);
            }
            else
            {
                // clear list cache thumbnails while the cache stop caching the thumbnail because the result count equals the total data result
                _LocalCacheThumbnails.Clear();
                _LocalMultiThreadThumbnails.Clear();
                _LogGetThumbnailForMultiThread.Clear();
            }
        }

        private void StartThreadGetThumbnailBackground(CancellationToken token)
        {
            try
            {
                // The previous cancellation source is disposed and replaced. The new source's
                // token is passed only as the work item's state object, while the callback itself
                // checks the caller's token.
                DisposeGenetecCancellationToken();
                _CancellationGenetec = new CancellationTokenSource();
                // The second Task to scroll
                ThreadPool.QueueUserWorkItem(state =>
                {
                    GetThumbnailFromAnotherThread(token);
                }, _CancellationGenetec.Token);

                Thread.CurrentThread.IsBackground = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);


            }
        }

        private void SearchRecordingIsCompleted()
        {
         
            // Without a result container there is nothing to update, so the search button text and
            // flags are left as they are.
            if (ResultSearch == null)
                return;

            SearchButtonName = Properties.Resources.DisplayTextSearchButton;
            if (!_ProcessTimeout)
            {
                ResultSearch.IsLoadingSearchData = false;
            }

            ResultSearch.IsLoadingSearchData = false;
            // The load-more button shows only for a partial result: 100 of 250 shows it, while 0
            // of 250 or 250 of 250 hides it.
            if (ResultSearch.ResultCount > 0 && ResultSearch.ResultCount < ResultSearch.TotalDataResult
                && IsCancelSearchRequest == false)
            {
                ResultSearch.IsDisplayLoadMoreButtonBottom = true;
            }
            else
            {
                ResultSearch.IsDisplayLoadMoreButtonBottom = false;
            }

            // The sort combobox is hidden in timeline display mode and shown in any other mode.
            if (IsDisplayModeTimeline)
            {
                ResultSearch.IsVisibleComboboxSort = false;
            }
            else
            {
                ResultSearch.IsVisibleComboboxSort = true;
            }
            
            RecordingSearchSizeChanged();
            //Reset flag check change filter items event
            if (FlagCheckedChangeFilterItem == false)
            {
                // The filter-changed flag is cleared only when no filter item change is being
                // tracked.
                IsFilterDataChanged = false;
            }
            // The dialog is shown on the UI thread, because this method also runs on worker
            // threads.
            if(_SessionHasExceedLitmit)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBoxHub.ShowDialog(Properties.Resources.SessionExceedLimitMessage, string.Empty, 
                        MessageLayoutType.OKLayout, Properties.Resources.SessionExceedLimitMessage2
                        , true, null, false, null);
                }));
            }
        }

        /// <summary>
        /// recording search size changed
        /// </summary>
        private void RecordingSearchSizeChanged()
        {
            try
            {
                // Invoke is synchronous, so the search button's enabled state is updated on the UI
                // thread before this call returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsCheckEnableSearchButton();
                }));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Get thumbnail from another thread
        /// </summary>
        private void GetThumbnailFromAnotherThread(CancellationToken token)
        {
            // The flag is set for the whole run, so the scroll path does not start a second fetch
            // while this one is active; the catch below swallows errors, so the reset after it
            // still runs.
            _IsGettingAdvancedThumbnail = true;
            try
            {
                var aiThumbnailResults = new List<ThumbnailItemResult>();

                // When the search is not an AI thumbnail search, the list stays empty, but
                // CacheThumbnail still runs and moves the pending thumbnails into the cache.
                if (IsSearchAIThumbnail())
                {
                    ResultSearch.AIThumbnailResultCount = 0;
                    // Unlike the first page, the servers are queried one after another here, using
                    // the sessions opened by the first search.
                    foreach (var item in _SessionIDByAIServer)
                    {
                        var serverName = item.Key;
                        var sessionId = item.Value;
                        var response = SearchResultThumbnailRequest(token, new SearchThumbnailResultRequest(), serverName, sessionId, true);
                        if (response != null && response.StatusBody != null)
                        {
                            switch (response.StatusBody.Status)
                            {
                                case FALSE:
                                    // A C0005 detail marks the session as expired, shows the
                                    // timeout dialog and stops the whole fetch, so no cache is
                                    // built; the expired flag also blocks later background
                                    // fetches.
                                    if(response.StatusBody.Details!= null && response.StatusBody.Details.Any(a => "C0005".Equals(a.Code)))
                                    {
                                        _SessionExpiredTime = true;
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            MessageBoxHub.ShowDialog(Properties.Resources.SearchSessionTimeOut, string.Empty, MessageLayoutType.OKLayout, null, true, null, false, null);
                                        }));
                                        return;
                                    } 
                                    else
                                    {
                                        // Any other failure clears both loading flags and moves on
                                        // to the next server, so one failing server does not stop
                                        // the others.
                                        _IsGettingThumbnail = false;
                                        _IsGettingAdvancedThumbnail = false;
                                        continue;
                                    }


                                case TRUE:
                                    {
                                        if (response.ResultBody != null && response.ResultBody.SearchResult != null)
                                        {
                                            foreach (var thumbnailItemResult in response.ResultBody.SearchResult)
                                            {
                                                // Items are tagged with their server name here, but
                                                // unlike the first page they get no server IP.
                                                thumbnailItemResult.MultiAIServerName = serverName;
                                            }

                                            aiThumbnailResults.AddRange(response.ResultBody.SearchResult);
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
               
                // Runs even when every server failed, so the cache is rebuilt from the pending
                // thumbnails alone.
                CacheThumbnail(token, aiThumbnailResults);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            _IsGettingAdvancedThumbnail = false;
        }

        /// <summary>
        /// Cache thumbnail
        /// </summary>
        /// <param name="token"></param>
        /// <param name="searchResult"></param>
        private void CacheThumbnail(CancellationToken token, List<ThumbnailItemResult> searchResult)
        {
            // The cache is rebuilt from scratch on each call, not appended to.
            _LocalCacheThumbnails.Clear();

            #region new logic
            // This is the caller's list, not a copy, so adding the pending thumbnails also changes
            // the list passed in.
            var searchResults = searchResult;

            // add pending thumbnails into the combined search results
            // these thumbnails are from the previous search; they have not been processed and added into the thumbnail collections
            // they are also older than the thumbnails returned from the latest search
            searchResults.AddRange(_PendingThumbnails);

            // sort the combined search results by its shot date time in the selected order
            switch (ResultSearch.SortItemSelected.SortType)
            {
                // Any other sort type leaves the combined list in insertion order: new results
                // first, then the pending ones.
                case SortType.Ascending:
                    searchResults = searchResults
                    .OrderBy(a => a.ShotDatetime)
                    .ToList();
                    break;
                case SortType.Descending:
                    searchResults = searchResults
                    .OrderByDescending(a => a.ShotDatetime)
                    .ToList();
                    break;
            }

            // clear the pending thumbnails; they have been processed by combining the list with the newly retrieved thumbnails and then sorted
            _PendingThumbnails.Clear();

            // The list is split into chunks after sorting, so the chunks keep the shot date order.
            var sortedSearchResultsSeparate = SeparateListThumbnail(searchResults);

            foreach (var thumbnailItemResult in sortedSearchResultsSeparate)
            {
                // On cancellation both loading flags are cleared and the cache keeps only the
                // chunks loaded so far.
                if (token.IsCancellationRequested)
                {
                    _IsGettingAdvancedThumbnail = false;
                    _IsGettingThumbnail = false;
                    return;
                }
                var multiThreadResult = GetThumbnailMultiThread(thumbnailItemResult);
                // Each chunk's result is stored as one entry, so the cache holds one list per
                // chunk, in sorted order.
                _LocalCacheThumbnails.Add(multiThreadResult);
                
            }
            #endregion
        }
        #endregion Override Methods
    }
}
