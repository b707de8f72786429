/*
 * Fetches thumbnail search results from a named server by polling until the reply stops asking for
 * a retry, and surrounds each search with checks, resets and filter event wiring.
 * SearchResultThumbnailRequest sends each attempt either as a queued message awaited by a new id
 * or as a direct API call, depending on the network communication mode.
 * _SearchResultIndexByAIServer counts the results received per server and becomes the next
 * ResultFrom when scrolling, while _RetryTime counts polls across calls. Status details set error
 * flags kept in fields. ValidFilterSearchRequest stops at its first failed check, and the two
 * handler methods should be called in pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Commands;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel
    {
        #region Private methods

        /// <summary>
        /// Returns the deserialized reply, or null when the token is cancelled. Each pass of the
        /// loop sends one request and inspects the status details, then either returns or sleeps
        /// and tries again. A detail with code 00002 or 00003 is what keeps the loop going. When
        /// scrollFlag is true, ResultFrom is rewritten from the per-server counter before sending;
        /// otherwise the request goes out as given.
        /// </summary>
        public ThumbnailSearchResultResponse SearchResultThumbnailRequest(CancellationToken token, SearchThumbnailResultRequest searchResultRqst, string serverName, string sessionID, bool scrollFlag = false)
        {
            // Starts as an empty object. If a queued request gets no reply, this value, or the
            // previous pass's reply, is what the later checks see and what is returned.
            var response = new ThumbnailSearchResultResponse();

            try
            {
                while (true)
                {
                    // Cancellation is checked only at the top of a pass, so a pass that is waiting
                    // or sleeping finishes first. The retry counter is reset so the next call
                    // starts counting from zero.
                    if (token.IsCancellationRequested)
                    {
                        _RetryTime = 0;
                        return null;
                    }

                    // A fresh id for each pass keeps each retry's reply separate, since the reply
                    // is looked up by this id.
                    var guidValue = Guid.NewGuid();
                    if (!scrollFlag)
                    {
                        // In queue mode the message is registered in DraroDexMessage, sent, and
                        // waited on with the given limit, and then its reply is read back by id.
                        if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.RabbitMQ)
                        {
                            var messageMulticast = new iAGMessage
                            {
                                MessageId = guidValue,
                                ApiName = "GetThumbnailSearchResult",
                                SessionId = sessionID,
                                Request = searchResultRqst,
                                ServerName = serverName
                            };

                            DraroDexFactory.DraroDexMessage.Add(messageMulticast);
                            DraroDexFactory.SendRequestTo3rdServerCB(messageMulticast);
                            Utilities.WaitForReceiveRespone(messageMulticast, 1800);
                            var iagMessageResponse = Utilities.GetProgressingMessage(guidValue);

                            // Deserializes the reply text into the response type and then drops
                            // the message from the pending list.
                            if (iagMessageResponse != null && iagMessageResponse.Response != null)
                            {
                                response = Newtonsoft.Json.JsonConvert.DeserializeObject<ThumbnailSearchResultResponse>(iagMessageResponse.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(messageMulticast);
                            }
                        }
                        else
                        {
                            response = RequestApi.GetInstance().GetThumbnailSearchResult(searchResultRqst, sessionID, serverName);
                        }
                    }
                    else
                    {
                        // Scrolling resumes after the results already received from this server. A
                        // missing entry leaves count at 0, so ResultFrom becomes "1"; a count of
                        // 30 gives "31".
                        _SearchResultIndexByAIServer.TryGetValue(serverName, out int count);
                        searchResultRqst.ResultFrom = (count + 1).ToString();
                        if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.RabbitMQ)
                        {
                            var messageMulticast = new iAGMessage
                            {
                                MessageId = guidValue,
                                ApiName = "GetThumbnailSearchResult",
                                SessionId = sessionID,
                                Request = searchResultRqst,
                                ServerName = serverName
                            };

                            DraroDexFactory.DraroDexMessage.Add(messageMulticast);
                            DraroDexFactory.SendRequestTo3rdServerCB(messageMulticast);
                            Utilities.WaitForReceiveRespone(messageMulticast, 1800);
                            var iagMessageResponse = Utilities.GetProgressingMessage(guidValue);

                            if (iagMessageResponse != null && iagMessageResponse.Response != null)
                            {
                                response = Newtonsoft.Json.JsonConvert.DeserializeObject<ThumbnailSearchResultResponse>(iagMessageResponse.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(messageMulticast);
                            }
                        }
                        else
                        {
                            response = RequestApi.GetInstance().GetThumbnailSearchResult(searchResultRqst, sessionID, serverName);
                        }
                    }

                    // sessionValid means ask again, not finished. Only the 00002 and 00003 details
                    // set it, and it sends control to the retry path below.
                    bool sessionValid = false;

                    // Details are scanned in order. Each recognised code sets a field that callers
                    // read after this method returns, and unlisted codes are ignored.
                    if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
                    {
                        foreach (var detail in response.StatusBody.Details)
                        {
                            switch (detail.Code)
                            {
                                case "00002":
                                case "00003":
                                    sessionValid = true;
                                    // When the detail message holds a time the utility can
                                    // extract, the UI shows the full extracted value followed by
                                    // the time one hour later, in the current culture's long time
                                    // pattern. The spinner title area is also enlarged to fit it.
                                    if (!string.IsNullOrEmpty(detail.Message))
                                    {
                                        var dateContinueTime = Utilities.ExtractDatetimeFromGivenString(detail.Message);
                                        if (dateContinueTime != DateTime.MinValue)
                                        {
                                            var dateContinueTo = dateContinueTime.AddHours(1);
                                            var dateTimeFormartInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                                            var timeContinueFormat = dateTimeFormartInfo.LongTimePattern;
                                            var timeContinueTo = dateContinueTo.ToString(timeContinueFormat);

                                            DateContinueVisibility = Visibility.Visible;
                                            DateContinueHeight = 25;
                                            DateContinueText = string.Format("{0} - {1}", dateContinueTime, timeContinueTo);

                                            SpinnerTitleHeight = 30;
                                        }
                                    }
                                    break;
                                case "S0001":
                                    _SessionHasExceedLitmit = true;
                                    break;
                                case "S0002":
                                    _ProcessTimeout = true;
                                    break;
                                case "S0012":
                                    _ExceedMaxConnection = true;
                                    break;

                                case "X0002":
                                    _IsCameraAppErrorCodeX0002 = true;
                                    // The resource text contains a literal "&amp;#10;" marker. It
                                    // is turned into a real line break before the server's message
                                    // and the code are appended.
                                    _CameraAppErrorMessage = Resources.CameraAppNotSupportError.Replace("&amp;#10;", Environment.NewLine) + " " + Environment.NewLine + " " + detail.Message + "(X0002)";
                                    break;
                                case "X0003":
                                    _IsCameraAppErrorCodeX0003 = true;
                                    _CameraAppErrorMessage = Resources.CameraAppNotSupportError.Replace("&amp;#10;", Environment.NewLine) ?? "";

                                    if (!string.IsNullOrEmpty(detail.Message))
                                    {
                                        // Inside this case detail.Code is X0003, so the appended
                                        // text is the message followed by " (X0003)".
                                        var camappErrorText = string.IsNullOrEmpty(detail.Code) ? detail.Message : detail.Message + " (" + detail.Code + ")";
                                        _CameraAppErrorMessage = _CameraAppErrorMessage + Environment.NewLine + camappErrorText;
                                    }
                                    break;

                                case "C0009":
                                    // Records the server's message as the search error text.
                                    _IsTokenCountExceeded = true;
                                    _SearchErrorMessage = detail.Message;
                                    break;
                            }

                            // Ends the detail scan as soon as sessionValid or any limit, timeout,
                            // connection or camera-app flag is true. C0009 alone does not stop it,
                            // so later details are still examined.
                            if (!(!sessionValid && !_SessionHasExceedLitmit && !_ProcessTimeout && !_ExceedMaxConnection && !_IsCameraAppErrorCodeX0003) ||
                                _IsCameraAppErrorCodeX0002)
                            {
                                break;
                            }
                        }
                    }

                    // No retry was requested, so this reply is final. The counters are updated
                    // only for a status equal to TRUE, a non-blank ResultCount and a non-null
                    // ResultSearch.
                    if (!sessionValid)
                    {
                        if (response != null && response.StatusBody != null && TRUE.Equals(response.StatusBody.Status) && response.ResultBody != null &&
                            !string.IsNullOrWhiteSpace(response.ResultBody.ResultCount) && ResultSearch != null)
                        {
                            // Advances this server's offset by the number of items actually
                            // returned: 20 already held plus 10 returned gives 30. TryUpdate only
                            // succeeds if the stored value is still the one just read.
                            if (_SearchResultIndexByAIServer.ContainsKey(serverName))
                            {
                                _SearchResultIndexByAIServer.TryGetValue(serverName, out int searchResultIndex);
                                _SearchResultIndexByAIServer.TryUpdate(serverName, searchResultIndex + response.ResultBody.SearchResult.Count, searchResultIndex);
                            }
                            else
                            {
                                _SearchResultIndexByAIServer.TryAdd(serverName, response.ResultBody.SearchResult.Count);
                            }

                            // Adds the server-reported ResultCount, which can differ from the
                            // number of items returned. int.Parse throws on non-numeric text, and
                            // the outer catch logs that.
                            ResultSearch.AIThumbnailResultCount += string.IsNullOrEmpty(response.ResultBody.ResultCount) ? 0 : int.Parse(response.ResultBody.ResultCount);
                        }

                        return response;
                    }

                    // A non-positive timeout is replaced with 60 on the current user object, so
                    // later calls see 60 as well.
                    if (!(DraroDexFactory.CurrentUser.ThumbnailSearchTimeout > 0))
                    {
                        DraroDexFactory.CurrentUser.ThumbnailSearchTimeout = 60;
                    }

                    // The limit divides the timeout by NUMBER_TWO, the same factor used in the
                    // sleep below. With NUMBER_TWO as 2 and MILLISECONDS_OF_SECOND as 1000, the
                    // default of 60 gives 30 passes of about two seconds each plus request time.
                    // After that the method gives up with _ProcessTimeout set.
                    _RetryTime++;
                    if (_RetryTime >= DraroDexFactory.CurrentUser.ThumbnailSearchTimeout / Constants.NUMBER_TWO)
                    {
                        _RetryTime = 0;
                        _ProcessTimeout = true;
                        return response;
                    }

                    // Blocks the calling thread between polls.
                    Thread.Sleep(Constants.NUMBER_TWO * Constants.MILLISECONDS_OF_SECOND);
                }
            }
            catch (Exception e)
            {
                // Any failure, including deserialization or parsing, is logged, and the response
                // held so far is returned rather than null.
                Utilities.WriteLogException(e.Message, MethodInfo.GetCurrentMethod().Name);
            }

            return response;
        }

        /// <summary>
        /// Runs the pre-search checks in a fixed order and returns false at the first failure,
        /// usually after showing a dialog. It returns true when every check passes, and also when
        /// an exception is thrown. Free-text history is saved partway through, once the text checks
        /// have passed.
        /// </summary>
        private bool ValidFilterSearchRequest()
        {
            try
            {
                if (!IsValidCameraSearchRequest())
                {
                    return false;
                }

                // Only the time-of-day parts are compared here. A time slot whose start and end
                // times match is therefore rejected even when the dates differ.
                TimeSpan startTime = new TimeSpan(DateSearch.DateFrom.Hour, DateSearch.DateFrom.Minute, DateSearch.DateFrom.Second);
                TimeSpan endTime = new TimeSpan(DateSearch.DateTo.Hour, DateSearch.DateTo.Minute, DateSearch.DateTo.Second);
                bool validSameTime = Utilities.CompareTimeSpan(startTime, endTime) == 0;
                bool validSameDate = DateSearch.DateFrom.Date == DateSearch.DateTo.Date;

                if (DateSearch.IsCheckedTimeSlot && validSameTime)
                {
                    MessageBoxHub.ShowDialog(Resources.TimeSlotSameTimeMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false, null);
                    return false;
                }

                // Outside quick search the range must run forward and span at most 31 days. A span
                // of 31 days and one hour has TotalDays above 31 and is rejected, while exactly 31
                // days passes.
                if (!IsQuickSearchDate && (DateSearch.DateFrom > DateSearch.DateTo || (DateSearch.DateTo - DateSearch.DateFrom).TotalDays > 31))
                {
                    MessageBoxHub.ShowDialog(Resources.InvalidTimeRange, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false, null);
                    return false;
                }

                // For non-quick searches a reversed range was already rejected above. This check
                // therefore only fires for quick-search ranges, and it uses a different message.
                if (DateSearch.DateFrom > DateSearch.DateTo)
                {
                    MessageBoxHub.Show(Resources.StartTimeLessThanEndTimeMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                // Wildcard patterns are validated only for filters that are switched on and have
                // non-empty text; an empty field is accepted.
                if (LPRSearchModel != null && LPRSearchModel.IsOnFilterItem)
                {
                    if (!string.IsNullOrEmpty(LPRSearchModel.LPRParam.LicensePlate))
                    {
                        if (!Utilities.IsValidWildcards(LPRSearchModel.LPRParam.LicensePlate))
                        {
                            MessageBoxHub.Show(string.Format(Resources.InValidWildcardsMessage, Resources.LicensePlateTitle), Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                            return false;
                        }
                    }
                }

                if (OCRSearchModel != null && OCRSearchModel.IsOnFilterItem)
                {
                    if (!string.IsNullOrEmpty(OCRSearchModel.OCRCode))
                    {
                        if (!Utilities.IsValidWildcards(OCRSearchModel.OCRCode))
                        {
                            MessageBoxHub.Show(string.Format(Resources.InValidWildcardsMessage, DraroDexFactory.CurrentUser.OCRCodeDisplayName), Resources.OCRCodeName, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                            return false;
                        }
                    }
                }

                // Container code and size code are validated separately, with the code checked
                // first.
                if (ContainerSearchModel != null && ContainerSearchModel.IsOnFilterItem)
                {
                    if (!string.IsNullOrEmpty(ContainerSearchModel.ContainerParam.ContainerCode))
                    {
                        if (!Utilities.IsValidWildcards(ContainerSearchModel.ContainerParam.ContainerCode))
                        {
                            MessageBoxHub.Show(string.Format(Resources.InValidWildcardsMessage, Resources.ContainerCodeTitle), Resources.ContainerCodeTitle, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                            return false;
                        }
                    }

                    if (!string.IsNullOrEmpty(ContainerSearchModel.ContainerParam.SizeCode))
                    {
                        if (!Utilities.IsValidWildcards(ContainerSearchModel.ContainerParam.SizeCode))
                        {
                            MessageBoxHub.Show(string.Format(Resources.InValidWildcardsMessage, Resources.SizeCodeTitle), Resources.SizeCodeTitle, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                            return false;
                        }
                    }
                }

                // isValidFreeText fails if any of the three free-text filters fails. The warned
                // flags decide whether the warning window is raised as well.
                bool isValidFreeText = true;
                bool isWarnedPeopleText = false;
                bool isWarnedVehicleText = false;
                bool isWarnedFreeText = false;

                // People and vehicle filters are checked only when their free-text tab is
                // selected; the free-text filter is checked whenever it is on.
                if (PeopleSearchModel != null && PeopleSearchModel.IsOnFilterItem && PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText)
                {
                    // The matching and exclude flags are cleared before each check and read after
                    // a failed check. A warning is counted only for a filter that has matching
                    // text and one of those flags set.
                    PeopleSearchModel.IsInvalidFreeTextMatching = false;
                    PeopleSearchModel.IsValidFreeTextExclude = false;
                    if (!ValidWordAndPhrase(Constants.SystemType.People))
                    {
                        isValidFreeText = false;
                        isWarnedPeopleText = !string.IsNullOrEmpty(PeopleSearchModel.FreeTextMatching) && (PeopleSearchModel.IsValidFreeTextExclude || PeopleSearchModel.IsInvalidFreeTextMatching);
                    }
                }

                if (VehicleSearchModel != null && VehicleSearchModel.IsOnFilterItem && VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText)
                {
                    VehicleSearchModel.IsInvalidFreeTextMatching = false;
                    VehicleSearchModel.IsValidFreeTextExclude = false;
                    if (!ValidWordAndPhrase(Constants.SystemType.Vehicle))
                    {
                        isValidFreeText = false;
                        isWarnedVehicleText = !string.IsNullOrEmpty(VehicleSearchModel.FreeTextMatching) && (VehicleSearchModel.IsValidFreeTextExclude || VehicleSearchModel.IsInvalidFreeTextMatching);
                    }
                }

                if (FreeTextSearchModel != null && FreeTextSearchModel.IsOnFilterItem)
                {
                    FreeTextSearchModel.IsInvalidFreeTextMatching = false;
                    FreeTextSearchModel.IsValidFreeTextExclude = false;
                    if (!ValidWordAndPhrase(Constants.SystemType.FreeText))
                    {
                        isValidFreeText = false;
                        isWarnedFreeText = !string.IsNullOrEmpty(FreeTextSearchModel.FreeTextMatching) && (FreeTextSearchModel.IsValidFreeTextExclude || FreeTextSearchModel.IsInvalidFreeTextMatching);
                    }
                }

                // All three filters have been checked by this point, so every failing model has
                // its flags set before false is returned. The warning event fires only if at least
                // one failure was counted as warned; otherwise the method returns false without a
                // dialog.
                if (!isValidFreeText)
                {
                    if (isWarnedPeopleText | isWarnedVehicleText | isWarnedFreeText)
                    {
                        RaiseWarning();
                    }

                    return false;
                }

                // Saved after text validation succeeds but before the sort checks, so history is
                // recorded even if a sort check then stops the search.
                CallBack.SaveHistoryTextSearchCB();

                // A relevance sort needs a range that passes ValidLimitTimeOfFaceRelevance. The
                // method returns false whether or not the user accepts the dialog; accepting only
                // switches the sort to the first item in the list.
                if (ResultSearch.SortItemSelected.SortType == Constants.SortType.Relevance && !ValidLimitTimeOfFaceRelevance())
                {
                    var isAccepted = MessageBoxHub.ShowDialog(string.Format(Resources.SearchRelevanceLimit24Hours, Environment.NewLine), string.Empty, Constants.MessageLayoutType.OKLayout, null,
                        true, null, true, null);

                    if (isAccepted == true)
                    {
                        ResultSearch.SortItemSelected = ResultSearch.ListSortItems[0];
                    }

                    return false;
                }

                // Second relevance rule, reached only when the time limit passed. The dialog is
                // handled the same way.
                if (ResultSearch.SortItemSelected.SortType == Constants.SortType.Relevance && !ValidSortItemSelected(true, Constants.SortType.Ascending))
                {
                    var isAccepted = MessageBoxHub.ShowDialog(string.Format(Resources.OnlyHighRelevanceMessage1, Environment.NewLine), string.Empty, Constants.MessageLayoutType.OKLayout, null,
                        true, null, true, null);

                    if (isAccepted == true)
                    {
                        ResultSearch.SortItemSelected = ResultSearch.ListSortItems[0];
                    }

                    return false;
                }

                return true;

            }
            catch (Exception exception)
            {
                // Exceptions are logged and treated as a pass.
                Utilities.WriteLogException(exception.Message, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// Raises ShowWarningWindowEvent for any subscribers; nothing happens when none are
        /// attached.
        /// </summary>
        public void RaiseWarning()
        {
            if (ShowWarningWindowEvent != null)
            {
                ShowWarningWindowEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True only when a relevance sort is selected and the face filter is on. If ResultSearch
        /// is null, or FaceSearchModel is null while relevance is selected, the exception is logged
        /// and true is returned.
        /// </summary>
        public bool IsFaceRelevanceSelected()
        {
            try
            {
                bool isIsFaceRelevanceSelected = ResultSearch.SortItemSelected != null && ResultSearch.SortItemSelected.SortType.Equals(Constants.SortType.Relevance) && FaceSearchModel.IsOnFilterItem;
                return isIsFaceRelevanceSelected;
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// Valid when DateTo is later than DateFrom by no more than TWENTY_FOUR_HOUR_INMILISECONDS.
        /// For example, 08:00 to 20:00 on the same day is 43,200,000 ms. Equal or reversed times
        /// give false, and so does a null DateSearch, which leaves the difference at 0.
        /// </summary>
        public bool ValidLimitTimeOfFaceRelevance()
        {
            try
            {
                bool valid = false;
                double timeDifferences = 0;
                if (DateSearch != null)
                {
                    timeDifferences = DateSearch.DateTo.Subtract(DateSearch.DateFrom).TotalMilliseconds;
                }

                valid = timeDifferences > 0 && timeDifferences <= Constants.TWENTY_FOUR_HOUR_INMILISECONDS;
                return valid;
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// Applies the same limit as the relevance check, except in quick-search mode. There the
        /// span runs from DateFrom, as stored, to the current UTC time. A DateFrom later than now
        /// gives a negative span and fails.
        /// </summary>
        public bool ValidLimitTimeOfFaceSimilarity()
        {
            try
            {
                bool valid = false;
                double timeDifferences = 0;
                if (DateSearch != null)
                {
                    if (!DateSearch.IsQuickSearchDate)
                    {
                        timeDifferences = DateSearch.DateTo.Subtract(DateSearch.DateFrom).TotalMilliseconds;
                    }
                    else
                    {
                        var present = DateTime.Now.ToUniversalTime();
                        var lasthour = DateSearch.DateFrom;
                        timeDifferences = present.Subtract(lasthour).TotalMilliseconds;
                    }
                }

                valid = timeDifferences > 0 && timeDifferences <= Constants.TWENTY_FOUR_HOUR_INMILISECONDS;
                return valid;
            }
            catch (Exception exception)
            {
                Logger.WriteException(exception, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// Unlike IsFaceRelevanceSelected, this ignores the face filter and checks only the
        /// selected sort type.
        /// </summary>
        public bool IsFaceSimilaritySelected()
        {
            try
            {
                bool isIsFaceSimilaritySelected = ResultSearch.SortItemSelected != null && ResultSearch.SortItemSelected.SortType.Equals(Constants.SortType.Similarity);
                return isIsFaceSimilaritySelected;
            }
            catch (Exception exception)
            {
                Logger.WriteException(exception, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// isSearchClicked loosens the rule: on search, any state without a similarity sort passes,
        /// while otherwise the full condition must hold. The full condition needs the face filter
        /// on with people and vehicle off, at least one selected camera with face support, and
        /// ValidSearchOnlyFaceAvailable to be true. Exceptions are logged and reported as true.
        /// </summary>
        public bool ValidFaceSimilaritySelected(bool isSearchClicked)
        {
            try
            {
                var isOnlySelectFace = FaceSearchModel.IsOnFilterItem && !PeopleSearchModel.IsOnFilterItem && !VehicleSearchModel.IsOnFilterItem;

                bool supportedFace = false;

                if (CameraSearchModel != null && CameraSearchModel.SupportedCameraList != null)
                {
                    // A camera counts as selected when IsSupportedAppChecked is null or true. Face
                    // support is matched against the lower-case name of SystemType.Face.
                    var selectedCameras = CameraSearchModel.SupportedCameraList.Where(a => !a.IsSupportedAppChecked.HasValue || a.IsSupportedAppChecked.GetValueOrDefault()).ToList();
                    if (selectedCameras != null && selectedCameras.Any(a => a.SupportedValue.Equals(Constants.SystemType.Face.ToString().ToLower())))
                    {
                        supportedFace = true;
                    }
                }

                var isValidIfOnlyHasFace = ValidSearchOnlyFaceAvailable();
                bool validFaceSimilaritySelected;

                if (isSearchClicked)
                {
                    validFaceSimilaritySelected = ResultSearch.SortItemSelected == null || !ResultSearch.SortItemSelected.SortType.Equals(Constants.SortType.Similarity) || (isOnlySelectFace && supportedFace && isValidIfOnlyHasFace);
                }
                else
                {
                    validFaceSimilaritySelected = isOnlySelectFace && supportedFace && isValidIfOnlyHasFace;
                }

                return validFaceSimilaritySelected;
            }
            catch(Exception exception)
            {
                Logger.WriteException(exception, MethodInfo.GetCurrentMethod().Name);
                return true;
            }
        }

        private bool ValidSearchOnlyFaceAvailable()
        {
            bool isOnlyFaceAvailable = false;
            return isOnlyFaceAvailable;
        }

        /// <summary>
        /// Resets the result view. It clears the caches, stops background thumbnail fetching,
        /// recentres the search button and resets ResultSearch. It then writes the zero-result
        /// text, which takes the lower branch of UpdateResultSearchContent.
        /// </summary>
        private void ClearDataRecordingSearch()
        {
            _IsNoFaceRelevanceResult = false;

            ClearAllDataCache();

            DisplaySearchButtonCenterScreen(true);
            ResultSearch.ResetValue();

            UpdateResultSearchContent(Constants.NUMBER_ZERO, Constants.NUMBER_ZERO);
        }

        /// <summary>
        /// Each cache is cleared only if it exists, and background fetching is stopped after the
        /// clearing.
        /// </summary>
        private void ClearAllDataCache()
        {
            // Clear datasource
            if (_LogGetThumbnailForMultiThread != null)
            {
                _LogGetThumbnailForMultiThread.Clear();
            }

            if (_LocalMultiThreadThumbnails != null)
            {
                _LocalMultiThreadThumbnails.Clear();
            }

            if (_LocalCacheThumbnails != null)
            {
                _LocalCacheThumbnails.Clear();
            }

            StopThreadGetThumbnailBackground();
        }

        /// <summary>
        /// Clears the two fetching flags and disposes the cancellation token. Errors are logged and
        /// not rethrown.
        /// </summary>
        private void StopThreadGetThumbnailBackground()
        {
            try
            {
                _IsGettingAdvancedThumbnail = false;
                _IsGettingThumbnail = false;

                DisposeGenetecCancellationToken();
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds the count texts and the export total. Suppose GetMaxSearhResult returns 1000 and
        /// the total is 1500: 200 results show as "200/1000+", while a continued search that has
        /// passed the maximum shows 1200 results as "1200/1500". At or below the maximum the text
        /// reads count, the of-text, then total. TotalExportResult is set to the full total in both
        /// branches.
        /// </summary>
        private void UpdateResultSearchContent(int resultCount, int totalResultCount)
        {
            if (totalResultCount > Utilities.GetMaxSearhResult())
            {
                ResultSearch.ResultSearchContent = !_IsContinueSearch || resultCount <= Utilities.GetMaxSearhResult() ? string.Format("{0}/{1}+ {2}", resultCount, Utilities.GetMaxSearhResult(), Resources.ResultText) : string.Format("{0}/{1} {2}", resultCount, totalResultCount, Resources.ResultText);
                ResultSearch.ResultSearchTimeline = !_IsContinueSearch || resultCount <= Utilities.GetMaxSearhResult() ? string.Format("{0}/{1}+", resultCount, Utilities.GetMaxSearhResult()) : string.Format("{0}/{1}", resultCount, totalResultCount);
                ResultSearch.DisplayResult = string.Format("{0} ({1}+)", Resources.Results, 5000);
            }
            else
            {
                ResultSearch.ResultSearchContent = string.Format("{0} {1} {2} {3}", resultCount, Resources.OfResult, totalResultCount, Resources.ResultText);
                ResultSearch.ResultSearchTimeline = string.Format("{0} {1} {2}", resultCount, Resources.OfResult, totalResultCount);
                ResultSearch.DisplayResult = string.Format("{0} ({1})", Resources.Results, totalResultCount);
            }

            ResultSearch.TotalExportResult = totalResultCount;
        }

        /// <summary>
        /// Subscribes this view model to the change events of each filter model that is not null.
        /// Calling it twice without RemoveHandlerForFilterControl attaches each handler twice, so
        /// every change would be handled twice. Free text uses its own handler, and people and
        /// vehicle also forward threshold-apply and tab-change events.
        /// </summary>
        public void AddHandlerForFilterControl()
        {
            if (DateSearch != null)
            {
                DateSearch.OnHandleFilterItemSelectionChanged += new DateTimeViewModel.OnHandleFilterItemSelectionChangedEventHandler(FilterItemDataChanged);
            }

            if (CameraSearchModel != null)
            {
                CameraSearchModel.OnHandleCameraItemCheckedChanged += new CameraSearchViewModel.OnHandleCameraItemCheckedChangedEventHandler(FilterItemDataChanged);
            }

            if (FreeTextSearchModel != null)
            {
                FreeTextSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FreeText_FilterItemDataChanged);
            }

            if (FaceSearchModel != null)
            {
                FaceSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.OnHandleApplyToAllThreshold += new ParentFilterControlViewModel.OnHandleApplyToAllThresholdEventHandler(ApplyToAllThreshold);
                PeopleSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
                PeopleSearchModel.OnHandleSelectedTab += new PeopleSearchViewModel.OnHandleSelectedTabEventHandler(ChangeSortBySelectedPhoto);
            }

            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.OnHandleApplyToAllThreshold += new ParentFilterControlViewModel.OnHandleApplyToAllThresholdEventHandler(ApplyToAllThreshold);
                VehicleSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
                VehicleSearchModel.OnHandleSelectedTab += new VehicleSearchViewModel.OnHandleSelectedTabEventHandler(ChangeSortBySelectedPhoto);
            }

            if (LPRSearchModel != null)
            {
                LPRSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (OCRSearchModel != null)
            {
                OCRSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (ContainerSearchModel != null)
            {
                ContainerSearchModel.OnHandleFilterItemChanged += new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }
        }

        /// <summary>
        /// Does nothing until IsInitializeModel is set. It marks the filters as changed and
        /// refreshes the sort display and the interest area's camera visibility. While
        /// _IsChangedSortSearch is false and the free-text filter is on, it also calls
        /// ChangeSortBySelectedPhoto.
        /// </summary>
        private void FreeText_FilterItemDataChanged()
        {
            if (IsInitializeModel)
            {
                IsFilterDataChanged = true;
                DisplaySortData();

                if (InterestAreaSearchModel != null)
                {
                    InterestAreaSearchModel.CameraVisibleChange();
                }

                if (!_IsChangedSortSearch)
                {
                    if (FreeTextSearchModel != null && FreeTextSearchModel.IsOnFilterItem)
                    {
                        ChangeSortBySelectedPhoto();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddHandlerForFilterControl. New delegate instances still remove the earlier
        /// ones, because delegate equality compares target and method.
        /// </summary>
        public void RemoveHandlerForFilterControl()
        {
            if (DateSearch != null)
            {
                DateSearch.OnHandleFilterItemSelectionChanged -= new DateTimeViewModel.OnHandleFilterItemSelectionChangedEventHandler(FilterItemDataChanged);
            }

            if (CameraSearchModel != null)
            {
                CameraSearchModel.OnHandleCameraItemCheckedChanged -= new CameraSearchViewModel.OnHandleCameraItemCheckedChangedEventHandler(FilterItemDataChanged);
            }

            if (FreeTextSearchModel != null)
            {
                FreeTextSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FreeText_FilterItemDataChanged);
            }

            if (FaceSearchModel != null)
            {
                FaceSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.OnHandleApplyToAllThreshold -= new ParentFilterControlViewModel.OnHandleApplyToAllThresholdEventHandler(ApplyToAllThreshold);
                PeopleSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
                PeopleSearchModel.OnHandleSelectedTab -= new PeopleSearchViewModel.OnHandleSelectedTabEventHandler(ChangeSortBySelectedPhoto);
            }

            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.OnHandleApplyToAllThreshold -= new ParentFilterControlViewModel.OnHandleApplyToAllThresholdEventHandler(ApplyToAllThreshold);
                VehicleSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
                VehicleSearchModel.OnHandleSelectedTab -= new VehicleSearchViewModel.OnHandleSelectedTabEventHandler(ChangeSortBySelectedPhoto);
            }

            if (LPRSearchModel != null)
            {
                LPRSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (OCRSearchModel != null)
            {
                OCRSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }

            if (ContainerSearchModel != null)
            {
                ContainerSearchModel.OnHandleFilterItemChanged -= new ParentFilterControlViewModel.OnHandleFilterItemChangedEventHandler(FilterItemDataChanged);
            }
        }

        /// <summary>
        /// Routes an apply-to-all threshold value to the model of the filter type that raised it.
        /// Other types are ignored, and so is a null model.
        /// </summary>
        private void ApplyToAllThreshold(double value, Constants.SystemType filterType)
        {
            switch (filterType)
            {
                case Constants.SystemType.People:
                    if (PeopleSearchModel != null)
                    {
                        PeopleSearchModel.ApplyToAllThresholdFilters(value, Constants.SystemType.People);
                    }
                    break;

                case Constants.SystemType.Vehicle:
                    if (VehicleSearchModel != null)
                    {
                        VehicleSearchModel.ApplyToAllThresholdFilters(value, Constants.SystemType.Vehicle);
                    }
                    break;
            }
        }

        #endregion
    }
}
