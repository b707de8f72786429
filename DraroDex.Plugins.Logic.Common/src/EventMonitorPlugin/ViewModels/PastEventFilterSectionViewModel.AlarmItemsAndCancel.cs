/*
 * Turns past-event alarm search results into display items, and checks and cancels the past-event
 * search. OpenThreadGetAlarmPastEventTab hands a batch of AlarmItemResult to the thread pool. Each
 * work item runs GetAlarmPastEventMultiThread, which picks a thumbnail type, fetches thumbnails
 * through GetThumbailResponse, builds an AlarmItemViewModel with CreateAlarmItem and stores it in
 * _LocalAlarmPastEventThread. SeparateAlarmList cuts a result list into batches no larger than
 * Utilities.GetMaxDegreeOfParallelThread() and moves items from the hundred-and-first on into
 * _PendingAlarmItems. Before a search, ValidSectionSearchRequest checks the dates and the camera
 * selection; cancellation trips _CancelTokenPastEventTab, which the batch loop and its work items
 * poll, and then ends each server search session.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region Method
        /// <summary>
        /// During HandlerGetAlarmPastEvent will hide the progress bar after finish get SearchResult from server api
        /// </summary>
        /// <param name="searchResult"></param>
        private void OpenThreadGetAlarmPastEventTab(List<AlarmItemResult> searchResult)
        {
            try
            {
                // A null or empty batch returns at once with the busy flag cleared, so no
                // CountdownEvent with a zero count is ever created.
                if (searchResult == null || searchResult.Count == 0)
                {
                    _IsGettingAlarmPastEvent = false; 
                    return;
                }
                _IsGettingAlarmPastEvent = true;
                var totalItems = searchResult.Count;

                // The countdown starts at the batch size, and every index signals it exactly once:
                // directly when skipped, or in the work item's finally block. That lets Wait below
                // return even when items are cancelled or throw.
                using (CountdownEvent countdown = new CountdownEvent(totalItems))
                {
                    // The token is read once here; a later Cancel on _CancelTokenPastEventTab is
                    // still seen through this copy by the loop and by every queued work item.
                    CancellationToken token = _CancelTokenPastEventTab.Token;

                    for (int i = 0; i < totalItems; i++)
                    {
                        // Once cancelled or stopped, the remaining indexes are not queued, but
                        // each one still signals so the count reaches zero. For example, with 10
                        // items and a cancel after 3 are queued, 7 signals happen here.
                        if (token.IsCancellationRequested || !_IsPastEventThreadRunning)
                        {
                            countdown.Signal();
                            continue;
                        }
                        // Copies of the loop variable and item are taken because the lambda runs
                        // later on a pool thread, and a captured i would by then hold a later
                        // value.
                        var index = i;
                        var item = searchResult[i];
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            try
                            {
                                // The check is repeated inside the work item because cancellation
                                // can occur between queuing and the moment a pool thread picks the
                                // item up.
                                if (token.IsCancellationRequested || !_IsPastEventThreadRunning)
                                    return;
                                // The batch position travels as the entry key and later becomes
                                // the string key in _LocalAlarmPastEventThread, for example "0",
                                // "1", "2".
                                GetAlarmPastEventMultiThread(new DictionaryEntry() { Key = (object)index, Value = (object)item });
                            }
                            finally
                            {
                                countdown.Signal();
                            }
                        });
                    }
                    // This blocks the calling thread until every item has signalled, and it must
                    // finish before the using block disposes the countdown, so no work item
                    // signals a disposed event.
                    countdown.Wait();
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The busy flag is cleared on every exit path, including after a logged exception.
                _IsGettingAlarmPastEvent = false; 
            }
        }

        /// <summary>
        /// Handler each Alarm thread get Alarm item.
        /// It will call api to get thumbnail and convert AlarnResponse to AlarmItemViewModel
        /// </summary>
        /// <param name="dictionaryEntry"></param>
        private void GetAlarmPastEventMultiThread(DictionaryEntry dictionaryEntry)
        {
            // A stopped past-event run makes this item produce nothing, so no entry is added to
            // _LocalAlarmPastEventThread.
            if (!_IsPastEventThreadRunning) return; 
            AlarmItemResult alarmResponse = (AlarmItemResult)dictionaryEntry.Value; //as object
            var serverName = alarmResponse.MultiAIServerName;
            ThumbnailResponse thumbnailResponse = null;
            ThumbnailResponse registeredThumbnailResponse = null;
            // AlarmType is compared with the lowercased enum names, so "vca" and "accesscontrol"
            // alarms skip the thumbnail lookup entirely and get null thumbnails.
            if (!Constants.SystemType.VCA.ToString().ToLower().Equals(alarmResponse.AlarmType) && !Constants.SystemType.AccessControl.ToString().ToLower().Equals(alarmResponse.AlarmType))
            {
                // The thumbnail type defaults to Vehicle, becomes LPR for an "lpr" AlarmType, and
                // is then overridden by the rules below.
                var alarmType = Constants.SystemType.Vehicle;
                if (Constants.SystemType.LPR.ToString().ToLower().Equals(alarmResponse.AlarmType))
                {
                    alarmType = Constants.SystemType.LPR;
                }
                // The first SystemType whose lowercased name appears anywhere in the lowercased
                // AlarmName wins, in enum declaration order. For example, an AlarmName containing
                // "face" selects Face if no earlier member name matches.
                foreach (Constants.SystemType item in Enum.GetValues(typeof(Constants.SystemType)))
                {
                    if (!string.IsNullOrEmpty(alarmResponse.AlarmName) && alarmResponse.AlarmName.ToLower().Contains(item.ToString().ToLower()))
                    {
                        alarmType = item;
                        break;
                    }
                }
                // This exact listed-alarm name forces Face no matter what the name scan chose.
                if (alarmResponse.AlarmType == "listed-alarm" && !string.IsNullOrEmpty(alarmResponse.AlarmName) && alarmResponse.AlarmName == "Registered face detection")
                {
                    alarmType = Constants.SystemType.Face;
                }
                if (alarmResponse.DetectedThumbnail != null)
                {
                    // The shared log dictionary is passed by ref, so every pool thread writes into
                    // the same _LogMultiThreadGetThumbnailPastEvent instance.
                    thumbnailResponse = GetThumbailResponse(alarmResponse.DetectedThumbnail, ref _LogMultiThreadGetThumbnailPastEvent, serverName, alarmType);
                }
                // The registered thumbnail is fetched only for Face; for every other type the
                // registered response stays null.
                if (alarmResponse.RegisteredThumbnail != null && alarmType == Constants.SystemType.Face)
                {
                    registeredThumbnailResponse = GetThumbailResponse(alarmResponse.RegisteredThumbnail, ref _LogMultiThreadGetThumbnailPastEvent, serverName, alarmType);
                }

            }

            // A null from CreateAlarmItem means conversion failed or threw; such items are dropped
            // and never reach the dictionary.
            AlarmItemViewModel item2 = CreateAlarmItem(alarmResponse, thumbnailResponse, registeredThumbnailResponse);
            if (item2 != null)
            {
                UpdateDetailAlarmItem(item2); // Set up Command Template Detail Datagrid

                // TryAdd keeps the first value for a key, so a repeated index would not replace an
                // item already stored.
                _LocalAlarmPastEventThread.TryAdd(dictionaryEntry.Key.ToString(), item2); // keep converted AlarmItemViewModel in memory
            }
        }


        /// <summary>
        /// Convert AlarmItemResult model to AlarmItemViewModel for UI data-binding by alarm type
        /// </summary>
        /// <param name="alarmResponse"></param>
        /// <param name="thumbnailResponse"></param>
        /// <param name="registeredThumbnailResponse"></param>
        /// <returns></returns>
        protected virtual AlarmItemViewModel CreateAlarmItem(AlarmItemResult alarmResponse, ThumbnailResponse thumbnailResponse, ThumbnailResponse registeredThumbnailResponse)
        {
            AlarmItemViewModel alarmItemResult = null;
            try
            {
                if (alarmResponse == null) return alarmItemResult;
                DateTime alarmDatetime = DateTime.Now;
                // The text must match "yyyy-MM-dd HH:mm:ss.fff" exactly, for example "2000-01-31
                // 13:05:09.123"; a value without milliseconds does not match this format.
                DateTime.TryParseExact(alarmResponse.AlarmDatetime, "yyyy-MM-dd HH:mm:ss.fff", null, DateTimeStyles.None, out alarmDatetime);
                // The parsed value is kept unconverted as DateTimeToUtc, and only the display
                // value goes through the server-time conversion.
                var dateTimeToUTC = alarmDatetime;
                alarmDatetime = Utilities.ConvertUTCTimeToServerTime(alarmDatetime);

                alarmItemResult = EventSearchConvertor.CreateAlarmItem(alarmResponse, thumbnailResponse, alarmDatetime, null);
                alarmItemResult.DateTimeToUtc = dateTimeToUTC;

                if (alarmItemResult == null) return null;
                alarmItemResult.CameraInfo = ConvertToCameraInfo(alarmResponse.CameraId, alarmResponse.ServerId);
                // The status, comment and image handling applies only to alarms that are neither
                // VCA nor AccessControl. Those two keep whatever EventSearchConvertor set.
                if (!Constants.SystemType.VCA.ToString().ToLower().Equals(alarmResponse.AlarmType) && !Constants.SystemType.AccessControl.ToString().ToLower().Equals(alarmResponse.AlarmType))
                {
                    alarmItemResult.HasDetectedImage = false;
                    // Only the three known flags map to a status; any other flag leaves Status as
                    // the convertor set it.
                    switch (alarmResponse.NotificationConfirmedFlag)
                    {
                        case "unchecked":
                            alarmItemResult.Status = Resources.AlarmStatusNew;
                            break;
                        case "viewed":
                            alarmItemResult.Status = Resources.Viewed;
                            break;
                        case "checked":
                            alarmItemResult.Status = Resources.Dismissed;
                            break;
                    }

                    alarmItemResult.InitComment(alarmResponse.Comment);
                    // A registered image is applied only when the response carries a non-empty
                    // base64 thumbnail, and that also marks the item as having an image rather
                    // than a feature.
                    if (registeredThumbnailResponse != null && registeredThumbnailResponse.ResultBody != null && !string.IsNullOrEmpty(registeredThumbnailResponse.ResultBody.ThumbnailImage))
                    {
                        alarmItemResult.BitmapRegistered = BaseViewModel.Base64ToImage(registeredThumbnailResponse.ResultBody.ThumbnailImage);
                        alarmItemResult.Base64Registered = registeredThumbnailResponse.ResultBody.ThumbnailImage;
                        alarmItemResult.IsRegisteredImage = true;
                        alarmItemResult.IsRegisteredImageEmpty = false;
                        alarmItemResult.IsRegisteredFeature = false;
                    }

                    if (thumbnailResponse != null && thumbnailResponse.ResultBody != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.ThumbnailImage))
                    {
                        alarmItemResult.BitmapDetection = BaseViewModel.Base64ToImage(thumbnailResponse.ResultBody.ThumbnailImage);
                        alarmItemResult.Base64Detection = thumbnailResponse.ResultBody.ThumbnailImage;
                        // HasDetectedImage becomes true only if the base64 text actually decodes
                        // to an image, not merely because the text is present.
                        if (alarmItemResult.BitmapDetection != null) alarmItemResult.HasDetectedImage = true;
                        alarmItemResult.ThumbnailResponseData = thumbnailResponse;
                    }

                    // When no usable detection image exists, the bundled no-image bitmap is shown
                    // and the base64 copy is set to empty.
                    if (!alarmItemResult.HasDetectedImage)
                    {
                        alarmItemResult.BitmapDetection = BaseViewModel.BitmapToImageSource(Resources.noimage_light_60x60_transparent);
                        alarmItemResult.Base64Detection = string.Empty;
                    }
                }

                // The OCR label falls back to the resource title when the user has not set a
                // display name.
                var ocrTitle = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;// Get OCR Code Tiltle from user config
                alarmItemResult.OCRTitleDisplay = string.Format(Resources.RegisterOCRTitle, ocrTitle);
                // When the user's language is not in AppConstant.Language, languageCode stays null
                // and the else branch formats normally.
                AppConstant.Language.TryGetValue(DraroDexFactory.CurrentUser.Language, out string languageCode); // Get code from user language
                // For ar-SA the text is built by placing the title before the Arabic-formatted
                // resource, instead of inserting it with string.Format.
                if (languageCode == "ar-SA") // Arabic Format
                {
                    var displayTextResearchOCR = Utilities.ArabicFomatString(Resources.DisplayTextResearchOCR);
                    alarmItemResult.DisplayTextResearchOCR = $"{ocrTitle} {displayTextResearchOCR}";
                }
                else
                {
                    alarmItemResult.DisplayTextResearchOCR = string.Format(Resources.DisplayTextResearchOCR, ocrTitle);
                }

                alarmItemResult.MultiAIServerIp = alarmResponse.MultiAIServerIp;
                alarmItemResult.MultiAIServerName = alarmResponse.MultiAIServerName;

                // These flags are reset before the switch, so only the branch that matches
                // EventType turns any of them on.
                alarmItemResult.IsPeopleAlarmItem = false;
                alarmItemResult.IsFaceAlarmItem = false;
                alarmItemResult.IsVehicleAlarmItem = false;
                alarmItemResult.IsVehicleRegistered = false;
                alarmItemResult.IsFaceRegistered = false;
                alarmItemResult.IsLPRAlarmItem = false;
                alarmItemResult.IsLPRResearch = false;
                alarmItemResult.IsLPRRegistered = false;
                alarmItemResult.IsOCRRegistered = false;
                alarmItemResult.IsOCRResearch = false;
                alarmItemResult.IsContainerRegistered = false;
                alarmItemResult.IsContainerResearch = false;

                alarmItemResult.IsPeopleSearchExactlyPhoto = false;
                alarmItemResult.IsPeopleSearchPhoto = false;
                alarmItemResult.IsPeopleSearchAttribute = false;
                switch (alarmItemResult.EventType)
                {
                    case Constants.SystemType.People:
                        // Set People Search Attribute button icon
                        if (CameraSearchModel != null)
                        {
                            // Photo support is looked up only when the camera search model exists;
                            // otherwise HasCameraSupportPhoto keeps its prior value.
                            alarmItemResult.HasCameraSupportPhoto = CameraSearchModel.GetSupportPhotoByCameraId(alarmItemResult.CameraInfo.CameraID, alarmItemResult.EventType.ToString());
                        }
                        alarmItemResult.IsPeopleAlarmItem = true;
                        alarmItemResult.IsPeopleRegistered = HasPeoplewatchlistPermission;
                        // Exact photo search needs all three: a non-empty ObjectID, a camera that
                        // supports photos, and a thumbnail accepted by
                        // SettingPeopleSearchExactlyPhotoButton. If any is missing, both photo
                        // buttons stay off.
                        alarmItemResult.IsPeopleSearchExactlyPhoto = !string.IsNullOrEmpty(alarmItemResult.ObjectID) && alarmItemResult.HasCameraSupportPhoto && SettingPeopleSearchExactlyPhotoButton(thumbnailResponse); // For People Tab
                        alarmItemResult.IsPeopleSearchPhoto = alarmItemResult.IsPeopleSearchExactlyPhoto; // After compare thumbnail success => Enable People Search Photo button
                        // The attribute button title switches to the V2 text whenever photo search
                        // is enabled.
                        alarmItemResult.PeopleSearchAttributeTitle = alarmItemResult.IsPeopleSearchPhoto ? Resources.DisplayPeopleSearchAttributeV2 : Resources.DisplayPeopleSearchAttribute;
                        break;
                    case Constants.SystemType.Face:
                        // Face search
                        alarmItemResult.IsFaceAlarmItem = true;
                        alarmItemResult.IsFaceRegistered = HasFacewatchlistPermission;
                        break;
                    case Constants.SystemType.Vehicle:
                        //vehicle search
                        alarmItemResult.IsVehicleAlarmItem = true;
                        alarmItemResult.IsVehicleRegistered = HasVehiclewatchlistPermission;
                        break;
                    case Constants.SystemType.LPR:
                        // LPR search
                        alarmItemResult.IsLPRAlarmItem = true;
                        // The LPR, Genesis and Container branches share one rule: searching again
                        // needs a plate number, and registering needs the watchlist permission as
                        // well.
                        alarmItemResult.IsLPRResearch = !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        alarmItemResult.IsLPRRegistered = HasLPRWatchlistPermission && !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        break;
                    // The Genesis type corresponds to the OCR filter, as shown by
                    // GetFilterControlStatus mapping OCRPastEventModel to it.
                    case Constants.SystemType.Genesis:
                        // OCR Search
                        alarmItemResult.IsOCRResearch = !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        alarmItemResult.IsOCRRegistered = HasOCRWatchlistPermission && !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        break;
                    case Constants.SystemType.Container:
                        // Container Search
                        alarmItemResult.IsContainerResearch = !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        alarmItemResult.IsContainerRegistered = HasContainerWatchlistPermission && !string.IsNullOrEmpty(alarmItemResult.PlateNumber);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure during conversion is logged with its full text, and the method
                // returns null instead of a partly filled item.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                alarmItemResult = null;
            }
            return alarmItemResult;
        }

        /// <summary>
        /// Get thumbnail from server api
        /// </summary>
        /// <param name="detectedThumbnailKey"></param>
        /// <param name="logMultiThreadGetThumbnail"></param>
        /// <param name="serverName"></param>
        /// <param name="thumbnailType"></param>
        /// <returns></returns>
        public ThumbnailResponse GetThumbailResponse(string detectedThumbnailKey, ref ConcurrentDictionary<string, StringBuilder> logMultiThreadGetThumbnail, string serverName, Constants.SystemType thumbnailType = Constants.SystemType.None)
        {
            try
            {
                var result = string.Empty;
                // Single backslashes are doubled only when the key has no doubled pair yet. For
                // example, a\b becomes a\\b, while a\\b is sent unchanged, so keys are never
                // doubled twice.
                if (!detectedThumbnailKey.Contains("\\\\"))
                    result = detectedThumbnailKey.Replace("\\", "\\\\");
                else
                    result = detectedThumbnailKey;
                GetThumbnailRequest getThumbnailRequest = new GetThumbnailRequest
                {
                    ThumbnailKey = result,
                    ThumbnailInfo = "on",
                };
                // The same by-ref log dictionary passed in by the caller goes on to the request
                // layer together with the server name and thumbnail type.
                var thumbResponse = RequestApi.GetInstance().GetThumbnailMultiThread(getThumbnailRequest, ref logMultiThreadGetThumbnail, serverName, thumbnailType);
                // Only a response whose status text is exactly "true" and that carries a result
                // body counts as success; anything else, including a null key that throws above,
                // yields null.
                if (thumbResponse != null && thumbResponse.StatusBody != null && "true".Equals(thumbResponse.StatusBody.Status) && thumbResponse.ResultBody != null)
                {
                    return thumbResponse;
                }
                return null;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
        #region Thread Search past event helper method 
        /// <summary>
        /// Splits a result list into groups for parallel processing, moves the overflow into
        /// _PendingAlarmItems, and returns the groups.
        /// </summary>
        protected List<List<AlarmItemResult>> SeparateAlarmList(List<AlarmItemResult> inputList)
        {
            var resultSubGrDatagrid = new List<List<AlarmItemResult>>();
            if (inputList == null) return resultSubGrDatagrid;
            var currentItems = new List<AlarmItemResult>();
            int maxThread = Utilities.GetMaxDegreeOfParallelThread();
            // When the list fits in one group, that same list instance is returned as the only
            // group, with no copy.
            if (inputList.Count <= maxThread)
            {
                resultSubGrDatagrid.Add(inputList);
                return resultSubGrDatagrid;
            }
            // i counts every input item, and partOfSeconds counts how many are in the group being
            // filled.
            int i = 0, partOfSeconds = 0;
            // With maxThread 4 and 10 items, the groups come out as 4, 4 and 2. With 150 items,
            // the first 100 form 25 groups of 4 and items 100 to 149 go to _PendingAlarmItems.
            foreach (var alarmItem in inputList)
            {
                if (partOfSeconds < (int)maxThread && i < 100)
                {
                    currentItems.Add(alarmItem);
                    partOfSeconds += 1;
                }
                else if (i < 100)
                {
                    // A full group is closed and a new one starts with the current item, so no
                    // group ever exceeds maxThread.
                    resultSubGrDatagrid.Add(currentItems);

                    currentItems = new List<AlarmItemResult>();
                    currentItems.Add(alarmItem);
                    partOfSeconds = 1;
                }
                else if (i == 100)
                {
                    // The hundred-and-first item closes the last group and starts the pending
                    // overflow; every item from here on bypasses the groups.
                    resultSubGrDatagrid.Add(currentItems);
                    currentItems = new List<AlarmItemResult>();
                    _PendingAlarmItems.Add(alarmItem);
                }
                else _PendingAlarmItems.Add(alarmItem);
                i++;
            }
            // A trailing partial group is added only when nothing is pending. When the list passed
            // 100 items, the last group was already added at the hundred-and-first item, so
            // currentItems is empty here.
            if (currentItems.Count > 0 && _PendingAlarmItems.Count == 0) resultSubGrDatagrid.Add(currentItems);
            return resultSubGrDatagrid;
        }
        #endregion
        protected bool ValidSectionSearchRequest()
        {
            // Custom dates must run forward and span at most 31 days: a 31-day range passes, but
            // 31.5 days is rejected. Quick-search dates skip this check.
            if (IsQuickSearchDate == false && (SearchTimePastEventModel.DateFrom > SearchTimePastEventModel.DateTo
                                               || (SearchTimePastEventModel.DateTo - SearchTimePastEventModel.DateFrom).TotalDays > 31))
            {
                MessageBoxHub.ShowBasicDialog(Resources.InvalidTimeRange, string.Empty, Constants.MessageLayoutType.OKLayout);
                return false;
            }

            // The camera check runs only after the date check passes, so the user sees at most one
            // dialog per attempt.
            if (IsValidCameraSearchRequest() == false)
                return false;
            return true;
        }
        /// <summary>
        /// Checks that every enabled filter has its app type ticked in the supported-camera list,
        /// and that at least one camera is ticked. It shows one dialog and returns false on the
        /// first problem.
        /// </summary>
        protected bool IsValidCameraSearchRequest()
        {
            var invalidSelectCamera = false;
            string message = string.Empty;
            string title = string.Empty;
            var _dictFilterStatus = GetFilterControlStatus();
            foreach (var item in _dictFilterStatus)
            {
                if (Convert.ToBoolean(item.Value))
                {
                    SupportedCameraModel validFilter = null;
                    // The match is on the lowercased enum name, for example Face against "face". A
                    // filter with no matching entry counts as invalid, the same as an unticked
                    // one.
                    validFilter = CameraSearchModel.SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(item.Key.ToString().ToLower()));
                    if (validFilter == null || (validFilter != null && validFilter.IsSupportedAppChecked == false))
                    {
                        invalidSelectCamera = true;
                        title = Resources.NoCameraFilterSelect;
                        // Each filter type picks its own message; a type without a case leaves the
                        // message empty but still marks the request invalid.
                        switch (item.Key)
                        {
                            case Constants.SystemType.Face:
                                message = Resources.NoFaceCameraSelectMessage;
                                break;
                            case Constants.SystemType.People:
                                message = Resources.NoPeopleCameraSelectMessage;
                                break;
                            case Constants.SystemType.Vehicle:
                                message = Resources.NoVehicleCameraSelectMessage;
                                break;
                            case Constants.SystemType.Aivmd:
                                message = Resources.NoAIVMDCameraSelectMessage;
                                break;
                            case Constants.SystemType.Sound:
                                message = Resources.NoSoundCameraSelectMessage;
                                break;
                            case Constants.SystemType.LPR:
                                message = Resources.LPRFilter;
                                break;
                            case Constants.SystemType.VCA:
                                message = Resources.NoVCACameraSelectMessage;
                                break;
                            case Constants.SystemType.AccessControl:
                                // 3rd Access Control
                                message = Resources.AccessControlFilter;
                                break;
                            case Constants.SystemType.Anomaly:
                                message = Resources.NoAnomalyCameraSelectMessage;
                                break;
                            case Constants.SystemType.Custom:
                                message = Resources.NoCustomCameraSelectMessage;
                                break;
                            case Constants.SystemType.Genesis:
                                message = string.Format(Resources.OCRFilter, DraroDexFactory.CurrentUser.OCRFilterDisplayName);
                                break;
                            case Constants.SystemType.Container:
                                message = Resources.NoContainerCameraSelectMessage;
                                break;
                            case Constants.SystemType.Occupancy:
                                message = Resources.NoOccupancyCameraSelectMessage;
                                break;
                            case Constants.SystemType.FreeText:
                                message = Resources.NoAIFreeTextCameraSelectMessage;
                                break;
                        }
                        // The loop stops at the first invalid filter that produced a message, so
                        // only that filter's text is shown.
                        if (!string.IsNullOrEmpty(message)) break;
                    }

                }
            }

            // The no-camera check replaces the message only when no filter problem was found
            // first. In that case the dialog title stays empty.
            var checkStatusAllCamera = CheckStatusAllCamera();
            if (!invalidSelectCamera && checkStatusAllCamera)
            {
                message = Resources.NoCameraFilterSelect;
                invalidSelectCamera = true;
            }
            if (invalidSelectCamera)
            {
                MessageBoxHub.ShowBasicDialog(message, string.Empty, Constants.MessageLayoutType.OKLayout, title);
            }
            return !invalidSelectCamera;
        }
        /// <summary>
        /// Returns true when no camera is ticked. On the live tab the server list stays empty, so
        /// the result is always true there.
        /// </summary>
        private bool CheckStatusAllCamera()
        {
            var status = true;
            List<ServerViewModel> servers = new List<ServerViewModel>();
            switch (SelectedTab)
            {
                case Constants.EventMonitorTabSelected.LiveEventTab:
                    break;
                case Constants.EventMonitorTabSelected.PastEventTab:
                    if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                        servers = CameraSearchModel.Servers.ToList();
                    break;
            }
            foreach (var item in servers)
            {
                foreach (var cameraInfoItem in item.CameraInfo)
                {
                    // A null IsChecked counts as unticked; the first ticked camera ends both
                    // loops.
                    if (cameraInfoItem.IsChecked.GetValueOrDefault())
                    {
                        status = false;
                        break;
                    }
                }
                if (!status) { break; }
            }
            return status;
        }

        /// <summary>
        /// The live tab yields an empty map. The past tab yields one entry per non-null filter
        /// model, keyed by the type the filtering code checks against.
        /// </summary>
        public virtual Dictionary<Constants.SystemType, bool> GetFilterControlStatus()
        {
            var result = new Dictionary<Constants.SystemType, bool>();
            switch (SelectedTab)
            {
                case Constants.EventMonitorTabSelected.LiveEventTab:
                    break;
                case Constants.EventMonitorTabSelected.PastEventTab:
                    if (FacePastEventModel != null) result.Add(Constants.SystemType.Face, FacePastEventModel.IsOnFilter);
                    if (PeoplePastEventModel != null) result.Add(Constants.SystemType.People, PeoplePastEventModel.IsOnFilter);
                    if (VehiclePastEventModel != null) result.Add(Constants.SystemType.Vehicle, VehiclePastEventModel.IsOnFilter);
                    if (AIVMDPastEventModel != null) result.Add(Constants.SystemType.Aivmd, AIVMDPastEventModel.IsOnFilter);
                    if (SoundPastEventModel != null) result.Add(Constants.SystemType.Sound, SoundPastEventModel.IsOnFilter);
                    if (LPRPastEventModel != null) result.Add(Constants.SystemType.LPR, LPRPastEventModel.IsOnFilter);
                    if (AnomalyPastEventModel != null) result.Add(Constants.SystemType.Anomaly, AnomalyPastEventModel.IsOnFilter);
                    if (CustomPastEventModel != null) result.Add(Constants.SystemType.Custom, CustomPastEventModel.IsOnFilter);
                    if (OCRPastEventModel != null) result.Add(Constants.SystemType.Genesis, OCRPastEventModel.IsOnFilter); // OCR
                    if (ContainerPastEventModel != null) result.Add(Constants.SystemType.Container, ContainerPastEventModel.IsOnFilter);// Container
                    if (OccupancyPastEventModel != null) result.Add(Constants.SystemType.Occupancy, OccupancyPastEventModel.IsOnFilter);// Occupancy
                    if (FreeTextPastEventModel != null) result.Add(Constants.SystemType.FreeText, FreeTextPastEventModel.IsOnFilter);// Free Text
                    break;
            }
            return result;
        }
        /// <summary>
        /// Does nothing when there is no result model. Otherwise it resets all counters and
        /// collections before refreshing the text, so the label reads "0 &lt;of&gt; 0", and then
        /// stops the background item thread.
        /// </summary>
        protected void ClearAlarmResultList()
        {
            if (PastEventResultModel != null)
            {
                DisplaySearchButtonCenterScreen(true);
                PastEventResultModel.IsVisiblePlaybackPanel = false;
                PastEventResultModel.CloseDetailAlarmItem(true);
                PastEventResultModel.ResultCount = 0;
                PastEventResultModel.TotalResultCount = 0;
                PastEventResultModel.TotalAIAlarm = 0;
                PastEventResultModel.TotalLPREvent = 0;
                PastEventResultModel.TotalVCAEvent = 0;
                PastEventResultModel.TotalAccessControlAlarm = 0;
                if (PastEventResultModel.AlarmResults != null)
                {
                    PastEventResultModel.AlarmResults.Clear();
                }
                if (PastEventResultModel.ClonedAlarmResults != null)
                {
                    PastEventResultModel.ClonedAlarmResults.Clear();
                }
                if (PastEventResultModel.ListAlarmModelResult != null)
                {
                    PastEventResultModel.ListAlarmModelResult.Clear();
                }
                UpdateResultSearchContent(PastEventResultModel.ResultCount, PastEventResultModel.TotalResultCount);
                StopThreadGetAlarmBackground();
            }
        }
        public void UpdateResultSearchContent(int resultCount, int totalResultCount)
        {
            // Invoke runs the update on the UI thread and waits for it, so the caller may be any
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Above 5000 total, the label shows "result/total" only when continuing past 5000.
                // For example, 6000 of 12000 shows "6000/12000", while 4800 of 12000 shows
                // "4800/5000+". At or below 5000 it reads "120 <of> 300".
                if (totalResultCount > 5000) // Until get up to 5000 result -> show results/total
                {
                    PastEventResultModel.ResultSearchContent = (_IsContinueSearch && resultCount > 5000) ?
                        string.Format("{0}/{1}", resultCount, totalResultCount) : string.Format("{0}/{1}+", resultCount, 5000);
                }
                else
                    PastEventResultModel.ResultSearchContent = string.Format("{0} {1} {2}", resultCount, Resources.OfResult, totalResultCount);
            });
        }

        /// <summary>
        ///     In case a search session was created on a remote server, this will cancel it.
        /// </summary>
        /// <param name="isCancelClicked">
        ///     Indicates if search request cancellation occurred because the user clicked the
        ///     cancel button.
        /// </param>
        /// <returns></returns>
        protected async Task CancelSearchAlarmRequestAsync(bool isCancelClicked = false)
        {
            try
            {
                // The local token is cancelled first, so queued thumbnail work stops before the
                // slower server requests start.
                CancelPendingOperations();
                await CancelServerSessionsAsync().ConfigureAwait(false);
            }
            finally
            {
                // The cancellation state is updated even if a server cancel throws.
                UpdateCancellationState(); 
            }
        }

        private void CancelPendingOperations()
        {
            try
            {
                // Cancel on a source that has already been disposed throws
                // ObjectDisposedException, which is treated as already cancelled.
                _CancelTokenPastEventTab?.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // Already disposed, ignore
            }
        }

        private async Task CancelServerSessionsAsync()
        {
            if (_SessionIDByAIServer == null || _SessionIDByAIServer.Count == 0)
                return;

            // Create a list of tasks for each server session
            var sessionsToCancel = _SessionIDByAIServer
                .Where(kvp => !string.IsNullOrEmpty(kvp.Key) && !string.IsNullOrEmpty(kvp.Value))
                .ToList();

            if (sessionsToCancel.Count == 0)
                return;

            // Process all cancellations in parallel
            var cancelTasks = sessionsToCancel
                .Select(kvp => CancelServerSessionAsync(kvp.Key, kvp.Value))
                .ToList();

            // All servers are contacted at once; each task catches its own errors, so one failing
            // server does not fault WhenAll.
            await Task.WhenAll(cancelTasks).ConfigureAwait(false);
        }

        private async Task CancelServerSessionAsync(string serverName, string sessionId)
        {
            try
            {
                var cancelRequest = new CancelSearchThumbnailRequest
                {
                    search_session_id = sessionId
                };

                var cancelResponse = await SendCancelRequestAsync(serverName, cancelRequest)
                    .ConfigureAwait(false);

                // A session is removed only when some response came back, so a session that failed
                // or returned nothing stays listed for a later cancel.
                if (cancelResponse != null)
                {
                    _SessionIDByAIServer.TryRemove(serverName, out _);
                }
            }
            catch (Exception ex)
            {
                // Log error but don't throw - we want other cancellations to continue
                Utilities.WriteLogException(ex.Message, $"CancelServerSessionAsync:{serverName}");
            }
        }

        private async Task<BaseResponse> SendCancelRequestAsync(
            string serverName,
            CancelSearchThumbnailRequest cancelRequest)
        {
            // The DraroDex API mode has an async sender; the other mode is synchronous and runs on
            // the thread pool so that it does not block the caller.
            var communicationMode = Utilities.GetNetworkCommunicationMode();

            // Both branches return a BaseResponse, and CancelServerSessionAsync treats any
            // non-null result as a completed cancel.
            if (communicationMode == CommunicationMode.DraroDexApi)
            {
                return await SendDraroDexCancelRequestAsync(serverName, cancelRequest)
                    .ConfigureAwait(false);
            }
            else
            {
                // Wrap synchronous call in Task.Run
                return await Task.Run(() =>
                    RequestApi.GetInstance().CancelThumbnailSearchResult(cancelRequest, serverName))
                    .ConfigureAwait(false);
            }
        }

        #endregion
    }
}
