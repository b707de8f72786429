/*
 * Builds thumbnails for search hits on worker threads and files finished thumbnails into the
 * shared `ResultSearch` groups. `GetThumbnailMultiThread(list)` clears a shared concurrent map and
 * calls `OpenThreadGetThumbnail`. That method queues one thread-pool callback per hit; each
 * callback runs `CreateAIThumbnail`, which gets image data from the server (or builds it in local
 * mode) and passes it to `CreateThumbnailItem` for the type-specific model, stored under the hit's
 * index. The two `LoadThumbnail...` methods append a list of thumbnails to
 * `ResultSearch.ListThumbnailResult`, either grouped by hour or in a single group, stopping at the
 * global and per-group caps and then renumbering `ItemIndex`. Work is coordinated through the
 * shared flags `_IsGettingThumbnail`, `_IsGettingAdvancedThumbnail` and `_ExceedSearchMaxConfig`
 * and through `_CancelTokenSource`.
 */
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Appends thumbnails to hour groups and returns how many were added. `thumbnailObjects`
        /// must hold at least one item, because its first element seeds the cached group.
        /// Consecutive items in the same hour go straight into the cached group; any other hour is
        /// looked up among all groups before a new group is created. The method stops on
        /// cancellation or when a cap is reached.
        /// </summary>
        private int LoadThumbnailByDescendingOrAcendingSort(CancellationToken token , List<BaseThumbnail> thumbnailObjects )
        {
            // Formatting with minutes fixed to 00 and parsing back truncates the time to the hour,
            // so 14:37:52.250 becomes 14:00:00 on the same day. This truncated value is the key
            // that `DateItem` is compared against.
            DateTime dateKey = DateTime.ParseExact(thumbnailObjects[0].DateThumbnailItem.ToString("yyyy-MM-dd HH:00", CultureInfo.InvariantCulture), "yyyy-MM-dd HH:00", CultureInfo.InvariantCulture);

            // The group for the first item's hour may already exist from an earlier batch; it is
            // null otherwise.
            var thumbnailSearchItem = ResultSearch.ListThumbnailResult.FirstOrDefault(a => a.DateItem.Equals(dateKey));
            int totalProcessItems = 0;
            // This running total counts thumbnails already in every group, so the global cap
            // covers earlier batches as well as this one.
            int sumAllThumbnailItemResult = ResultSearch.ListThumbnailResult.Sum(a => a.ListThumbnail.Count);

            foreach (var itemThumbnail in thumbnailObjects)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // The global cap is skipped while `_IsContinueSearch` is set; the relevance loader
                // has no such bypass. Items after the break are neither added nor counted in the
                // return value.
                if (sumAllThumbnailItemResult >= _NumberMaxResultConfig && !_IsContinueSearch)
                {
                    // The exceed flag is raised and both busy flags are cleared, so the fetch
                    // loops in this file stop queuing and return.
                    this._ExceedSearchMaxConfig = true;
                    this._IsGettingAdvancedThumbnail = false;
                    this._IsGettingThumbnail = false;
                    break;
                }

                DateTime dateKeyTmp = DateTime.ParseExact(itemThumbnail.DateThumbnailItem.ToString("yyyy-MM-dd HH:00", CultureInfo.InvariantCulture), "yyyy-MM-dd HH:00", CultureInfo.InvariantCulture);

                // Fast path: the item falls in the same hour as the cached group.
                if (thumbnailSearchItem != null && dateKey.Equals(dateKeyTmp))
                {
                    // Per-group cap: a full group ends the whole load, not just this hour.
                    if (thumbnailSearchItem.ListThumbnail.Count >= Utilities.GetMaxSearhResult())
                    {
                        this._ExceedSearchMaxConfig = true;
                        this._IsGettingAdvancedThumbnail = false;
                        this._IsGettingThumbnail = false;
                        break;
                    }
                    thumbnailSearchItem.ListThumbnail.Add(itemThumbnail);
                }
                else
                {
                    // The hour differs from the cached group. An existing group for that hour is
                    // reused, so items that return to an earlier hour join it instead of creating
                    // a duplicate group.
                    var addingThumbnailItem = ResultSearch.ListThumbnailResult.FirstOrDefault(x => x.DateItem.Equals(dateKeyTmp));
                    // The cached group is left unchanged here, so the next item in the cached hour
                    // still takes the fast path.
                    if (addingThumbnailItem != null)
                    {
                        if (addingThumbnailItem.ListThumbnail.Count >= Utilities.GetMaxSearhResult())
                        {
                            this._ExceedSearchMaxConfig = true;
                            this._IsGettingAdvancedThumbnail = false;
                            this._IsGettingThumbnail = false;
                            break;
                        }
                        addingThumbnailItem.ListThumbnail.Add(itemThumbnail);
                    }
                    else
                    {
                        // Before a new group is opened, the load stops if the previously cached
                        // group is full, even though the new item would go to a new group.
                        if (thumbnailSearchItem != null && thumbnailSearchItem.ListThumbnail.Count >= Utilities.GetMaxSearhResult())
                        {
                            this._ExceedSearchMaxConfig = true;
                            this._IsGettingAdvancedThumbnail = false;
                            this._IsGettingThumbnail = false;
                            break;
                        }
                        // The new group becomes the cached one and is appended at the end of the
                        // list, so group order follows the order in which hours first appear in
                        // the input.
                        dateKey = dateKeyTmp;
                        thumbnailSearchItem = new ThumbnailSearchItem { DateItem = dateKey };
                        thumbnailSearchItem.ListThumbnail.Add(itemThumbnail);
                        ResultSearch.ListThumbnailResult.Add(thumbnailSearchItem);
                    }
                }
                // Both counters advance only for items that were actually added.
                sumAllThumbnailItemResult++;
                totalProcessItems++;
            }

            // `ItemIndex` is renumbered over every group in list order, including thumbnails from
            // earlier batches. For example, groups holding 3 and 2 thumbnails get 0, 1, 2 and 3,
            // 4. A null `ListThumbnail` is skipped and uses no numbers.
            if (ResultSearch.ListThumbnailResult != null)
            {
                var stack = 0;
                foreach (var resultGroupbyDateResponse in ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail))
                {
                    if (resultGroupbyDateResponse == null)
                    {
                        continue;
                    }

                    foreach (var thumb in resultGroupbyDateResponse)
                    {
                        thumb.ItemIndex = stack;
                        stack += 1;
                    }
                }
            }
            return totalProcessItems;
        }

        /// <summary>
        /// Appends thumbnails to a single group with no date grouping and returns how many were
        /// added, keeping the input order. The same caps, flags and renumbering apply as in the
        /// hour-based loader, except that the global cap cannot be bypassed.
        /// </summary>
        private int LoadThumbnailByRelevanceSort(CancellationToken token, List<BaseThumbnail> thumbnailObjects)
        {
            // The first existing group is reused whatever its `DateItem` is, so every thumbnail
            // lands in one group.
            ThumbnailSearchItem thumbnailSearchItem = null;
            if (ResultSearch.ListThumbnailResult.Count > 0)
            {
                thumbnailSearchItem = ResultSearch.ListThumbnailResult[0];
            }

            int totalProcessItems = 0;
            int sumAllThumbnailItemResult = ResultSearch.ListThumbnailResult.Sum(a => a.ListThumbnail.Count);
          
            foreach (var itemThumbnail in thumbnailObjects)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // Unlike the hour-based loader, `_IsContinueSearch` does not lift this cap.
                if (sumAllThumbnailItemResult >= _NumberMaxResultConfig)
                {
                    this._ExceedSearchMaxConfig = true;
                    this._IsGettingAdvancedThumbnail = false;
                    this._IsGettingThumbnail = false;
                    break;
                }

                if (thumbnailSearchItem != null)
                {
                    if (thumbnailSearchItem.ListThumbnail.Count >= Utilities.GetMaxSearhResult())
                    {
                        this._ExceedSearchMaxConfig = true;
                        this._IsGettingAdvancedThumbnail = false;
                        this._IsGettingThumbnail = false;
                        break;
                    }
                    thumbnailSearchItem.ListThumbnail.Add(itemThumbnail);
                }
                else
                {
                    // `DateTime.MinValue` stands in for the hour key because this group is not
                    // keyed by time.
                    thumbnailSearchItem = new ThumbnailSearchItem { DateItem = DateTime.MinValue };
                    thumbnailSearchItem.ListThumbnail.Add(itemThumbnail);

                    // The cap is checked after the first item is added. If `GetMaxSearhResult`
                    // returns 1 or less, the new group is not appended and the load stops without
                    // counting this item.
                    if (thumbnailSearchItem.ListThumbnail.Count >= Utilities.GetMaxSearhResult())
                    {
                        this._ExceedSearchMaxConfig = true;
                        this._IsGettingAdvancedThumbnail = false;
                        this._IsGettingThumbnail = false;
                        break;
                    }
                    ResultSearch.ListThumbnailResult.Add(thumbnailSearchItem);
                }
                sumAllThumbnailItemResult++;
                totalProcessItems++;
            }


            // This is the same sequential renumbering as in the hour-based loader.
            if (ResultSearch.ListThumbnailResult != null)
            {
                var stack = 0;
                foreach (var resultGroupbyDateResponse in ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail))
                {
                    if (resultGroupbyDateResponse == null)
                    {
                        continue;
                    }

                    foreach (var thumb in resultGroupbyDateResponse)
                    {
                        thumb.ItemIndex = stack;
                        stack += 1;
                    }
                }
            }
           
            return totalProcessItems;
        }

        /// <summary>
        /// Queues one thread-pool callback per search hit and blocks until the last callback
        /// finishes. The captured `toProcess` count is shared by every callback and decremented
        /// with `Interlocked`. Whichever callback brings it to zero clears `_IsGettingThumbnail`
        /// and sets the event that the final wait blocks on.
        /// </summary>
        private void OpenThreadGetThumbnail(List<ThumbnailItemResult> searchResult)
        {
            int toProcess = searchResult.Count;
         
            // With an empty list, nothing is queued and the busy flag is cleared at once, so the
            // caller's polling loop ends immediately.
            if (toProcess <= 0)
            {
                _IsGettingThumbnail = false;
                return;
            }

            // The busy flag is set before any work is queued, so `GetThumbnailMultiThread` polls
            // it until the work completes.
            _IsGettingThumbnail = true;

            // The event is disposed when this block exits, either after the wait or on an early
            // return. Callbacks that are still queued may then run against a closed handle, which
            // is why they check `IsClosed`.
            using (var resetEvent = new ManualResetEvent(false))
            {
                for (var stack = 0; stack <= toProcess - 1; stack += 1)
                {
                    // Queuing stops as soon as a cancel or stop is seen, and the method returns
                    // without waiting. Callbacks queued earlier still run and decrement the count.
                    if (_CancelTokenSource.IsCancellationRequested || !this._IsGettingAdvancedThumbnail)
                    {
                        _IsGettingThumbnail = false;
                        return;
                    }

                    var item = searchResult[stack];
                    // The entry pairs the hit with its position, so results can be reordered by
                    // index after they finish out of order.
                    var dEntry = new System.Collections.DictionaryEntry()
                    {
                        Key = stack,
                        Value = item
                    };

                    // The cancellation token is passed as the work-item state and cast back inside
                    // the callback.
                    ThreadPool.QueueUserWorkItem(x =>
                    {
                        // The check is repeated inside the callback because cancellation or a stop
                        // may happen between queuing and running.
                        if (((CancellationToken)x).IsCancellationRequested || !_IsGettingAdvancedThumbnail)
                        {
                            if (Interlocked.Decrement(ref toProcess) == 0)
                            {
                                _IsGettingThumbnail = false;
                                if (!resetEvent.SafeWaitHandle.IsClosed)
                                {
                                    resetEvent.Set();
                                }
                            }
                            return;
                        }
                        
                        // The handle's closed state is read at call time; the worker returns at
                        // once if the event is already closed.
                        GetThumbnailMultiThread(dEntry, resetEvent.SafeWaitHandle.IsClosed);
                        // Only the callback that brings the shared count to zero clears the busy
                        // flag and releases the waiter. Callbacks that return early on
                        // cancellation decrement the count the same way.
                        if (Interlocked.Decrement(ref toProcess) == 0)
                        {
                            _IsGettingThumbnail = false;

                            // Set is skipped when the handle is already closed, because calling
                            // Set on a disposed event throws.
                            if (resetEvent.SafeWaitHandle.IsClosed)
                            {
                                return;
                            }
                            

                            resetEvent.Set();
                        }

                    }, _CancelTokenSource.Token);
                }
                // Wait for all callbacks to complete
                resetEvent.WaitOne();
            }
        }

        
        
        /// <summary>
        /// Returns this batch's thumbnails in search-result order. Hits that failed or produced no
        /// thumbnail are missing, so the list can be shorter than `searchResult`.
        /// </summary>
        private List<BaseThumbnail> GetThumbnailMultiThread(List<ThumbnailItemResult> searchResult)
        {
            var thumbnailResults = new List<BaseThumbnail>();
            // The map is cleared first so that entries from a previous batch cannot mix in, since
            // keys restart at 0 for each batch.
            _LocalMultiThreadThumbnails.Clear();

            OpenThreadGetThumbnail(searchResult);
          
            // Polls every 500 ms until the busy flag is cleared by the last callback or by an
            // early stop.
            while (_IsGettingThumbnail)
            {
                Thread.Sleep(500);
            }

            // Results are read from a shared concurrent map that is cleared at the start of each
            // call, so only this batch's thumbnails are returned. They are ordered by their index,
            // which keeps the order of the search result.
            thumbnailResults.AddRange(_LocalMultiThreadThumbnails.OrderBy(p => p.Key).Select(p => p.Value));

            // The request log filled by the per-item requests is cleared after each batch.
            if (_LogGetThumbnailForMultiThread != null) _LogGetThumbnailForMultiThread.Clear();

            return thumbnailResults;
        }

        /// <summary>
        /// Builds one thumbnail and stores it under its index. Any exception is logged and
        /// swallowed, so one failing hit only leaves a gap in the keys and does not stop the batch.
        /// </summary>
        private void GetThumbnailMultiThread(System.Collections.DictionaryEntry dictionaryEntry, bool safeWaitHandleClosed)
        {
            try
            {
                if (!_IsGettingAdvancedThumbnail|| safeWaitHandleClosed)
                {
                    return;
                }
           

                var item = (ThumbnailItemResult) dictionaryEntry.Value;

                BaseThumbnail thumbnail = CreateAIThumbnail(item);
                if (thumbnail != null)
                {
                    // Null thumbnails are not stored; `TryAdd` keeps the first value for a key,
                    // and each index is queued only once per batch.
                    _LocalMultiThreadThumbnails.TryAdd((int)dictionaryEntry.Key, thumbnail);
                }
            }
            catch (Exception error)
            {
                Utilities.WriteLogException(error.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Gets image data for one hit and builds its thumbnail model. Returns null when the work
        /// was cancelled or a request error was flagged, and in every case where
        /// `CreateThumbnailItem` returns null.
        /// </summary>
        private BaseThumbnail CreateAIThumbnail(ThumbnailItemResult item)
        {
            // With a null provider, parsing uses the current culture. On failure `d` is
            // `DateTime.MinValue`, which is then converted like any other value.
            DateTime.TryParseExact(item.ShotDatetime, "yyyy-MM-dd HH:mm:ss.fff", null, DateTimeStyles.None, out var d);
            // The parsed value is kept before conversion and is later stored as `DateToUTC`, while
            // the converted value becomes the thumbnail's shot date.
            var dateToUTC = d;
            d = Utilities.ConvertUTCTimeToServerTime(d);

            var thumbnailKeyValue = string.Empty;
            var serverName = string.Empty;

            if (item.ThumbnailKey != null)
            {
                // Single backslashes are doubled unless the key already contains a doubled pair;
                // for example `a\b` becomes `a\\b`, while a key containing `\\` is sent unchanged.
                thumbnailKeyValue = !item.ThumbnailKey.Contains("\\\\")
                    ? item.ThumbnailKey.ToString().Replace("\\", "\\\\")
                    : item.ThumbnailKey;
            }

            if (item.MultiAIServerName != null)
            {
                serverName = item.MultiAIServerName;
            }

            Constants.SystemType systemTypeEnum = Constants.SystemType.None;
            // `SourceType` is matched case-insensitively against the enum names; with no match the
            // request carries `SystemType.None`.
            foreach (var enumMember in Enum.GetValues(typeof(Constants.SystemType)).Cast<Constants.SystemType>())
            {
                if (item.SourceType.ToLower().Equals(enumMember.ToString().ToLower()))
                {
                    systemTypeEnum = enumMember;
                    break;
                }
            }

            ThumbnailResponse thumbnailData = null;

            // Plate-image keys are used for LPR, Genesis and Container hits only when that type's
            // plate display option is on and a plate key exists; every other case uses the regular
            // thumbnail key.
            if (item.SourceType != null )
            {
                //LPR thumbnail
                if ( item.SourceType.ToLower().Equals(Constants.SystemType.LPR.ToString().ToLower()) && this._IsThumbnailDisplayOptionPlateImage
                    && !string.IsNullOrEmpty(item.ThumbnailKeyPlate))
                {
                    // In local mode no request is made. A success response is built whose body
                    // comes from `CreateResultBodyLocalMode`, called with `true` on the plate
                    // branches and `false` on the regular branch.
                    if (!DraroDexFactory.IsLocalMode)
                    {
                        // The plate key always has its backslashes doubled, without the
                        // already-doubled check applied to the regular key.
                        thumbnailData = RequestApi.GetInstance().GetThumbnailMultiThread(
                            new GetThumbnailRequest()
                            {
                                ThumbnailKey = item.ThumbnailKeyPlate.ToString().Replace("\\", "\\\\"),
                                ThumbnailInfo = "on"
                            }, ref this._LogGetThumbnailForMultiThread, serverName, systemTypeEnum);
                    }
                    else
                    {
                        thumbnailData = new ThumbnailResponse
                        {
                            StatusBody = new Body
                            {
                                Status = ThumbnailSearchViewModel.TRUE,
                                Details = Utilities.GetSuccessStatusBodyInfo()
                            },
                            ResultBody = CreateResultBodyLocalMode(item, true)
                        };
                    }
                }
                //OCR thumbnail
                else if (item.SourceType.ToLower().Equals(Constants.SystemType.Genesis.ToString().ToLower()) && this.OCR_ThumbnailDisplayOptions
                    && !string.IsNullOrEmpty(item.ThumbnailKeyPlate))
                {
                    if (!DraroDexFactory.IsLocalMode)
                    {
                        thumbnailData = RequestApi.GetInstance().GetThumbnailMultiThread(
                            new GetThumbnailRequest()
                            {
                                ThumbnailKey = item.ThumbnailKeyPlate.ToString().Replace("\\", "\\\\"),
                                ThumbnailInfo = "on"
                            }, ref this._LogGetThumbnailForMultiThread, serverName, systemTypeEnum);
                    }
                    else
                    {
                        thumbnailData = new ThumbnailResponse
                        {
                            StatusBody = new Body
                            {
                                Status = ThumbnailSearchViewModel.TRUE,
                                Details = Utilities.GetSuccessStatusBodyInfo()
                            },
                            ResultBody = CreateResultBodyLocalMode(item, true)
                        };
                    }
                }
                //Container thumbnail
                else if (item.SourceType.ToLower().Equals(Constants.SystemType.Container.ToString().ToLower()) && this.Container_ThumbnailDisplayOptions
                    && !string.IsNullOrEmpty(item.ThumbnailKeyPlate))
                {
                    if (!DraroDexFactory.IsLocalMode)
                    {
                        thumbnailData = RequestApi.GetInstance().GetThumbnailMultiThread(
                            new GetThumbnailRequest()
                            {
                                ThumbnailKey = item.ThumbnailKeyPlate.ToString().Replace("\\", "\\\\"),
                                ThumbnailInfo = "on"
                            }, ref this._LogGetThumbnailForMultiThread, serverName, systemTypeEnum);
                    }
                    else
                    {
                        thumbnailData = new ThumbnailResponse
                        {
                            StatusBody = new Body
                            {
                                Status = ThumbnailSearchViewModel.TRUE,
                                Details = Utilities.GetSuccessStatusBodyInfo()
                            },
                            ResultBody = CreateResultBodyLocalMode(item, true)
                        };
                    }
                }
                else
                {
                    //Original thumbnail
                    if (!DraroDexFactory.IsLocalMode)
                    {
                        thumbnailData = RequestApi.GetInstance().GetThumbnailMultiThread(new GetThumbnailRequest()
                        {
                            ThumbnailKey = thumbnailKeyValue,
                            ThumbnailInfo = "on"
                        }, ref this._LogGetThumbnailForMultiThread, serverName, systemTypeEnum);
                    }
                    else
                    {
                        thumbnailData = new ThumbnailResponse
                        {
                            StatusBody = new Body
                            {
                                Status = ThumbnailSearchViewModel.TRUE,
                                Details = Utilities.GetSuccessStatusBodyInfo()
                            },
                            ResultBody = CreateResultBodyLocalMode(item, false)
                        };
                    }
                }

            }

            // After a cancel or a flagged request error, clearing `_IsGettingAdvancedThumbnail`
            // makes the queuing loop and any later callbacks stop, so one failure ends the rest of
            // the batch.
            if ((this._CancelTokenSource != null && this._CancelTokenSource.IsCancellationRequested) || BaseClientApi.HasExceptionErrorRequest)
            {
                this._IsGettingAdvancedThumbnail = false;
                return null;
            }

            BaseThumbnail multithreadThumbnail;
            // When no image came back, null is passed, and `CreateThumbnailItem` then returns
            // null; such hits therefore yield no thumbnail.
            if (thumbnailData != null && thumbnailData.ResultBody != null &&
                !string.IsNullOrEmpty(thumbnailData.ResultBody.ThumbnailImage))
            {
                multithreadThumbnail = this.CreateThumbnailItem(item, d, thumbnailData, item.ServerId);
            }
            else
            {
                multithreadThumbnail = this.CreateThumbnailItem(item, d, null, item.ServerId);
            }

            // Server details, the unconverted time and the display settings are copied onto the
            // built model here, after the type-specific setup.
            if (multithreadThumbnail != null)
            {
                multithreadThumbnail.ServerId = item.ServerId;
                multithreadThumbnail.ServerIp = item.ServerIp;
                multithreadThumbnail.DateToUTC = dateToUTC;
                multithreadThumbnail.IsDemoVideo = CallBack.CheckExistsVideoDemo(multithreadThumbnail);
                multithreadThumbnail.IsVisibleThumbnailInfo = ThumbnailSearchViewModel.IsVisibleThumbnailInfo;
                multithreadThumbnail.IsPositionTopOfInformation = ThumbnailSearchViewModel.IsPositionTopOfInformation;
            }

            return multithreadThumbnail;
        }

        /// <summary>
        /// Maps a hit and its image response to the model class for its source type. Returns null
        /// when the token source is null or cancelled, when there is no image, when the type is
        /// `None` or has no case below, or when an exception is thrown.
        /// </summary>
        private BaseThumbnail CreateThumbnailItem(ThumbnailItemResult thumbnailItem, DateTime shotDate, ThumbnailResponse thumbnailInfo, string serverId)
        {
            try
            {
                if (this._CancelTokenSource == null || this._CancelTokenSource.IsCancellationRequested)
                {
                    return null;
                }

                var thumbnailImageValue = string.Empty;

                if (thumbnailInfo != null && thumbnailInfo.ResultBody != null && !string.IsNullOrEmpty(thumbnailInfo.ResultBody.ThumbnailImage))
                {
                    thumbnailImageValue = thumbnailInfo.ResultBody.ThumbnailImage;
                }

                // Without image data no thumbnail is built, so the hit is dropped from the batch.
                if (string.IsNullOrEmpty(thumbnailImageValue))//In case of missing thumbnail at address
                {
                    return null;
                }

                // The conversion is done by `Utilities`; the result decides which model class is
                // built.
                var systemType = Utilities.ConvertStringToSystemTypeEnum(thumbnailItem.SourceType);

                if (systemType == Constants.SystemType.None)
                {
                    return null;
                }

                switch (systemType)
                {
                    case Constants.SystemType.Face:
                        var faceData = new FaceThumbnail();
                        faceData.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        faceData.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        // Parsing uses the current culture, and an unparseable or missing value
                        // gives 0. Only the Face, People, Vehicle and LPR cases set a playback
                        // start and a demo file name.
                        faceData.PlaybackStartTime = Double.TryParse(thumbnailItem.PlaybackStartFrom, out double _value) ? _value : 0;
                        faceData.DemoVideoFileName = thumbnailItem.DemoVideoFileName;
                        faceData.DateThumbnailItem = shotDate;
                        faceData.ThumbnailResponseData = thumbnailInfo;
                        faceData.IsFaceThumbnail = true;
                        return faceData;
                    case Constants.SystemType.People:
                        var peopleData = new PeopleThumbnail();
                        peopleData.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        peopleData.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        peopleData.PlaybackStartTime = Double.TryParse(thumbnailItem.PlaybackStartFrom, out double _value1) ? _value1 : 0;
                        peopleData.DemoVideoFileName = thumbnailItem.DemoVideoFileName;
                        peopleData.DateThumbnailItem = shotDate;
                        peopleData.ThumbnailResponseData = thumbnailInfo;
                        peopleData.IsPeopleThumbnail = true;
                        return peopleData;
                    case Constants.SystemType.Vehicle:
                        var vehicleData = new VehicleThumbnail();
                        vehicleData.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        vehicleData.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        vehicleData.PlaybackStartTime = Double.TryParse(thumbnailItem.PlaybackStartFrom, out double _value2) ? _value2 : 0;
                        vehicleData.DemoVideoFileName = thumbnailItem.DemoVideoFileName;
                        vehicleData.DateThumbnailItem = shotDate;
                        vehicleData.ThumbnailResponseData = thumbnailInfo;
                        return vehicleData;
                    case Constants.SystemType.LPR:
                        var lprResult = new LPRThumbnail();
                        lprResult.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        lprResult.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        lprResult.PlaybackStartTime = Double.TryParse(thumbnailItem.PlaybackStartFrom, out double _value3) ? _value3 : 0;
                        lprResult.DemoVideoFileName = thumbnailItem.DemoVideoFileName;
                        lprResult.DateThumbnailItem = shotDate;
                        lprResult.ThumbnailResponseData = thumbnailInfo;

                        // The plate number is copied whenever the response carries one. It is
                        // shown as an overlay only when the plate-image option is off and the
                        // number is non-empty.
                        if (thumbnailInfo != null && thumbnailInfo.ResultBody != null && thumbnailInfo.ResultBody.LicensePlateNumber != null)
                        {
                            lprResult.PlateNumber = thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber;
                            lprResult.IsShowOverlapLicensePlate = !this._IsThumbnailDisplayOptionPlateImage
                                && !string.IsNullOrEmpty(thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber);
                        }

                        return lprResult;
                    case Constants.SystemType.Genesis:
                        var ocrResult = new OCRThumbnail();
                        ocrResult.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        ocrResult.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        ocrResult.DateThumbnailItem = shotDate;
                        ocrResult.ThumbnailResponseData = thumbnailInfo;

                        if (thumbnailInfo != null && thumbnailInfo.ResultBody != null && thumbnailInfo.ResultBody.LicensePlateNumber != null)
                        {
                            ocrResult.PlateNumber = thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber;
                            // As with LPR, but the Genesis overlay depends on
                            // `OCR_ThumbnailDisplayOptions`.
                            ocrResult.IsShowOverlapLicensePlate = !this.OCR_ThumbnailDisplayOptions
                                && !string.IsNullOrEmpty(thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber);
                        }
                        return ocrResult;
                    case Constants.SystemType.Container:
                        var containerResult = new ContainerThumbnail();
                        containerResult.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        containerResult.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        containerResult.DateThumbnailItem = shotDate;
                        containerResult.ThumbnailResponseData = thumbnailInfo;

                        if (thumbnailInfo != null && thumbnailInfo.ResultBody != null && thumbnailInfo.ResultBody.LicensePlateNumber != null)
                        {
                            // The Container case reads the current user's option string and
                            // compares it case-insensitively with `plateimage`, instead of using
                            // the view model's flag.
                            var isShowContainerPlateNumberInformation = DraroDexFactory.CurrentUser.Container_ThumbnailDisplayOptions.ToLower() != "plateimage";

                            containerResult.PlateNumber = thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber;
                            containerResult.IsShowOverlapLicensePlate = isShowContainerPlateNumberInformation
                                && !string.IsNullOrEmpty(thumbnailInfo.ResultBody.LicensePlateNumber.PlateNumber);
                        }
                        return containerResult;

                    case Constants.SystemType.FreeText:
                        var freetextResult = new FreeTextThumbnail();
                        freetextResult.ConvertObjectToModel(thumbnailItem, thumbnailImageValue);
                        freetextResult.CameraInfo = ConvertToCameraInfo(thumbnailItem.CameraId, serverId);
                        freetextResult.DateThumbnailItem = shotDate;
                        freetextResult.ThumbnailResponseData = thumbnailInfo;
                        freetextResult.IsFreeTextThumbnail = true;
                        return freetextResult;
                }
            }
            catch (Exception error)
            {
                // The exception is logged and control falls through to return null, so the caller
                // stores nothing for this hit.
                Utilities.WriteLogException(error.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
    }
}
