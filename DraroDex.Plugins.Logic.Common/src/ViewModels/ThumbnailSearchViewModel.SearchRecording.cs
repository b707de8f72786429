/*
 * Runs the recording thumbnail search. It derives watchlist permissions from user rights and
 * camera capabilities, and it drives a search through validation, reset, the request and the
 * dialogs shown when nothing comes back. SearchRecordingData is the entry point: it starts a new
 * search, or, while one is loading and the sort is unchanged, cancels it through
 * CancelSearchThumbnailRequest. InitializeSearchRecordingTask resets the per-search error flags,
 * calls SearchThumbnailRequest, and then builds the timeline on the captured synchronization
 * context. All searches share one CancellationTokenSource and a per-server session map, and the
 * token source is cancelled and disposed before each new search and on cancel.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        #region methods
        /// <summary>
        /// Does nothing when CameraSearchModel is null, so the permission properties then keep
        /// their previous values.
        /// </summary>
        public void GetUserPermision()
        {
           if (CameraSearchModel != null)
            {
                // Flattens every server's cameras into one list. With no servers the list is
                // empty, and every capability flag below stays false.
                List<CameraViewModel> cameraAIServerInfo = CameraSearchModel.Servers.SelectMany(x => x.CameraInfo).ToList();
                bool canFace = false;
                bool canPeople = false;
                bool canVehicle = false;
                bool canLPR = false;
                bool canOCR = false;
                bool canContainer = false;
                // Each flag becomes true when any camera's Capability contains the lowercase name
                // of the matching system type. OCR is matched against the Genesis type name.
                if (cameraAIServerInfo != null)
                {
                    // face watchlist
                    canFace = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.Face.ToString().ToLower())).Any();
                    // people watchlist
                    canPeople = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.People.ToString().ToLower())).Any();
                    // vehicle watchlist
                    canVehicle = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())).Any();
                    // lpr watchlist
                    canLPR = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.LPR.ToString().ToLower())).Any();
                    // ocr watchlist
                    canOCR = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.Genesis.ToString().ToLower())).Any();
                    // container watchlist
                    canContainer = cameraAIServerInfo.Where(a => a.Capability.Contains(Constants.SystemType.Container.ToString().ToLower())).Any();
                }

                // A watchlist permission needs both the user right and at least one camera
                // reporting the matching lowercase capability. The last four rights are nullable,
                // and a null right counts as granted, as the login defaults do.
                User currentUser = DraroDexFactory.CurrentUser;
                HasFacewatchlistPermission = currentUser.AllowFaceWatchlist && canFace;
                HasPeoplewatchlistPermission = currentUser.AllowPeopleWatchlist && canPeople;
                HasVehiclewatchlistPermission = currentUser.AllowVehicleWatchlist != false && canVehicle;
                HasLPRWatchlistPermission = currentUser.AllowLPRWatchlist != false && canLPR;
                HasOCRWatchlistPermission = currentUser.AllowOCRWatchlist != false && canOCR;
                HasContainerWatchlistPermission = currentUser.AllowContainerWatchlist != false && canContainer;
            }
        }

        /// <summary>
        /// The isResearch flag picks which search condition is saved. IsChangeSortSearch forces a
        /// new search even while results are still loading. isChangedDisplayModeSearch later makes
        /// ChangeDisplayMode reset the sort to ascending.
        /// </summary>
        private async Task SearchRecordingData(object param, bool isResearch = true, bool IsChangeSortSearch = false, bool isChangedDisplayModeSearch = false)
        {
            try
            {
                // A model counts as free text only when it exists and its filter item is on. For
                // people and vehicle, the FreeText tab must also be selected.
                var isPeopleFreeText = ((PeopleSearchModel != null) && PeopleSearchModel.IsOnFilterItem && PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText);
                var isVehicleFreeText = ((VehicleSearchModel != null) && VehicleSearchModel.IsOnFilterItem && VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText);
                var isGeneralFreeText = ((FreeTextSearchModel != null) && FreeTextSearchModel.IsOnFilterItem);
                // Reset to zero on every call, even when the search is rejected right after.
                _ResetCount = 0;

                if (isPeopleFreeText || isVehicleFreeText || isGeneralFreeText)
                {
                    // Either failed check returns before any search state is touched. The finally
                    // block still runs and recomputes the timeline flag.
                    if (!ValidPremissionSearchFreeText(isPeopleFreeText, isVehicleFreeText, isGeneralFreeText)) return;
                    if (!await RecheckSearchFreeText()) return;
                }

                IsResearch = isResearch;

                // Set early from ValidSearchOnlyFilter. The finally block overwrites it using
                // IsEnabledDisplayMode instead.
                IsDisplayModeTimeline = ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && ValidSearchOnlyFilter();
                _IsChangedDisplayModeSearch = isChangedDisplayModeSearch;
                _IsChangedSortSearch = IsChangeSortSearch;

                // These are case-sensitive comparisons, so only the exact text "PlateImage" turns
                // a plate option on, and a null setting gives false.
                _IsThumbnailDisplayOptionPlateImage = "PlateImage".Equals(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions);
                OCR_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.OCR_ThumbnailDisplayOptions);
                Container_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.Container_ThumbnailDisplayOptions);

                if (ResultSearch != null)
                {
                    // A new search starts when nothing is loading or the sort changed. Otherwise
                    // the search button acts as cancel, in the else branch.
                    if (IsChangeSortSearch || ResultSearch.IsLoadingSearchData == false)
                    {
                        // An invalid filter leaves the current results untouched and also skips
                        // the display-mode and progress updates after this branch.
                        if (!ValidFilterSearchRequest()) return;

                        if (ResultSearch.DetailThumbnailSelectedItem != null)
                        {
                            // The selected detail item's video player is closed before the results
                            // it belongs to are cleared.
                            DraroDexFactory.CloseVideoPlayerCB(ResultSearch.DetailThumbnailSelectedItem.VideoWorkspaceItem);
                        }

                        ClearDataRecordingSearch();
                        ClearDataTimeline();

                        _SearchResultIndexByAIServer.Clear();

                        // Cancels and disposes the previous search's token source before creating
                        // the new one, so work still running from the old search sees
                        // cancellation.
                        DisposeSearchCancellationToken();
                        _CancelTokenSource = new CancellationTokenSource();

                        IsCancelSearchRequest = false;
                        _ExceedSearchMaxConfig = false;
                        _IsGettingAdvancedThumbnail = true;
                        _IsGettingThumbnail = true;
                        IsVisiblePlaybackPanel = false;
                        AllowExport = false;
                        DateSearch.UpdateCurrentTime();

                        _IsChangedDisplayModeSearch = isChangedDisplayModeSearch;

                        if (FilterSearchModel != null)
                        {
                            // A first search awaits SaveLastestConditionSearch. A re-search saves
                            // its condition synchronously through SaveResearchConditionSearch.
                            if (isResearch == false)
                            {
                                await FilterSearchModel.SaveLastestConditionSearch();
                            }
                            else
                            {
                                FilterSearchModel.SaveResearchConditionSearch();
                            }
                        }

                        // The error flags checked below are reset and then set during this awaited
                        // call. It always passes scrollFlag false, so a fresh search never builds
                        // the timeline as a scroll continuation.
                        await InitializeSearchRecordingTask(_CancelTokenSource.Token, false);

                        // A connection exception takes precedence, and none of the empty-result
                        // dialogs is shown.
                        if (BaseClientApi.HasExceptionErrorRequest)
                        {
                            MessageBoxHub.ShowDialog(Resources.ConnectToServerErrorMessage,
                                                        string.Empty,
                                                        Constants.MessageLayoutType.OKLayout,
                                                        null,
                                                        true,
                                                        null, false, null);
                        }
                        else
                        {
                            // Dialogs appear only for a search that was not cancelled and returned
                            // no thumbnails. The flags are checked independently, so several can
                            // be set together and each shows its own dialog in turn.
                            if (!IsCancelSearchRequest && (ResultSearch.ListThumbnailResult == null || ResultSearch.ListThumbnailResult.Count == 0))
                            {
                                // A timeout shows its dialog and also clears the loading state, as
                                // the connection-limit case does.
                                if (_ProcessTimeout)
                                {
                                    MessageBoxHub.ShowDialog(Resources.SearchThumbnailTimeoutMessage,
                                                             string.Empty,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             null,
                                                             true,
                                                             null, false, null);

                                    ResultSearch.IsLoadingSearchData = false;
                                }

                                if (_IsCameraAppErrorCodeX0003)
                                {
                                    MessageBoxHub.ShowDialog(_CameraAppErrorMessage,
                                                             string.Empty,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             null,
                                                             true,
                                                             null, false, null);
                                }

                                if (_IsCameraAppErrorCodeX0002)
                                {
                                    MessageBoxHub.ShowDialog(_CameraAppErrorMessage,
                                                             string.Empty,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             null,
                                                             true,
                                                             null, false, null);
                                }

                                if (_IsTokenCountExceeded)
                                {
                                    // The formatted message carries the search error text and the
                                    // fixed code "C0009", and it is titled with the plugin name.
                                    var messageError = string.Format(Resources.TokenCountExceededMessage, _SearchErrorMessage, "C0009");
                                    MessageBoxHub.ShowDialog(messageError,
                                                             Resources.PluginName,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             null,
                                                             true,
                                                             null, false, null);
                                }

                                if (_ExceedMaxConnection)
                                {
                                    MessageBoxHub.ShowDialog(Resources.SessionExceedLimitMessage,
                                                             string.Empty,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             Resources.SessionExceedLimitMessage2,
                                                             true,
                                                             null, false, null);

                                    ResultSearch.IsLoadingSearchData = false;
                                }

                                // The generic no-match dialog appears only when none of the five
                                // error flags is set.
                                if (!_ExceedMaxConnection && !_ProcessTimeout && !_IsCameraAppErrorCodeX0003 && !_IsCameraAppErrorCodeX0002 && !_IsTokenCountExceeded)
                                {
                                    MessageBoxHub.ShowDialog(Resources.NoResultMatchingSearchMessage,
                                                             string.Empty,
                                                             Constants.MessageLayoutType.OKLayout,
                                                             null,
                                                             false, null, false, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when a search is loading and the sort did not change. The button
                        // text goes back to the search label before the running sessions are
                        // cancelled.
                        SearchButtonName = Resources.DisplayTextSearchButton;
                        CancelSearchThumbnailRequest();
                    }

                    // Runs after both a new search and a cancel.
                    DisplaySearchButtonCenterScreen(false);
                    ChangeDisplayMode();

                    // Export is allowed only when the first display mode in the list is selected
                    // and results exist; the check below turns it off for an empty result.
                    AllowExport = ResultSearch.ModeDisplayItemSelected == ResultSearch.ListModeDisplayItems[0];
                    _IsChangedDisplayModeSearch = false;
                    _IsChangedSortSearch = false;

                    if (ResultSearch.ListThumbnailResult == null || ResultSearch.ListThumbnailResult.Count == 0)
                    {
                        AllowExport = false;
                    }

                    IsProgress = false;
                    IsLoaded = true;
                }
            }
            catch (OperationCanceledException ex)
            {
                // Only cancellation is caught and logged. Any other exception propagates to the
                // caller after the finally block.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The finally block runs on every path, including the early returns. It sets the
                // timeline flag through the dispatcher so the update happens on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    IsDisplayModeTimeline =
                         ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && IsEnabledDisplayMode;
                });
            }
        }

        /// <summary>
        /// Takes the timeline mode back to the first list entry when display mode is disabled, and
        /// then forces the ascending sort where required.
        /// </summary>
        private void ChangeDisplayMode()
        {
            // The fallback selects ListModeDisplayItems[0], clears the timeline flag and shows the
            // sort combobox. IsChangeDisplayMode is true only while the selection changes.
            if (ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && !IsEnabledDisplayMode)
            {
                IsChangeDisplayMode = true;
                ResultSearch.ModeDisplayItemSelected = ResultSearch.ListModeDisplayItems[0];

                IsChangeDisplayMode = false;
                IsDisplayModeTimeline = false;
                ResultSearch.IsVisibleComboboxSort = true;
            }
            // Resets the sort to ascending when display mode is enabled but the filter-only check
            // fails, or when this search came from a display-mode change. FirstOrDefault gives
            // null if no ascending entry exists.
            if ((IsEnabledDisplayMode && ValidSearchOnlyFilter() == false) || _IsChangedDisplayModeSearch)
            {
                IsChangeSort = false;
                ResultSearch.SortItemSelected =
                    ResultSearch.ListSortItems.Where(x => x.SortType == Constants.SortType.Ascending).FirstOrDefault();
                // IsChangeSort always ends true here, whatever it held before the reset.
                IsChangeSort = true;
            }

            // A filter-only timeline search with a people or vehicle free-text tab selected is
            // also forced to the ascending sort.
            if ((ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine)
                && (ValidSearchOnlyFilter() == true)
                && (PeopleSearchModel?.SelectedTab == SelectedTabPeopleSearch.FreeText || VehicleSearchModel?.SelectedTab == SelectedTabVehicleSearch.FreeText))
            {
                IsChangeSort = false;
                ResultSearch.SortItemSelected =
                    ResultSearch.ListSortItems.Where(x => x.SortType == Constants.SortType.Ascending).FirstOrDefault();
                IsChangeSort = true;
            }
        }

        /// <summary>
        /// Cancels the local token first, then asks each AI server to cancel its search session,
        /// and finally marks the search cancelled and clears cached data.
        /// </summary>
        private void CancelSearchThumbnailRequest()
        {
            DisposeSearchCancellationToken();

            if (_SessionIDByAIServer != null && _SessionIDByAIServer.Count > 0)
            {
                foreach (var sessionItem in _SessionIDByAIServer)
                {
                    var serverName = sessionItem.Key;
                    var sessionId = sessionItem.Value;

                    // Entries with an empty server name or session ID are skipped and stay in the
                    // map.
                    if (!string.IsNullOrEmpty(serverName) && !string.IsNullOrEmpty(sessionId))
                    {
                        var request = new CancelSearchThumbnailRequest
                        {
                            search_session_id = sessionId
                        };

                        BaseResponse response = null;
                        var messageId = Guid.NewGuid();
                        // In communication mode 2 the cancel request goes through the message
                        // channel. The message is queued and sent, the code waits up to 1800 units
                        // as defined by WaitForReceiveRespone, and then looks the message up by
                        // its ID.
                        if (Utilities.GetNetworkCommunicationMode() == 2)
                        {
                            var msg = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "CancelThumbnailSearchResult",
                                Request = request,
                                ServerName = serverName
                            };
                            DraroDexFactory.DraroDexMessage.Add(msg);
                            DraroDexFactory.SendRequestTo3rdServerCB(msg);
                            Utilities.WaitForReceiveRespone(msg, 1800);
                            var _msg = Utilities.GetProgressingMessage(messageId);
                            if (_msg != null)
                            {
                                if (_msg.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<BaseResponse>(_msg.Response.ToString());
                                    // The message leaves the queue only when a response arrived,
                                    // so unanswered messages stay in DraroDexMessage.
                                    DraroDexFactory.DraroDexMessage.Remove(msg);
                                }
                            }
                        }
                        else
                        {
                            // In any other mode the cancel request goes straight to the server
                            // through the request API.
                            response = RequestApi.GetInstance().CancelThumbnailSearchResult(request, serverName);
                        }

                        if (response != null)
                        {
                            // A session is dropped from the map only when its cancel got a
                            // response. Sessions whose cancel failed keep their IDs.
                            _SessionIDByAIServer.TryRemove(serverName, out _);
                        }
                    }
                }
            }

            // Set after the loop whatever the server responses were. SearchRecordingData reads
            // this flag to suppress the empty-result dialogs.
            IsCancelSearchRequest = true;
            this.ResultSearch.IsLoadingSearchData = false;
            this.ResultSearch.IsDisplayLoadMoreButtonBottom = false;

            ClearAllDataCache();
        }

        /// <summary>
        /// Cancels, disposes and nulls the search token source. A second call returns at once, and
        /// an ObjectDisposedException from Cancel is swallowed, so Dispose still runs.
        /// </summary>
        private void DisposeSearchCancellationToken()
        {
            if (_CancelTokenSource == null)
            {
                return;
            }

            try
            {
                _CancelTokenSource.Cancel();
            }
            catch (ObjectDisposedException)
            {
                ;
            }

            _CancelTokenSource.Dispose();
            _CancelTokenSource = null;
        }

        /// <summary>
        /// Does the same for the separate Genetec token source.
        /// </summary>
        private void DisposeGenetecCancellationToken()
        {
            if (_CancellationGenetec == null)
            {
                return;
            }

            try
            {
                _CancellationGenetec.Cancel();
            }
            catch (ObjectDisposedException)
            {
                ;
            }

            _CancellationGenetec.Dispose();
            _CancellationGenetec = null;
        }

        /// <summary>
        /// Runs the request setup as a task, then awaits a continuation that builds the timeline
        /// when timeline mode is both selected and enabled. _IsSearchScrollChanged stays true while
        /// the request runs.
        /// </summary>
        private async Task InitializeSearchRecordingTask(CancellationToken token, bool scrollFlag = false)
        {
            _IsSearchScrollChanged = true;

            var task = Task.Factory.StartNew(() =>
            {
                // A search cancelled before the task starts skips all setup, but the timeline
                // continuation still runs.
                if (IsCancelSearchRequest == false)
                {
                    IsProgress = true;

                    // The error flags are cleared here, so SearchRecordingData reads only the
                    // flags raised by this request.
                    _SessionHasExceedLitmit = false;
                    _ExceedMaxConnection = false;
                    _SessionExpiredTime = false;
                    _ProcessTimeout = false;
                    _IsCameraAppErrorCodeX0003 = false;
                    _IsCameraAppErrorCodeX0002 = false;
                    _IsTokenCountExceeded = false;
                    BaseClientApi.HasExceptionErrorRequest = false;

                    ResultSearch.IsDisplayLoadMoreButtonBottom = false;

                    SearchButtonName = Resources.Cancel;
                    FlagCheckedChangeFilterItem = false;
                    FlagSearching = true;
                    ResultSearch.IsLoadingSearchData = true;
                    ResultSearch.DisplayResult = string.Empty;
                    IsVisibleThumbnailInfo = Visibility.Visible;
                    // The thumbnail information overlay is visible unless the user turned it off.
                    // It sits at the bottom only for the exact setting "Bottom".
                    bool userSetting = DraroDexFactory.CurrentUser.HasDisplayInformation;
                    if (userSetting == false)
                    {
                        IsVisibleThumbnailInfo = Visibility.Collapsed;
                    }
                    IsPositionTopOfInformation = VerticalAlignment.Top;
                    string userPosition = DraroDexFactory.CurrentUser.InformationPosition;
                    if (!string.IsNullOrEmpty(userPosition) && userPosition.Equals("Bottom"))
                    {
                        IsPositionTopOfInformation = VerticalAlignment.Bottom;
                    }

                    DateContinueVisibility = Visibility.Collapsed;
                    DateContinueHeight = 0;
                    DateContinueText = string.Empty;
                    SpinnerTitleHeight = 60;

                    DisplaySortData();

                    ResultSearch.AllowShowCameraTimeLine = false;
                    // The request runs synchronously inside the task, using the token passed in,
                    // which SearchRecordingData creates for each search.
                    SearchThumbnailRequest(token, scrollFlag);

                    _IsSearchScrollChanged = false;
                }
            });

            // The continuation runs whether the task finished or faulted, and it runs on the
            // synchronization context captured here. Because only the continuation is awaited, an
            // exception inside the search task does not reach the caller.
            await task.ContinueWith(taskTimeline =>
            {
                // Returns without building a timeline when ResultSearch is null.
                if (ResultSearch == null) return;

                if ((ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine) && IsEnabledDisplayMode)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        GetResultOfTimeline(scrollFlag);
                    });
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion
    }
}
