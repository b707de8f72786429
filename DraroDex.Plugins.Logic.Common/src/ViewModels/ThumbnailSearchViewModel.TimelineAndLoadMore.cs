/*
 * Turns paged search results into a camera-by-time grid and drives the requests that fetch more
 * pages. GetResultOfTimeline either rebuilds the grid (headers from GetThumbnailInfor, then one
 * row per camera from GetThumbnailByTimelineAsync) or extends it after a scroll page
 * (GetThumbnailInforByScrollChanged, then GetThumbnaiTimelineByScrollChanged). There is one header
 * per distinct thumbnail timestamp, tracked in _ListTimeLive, and each row holds one cell per
 * header, with an empty placeholder where that camera has nothing at that time. _CurrentHeaderDate
 * carries the day of the last header that showed a date, so later headers repeat the date only
 * when the day changes. The scroll and load-more entry points check session expiry and result
 * limits before advancing PageNumber and awaiting the next search.
 */
using System;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using DraroDex.Plugins.Logic.Common.Domain.Models;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;

using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using AG = DraroDex;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Restyles filter borders when a filter popup opens or closes. The paired control from
        /// FindFilterControlTarget gets a bottom border either way, while the filter itself gets a
        /// right border on open and a bottom border on close. Nothing changes when no paired
        /// control is found (None).
        /// </summary>
        private void LoadBorderBrushFilterControl(bool isOpenPopup, Constants.FilterSearchItemType filterControl)
        {
            var controlType = FindFilterControlTarget(filterControl);
            if (!controlType.Equals(Constants.FilterSearchItemType.None))
            {
                if (isOpenPopup)
                {
                    UpdateFilterBorderBrush(controlType, Constants.FilterBorderThicknessStyle.Bottom);
                    UpdateFilterBorderBrush(filterControl, Constants.FilterBorderThicknessStyle.Right);
                }
                else
                {
                    UpdateFilterBorderBrush(controlType, Constants.FilterBorderThicknessStyle.Bottom);
                    UpdateFilterBorderBrush(filterControl, Constants.FilterBorderThicknessStyle.Bottom);
                }
            }
        }

        #region Methods
        /// <summary>
        /// Loads the next page when the results list is scrolled. After a session timeout it closes
        /// the player of the selected detail item and shows the timeout dialog instead of
        /// searching. It also stops when ValidLoadMoreThumbnailItem rejects the request or
        /// CheckResultDataExceedMaxConfig reports the limit is reached.
        /// </summary>
        public async Task SearchRecordingByScrollChanged(bool IsScrollFlag)
        {
            try
            {
                if (_SessionExpiredTime)
                {
                    // Invoke blocks until the UI-thread work is done, so the player is closed and
                    // the dialog is raised before the method returns.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ResultSearch.DetailThumbnailSelectedItem != null)
                        {
                            DraroDexFactory.CloseVideoPlayerCB(ResultSearch.DetailThumbnailSelectedItem.VideoWorkspaceItem);
                        }
                        IsProgress = false;
                        MessageBoxHub.ShowDialog(Resources.SearchSessionTimeOut, string.Empty, Constants.MessageLayoutType.OKLayout);
                    });

                    return;
                }

                if (!ValidLoadMoreThumbnailItem())
                {
                    return;
                }

                if (CheckResultDataExceedMaxConfig())
                {
                    return;
                }
                // When a scroll search is already running, no new request starts and the page is
                // not counted.
                if (!_IsSearchScrollChanged)
                {
                    // The page counter moves before the request, so the search reads the new page
                    // number; the token from _CancelTokenSource lets the request be cancelled
                    // through that source.
                    this.PageNumber += 1;
                    await InitializeSearchRecordingTask(_CancelTokenSource.Token, IsScrollFlag);
                }

                IsProgress = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                // finally also runs for the early returns above, so every path, including a logged
                // exception, clears the busy indicator.
                IsProgress = false;
            }
        }

        /// <summary>
        /// Chooses between a full rebuild of the timeline and an incremental append. A full rebuild
        /// happens for a non-scroll call or when _IsContinueSearchTimeline is set; otherwise only
        /// the newest page is appended to the existing headers and rows.
        /// </summary>
        public void GetResultOfTimeline(bool isscrollFlag)
        {
            try
            {
                if (isscrollFlag == false || _IsContinueSearchTimeline)
                {
                    // Blocks the calling thread for one second before the results are read.
                    System.Threading.Thread.Sleep(1000);
                    GetThumbnailInfor();
                    // GetThumbnailByTimelineAsync is async void, so it returns at its first await
                    // and the flag below is reset before the rows are finished; exceptions inside
                    // it are logged there, not in this catch.
                    GetThumbnailByTimelineAsync();
                    _IsContinueSearchTimeline = false;
                }
                else
                {
                    GetThumbnailInforByScrollChanged();
                    // Headers must be appended first, because the row extension loops from the old
                    // row length up to the new header count.
                    GetThumbnaiTimelineByScrollChanged();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds the sorted header list from every thumbnail in ResultSearch.ListThumbnailResult,
        /// one header per distinct timestamp, formatted with the current culture's short date and
        /// long time patterns. _ListTimeLive is always emptied, but the headers are left untouched
        /// when there are no results.
        /// </summary>
        private void GetThumbnailInfor()
        {
            try
            {
                System.Globalization.CultureInfo myCurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
                System.Globalization.DateTimeFormatInfo myDTFIclone = myCurrentCulture.DateTimeFormat.Clone() as System.Globalization.DateTimeFormatInfo;

                string dateFormat = myDTFIclone.ShortDatePattern;
                string timeFormat = myDTFIclone.LongTimePattern;
                // _ListTimeLive is the set of timestamps that already have a header; the scroll
                // path keeps adding to it, so a rebuild has to start it empty.
                _ListTimeLive.Clear();
                if(ResultSearch.ListThumbnailResult.Count > 0)
                {
                    ResultSearch.AllowShowCameraTimeLine = true;
                    // A far-future sentinel day makes the first header differ in day and so show
                    // the date line, unless a thumbnail actually falls on that day.
                    _CurrentHeaderDate = new DateTime(year: 2999, month: 12, day: 31);
                    TimeHeader newTimeHeaderItem = null;
                    // Ids number headers 1, 2, 3 in the order they are created, not in their final
                    // sorted order.
                    int _Id = 1;

                    List<TimeHeader> listTemp = new List<TimeHeader>();
                    foreach (var thumbnailResult in ResultSearch.ListThumbnailResult)
                    {
                        foreach(var thumbinfor in thumbnailResult.ListThumbnail)
                        {
                            // Several cameras can share a timestamp; only the first thumbnail with
                            // that time creates a header.
                            if (_ListTimeLive.Contains(thumbinfor.DateThumbnailItem) == false)
                            {
                                _ListTimeLive.Add(thumbinfor.DateThumbnailItem);

                                newTimeHeaderItem = new TimeHeader()
                                {
                                    Id = _Id,
                                    DateItem = thumbinfor.DateThumbnailItem
                                };

                                // Whether a header shows the date is decided in the order results
                                // are visited, before sorting. Example: visiting 09:00 and 10:00
                                // on one day, then 08:00 on the next day, gives date plus time,
                                // time only, date plus time.
                                if (!CompareDate(_CurrentHeaderDate, thumbinfor.DateThumbnailItem))
                                {
                                    _CurrentHeaderDate = thumbinfor.DateThumbnailItem;
                                    newTimeHeaderItem.Header = thumbinfor.DateThumbnailItem.ToString(dateFormat) + Environment.NewLine + thumbinfor.DateThumbnailItem.ToString(timeFormat);
                                }
                                else
                                {
                                    newTimeHeaderItem.Header = thumbinfor.DateThumbnailItem.ToString(timeFormat);
                                }

                                listTemp.Add(newTimeHeaderItem);
                                _Id++;
                            }
                        }
                    }

                    // Sorting by DateItem fixes the column order that the row builders walk by
                    // index.
                    var orderByResult = listTemp.OrderBy((x) => x.DateItem);
                    ResultSearch.ListTimeHeader = new ObservableCollection<TimeHeader>(orderByResult);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds one grid row per camera in ResultSearch.ListCamera, appends it to
        /// ListFinalThumbnailResult, then calls CallBack.SearchTimelineChangelayout. Each row gets
        /// exactly one cell per header in header order, so columns line up across cameras.
        /// </summary>
        private async void GetThumbnailByTimelineAsync()
        {
            try
            {
                // Awaiting the UI-thread call means the loading flag is set before the first row
                // is built.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ResultSearch.IsLoadingSearchData = true;
                }, DispatcherPriority.Loaded);

                ThumbnailModel thumbnailModel = null;
                var background1 = Brushes.Transparent;
                // Alternate columns are shaded: even header indexes get a transparent background
                // and odd ones this parsed brush.
                Brush background2 = (Brush)new BrushConverter().ConvertFrom("#282a32");

                List<BaseThumbnail> tempThumbnailResult = new List<BaseThumbnail>();
                //combine all thumbnail result
                foreach (var item in ResultSearch.ListThumbnailResult)
                    tempThumbnailResult.AddRange(item.ListThumbnail);

                //sort by timeline all thumbnail result
                tempThumbnailResult = tempThumbnailResult.OrderBy((x) => x.DateThumbnailItem).ToList<BaseThumbnail>();

                foreach (var cameraResult in ResultSearch.ListCamera)
                {
                    thumbnailModel = new ThumbnailModel()
                    {
                        Camera = cameraResult,
                        ListThumbnail = new ObservableCollection<BaseThumbnail>()
                    };

                    var emptyThumbnailItem = new BaseThumbnail();
                    var listBaseThumbnailItem = new List<BaseThumbnail>();
                    // Walks headers by index; each placeholder has a null CameraInfo, the column
                    // index as ThumbIndex and the header time, and stays in the row when the
                    // camera has no thumbnail at that time.
                    for (int headerIndex = 0; headerIndex <= ResultSearch.ListTimeHeader.Count - 1; headerIndex++)
                    {
                        var timeHeaderItem = ResultSearch.ListTimeHeader[headerIndex];

                        //Create empty 
                        emptyThumbnailItem = new BaseThumbnail()
                        {
                            CameraInfo = null,
                            ThumbIndex = headerIndex,
                            DateThumbnailItem = timeHeaderItem.DateItem
                        };

                        //Check exist thumbnail item
                        var thumbnailItem = tempThumbnailResult.FirstOrDefault((x) => x.CameraInfo.CameraID == thumbnailModel.Camera.CameraID && x.DateThumbnailItem == timeHeaderItem.DateItem);
                        // A found thumbnail replaces the placeholder; when several thumbnails
                        // exist for one camera and time, the lookup prefers one not already placed
                        // in this row.
                        if (thumbnailItem != null)
                        {
                            if (listBaseThumbnailItem.Contains(thumbnailItem))
                            {
                                var listThumbnailItems = tempThumbnailResult.Where((x) => x.CameraInfo.CameraID == thumbnailModel.Camera.CameraID && x.DateThumbnailItem == timeHeaderItem.DateItem).ToList<BaseThumbnail>();

                                foreach (var item in listThumbnailItems)
                                {
                                    if (!listBaseThumbnailItem.Contains(item))
                                    {
                                        thumbnailItem = item;
                                        break;
                                    }
                                }
                            }
                            emptyThumbnailItem = thumbnailItem;
                        }

                        // Shading follows the column index, so a column has the same background in
                        // every row; when a thumbnail fills the cell, the brush is written onto
                        // that result object itself.
                        if (headerIndex % 2 == 0)
                            emptyThumbnailItem.ItemBackground = background1;
                        else
                            emptyThumbnailItem.ItemBackground = background2;

                        listBaseThumbnailItem.Add(emptyThumbnailItem);
                    }

                    // Rows are added one at a time through the dispatcher of the current thread,
                    // and only when there is at least one header, so an empty header list adds no
                    // rows.
                    await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                    {
                        if (listBaseThumbnailItem.Count > 0)
                        {
                            thumbnailModel.ListThumbnail = new ObservableCollection<BaseThumbnail>(listBaseThumbnailItem);
                            ResultSearch.ListFinalThumbnailResult.Add(thumbnailModel);
                        }
                    });
                }

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    //Dispatcher must be here (not before loop) 
                    ResultSearch.IsLoadingSearchData = false;
                }, DispatcherPriority.Loaded);

                // Called once, after every row is added and the loading flag is cleared.
                CallBack.SearchTimelineChangelayout();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Appends headers for the page a scroll search just added, without rebuilding existing
        /// ones. It reuses _ListTimeLive and _CurrentHeaderDate from the previous build, so a
        /// timestamp that already has a header gets no second one and the date line reappears only
        /// when the day changes.
        /// </summary>
        private void GetThumbnailInforByScrollChanged()
        {
            try
            {
                if (ResultSearch.ListThumbnailResult.Count > 0)
                {
                    ResultSearch.AllowShowCameraTimeLine = true;
                    TimeHeader newTimeHeaderItem = null;
                    // Ids restart at 1 on each call, so they repeat across pages; the row
                    // extension uses them as ThumbIndex.
                    int _Id = 1;
                    List<TimeHeader> listTemp = new List<TimeHeader>();

                    List<BaseThumbnail> currentThumbnailResult = new List<BaseThumbnail>();

                    foreach (var item in ResultSearch.ListThumbnailResult)
                        currentThumbnailResult.AddRange(item.ListThumbnail);

                    currentThumbnailResult = currentThumbnailResult.OrderBy((x) => x.DateThumbnailItem).ToList<BaseThumbnail>();

                    // The first row's cell count is taken as how many sorted thumbnails are
                    // already placed, and the rest of the sorted list is treated as new. Example:
                    // 30 thumbnails and 20 cells in the first row give GetRange(20, 10), items 20
                    // to 29. With no rows, or more cells than thumbnails, this throws and the
                    // exception is logged.
                    int newTotalResult = currentThumbnailResult.Count - ResultSearch.ListFinalThumbnailResult[0].ListThumbnail.Count;
                    int currentTotalResult = ResultSearch.ListFinalThumbnailResult[0].ListThumbnail.Count;
                    List<BaseThumbnail> listTimelineItems = currentThumbnailResult.ToList().GetRange(currentTotalResult, newTotalResult);

                    foreach (var thumbinfor in listTimelineItems)
                    {
                        if (_ListTimeLive.Contains(thumbinfor.DateThumbnailItem) == false)
                        {
                            _ListTimeLive.Add(thumbinfor.DateThumbnailItem);
                            newTimeHeaderItem = new TimeHeader()
                            {
                                Id = _Id,
                                DateItem = thumbinfor.DateThumbnailItem
                            };

                            if (!CompareDate(_CurrentHeaderDate, thumbinfor.DateThumbnailItem))
                            {
                                _CurrentHeaderDate = thumbinfor.DateThumbnailItem;
                                // Unlike the full build, these headers use a fixed year/month/day
                                // pattern and the culture's long time string.
                                newTimeHeaderItem.Header = thumbinfor.DateThumbnailItem.ToString("yyyy/MM/dd") + Environment.NewLine + thumbinfor.DateThumbnailItem.ToLongTimeString();
                            }
                            else
                            {
                                newTimeHeaderItem.Header = thumbinfor.DateThumbnailItem.ToLongTimeString();
                            }

                            listTemp.Add(newTimeHeaderItem);
                            _Id++;
                        }
                    }

                    var tempTimeLine = ResultSearch.ListTimeHeader.ToList();
                    tempTimeLine.AddRange(listTemp);

                    // Old and new headers are merged and fully re-sorted by time into a new
                    // collection.
                    ResultSearch.ListTimeHeader = new ObservableCollection<TimeHeader>(tempTimeLine.OrderBy((x) => x.DateItem));
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Extends every existing row with cells for the headers beyond its old length, letting the
        /// dispatcher catch up after each row. totalCnt is read from the first row once, before any
        /// row grows, so all rows start appending at the same index.
        /// </summary>
        private async void GetThumbnaiTimelineByScrollChanged()
        {
            try
            {

                // BeginInvoke returns a DispatcherOperation, which is awaited so the loading flag
                // is set before any row changes.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ResultSearch.IsLoadingSearchData = true;
                }), DispatcherPriority.Loaded);

                BaseThumbnail thumbnailItem = null;
                var background1 = Brushes.Transparent;
                Brush background2 = (Brush)new BrushConverter().ConvertFrom("#282a32");
                int totalCnt = ResultSearch.ListFinalThumbnailResult[0].ListThumbnail.Count;

                List<BaseThumbnail> tempThumbnailResult = new List<BaseThumbnail>();
                //combine all thumbnail result
                foreach (var item in ResultSearch.ListThumbnailResult)
                    tempThumbnailResult.AddRange(item.ListThumbnail);

                //sort by timeline all thumbnail result
                tempThumbnailResult = tempThumbnailResult.OrderBy((x) => x.DateThumbnailItem).ToList<BaseThumbnail>();

                foreach (var listThumbnailItem in ResultSearch.ListFinalThumbnailResult)
                {
                    //Build thumbnail item
                    for (int timeIndex = totalCnt; timeIndex <= ResultSearch.ListTimeHeader.Count - 1; timeIndex++)
                    {
                        // Placeholders here take the header's Id as ThumbIndex, whereas the full
                        // build uses the column index.
                        var timeHeaderItem = ResultSearch.ListTimeHeader[timeIndex];

                        //Create empty 
                        thumbnailItem = new BaseThumbnail()
                        {
                            CameraInfo = null,
                            ThumbIndex = timeHeaderItem.Id,
                            DateThumbnailItem = timeHeaderItem.DateItem
                        };

                        //Check exist thumbnail item
                        var baseThumbnailItem = tempThumbnailResult.FirstOrDefault((x) => x.CameraInfo.CameraID.Equals(listThumbnailItem.Camera.CameraID) && DateTime.Compare(x.DateThumbnailItem, timeHeaderItem.DateItem) == 0);
                        // As in the full build, a match replaces the placeholder, preferring a
                        // thumbnail of this camera and time not already in the row.
                        if (baseThumbnailItem != null)
                        {
                            if (listThumbnailItem.ListThumbnail.Contains(baseThumbnailItem))
                            {
                                var listThumbnailItems = tempThumbnailResult.Where((x) => x.CameraInfo.CameraID == listThumbnailItem.Camera.CameraID && x.DateThumbnailItem == timeHeaderItem.DateItem).ToList<BaseThumbnail>();

                                foreach (var item in listThumbnailItems)
                                {
                                    if (!listThumbnailItem.ListThumbnail.Contains(item))
                                    {
                                        baseThumbnailItem = item;
                                        break;
                                    }
                                }
                            }
                            thumbnailItem = baseThumbnailItem;
                        }


                        // Shading uses the header index, so new columns continue the alternation
                        // of the existing ones.
                        if (timeIndex % 2 == 0)
                            thumbnailItem.ItemBackground = background1;
                        else
                            thumbnailItem.ItemBackground = background2;

                        // Cells go straight into the row's live ObservableCollection, so each
                        // addition raises its own change notification.
                        listThumbnailItem.ListThumbnail.Add(thumbnailItem);
                    }

                    // Lets the dispatcher process queued work between rows: the Input-priority
                    // callback clears the frame's Continue flag, which is what ends the nested
                    // message loop PushFrame runs. Awaiting the operation waits until the
                    // dispatcher reaches Input priority, after higher-priority work such as
                    // rendering.
                    var frame = new DispatcherFrame();
                    await Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate (object parameter)
                    {
                        frame.Continue = false;
                        return null;
                    }), null);
                    Dispatcher.PushFrame(frame);
                }


                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //Dispatcher must be here (not before loop) 
                    ResultSearch.IsLoadingSearchData = false;
                }), DispatcherPriority.Loaded);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// True when both values fall on the same calendar day, ignoring time of day. Example:
        /// 09:00 and 23:59 on one day give true; 23:59 and 00:00 of the next day give false.
        /// </summary>
        private bool CompareDate(DateTime date1, DateTime date2)
        {
            bool result = false;
            if (DateTime.Compare(date1.Date, date2.Date) == 0)
                result = true;

            return result;
        }

        /// <summary>
        /// Lists the checked cameras that can serve the active filters, as new AICameraInfo items.
        /// Returns an empty list when camera models or servers are missing, and whatever was
        /// collected so far if an exception is logged.
        /// </summary>
        public ObservableCollection<AICameraInfo> GetSupportedCamera()
        {
            ObservableCollection<AICameraInfo> supportedCameraList = new ObservableCollection<AICameraInfo>();
            try
            {
                if (CameraSearchModel?.CameraModels == null || CameraSearchModel.Servers == null)
                    return supportedCameraList;

                //Define cap value once
                var peopleCap = Constants.SystemType.People.ToString().ToLower();
                var vehicleCap = Constants.SystemType.Vehicle.ToString().ToLower();
                var freeText = Constants.SystemType.FreeText.ToString().ToLower();

                // Filter names are lowercased enum names in a case-insensitive set; with every
                // filter off, all seven search types count as active.
                var filters = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                // Collect filters
                if (IsAllFilterOff())
                {
                    filters.Add(peopleCap);
                    filters.Add(Constants.SystemType.Face.ToString().ToLower());
                    filters.Add(vehicleCap);
                    filters.Add(Constants.SystemType.LPR.ToString().ToLower());
                    filters.Add(Constants.SystemType.Genesis.ToString().ToLower());
                    filters.Add(Constants.SystemType.Container.ToString().ToLower());
                    filters.Add(freeText);
                }
                else
                {
                    if (PeopleSearchModel?.IsOnFilterItem == true) filters.Add(peopleCap);
                    if (FaceSearchModel?.IsOnFilterItem == true) filters.Add(Constants.SystemType.Face.ToString().ToLower());
                    if (VehicleSearchModel?.IsOnFilterItem == true) filters.Add(vehicleCap);
                    if (LPRSearchModel?.IsOnFilterItem == true) filters.Add(Constants.SystemType.LPR.ToString().ToLower());
                    if (OCRSearchModel?.IsOnFilterItem == true) filters.Add(Constants.SystemType.Genesis.ToString().ToLower());
                    if (ContainerSearchModel?.IsOnFilterItem == true) filters.Add(Constants.SystemType.Container.ToString().ToLower());
                    if (FreeTextSearchModel?.IsOnFilterItem == true) filters.Add(freeText);
                }

                // People and vehicle checks need both the filter and their search model; free text
                // needs only the filter. With every filter off the free-text flag is always true,
                // so the capability fallback below never runs in that case.
                bool people = filters.Contains(peopleCap) && PeopleSearchModel != null;
                bool faceMatched = false;

                bool vehicle = filters.Contains(vehicleCap) && VehicleSearchModel != null;
                bool vehicleMatched = false;

                bool freetextMatched = filters.Contains(freeText);

                foreach (var cam in CameraSearchModel.CameraModels)
                {
                    // Null and unchecked cameras are skipped, which makes the IsChecked tests
                    // inside the switches always true here.
                    if (cam == null || !cam.IsChecked.Value) continue;

                    // Match flags are reset per camera so one camera's result cannot carry over to
                    // the next.
                    faceMatched = false;
                    vehicleMatched = false;
                    bool isSupportedCamera = false;

                    // People check
                    if (people)
                    {
                        // The selected tab decides the test: attribute search needs the people
                        // capability; free text needs that capability with free-text matching, or
                        // general free-text support; photo search also needs people in
                        // PhotoSupportedMatching. Any other tab leaves faceMatched false.
                        switch (PeopleSearchModel.SelectedTab)
                        {
                            case SelectedTabPeopleSearch.PeopleAttribute:
                                faceMatched = cam.IsChecked.Value && cam.Capability.Contains(peopleCap);
                                break;
                            case SelectedTabPeopleSearch.FreeText:
                                faceMatched = cam.IsChecked.Value && ((cam.Capability.Contains(peopleCap) && cam.HasFreeTextMatchingFunction) || cam.HasSupportedFreeText);
                                break;
                            case SelectedTabPeopleSearch.PeoplePhoto:
                                faceMatched = cam.Capability.Contains(peopleCap) && cam.IsChecked.Value && cam.PhotoSupportedMatching != null && cam.PhotoSupportedMatching.Contains(peopleCap);
                                break;
                        }
                    }

                    // Vehicle check
                    if (vehicle)
                    {
                        // Same rules for vehicles; only the attribute and free-text tabs can
                        // match.
                        switch (VehicleSearchModel.SelectedTab)
                        {
                            case SelectedTabVehicleSearch.VehicleAttribute:
                                vehicleMatched = cam.IsChecked.Value && cam.Capability.Contains(vehicleCap);
                                break;
                            case SelectedTabVehicleSearch.FreeText:
                                vehicleMatched = cam.IsChecked.Value && ((cam.Capability.Contains(vehicleCap) && cam.HasFreeTextMatchingFunction) || cam.HasSupportedFreeText);
                                break;
                        }
                    }

                    // Checks run in order: people, vehicle, free text. A camera failing an active
                    // people or vehicle check can still qualify through another active filter, but
                    // never through the capability fallback. Example of the fallback: with only
                    // Face and LPR on, a camera listing "LPR" qualifies, since each capability is
                    // lowercased before the lookup.
                    if (people && faceMatched)
                    {
                        isSupportedCamera = true;
                    }
                    else if (vehicle && vehicleMatched)
                    {
                        isSupportedCamera = true;
                    }
                    else if (freetextMatched && cam.HasSupportedFreeText)
                    {
                        isSupportedCamera = true;
                    }
                    else if (!people && !vehicle && !freetextMatched)
                    {
                        // Fallback to general intersection if no specific filter is active
                        isSupportedCamera = cam.Capability
                                          .Any(cap => cap != null && filters.Contains(cap.ToLower()));
                    }

                    if (isSupportedCamera)
                    {
                        // Each supported camera becomes a new AICameraInfo carrying its ID, IP,
                        // name and server fields.
                        supportedCameraList.Add(new AICameraInfo()
                        {
                            CameraID = cam.CameraId,
                            CameraIP = cam.CameraIP,
                            CameraName = cam.CameraName,
                            ServerName = cam.ServerName,
                            ServerID = cam.ServerId
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }

            return supportedCameraList;
        }

        /// <summary>
        /// Resets the grid: each row and each camera is disposed before its collection is cleared,
        /// then headers are cleared and the time label hidden. Null collections are skipped.
        /// </summary>
        private void ClearDataTimeline()
        {
            try
            {
                if (ResultSearch != null)
                {
                    if (ResultSearch.ListFinalThumbnailResult != null)
                    {
                        foreach (var finalThumbResultItem in ResultSearch.ListFinalThumbnailResult)
                        {
                            finalThumbResultItem.Dispose();
                        }
                        ResultSearch.ListFinalThumbnailResult.Clear();
                    }

                    if (ResultSearch.ListCamera != null)
                    {
                        foreach (var cam in ResultSearch.ListCamera)
                        {
                            cam.Dispose();
                        }
                        ResultSearch.ListCamera.Clear();
                    }

                    ResultSearch.ListTimeHeader?.Clear();
                    ResultSearch.IsVisibleTimeLabel = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Load-more counterpart of SearchRecordingByScrollChanged with the same session and limit
        /// checks, but with no guard for a request already running, so every accepted click
        /// advances PageNumber.
        /// </summary>
        private async Task SearchRecordingByLoadMoreButton(bool IsLoadMoreFlag)
        {
            try
            {
                if (_SessionExpiredTime)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ResultSearch.DetailThumbnailSelectedItem != null)
                        {
                            DraroDexFactory.CloseVideoPlayerCB(ResultSearch.DetailThumbnailSelectedItem.VideoWorkspaceItem);
                        }
                        IsProgress = false;
                        MessageBoxHub.ShowDialog(Resources.SearchSessionTimeOut, string.Empty, Constants.MessageLayoutType.OKLayout);
                    });

                    return;
                }

                if (!ValidLoadMoreThumbnailItem())
                {
                    return;
                }

                if (CheckResultDataExceedMaxConfig())
                {
                    return;
                }

                this.PageNumber += 1;

                await InitializeSearchRecordingTask(_CancelTokenSource.Token, IsLoadMoreFlag);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }

            // With no finally block, the early returns above skip this line, so here only a
            // completed or failed search clears the busy indicator; the timeout path clears it
            // inside the dispatcher call.
            IsProgress = false;
        }

        /// <summary>
        /// Resets the filter items, calls RecordingSearchSizeChanged, then re-evaluates the search
        /// button on the UI thread through a blocking Invoke.
        /// </summary>
        public void ClearFilter()
        {
            ResetFilterItem();
            RecordingSearchSizeChanged();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                IsCheckEnableSearchButton();
            }));

        }

        #endregion

    }
}
