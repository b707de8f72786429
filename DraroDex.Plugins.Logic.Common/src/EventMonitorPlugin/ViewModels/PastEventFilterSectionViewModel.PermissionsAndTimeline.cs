/*
 * Drives the past-event tab of the event monitor: it works out which watchlist permissions to
 * expose, loads the servers, cameras and alarm tabs, orders the filter controls, sets the search
 * button colour and builds the alarm timeline. Permission flags need both a user right and at
 * least one camera whose capability mentions that system type. The timeline is built in two
 * passes: time headers come from the alarm results sorted by DateItem, then each camera gets a row
 * with one cell per header. Scroll loading appends only results added since the last build, using
 * _LoadedAlarmResultCount and _CurrentHeaderDate as shared state between the full and incremental
 * builders.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region Method Event
        /// <summary>
        /// Sets each watchlist permission to the user's right AND whether any camera on any server
        /// advertises the matching capability. Nothing changes when CameraSearchModel is null, so
        /// the previous flags stay as they were. The OCR flag is driven by the Genesis capability,
        /// not an OCR one.
        /// </summary>
        public void GetUserPermision()
        {
            if (CameraSearchModel != null)
            {
                // Flattens every server's camera list, so a capability found on any one camera of
                // any server is enough to enable that type.
                var cameras = CameraSearchModel.Servers.SelectMany(x => x.CameraInfo).ToList();
                bool HasViewWatchlist = false;
                bool HasViewPeopleWatchlist = false;
                bool HasViewVehicleWatchlist = false;
                bool HasViewOCRWatchlist = false;
                bool HasViewContainerWatchlist = false;
                bool HasViewLPRWatchlist = false;
                if (cameras != null)
                {
                    // The enum name is lowercased before the Contains check, so the capability
                    // entries are expected in lower case.
                    HasViewWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.Face.ToString().ToLower())).Any();
                    HasViewPeopleWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.People.ToString().ToLower())).Any();
                    HasViewVehicleWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())).Any();
                    HasViewLPRWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.LPR.ToString().ToLower())).Any();
                    HasViewOCRWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.Genesis.ToString().ToLower())).Any();
                    HasViewContainerWatchlist = cameras.Where(a => a.Capability.Contains(Constants.SystemType.Container.ToString().ToLower())).Any();
                }
                var userModel = Common.Utitlity.DraroDexFactory.CurrentUser;
                // The non-short-circuit & evaluates both sides; with plain bools the result is the
                // same as &&.
                HasFacewatchlistPermission = userModel.AllowFaceWatchlist & HasViewWatchlist;
                HasPeoplewatchlistPermission = userModel.AllowPeopleWatchlist & HasViewPeopleWatchlist;
                // These four rights are nullable, and a null right counts as granted, as the
                // login defaults do. The face and people rights are read directly.
                HasVehiclewatchlistPermission = (userModel.AllowVehicleWatchlist != false) & HasViewVehicleWatchlist;
                HasLPRWatchlistPermission = (userModel.AllowLPRWatchlist != false) & HasViewLPRWatchlist;
                HasOCRWatchlistPermission = (userModel.AllowOCRWatchlist != false) & HasViewOCRWatchlist;
                HasContainerWatchlistPermission = (userModel.AllowContainerWatchlist != false) & HasViewContainerWatchlist;
            }
        }

        /// <summary>
        /// Makes sure an AI server connection is attempted, requests the servers, and then fills
        /// the camera list and the alarm tabs in parallel. The method blocks until both tasks end.
        /// Because of Task.WaitAll, an exception from either task comes back to the caller wrapped
        /// in an AggregateException.
        /// </summary>
        public void GetAIServerInformation()
        {
            if (Common.Utitlity.AIServerHelper.ReadyAIServerConnections.Count < 1)
            {
                // Only tries to connect when no ready connection exists, so repeated calls do not
                // reconnect servers that are already up.
                Common.Utitlity.AIServerHelper.TestConnectAIServer();
            }

            OnRequestGetServers(Constants.PluginWorkspaceType.EventMonitor);
            // Runs before the camera list task starts, so the selected-camera display is reset
            // before the list is rebuilt.
            CameraSearchModel.DisplaySelectedCamera(false);
            Task taskGetCameraList = Task.Factory.StartNew(() => CameraSearchModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.EventMonitor));
            Task taskGetAlarmTypes = Task.Factory.StartNew(() => { InitializeControlEventTab(AlarmTypes); InitializeControlPastEventTab(); });
            Task.WaitAll(taskGetAlarmTypes, taskGetCameraList);
        }
        /// <summary>
        /// Loads past events for the people, vehicle, LPR, AIVMD and sound models that exist, in
        /// that order. If one initialiser throws, the rest are skipped and only the message is
        /// logged.
        /// </summary>
        private void InitializeControlPastEventTab()
        {
            try
            {
                #region Initialize All of Alarm Events, Past event From DB
                if (PeoplePastEventModel != null)
                {
                    PeoplePastEventModel.InitPeopleAlarmEventPastEventTab();
                }

                if (VehiclePastEventModel != null)
                {
                    VehiclePastEventModel.InitVehicleAlarmEventPastEventTab();
                }

                if (LPRPastEventModel != null)
                {
                    LPRPastEventModel.InitLPRAlarmEventPastEventTab();
                }

                if (AIVMDPastEventModel != null)
                {
                    AIVMDPastEventModel.InitAIVMDAlarmEventPastEventTab();
                }

                if (SoundPastEventModel != null)
                {
                    SoundPastEventModel.InitSoundAlarmEventPastEventTab();

                }
                #endregion Initialize All of Alarm Events, Past event From DB
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Returns the filter control that comes just before filterBorderItem in the past-event
        /// filter order, or None. Each present model registers its filter name with an order
        /// number, and only the relative order matters here. For example, with datetime 1, camera
        /// 2, face 3 and people 4 registered, asking for PeopleSearch keeps the entries below 4,
        /// sorts them ascending and takes the last, which is FaceSearch. Any other tab returns
        /// None.
        /// </summary>
        public Constants.FilterSearchItemType FindFilterControlTarget(Constants.FilterSearchItemType filterBorderItem, Constants.EventMonitorTabSelected selectedTab)
        {
            // The map is kept across calls, and entries are only ever added. A model that later
            // becomes null keeps its earlier entry.
            if (PastEventFilter == null) PastEventFilter = new Dictionary<string, int>();
            if (selectedTab == Constants.EventMonitorTabSelected.PastEventTab)
            {
                if (CameraSearchModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.CameraSearch.ToString()))
                    {
                        PastEventFilter.Add(Constants.FilterSearchItemRange.CameraSearch.ToString(), 2);
                    }
                }

                if (SearchTimePastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.DatetimeSearch.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.DatetimeSearch.ToString(), 1);
                }
                if (FacePastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.FaceSearch.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.FaceSearch.ToString(), 3);
                }
                if (PeoplePastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.PeopleSearch.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.PeopleSearch.ToString(), 4);
                }
                if (VehiclePastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.VehicleSearch.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.VehicleSearch.ToString(), 5);
                }
                if (AIVMDPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.AIVMDAlarmEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.AIVMDAlarmEvent.ToString(), 6);
                }
                if (SoundPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.SoundAlarmEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.SoundAlarmEvent.ToString(), 7);
                }
                if (OtherPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.OtherAlarmEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.OtherAlarmEvent.ToString(), 8);
                }
                if (LPRPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.LPRSearch.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.LPRSearch.ToString(), 9);
                }
                if (CustomPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.CustomAlarmEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.CustomAlarmEvent.ToString(), 11);
                }
                if (OCRPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.OCREvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.OCREvent.ToString(), 12);
                }
                if (ContainerPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.ContainerEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.ContainerEvent.ToString(), 13);
                }

                if (OccupancyPastEventModel != null)
                {
                    if (!PastEventFilter.ContainsKey(Constants.FilterSearchItemRange.OccupancyEvent.ToString())) PastEventFilter.Add(Constants.FilterSearchItemRange.OccupancyEvent.ToString(), 16);
                }

                // If filterBorderItem has no entry, FirstOrDefault gives a default pair whose
                // Value is 0. No registered value is below 0, so the result is None.
                var currentFilter = PastEventFilter.Where(x => x.Key.ToString() == filterBorderItem.ToString()).FirstOrDefault();
                var lastEnableFilter = PastEventFilter.Where(x => x.Value < currentFilter.Value).OrderBy(y => y.Value).LastOrDefault();
                // Datetime is the lowest entry at 1, so it has no predecessor and gets None.
                if (lastEnableFilter.Value == 0) return Constants.FilterSearchItemType.None;
                // Parses the FilterSearchItemRange key name as a FilterSearchItemType. Enum.Parse
                // throws if that name is missing from FilterSearchItemType.
                Constants.FilterSearchItemType target = (Constants.FilterSearchItemType)Enum.Parse(typeof(Constants.FilterSearchItemType), lastEnableFilter.Key.ToString());
                return target;
            }
            return Constants.FilterSearchItemType.None;
        }

        /// <summary>
        /// Highlights the search button when any existing past-event model has a filter on, and
        /// uses the normal colour otherwise. Unlike the filter order map, this check also includes
        /// the anomaly model.
        /// </summary>
        public void ChangeButtonSearchBackground()
        {
            if ((FacePastEventModel != null && FacePastEventModel.IsOnFilter)
                                || (PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter)
                                || (VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter)
                                || (AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter)
                                || (SoundPastEventModel != null && SoundPastEventModel.IsOnFilter)
                                || (OtherPastEventModel != null && OtherPastEventModel.IsOnFilter)
                                || (CustomPastEventModel != null && CustomPastEventModel.IsOnFilter)
                                || (AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter)
                                || (LPRPastEventModel != null && LPRPastEventModel.IsOnFilter)
                                || (OCRPastEventModel != null && OCRPastEventModel.IsOnFilter)
                                || (ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter)
                                || (OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter))
            {
                SearchButtonColor = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#6464E6");
            }
            else
            {
                SearchButtonColor = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#585780");
            }
        }

        /// <summary>
        /// Number of AlarmResults, including those without a BitmapDetection, that the timeline has
        /// already consumed. The full build resets it and the scroll build uses it as the start
        /// index for new results.
        /// </summary>
        private int _LoadedAlarmResultCount;

        private void ExportVIPlaybackVideoPlayer(List<int> cameras, DateTime startTime, DateTime endTime)
        {
            Common.Utitlity.DraroDexFactory.SaveVideoClip(cameras, startTime, endTime);
        }
        /// <summary>
        /// True only when the response, its body and a non-empty WholeBody are all present and
        /// WholeBody equals "yes" with case ignored. Any null along the way gives false.
        /// </summary>
        protected bool SettingPeopleSearchExactlyPhotoButton(ThumbnailResponse thumbnailResponse)
        {
            return (thumbnailResponse != null) && (thumbnailResponse.ResultBody != null) && (!string.IsNullOrEmpty(thumbnailResponse.ResultBody.WholeBody) && thumbnailResponse.ResultBody.WholeBody.ToLower().Equals("yes"));
        }

        /// <summary>
        /// Rebuilds the whole timeline on a non-scroll call or when a continued search is pending.
        /// Otherwise it appends only the new results. Headers are always built before alarm rows
        /// because the rows are laid out against ListTimeHeader.
        /// </summary>
        private void GetPastEventTimelineAlarm(bool scrollFlag)
        {
            try
            {
                if (!scrollFlag || _IsContinueSearchTimeline)
                {
                    GetPastEventTimelineInfor();
                    // This is async void, so it returns at its first await and the flag below is
                    // cleared before the rows are finished.
                    GetPastEventAlarmByTimeline();
                    _IsContinueSearchTimeline = false;
                }
                else
                {
                    GetPastEventTimelineInforByScrollChanged();
                    GetPastEventAlarmTimelineByScrollChanged();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);

            }
        }

        /// <summary>
        /// Đưa ra thông tin của alarm events
        /// </summary>
        private void GetPastEventTimelineInfor()
        {
            // Date and time patterns come from the current culture, unlike the scroll builder,
            // which uses a fixed date format.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.DateTimeFormatInfo dateFormat = culture.DateTimeFormat;
            string shortDatePattern = dateFormat.ShortDatePattern;
            string longTimePattern = dateFormat.LongTimePattern;

            TimeHeader timeModel = new TimeHeader();
            int id = 1;
            // A far-future starting date makes the first item compare as a new date, so it gets
            // the full date header. The date carries over into the scroll builder.
            _CurrentHeaderDate = new DateTime(2999, 12, 31);

            var listAlarmEventSort = PastEventResultModel.AlarmResults.Where(x => x.BitmapDetection != null).OrderBy(x => x.DateItem).ToList();
            // Counts all results, including those filtered out for a missing bitmap, so the scroll
            // builder starts after every result seen here.
            _LoadedAlarmResultCount = PastEventResultModel.AlarmResults.Count;

            List<TimeHeader> lstTimeModels = new List<TimeHeader>();

            try
            {
                #region
                // With no results, ListTimeHeader keeps its earlier contents.
                if (PastEventResultModel.AlarmResults.Count > 0)
                {
                    // Clears the headers first, so if the loop throws, the list is left empty.
                    PastEventResultModel.ListTimeHeader = new System.Collections.ObjectModel.ObservableCollection<TimeHeader>();
                    foreach (var item in listAlarmEventSort)
                    {
                        timeModel = new TimeHeader()
                        {
                            Id = id,
                            DateItem = item.DateItem
                        };
                        if (!CompareDate(_CurrentHeaderDate, item.DateItem))
                        {
                            timeModel.Header = item.DateItem.ToString(shortDatePattern) + Environment.NewLine + item.DateItem.ToString(longTimePattern);
                            _CurrentHeaderDate = item.DateItem;
                        }
                        else
                            timeModel.Header = item.DateItem.ToString(longTimePattern);

                        lstTimeModels.Add(timeModel);

                        id++;
                    }
                    // Headers are merged by GroupTimeBySameTime before they are published, so the
                    // final count can be lower than the last id.
                    lstTimeModels = Utilities.GroupTimeBySameTime(lstTimeModels);
                    PastEventResultModel.ListTimeHeader = new System.Collections.ObjectModel.ObservableCollection<TimeHeader>(lstTimeModels);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                timeModel = null;
                id = 0;
                listAlarmEventSort = null;
            }
        }

        /// <summary>
        /// Builds one AlarmlModel row per camera in ListCamera, with one cell for every time
        /// header, so all rows line up in columns. A header with no matching alarm for that camera
        /// gets an empty AlarmItemViewModel as a placeholder. The loading flag is set on the
        /// application dispatcher before the build and cleared after it. With no results, the
        /// timeline is cleared instead.
        /// </summary>
        private async void GetPastEventAlarmByTimeline()
        {
            try
            {
                if (PastEventResultModel.AlarmResults != null && PastEventResultModel.AlarmResults.Count > 0)
                {
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                    IsLoadingDataPastEventTab = true, System.Windows.Threading.DispatcherPriority.Loaded);

                    PastEventResultModel.ListAlarmModelResult = new System.Collections.ObjectModel.ObservableCollection<AlarmlModel>();
                    // Cells alternate between these two brushes by header Id: ids 1, 2 and 3 get
                    // #292929, #111 and #292929.
                    var Background1 = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#111");
                    var Background2 = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#292929");
                    for (int totalCnt = PastEventResultModel.AlarmResults.Count, camIndex = 0; camIndex <= PastEventResultModel.ListCamera.Count - 1; camIndex++)
                    {
                        _AlarmModel = new AlarmlModel()
                        {
                            Camera = PastEventResultModel.ListCamera[camIndex],
                            ListAlarm = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>()
                        };

                        var currentCamera = PastEventResultModel.ListCamera[camIndex];
                        // Alarms are matched to a camera by CameraName only.
                        var currentCamAlarms = PastEventResultModel.AlarmResults.Where(x => x.CameraInfo.CameraName == currentCamera.CameraName).ToList();
                        List<AlarmItemViewModel> listAlarmItems = new List<AlarmItemViewModel>();
                        #region Set item image for each command
                        foreach (var time in PastEventResultModel.ListTimeHeader)
                        {
                            _AlarmItemViewModel = new AlarmItemViewModel();
                            // The exclusion of alarms already placed in this row means two alarms
                            // of one camera with the same DateItem fill two successive headers
                            // that share that time instead of repeating the same alarm.
                            var alarmtItem = currentCamAlarms.FirstOrDefault(x => x.DateItem == time.DateItem && !listAlarmItems.Contains(x));

                            if (alarmtItem != null)
                            {
                                if (listAlarmItems.Contains(alarmtItem))
                                {
                                    var alarmtItems = currentCamAlarms.Where(x => x.DateItem == time.DateItem && !listAlarmItems.Contains(x)).ToList();
                                    foreach (var item in alarmtItems)
                                    {
                                        if (!listAlarmItems.Contains(item))
                                        {
                                            alarmtItem = item;
                                            break;
                                        }
                                    }
                                }
                                _AlarmItemViewModel = alarmtItem;
                            }

                            // IndexDisplay takes the header Id, so placeholder cells are numbered
                            // and shaded like real ones.
                            _AlarmItemViewModel.IndexDisplay = time.Id;

                            if (_AlarmItemViewModel.IndexDisplay % 2 == 0)
                                _AlarmItemViewModel.ItemBackground = Background1;
                            else
                                _AlarmItemViewModel.ItemBackground = Background2;

                            listAlarmItems.Add(_AlarmItemViewModel);
                        }
                        #endregion Set item image for each command

                        // The dispatch is awaited before the next camera starts, so the
                        // _AlarmModel field is not replaced before the queued lambda reads it.
                        await System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                        {
                            _AlarmModel.ListAlarm = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(listAlarmItems);
                            PastEventResultModel.ListAlarmModelResult.Add(_AlarmModel);
                        }, System.Windows.Threading.DispatcherPriority.Background);

                    }
                }
                else
                    ClearDataTimeline();
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                IsLoadingDataPastEventTab = false, System.Windows.Threading.DispatcherPriority.Loaded);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Đưa ra thông tin của alarm events
        /// </summary>
        private void GetPastEventTimelineInforByScrollChanged()
        {
            TimeHeader timeModel = new TimeHeader();

            List<TimeHeader> lstTimeModels = new List<TimeHeader>();

            // New ids continue after the existing columns. The first row's cell count equals the
            // header count from the previous build, so this needs at least one row in
            // ListAlarmModelResult.
            int id = PastEventResultModel.ListAlarmModelResult[0].ListAlarm.Count + 1;
            // For example, 50 results with 30 results already loaded takes the 20 results starting at
            // index 30.
            var countItemLoaded = PastEventResultModel.AlarmResults.Count - _LoadedAlarmResultCount;
            var listAlarmIndex = _LoadedAlarmResultCount;
            // GetRange needs the result list not to have shrunk since the last build. A negative
            // count throws here, outside this method's try, and the caller logs it.
            var listAlarmEventSort = PastEventResultModel.AlarmResults.ToList().GetRange(listAlarmIndex, countItemLoaded).Where(x => x.BitmapDetection != null).OrderBy(x => x.DateItem).ToList();
            // Advances the marker before the headers are built, so the next scroll starts after
            // this batch even if building fails.
            _LoadedAlarmResultCount = PastEventResultModel.AlarmResults.Count;

            try
            {
                #region
                foreach (var item in listAlarmEventSort)
                {
                    timeModel = new TimeHeader()
                    {
                        Id = id,
                        DateItem = item.DateItem
                    };
                    // The comparison uses the date carried over from the last build, so the first
                    // new item only gets a date header if its date differs from the last header.
                    if (!CompareDate(_CurrentHeaderDate, item.DateItem))
                    {
                        // Uses the fixed "yyyy/MM/dd" date format and the culture's long time
                        // format, not the culture patterns used in the full build.
                        timeModel.Header = item.DateItem.ToString("yyyy/MM/dd") + Environment.NewLine + item.DateItem.ToLongTimeString();
                        _CurrentHeaderDate = item.DateItem;
                    }
                    else
                        timeModel.Header = item.DateItem.ToLongTimeString();

                    lstTimeModels.Add(timeModel);

                    id++;
                }
                // Only the new batch is grouped by time, so equal times on either side of the join
                // stay separate headers.
                lstTimeModels = Utilities.GroupTimeBySameTime(lstTimeModels);
                var previousResult = PastEventResultModel.ListTimeHeader.ToList();
                previousResult.AddRange(lstTimeModels);
                PastEventResultModel.ListTimeHeader = new System.Collections.ObjectModel.ObservableCollection<TimeHeader>(previousResult);
                #endregion
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                timeModel = null;
                id = 0;
                listAlarmEventSort = null;
            }
        }
        #endregion
    }
}
