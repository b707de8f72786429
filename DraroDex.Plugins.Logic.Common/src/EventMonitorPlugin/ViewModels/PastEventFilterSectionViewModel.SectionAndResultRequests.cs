/*
 * Builds the per-section alarm filters from the checked event items and fetches alarm search
 * results from every AI server. The results come either through the queued message channel
 * (RabbitMQ mode) or through a direct RequestApi call. SearchAlarmRequestAsync opens one search
 * session per server that has a checked camera, then calls SearchResultAlarmRequestAsync for each
 * session. That method polls every 2000 ms while a reply carries a processing status code, and it
 * adds to the per-server page index and PastEventResultModel.TotalAIAlarm. Results are tagged with
 * their server name and IP, merged and handed to FillAlarmFromSearchResult; scrolling reads from
 * the local cache instead. State shared across these calls includes _SessionIDByAIServer,
 * _PageIndexByAIServer, _RetryTime and the _SessionExceedLimit and _ExceedMaxConnection flags.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Collections.Generic;
using System;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using System.Reflection;
using System.Xml.Serialization;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using System.Windows.Input;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using Newtonsoft.Json;
using System.Threading;
using System.Collections.Concurrent;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using Brush = System.Drawing.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Matrix = System.Windows.Media.Matrix;
using Pen = System.Drawing.Pen;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Create search alarm request for Vehicle Detection section
        /// </summary>
        /// <param name="request"></param>
        private void CreateVehicleSearchRequest(SectionVehicleAlarmRequest request)
        {
            // Any exception is logged with this method's name and swallowed, so the caller keeps a
            // request that may be only partly filled.
            try
            {
                // When the model is missing, the filter is off or the list is null, the request is
                // left exactly as the caller passed it.
                if (VehiclePastEventModel == null
                    || !VehiclePastEventModel.IsOnFilter
                    || VehiclePastEventModel.AlarmEventList == null)
                    return;
                // AlarmType is set as soon as the filter is on, even if no item ends up checked;
                // only MatchingListID depends on the selection.
                request.AlarmType = "listed-alarm";
                var listedSelected = new List<string>();
                // Each checked item adds its MatchingListId in list order, and duplicates are
                // kept; for example, five items with two checked give a two-entry list.
                foreach (var eventItem in VehiclePastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        listedSelected.Add(eventItem.MatchingListId);
                    }
                }
                // The list is never null here, so the Count check is what matters: an empty
                // selection leaves any existing MatchingListID on the request untouched.
                if (listedSelected != null && listedSelected.Count > 0)
                    request.MatchingListID = listedSelected;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Create search alarm request for LPR Detection section
        /// </summary>
        /// <param name="request"></param>
        private void CreateLPRSearchRequest(SectionLPRAlarmRequest request)
        {
            // A thrown exception is logged and swallowed, leaving the request as far as it got.
            try
            {
                // Same guard as the vehicle section, but this section never sets AlarmType, so
                // only MatchingListID can change.
                if (LPRPastEventModel == null
                    || !LPRPastEventModel.IsOnFilter
                    || LPRPastEventModel.AlarmEventList == null)
                    return;
                // Checked items contribute their MatchingListId values; nothing is assigned when
                // none are checked.
                var blackWhiteListSelected = new List<string>();
                foreach (var eventItem in LPRPastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        blackWhiteListSelected.Add(eventItem.MatchingListId);
                    }
                }

                if (blackWhiteListSelected != null && blackWhiteListSelected.Any())
                    request.MatchingListID = blackWhiteListSelected;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Unlike the vehicle, LPR and AI builders, this one has no try/catch, so any exception
        /// reaches the caller.
        /// </summary>
        private void CreateContainerSearchRequest(SectionContainerAlarmRequest sectionContainer)
        {
            // Returns without touching sectionContainer when there is no model, the filter is off
            // or the event list is null.
            if (ContainerPastEventModel == null
                    || !ContainerPastEventModel.IsOnFilter
                    || ContainerPastEventModel.AlarmEventList == null)
                return;

            // Collects the MatchingListId of every checked item in list order.
            var containerWhiteListsSelected = new List<string>();
            foreach (var eventItem in ContainerPastEventModel.AlarmEventList)
            {
                if (eventItem.IsCheckedEvent)
                {
                    containerWhiteListsSelected.Add(eventItem.MatchingListId);
                }
            }

            // MatchingListID is assigned only for a non-empty selection, so an empty one keeps the
            // request's previous value.
            if (containerWhiteListsSelected != null
                && containerWhiteListsSelected.Any())
            {
                sectionContainer.MatchingListID = containerWhiteListsSelected;
            }
        }

        /// <summary>
        /// Like the container builder, this has no exception handling, so failures propagate to the
        /// caller.
        /// </summary>
        private void CreateOCRSearchRequest(SectionOCRAlarmRequest sectionOCR)
        {
            // The early return leaves sectionOCR unchanged when the OCR section is unavailable or
            // not filtering.
            if (OCRPastEventModel == null
                    || !OCRPastEventModel.IsOnFilter
                    || OCRPastEventModel.AlarmEventList == null)
                return;

            // Checked items contribute their MatchingListId values in list order.
            var ocrWhiteListsSelected = new List<string>();
            foreach (var eventItem in OCRPastEventModel.AlarmEventList)
            {
                if (eventItem.IsCheckedEvent)
                {
                    ocrWhiteListsSelected.Add(eventItem.MatchingListId);
                }
            }

            // An empty selection keeps whatever MatchingListID the request already had.
            if (ocrWhiteListsSelected != null
                && ocrWhiteListsSelected.Any())
            {
                sectionOCR.MatchingListID = ocrWhiteListsSelected;
            }
        }
        /// <summary>
        /// Create search alarm request for AI detection section
        /// </summary>
        /// <param name="request"></param>
        private void CreateAIVMDSearchRequest(SectionAIVmdAlarmRequest request)
        {
            try
            {
                // The request is left unchanged unless the AI section exists, is filtering and has
                // a list.
                if (AIVMDPastEventModel == null
                    || !AIVMDPastEventModel.IsOnFilter
                    || AIVMDPastEventModel.AlarmEventList == null)
                    return;

                // The three lists fill request.AlarmType, request.ObjectType and
                // request.OtherLabels in that order; each is assigned only if non-empty.
                var alarmsTypeSelected = new List<string>();
                var otherLabels = new List<string>();
                var objectTypesSelected = new List<string>();
                // The first pass maps checked UI values to the alarm-type tokens sent to the
                // server, for example "cross line detection" becomes "cross-line". Values that
                // match no case are skipped in this pass.
                foreach (var eventItem in AIVMDPastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        // A string switch is an exact, case-sensitive match, so a value such as
                        // "Intruder Detection" would match nothing.
                        switch (eventItem.EventItemValue)
                        {
                            case "intruder detection":
                                alarmsTypeSelected.Add("Intruder");
                                break;
                            case "loitering detection":
                                alarmsTypeSelected.Add("loitering");
                                break;
                            case "cross line detection":
                                alarmsTypeSelected.Add("cross-line");
                                break;
                            case "direction detection":
                                alarmsTypeSelected.Add("direction");
                                break;
                        }
                    }
                }
                // When no alarm type is checked, request.AlarmType keeps its previous value.
                if (alarmsTypeSelected != null && alarmsTypeSelected.Any())
                    request.AlarmType = alarmsTypeSelected;

                // The second pass walks the same list again. Every checked item that is not human,
                // vehicle or bicycle reaches the default branch, including the alarm-type items
                // already handled above.
                foreach (var eventItem in AIVMDPastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        switch (eventItem.EventItemValue)
                        {
                            // The three object types are passed through unchanged.
                            case "human":
                                objectTypesSelected.Add("human");
                                break;
                            case "vehicle":
                                objectTypesSelected.Add("vehicle");
                                break;
                            case "bicycle":
                                objectTypesSelected.Add("bicycle");
                                break;
                            default:
                                // Only items whose AlarmType equals the OtherLabel constant become
                                // other labels. An item with a null AlarmType throws here; the
                                // exception is logged, and AlarmType may already be set while
                                // ObjectType and OtherLabels are not.
                                if (eventItem.AlarmType.Equals(Constants.SystemType.OtherLabel))
                                {
                                    // Other labels use the item's display name rather than its
                                    // value. Example: checking "intruder detection", "human" and
                                    // an other-label item named "Forklift" gives AlarmType
                                    // ["Intruder"], ObjectType ["human"] and OtherLabels
                                    // ["Forklift"].
                                    otherLabels.Add(eventItem.EventItemName);
                                }
                                break;
                        }
                    }
                }
                // The object-type list is assigned only when non-empty.
                if (objectTypesSelected != null && objectTypesSelected.Any())
                    request.ObjectType = objectTypesSelected;

                // OtherLabels stays as it was when no other-label item is checked.
                if (otherLabels != null && otherLabels.Any())
                    request.OtherLabels = otherLabels;

            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Create search alarm request for Sound detection section
        /// </summary>
        /// <param name="request"></param>
        private void CreateSoundSearchRequest(SectionSoundAlarmRequest request)
        {
            // Exceptions are logged and swallowed, like in the other section builders.
            try
            {
                // No sound model, filter off or a null list means the request is left unchanged.
                if (SoundPastEventModel == null
                    || !SoundPastEventModel.IsOnFilter
                    || SoundPastEventModel.AlarmEventList == null)
                    return;
                var alarmsTypeSelected = new List<string>();
                foreach (var eventItem in SoundPastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        // Maps UI values to request tokens, for example "glass break" becomes
                        // "glass-break" and "audio detection" becomes "audio-alarm"; any other
                        // value is ignored.
                        switch (eventItem.EventItemValue)
                        {
                            case "gunshot":
                                alarmsTypeSelected.Add("gunshot");
                                break;
                            case "glass break":
                                alarmsTypeSelected.Add("glass-break");
                                break;
                            case "vehicle horn":
                                alarmsTypeSelected.Add("vehicle-horn");
                                break;
                            case "yell":
                                alarmsTypeSelected.Add("yell");
                                break;
                            case "audio detection":
                                alarmsTypeSelected.Add("audio-alarm");
                                break;
                        }
                    }
                }

                // AlarmType is replaced only by a non-empty selection.
                if (alarmsTypeSelected != null && alarmsTypeSelected.Count > 0)
                    request.AlarmType = alarmsTypeSelected;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Create search alarm request for Custom section
        /// </summary>
        /// <param name="request"></param>
        private void CreateCustomSearchRequest(SectionCustomAlarmRequest request)
        {
            try
            {
                // The request stays unchanged unless the custom section is present and filtering.
                if (CustomPastEventModel == null
                    || !CustomPastEventModel.IsOnFilter
                    || CustomPastEventModel.AlarmEventList == null)
                    return;
                var customEventSelected = new List<string>();
                foreach (var eventItem in CustomPastEventModel.AlarmEventList)
                {
                    if (eventItem.IsCheckedEvent)
                    {
                        // Custom events use their display name as the alarm type, with no mapping.
                        customEventSelected.Add(eventItem.EventItemName);
                    }
                }

                // An empty selection leaves request.AlarmType untouched.
                if (customEventSelected != null && customEventSelected.Count > 0)
                    request.AlarmType = customEventSelected;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Fetches one page of results for a search session on one server. It returns null if the
        /// token is already cancelled. While the reply carries a processing status code, it calls
        /// itself again after 2000 ms, and it stops once _RetryTime for that server reaches 30.
        /// </summary>
        protected async Task<AlarmsResultResponse> SearchResultAlarmRequestAsync(CancellationToken token, AlarmSearchResultRequest request, string serverName, string searchSessionID, bool scrollFlag = false)
        {
            if (token.IsCancellationRequested)
                return null;

            // ResultFrom is the number of results already received from this server plus one.
            // After 50 results it becomes "51"; with no entry, TryGetValue yields 0 and it becomes
            // "1".
            if (scrollFlag)
            {
                _PageIndexByAIServer.TryGetValue(serverName, out var currentPageIndex);
                request.ResultFrom = (currentPageIndex + 1).ToString();
            }

            AlarmsResultResponse response = null;
            // The new id is the key used to find this request's reply in the progressing messages.
            Guid id = Guid.NewGuid();
            if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.RabbitMQ)
            {
                // The message carries the session id so the reply applies to this search session.
                var msg = new iAGMessage
                {
                    MessageId = id,
                    ApiName = "GetAlarmSearchResult",
                    Request = request,
                    ServerName = serverName,
                    SessionId = searchSessionID,
                };
                // The message is registered in DraroDexMessage before it is sent, so a reply can
                // be matched to it by MessageId.
                DraroDexFactory.DraroDexMessage.Add(msg);
                DraroDexFactory.SendRequestTo3rdServerCB(msg);

                // This waits for a reply to the queued message, passing 1800 to
                // WaitForReceiveResponeAsync. The token only covers starting Task.Run. If no reply
                // arrives, response stays null and the message stays in DraroDexMessage,
                // because Remove runs only after a reply.
                await Task.Run(() => Utilities.WaitForReceiveResponeAsync(msg, 1800), token)
                    .ConfigureAwait(false);

                // The reply is looked up by id, and its Response text is parsed with Json.NET into
                // AlarmsResultResponse.
                var receiveMessage = Utilities.GetProgressingMessage(id);
                if (receiveMessage?.Response != null)
                {
                    response = JsonConvert.DeserializeObject<AlarmsResultResponse>(receiveMessage.Response.ToString());

                    // The message is removed from DraroDexMessage only after a reply with a
                    // response body arrives.
                    DraroDexFactory.DraroDexMessage.Remove(msg);
                }
            }
            else
            {
                // In every other mode the API is called directly on a worker thread; the token
                // only stops the work from starting.
                response = await Task.Run(() => RequestApi.GetInstance().GetAlarmSearchResult(request, searchSessionID, serverName), token)
                    .ConfigureAwait(false);
            }

            // All details are scanned, and a single "00002" or "00003" anywhere marks the reply as
            // still processing. The limit flags are only ever set to true here, never cleared.
            var isProcessCode = false;
            if (response?.StatusBody?.Details != null)
            {
                foreach (var item in response.StatusBody.Details)
                    switch (item.Code)
                    {
                        case "00002":
                        case "00003":
                            isProcessCode = true;
                            break;
                        case "S0001":
                            // The session-limit flag needs both code S0001 and this exact message;
                            // S0001 with any other message is ignored.
                            if ("Internal Server Error".Equals(item.Message))
                            {
                                _SessionExceedLimit = true;
                            }
                            break;
                        case "S0012":
                            _ExceedMaxConnection = true;
                            break;
                    }
            }

            // SelectedTab is read once, so the branch below uses one value even if the tab changes
            // during the call.
            Constants.EventMonitorTabSelected selectedTab;

            selectedTab = SelectedTab;

            if (!isProcessCode)
            {
                // The page index and the total only change while the Past Event tab is selected.
                // On any other tab the response is still returned, and this server's _RetryTime is
                // still reset.
                if (response?.StatusBody != null && "true".Equals(response.StatusBody.Status)
                                                 && response.ResultBody != null
                                                 && !string.IsNullOrWhiteSpace(response.ResultBody.ResultCount)
                                                 && PastEventResultModel != null)
                {
                    switch (selectedTab)
                    {
                        case Constants.EventMonitorTabSelected.PastEventTab:
                            {
                                // Counts from every server and every page add up in TotalAIAlarm.
                                // A non-numeric ResultCount makes int.Parse throw, and nothing in
                                // this method catches it.
                                PastEventResultModel.TotalAIAlarm += int.Parse(response.ResultBody.ResultCount);
                                // The page index is the running total of items received from this
                                // server; for example, 50 and then 50 more makes 100, and the next
                                // scroll asks from "101". A null SearchResult throws here.
                                if (_PageIndexByAIServer.TryGetValue(serverName, out var currentPageIndex))
                                {
                                    // TryUpdate writes only if the stored value still equals the
                                    // value read just above; otherwise the stored value stays as
                                    // it is.
                                    _PageIndexByAIServer.TryUpdate(serverName, currentPageIndex + response.ResultBody.SearchResult.Count, currentPageIndex);
                                }
                                else
                                {
                                    // The first successful page for a server stores its item count
                                    // as the starting index.
                                    _PageIndexByAIServer.TryAdd(serverName, response.ResultBody.SearchResult.Count);
                                }
                            }
                            break;
                    }
                }

                // A reply without a processing code resets this server's retry count, whether or
                // not it reported success.
                _RetryTime[serverName] = 0;
                return response;
            }

            // Reaching here means a status detail had code 00002 or 00003, so the server is still
            // processing. _RetryTime counts the retries of each server on its own.
            _RetryTime.AddOrUpdate(serverName, 1, (name, count) => count + 1);
            // The count is checked after it is incremented, so counts 1 to 29 retry and the 30th
            // processing reply falls through to the dialog. Cancelling the token during the delay
            // throws TaskCanceledException.
            if (_RetryTime[serverName] < 30)
            {
                await Task.Delay(2000, token).ConfigureAwait(false);
                // The same request object is reused; with scrollFlag, ResultFrom is recomputed
                // from a page index that has not changed.
                return await SearchResultAlarmRequestAsync(token, request, serverName, searchSessionID, scrollFlag);
            }

            // The timeout dialog is shown on the UI dispatcher, and this call waits until the
            // dispatcher has run it.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                MessageBoxHub.ShowBasicDialog(Properties.Resources.SearchCommandTimeoutMessage, string.Empty,
                    Constants.MessageLayoutType.OKLayout);
            });
            // The count is reset so the next search starts from zero; the last response, which
            // still has its processing code, is returned to the caller.
            _RetryTime[serverName] = 0;
            
            return response;
        }

        /// <summary>
        /// Query and return alarm result by alarm search session
        /// </summary>
        /// <param name="token"></param>
        /// <param name="request"></param>
        /// <param name="scrollFlag"></param>
        /// <returns></returns>
        protected AlarmsResultResponse SearchResultAlarmRequest(CancellationToken token, AlarmSearchResultRequest request, string serverName, string searchSessionID, bool scrollFlag = false)
        {
            // Blocking twin of SearchResultAlarmRequestAsync, with the same request building, code
            // scan and page bookkeeping, but it uses Thread.Sleep and Dispatcher.Invoke.
            if (token.IsCancellationRequested)
                return null;

            // ResultFrom is the number of results already received from this server plus one, for
            // example "1" when none have arrived yet.
            if (scrollFlag)
            {
                _PageIndexByAIServer.TryGetValue(serverName, out var currentPageIndex);
                request.ResultFrom = (currentPageIndex + 1).ToString();
            }

            AlarmsResultResponse response = null;
            Guid id = Guid.NewGuid();
            if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.RabbitMQ)
            {
                var msg = new iAGMessage
                {
                    MessageId = id,
                    ApiName = "GetAlarmSearchResult",
                    Request = request,
                    ServerName = serverName,
                    SessionId = searchSessionID,
                };
                DraroDexFactory.DraroDexMessage.Add(msg);
                DraroDexFactory.SendRequestTo3rdServerCB(msg);

                // This blocks the calling thread while waiting for the reply, passing 1800 as the
                // wait argument.
                Utilities.WaitForReceiveRespone(msg, 1800);

                // The reply is found by this request's id and parsed only when it has a Response.
                var receiveMessage = Utilities.GetProgressingMessage(id);
                if (receiveMessage != null && receiveMessage.Response != null)
                {
                    response = JsonConvert.DeserializeObject<AlarmsResultResponse>(receiveMessage.Response.ToString());

                    DraroDexFactory.DraroDexMessage.Remove(msg);
                }
            }
            else
            {
                // A direct API call on the current thread; the token is not consulted again here.
                response = RequestApi.GetInstance().GetAlarmSearchResult(request, searchSessionID, serverName);
            }

            var isProcessCode = false;
            // One "00002" or "00003" detail is enough to trigger a retry; the S0001 and S0012
            // checks can only set flags to true.
            if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
            {
                foreach (var item in response.StatusBody.Details)
                    switch (item.Code)
                    {
                        case "00002":
                        case "00003":
                            isProcessCode = true;
                            break;
                        case "S0001":
                            if ("Internal Server Error".Equals(item.Message))
                            {
                                _SessionExceedLimit = true;
                            }
                            break;
                        case "S0012":
                            _ExceedMaxConnection = true;
                            break;
                    }
            }

            Constants.EventMonitorTabSelected selectedTab;

            // The tab is read once for the bookkeeping below.
            selectedTab = SelectedTab;

            if (!isProcessCode)
            {
                if (response?.StatusBody != null && "true".Equals(response.StatusBody.Status) && response.ResultBody != null
                                                 && !string.IsNullOrWhiteSpace(response.ResultBody.ResultCount) && PastEventResultModel != null)
                {
                    switch (selectedTab)
                    {
                        case Constants.EventMonitorTabSelected.PastEventTab:
                            // Adds this page's count to the total; a non-numeric ResultCount
                            // throws and reaches the caller.
                            PastEventResultModel.TotalAIAlarm += int.Parse(response.ResultBody.ResultCount);
                            // The per-server index adds each page's item count, the same way as in
                            // the async version.
                            if (_PageIndexByAIServer.ContainsKey(serverName))
                            {
                                _PageIndexByAIServer.TryGetValue(serverName, out var currentPageIndex);
                                _PageIndexByAIServer.TryUpdate(serverName, currentPageIndex + response.ResultBody.SearchResult.Count,
                                    currentPageIndex);
                            }
                            else
                                _PageIndexByAIServer.TryAdd(serverName, response.ResultBody.SearchResult.Count);

                            break;
                    }
                }

                // Any reply without a processing code clears this server's retry count.
                _RetryTime[serverName] = 0;
                return response;
            }

            _RetryTime.AddOrUpdate(serverName, 1, (name, count) => count + 1);
            // Counts 1 to 29 sleep and retry, and the 30th processing reply shows the timeout
            // dialog and returns.
            if (_RetryTime[serverName] == 30)
            {
                // Dispatcher.Invoke blocks until the dialog call has run on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.SearchCommandTimeoutMessage, string.Empty,
                        Constants.MessageLayoutType.OKLayout);
                });
                _RetryTime[serverName] = 0;
                return response;
            }

            // The token is not observed during the sleep; the next call checks it first and
            // returns null if it is cancelled.
            System.Threading.Thread.Sleep(2000);
            return SearchResultAlarmRequest(token, request, serverName, searchSessionID, scrollFlag);
        }

        /// <summary>
        /// Runs either a fresh search (scrollFlag false) across all AI servers, or a scroll load
        /// from the local cache. Afterwards it calls SearchAlarmCompleted and may start the
        /// background fetch. Every exception is logged and swallowed.
        /// </summary>
        public virtual async Task SearchAlarmRequestAsync(CancellationToken token, bool scrollFlag)
        {
            try
            {
                if (token.IsCancellationRequested)
                    return;

                //Create new Task to get new alarm event results
                if (!scrollFlag)
                {
                    // Session ids from a previous search are dropped before new sessions are
                    // opened.
                    _SessionIDByAIServer.Clear();
                    //Create new Task to get new alarm event results
                    if (IsSearchAIAlarm() && RequestApi.GetInstance().ClientAPIByServer != null)
                    {
                        var taskGetSessions = new List<Task>();
                        // A concurrent dictionary is used because the per-server tasks add their
                        // results in parallel.
                        var alarmItemResultsByAIServer = new ConcurrentDictionary<string, List<AlarmItemResult>>();
                        //Call Search Result by searchSessionID
                        foreach (var serverName in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                        {
                            // One task per configured server. A server with no checked camera
                            // finishes without a session or results.
                            taskGetSessions.Add(Task.Run(async () =>
                            {
                                SearchSessionResponse response = null;
                                if (HasCameraChecked(serverName))
                                {
                                    var request = new AlarmSearchRequest();
                                    // CreateAlarmSearchRequest fills the request for this
                                    // particular server.
                                    CreateAlarmSearchRequest(ref request, false, serverName);
                                    Guid id = Guid.NewGuid();
                                    if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.RabbitMQ)
                                    {
                                        var msg = new iAGMessage
                                        {
                                            MessageId = id,
                                            ApiName = "GetAlarmSearchSession",
                                            Request = request,
                                            ServerName = serverName
                                        };
                                        DraroDexFactory.DraroDexMessage.Add(msg);
                                        DraroDexFactory.SendRequestTo3rdServerCB(msg);

                                        // This wait blocks the pool thread running this task, not
                                        // the caller.
                                        Utilities.WaitForReceiveRespone(msg, 1800);

                                        var receiveMessage = Utilities.GetProgressingMessage(id);
                                        if (receiveMessage != null && receiveMessage.Response != null)
                                        {
                                            response = JsonConvert.DeserializeObject<SearchSessionResponse>(
                                                receiveMessage.Response.ToString());

                                            DraroDexFactory.DraroDexMessage.Remove(msg);
                                        }
                                    }
                                    else
                                    {
                                        response = RequestApi.GetInstance().GetAlarmSearchSession(request, serverName);
                                    }

                                    // A session counts only if the status is "true" and the
                                    // session id is non-empty.
                                    if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status)
                                                         && response.ResultBody != null && !string.IsNullOrEmpty(response.ResultBody.SessionId))
                                    {
                                        // The dictionary was cleared above and each server runs
                                        // once, so TryAdd adds one entry per server.
                                        _SessionIDByAIServer.TryAdd(serverName, response.ResultBody.SessionId);
                                        if (!string.IsNullOrEmpty(serverName) && !string.IsNullOrEmpty(response.ResultBody.SessionId))
                                        {
                                            // The 2000 ms wait before the first result query is
                                            // not tied to the token.
                                            await Task.Delay(2000);
                                            var alarmResponse = await SearchResultAlarmRequestAsync(token,
                                                new AlarmSearchResultRequest(), serverName, response.ResultBody.SessionId, scrollFlag);
                                            if (alarmResponse != null && alarmResponse.StatusBody != null && "true".Equals(alarmResponse.StatusBody.Status)
                                                                      && alarmResponse.ResultBody != null && alarmResponse.ResultBody.SearchResult != null)
                                            {
                                                foreach (var item in alarmResponse.ResultBody.SearchResult)
                                                {
                                                    // Each item is tagged with its source server so
                                                    // later code can tell servers apart after the merge.
                                                    item.MultiAIServerName = serverName;
                                                    var ip = string.Empty;
                                                    // When the server has no IP entry, TryGetValue
                                                    // overwrites ip with null, not with the empty string
                                                    // it started as.
                                                    RequestApi.ServerIpByServerName.TryGetValue(serverName, out ip);

                                                    item.MultiAIServerIp = ip;
                                                }
                                                // A server's items are stored only when its reply
                                                // reports success and has a result list.
                                                alarmItemResultsByAIServer.TryAdd(serverName, alarmResponse.ResultBody.SearchResult);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
                                        {
                                            // Each failing server assigns both flags from its own
                                            // details, so a later server whose details lack these
                                            // codes sets them back to false.
                                            _SessionExceedLimit = response.StatusBody.Details.Where(a => "S0001".Equals(a.Code))
                                                .Any(a => "Internal Server Error".Equals(a.Message));

                                            _ExceedMaxConnection = response.StatusBody.Details.Where(a => "S0012".Equals(a.Code)).Any();
                                        }
                                    }
                                }
                            }, token));
                        }

                        // If a task throws, WhenAll rethrows; the outer catch then logs it, and
                        // the fill and completion steps are skipped.
                        await Task.WhenAll(taskGetSessions);

                        // Items are merged server by server in dictionary enumeration order, not
                        // sorted.
                        var allAlarmItemResults = new List<AlarmItemResult>();
                        foreach (var alarmItemResults in alarmItemResultsByAIServer.Values)
                        {
                            if (alarmItemResults != null)
                                allAlarmItemResults.AddRange(alarmItemResults);
                        }

                        // The merged list from all servers is passed on in one call.
                        await FillAlarmFromSearchResult(token, allAlarmItemResults);
                    }
                }
                else //Search on scrolling
                {
                    // Scrolling clears _SessionExpiredTime and hides the load-more button before
                    // loading.
                    _SessionExpiredTime = false;
                    PastEventResultModel.IsDisplayLoadMoreButton = false;

                    //Run this task if current no task is running
                    //Check local cache exist, if exist, get this local cache alarm
                    if (!_IsPastEventThreadRunning && _LocalCachePastAlarmModels.Count == 0)
                        await GetAlarmFromAnotherThread(token);

                    // The error flag is static on BaseClientApi, so an error from any request
                    // shows the connection dialog here.
                    if (Domain.Request.Common.BaseClientApi.HasExceptionErrorRequest)
                    {
                        IsLoadingDataPastEventTab = false;
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Properties.Resources.ConnectToServerErrorMessage, string.Empty,
                                Constants.MessageLayoutType.OKLayout);
                        });
                    }

                    // The cache is read even after the error dialog.
                    await FillAlarmFromCache(token);
                }

                // Both branches end here. The next background fetch starts only when no request
                // error was flagged and _ExceedSearchResultConfig is false.
                SearchAlarmCompleted();
                if (!Domain.Request.Common.BaseClientApi.HasExceptionErrorRequest && !_ExceedSearchResultConfig)
                    StartNewThreadGetAlarm(token);
            }
            catch (Exception e)
            {
                // Any exception skips SearchAlarmCompleted and the background fetch.
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
