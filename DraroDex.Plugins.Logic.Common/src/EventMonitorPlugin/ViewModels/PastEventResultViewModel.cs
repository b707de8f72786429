/*
 * Holds the state of a past-event result panel: alarm result collections, per-type and displayed
 * counts, list or timeline display mode, camera and time-header lists, and popup and panel flags,
 * most of which raise a property change notification when set. Load-more, scroll and search-button
 * actions do no searching here; they are forwarded to subscribers of three Task-returning events,
 * and those subscribers do the loading. ExportHtml writes the current results under a header of
 * counts, user and filter text. The camera helpers take the server list from this model or from
 * its filter section and find servers whose cameras report a given capability.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.Domain.Models;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Only the delegate types are declared in this part of the filter section class; no event
        /// of either type is raised in this file.
        /// </summary>
        public delegate void OnHandleEventMonitorSizeChangedEventHandler();

        public delegate void OnHandleRefreshBorderBrushColorEventHandler(SystemType systemType);
    }

    /// <summary>
    /// Result panel for one filter section: it keeps result state for binding and relays user
    /// actions to whoever subscribes to its three events.
    /// </summary>
    public class PastEventResultViewModel : AlarmParam
    {
        /// <summary>
        /// The filter section passed in is kept as the fallback source of camera servers for
        /// GetAllCameraItem and is not checked for null here. The user name is read once here and
        /// reused in every later HTML export header.
        /// </summary>
        public PastEventResultViewModel(PastEventFilterSectionViewModel viewModel)
        {
            // The private field is null at this point in a new instance, so both collections are
            // created, and the clone list starts out empty alongside the results.
            if (_AlarmResults == null)
            {
                _AlarmResults = new ObservableCollection<AlarmItemViewModel>();
                ClonedAlarmResults = new ObservableCollection<AlarmItemViewModel>();
            }

            _PastEventFilterSectionViewModel = viewModel;
            // Assigning TotalResultCount only stores the value and raises a notification; its
            // getter returns the sum of the four per-type totals, which are all zero on a new
            // instance.
            ResultCount = 0;
            TotalResultCount = 0;
            _CurrentLoginUser = DraroDexFactory.CurrentUser.UserName;
            // The field initializer sets true, but every instance built through this constructor
            // ends up with false.
            _ShowSearchButtonCenter = false;
            IsActiveTimeline = Visibility.Collapsed;
            _IsOpenResearchPopup = false;

            if (ListModeDisplayItems == null)
            {
                ListModeDisplayItems = new ObservableCollection<ModeDisplayItem>();
            }

            // Order matters: index 0 is the List entry and index 1 the Timeline entry, and the
            // selection below picks index 0, so the view opens in list mode with the timeline
            // collapsed.
            ListModeDisplayItems.Add(new ModeDisplayItem()
            {
                ModeDisplayText = $"{DraroDex.Plugins.Logic.Common.Properties.Resources.DisplayItemList}",
                ModeDisplayType = ModeDisplayType.List
            });

            ListModeDisplayItems.Add(new ModeDisplayItem()
            {
                ModeDisplayText = $"{DraroDex.Plugins.Logic.Common.Properties.Resources.DisplayItemTimeline}",
                ModeDisplayType = ModeDisplayType.TimeLine
            });

			ModeDisplayItemSelected = ListModeDisplayItems[0];
            IsActiveTimeline = Visibility.Collapsed;
            // CanExecute always returns true, so the command never disables its button. The
            // parameter is cast to DataGrid before any handler runs, so an argument of another
            // type throws at that cast.
            LoadMoreResultSearchCommand = new RelayCommand<object>((param) => true, (param) => SearchAlarmByLoadMoreButton(param));

        }

        #region [Properties]

        /// <summary>
        /// Handlers return a Task so the raising method can await the load. With several
        /// subscribers, Invoke on a multicast delegate runs them all but returns only the last
        /// one's Task, so only that one is awaited.
        /// </summary>
        public delegate Task OnHandleSearchAlarmByLoadMoreButtonEventHandler(object dataGrid);
        public event OnHandleSearchAlarmByLoadMoreButtonEventHandler OnHandleSearchAlarmByLoadMoreButton;

        public delegate Task OnHandleSearchAlarmByScrollChangedEventHandler(object dataGrid);
        public event OnHandleSearchAlarmByScrollChangedEventHandler OnHandleSearchAlarmByScrollChanged;

        public delegate Task OnHandleSearchAlarmBySearchButtonEventHandler();
        public event OnHandleSearchAlarmBySearchButtonEventHandler OnHandleSearchAlarmBySearchButton;
        public ICommand LoadMoreResultSearchCommand { get; set; }


        private ObservableCollection<AlarmItemViewModel> _AlarmResults;
        public ObservableCollection<AlarmItemViewModel> AlarmResults
        {
            get
            {
                return _AlarmResults;
            }
            set
            {
                _AlarmResults = value;
                OnPropertyChanged(nameof(AlarmResults));
            }


        }

        private int _ResultCount;
        public int ResultCount
        {
            get
            {
                return _ResultCount;
            }
            set
            {
                _ResultCount = value;
                OnPropertyChanged(nameof(ResultCount));
            }
        }
        private int _TotalResultCount;
        public int TotalResultCount
        {
            get
            {
                // Reads never use the backing field. The value is summed from the four per-type
                // counters, for example 120 AI + 30 LPR + 0 VCA + 5 access control gives 155.
                // After updating those counters, assigning any value here makes bindings read the
                // new sum.
                return TotalAIAlarm + TotalLPREvent + TotalVCAEvent + TotalAccessControlAlarm;
            }
            set
            {
                _TotalResultCount = value;
                OnPropertyChanged(nameof(TotalResultCount));
            }
        }

        private bool _HasExportPermission;
        public bool HasExportPermission
        {
            get
            {
                return _HasExportPermission;
            }
            set
            {
                _HasExportPermission = value;
                OnPropertyChanged(nameof(HasExportPermission));
            }
        }
        private bool _IsDisplayLoadmoreButton;
        public bool IsDisplayLoadMoreButton
        {
            get
            {
                return _IsDisplayLoadmoreButton;
            }
            set
            {
                _IsDisplayLoadmoreButton = value;
                OnPropertyChanged(nameof(IsDisplayLoadMoreButton));
            }
        }
        private bool _ShowSearchButtonCenter = true;
        public bool ShowSearchButtonCenter
        {
            get
            {
                return _ShowSearchButtonCenter;
            }
            set
            {
                _ShowSearchButtonCenter = value;
                OnPropertyChanged(nameof(ShowSearchButtonCenter));
            }
        }

        private string _ResultSearchContent;
        public string ResultSearchContent
        {
            get
            {
                return _ResultSearchContent;
            }
            set
            {
                _ResultSearchContent = value;
                OnPropertyChanged(nameof(ResultSearchContent));
            }
        }
        private FilterStatusViewModel _FilterStatusModel;
        public FilterStatusViewModel FilterStatusModel
        {
            get { return _FilterStatusModel; }
            set
            {
                _FilterStatusModel = value;
                OnPropertyChanged(nameof(FilterStatusModel));
            }
        }
        private bool _AllowExport = false;
        public bool AllowExport
        {
            get
            {
                return _AllowExport;
            }
            set
            {
                _AllowExport = value;
                OnPropertyChanged(nameof(AllowExport));
            }
        }

        /// <summary>
        /// These are plain auto properties with no notification; a binding on TotalResultCount sees
        /// new per-type totals only when TotalResultCount itself is assigned.
        /// </summary>
        public ModeDisplayType DisplayModeType { get; set; } = ModeDisplayType.List;
        public int TotalLPREvent { get; set; } = 0;
        public int TotalAIAlarm { get; set; } = 0;
        public int TotalVCAEvent { get; set; } = 0;
        public int TotalAccessControlAlarm { get; set; } = 0;

        private Visibility _IsActiveTimeline;
        public Visibility IsActiveTimeline
        {
            get
            {
                return _IsActiveTimeline;
            }
            set
            {
                _IsActiveTimeline = value;
                OnPropertyChanged(nameof(IsActiveTimeline));
            }
        }

        private ModeDisplayItem _ModeDisplayItemSelected;
        public ModeDisplayItem ModeDisplayItemSelected
        {
            get
            {
                return _ModeDisplayItemSelected;
            }
            set
            {
                _ModeDisplayItemSelected = value;
                OnPropertyChanged(nameof(ModeDisplayItemSelected));
            }
        }

        private ObservableCollection<ModeDisplayItem> _ListModeDisplayItems;
        public ObservableCollection<ModeDisplayItem> ListModeDisplayItems
        {
            get
            {
                return _ListModeDisplayItems;
            }
            set
            {
                _ListModeDisplayItems = value;
                OnPropertyChanged(nameof(ListModeDisplayItems));
            }
        }

        private ModeDisplayType _ModeDisplayType;
        public ModeDisplayType ModeDisplayType
        {
            get
            {
                return _ModeDisplayType;
            }
            set
            {
                _ModeDisplayType = value;
                OnPropertyChanged(nameof(ModeDisplayType));
            }
        }

        private bool _IsVisibleTimeLabel = false;
        public bool IsVisibleTimeLabel
        {
            get
            {
                return _IsVisibleTimeLabel;
            }
            set
            {
                _IsVisibleTimeLabel = value;
                OnPropertyChanged(nameof(IsVisibleTimeLabel));
            }
        }

        private int _TotalCamera = 0;
        public int TotalCamera
        {
            get
            {
                return _TotalCamera;
            }
            set
            {
                _TotalCamera = value;
                OnPropertyChanged(nameof(TotalCamera));
            }
        }

        private ObservableCollection<AICameraInfo> _ListCamera;
        public ObservableCollection<AICameraInfo> ListCamera
        {
            get
            {
                return _ListCamera;
            }
            set
            {
                _ListCamera = value;
                // The count is taken when the collection is assigned; items later added to or
                // removed from that same collection leave TotalCamera unchanged.
                TotalCamera = value != null ? value.Count : 0;
                OnPropertyChanged(nameof(ListCamera));
            }
        }

        private ObservableCollection<TimeHeader> _ListTimeHeader;
        public ObservableCollection<TimeHeader> ListTimeHeader
        {
            get
            {
                return _ListTimeHeader;
            }
            set
            {
                _ListTimeHeader = value;
                // Time labels show only when a non-empty collection is assigned. As with
                // TotalCamera, later changes inside the collection do not re-evaluate this flag.
                IsVisibleTimeLabel = value != null && value.Any();
                OnPropertyChanged(nameof(ListTimeHeader));
            }
        }

        private ObservableCollection<AlarmItemViewModel> _ListAlarmItemResult;
        public ObservableCollection<AlarmItemViewModel> ListAlarmItemResult
        {
            get
            {
                return _ListAlarmItemResult;
            }
            set
            {
                _ListAlarmItemResult = value;
                OnPropertyChanged(nameof(ListAlarmItemResult));
            }
        }

        private bool _IsEnabledDisplayMode = false;
        /// <summary>
        /// The initial index is 1 and is kept separately from ModeDisplayItemSelected, which the
        /// constructor sets to the first entry.
        /// </summary>
        private int _ModeDisplayIndex = 1;

        public int ModeDisplayIndex
        {
            get
            {
                return _ModeDisplayIndex;
            }

            set
            {
                _ModeDisplayIndex = value;
                OnPropertyChanged(nameof(ModeDisplayIndex));
            }
        }

        public bool IsEnabledDisplayMode
        {
            get
            {
                return _IsEnabledDisplayMode;
            }
            set
            {
                _IsEnabledDisplayMode = value;
                OnPropertyChanged(nameof(IsEnabledDisplayMode));
            }
        }

        public bool IsChangeDisplayMode { get; set; }

        public ObservableCollection<AlarmItemViewModel> ClonedAlarmResults { get; set; }

        private ObservableCollection<AlarmlModel> _ListAlarmModelResult;
        public ObservableCollection<AlarmlModel> ListAlarmModelResult
        {
            get
            {
                return _ListAlarmModelResult;
            }
            set
            {
                _ListAlarmModelResult = value;
                OnPropertyChanged(nameof(ListAlarmModelResult));
            }
        }

        public List<string> SelectedStatus { get; set; }

        /// <summary>
        /// This flag gates SearchAlarmBySearchButton: until it is set to true, the search button
        /// raises nothing.
        /// </summary>
        public bool IsLoaded { get; set; } = false;
        /// <summary>
        /// This text is used as the filter-condition value in the HTML export header.
        /// </summary>
        public string ExportHtmlFilter { get; set; }
        public bool IsResultDataSuccess { get; set; }

        public PastEventFilterSectionViewModel _PastEventFilterSectionViewModel { get; set; }
        public CameraSearchViewModel CameraSearchModel
        {
            get;
            set;
        }

        /// <summary>
        /// The name is captured in the constructor, so a later change of the current user does not
        /// reach exports made by this instance.
        /// </summary>
        private string _CurrentLoginUser;

        private bool _IsVisiblePlaybackPanel = false;
        public bool IsVisiblePlaybackPanel
        {
            get
            {
                return _IsVisiblePlaybackPanel;
            }
            set
            {
                _IsVisiblePlaybackPanel = value;
                OnPropertyChanged(nameof(IsVisiblePlaybackPanel));
            }
        }

        private bool _IsOpenResearchPopup;
        public bool IsOpenResearchPopup
        {
            get
            {
                return _IsOpenResearchPopup;
            }
            set
            {
                _IsOpenResearchPopup = value;
                OnPropertyChanged(nameof(IsOpenResearchPopup));
            }
        }

        #endregion
        #region [Methods]

        /// <summary>
        /// The method is async void because it is the command's target, so an exception from the
        /// cast or from the awaited handler cannot be caught by whatever executed the command.
        /// </summary>
        public async void SearchAlarmByLoadMoreButton(object dataGrid)
        {
            await OnHandleSearchAlarmByLoadMoreButton?.Invoke((DataGrid)dataGrid);
        }

        public async Task SearchAlarmByScrollChangedAsync(object dataGrid)
        {
            // Copying the delegate into a local lets the null check and the call see the same
            // delegate, even if a subscriber detaches in between. With no subscriber the method
            // completes without doing anything.
            var handler = OnHandleSearchAlarmByScrollChanged;
            if (handler != null)
            {
                await handler.Invoke(dataGrid);
            }
        }


        public async Task SearchAlarmBySearchButton()
        {
            // Before IsLoaded is set, the method returns a completed task at once and raises
            // nothing.
            if (IsLoaded)
            {
                await OnHandleSearchAlarmBySearchButton?.Invoke();
            }
        }


        /// <summary>
        /// The report header is built and the results written on a thread-pool thread. Because the
        /// method is async void, the caller gets no completion or failure signal; an exception
        /// inside the work is rethrown by the await and logged below.
        /// </summary>
        public async void ExportHtml(string fileName)
        {
            try
            {
                await Task.Run(() =>
                {
                    // The format joins the culture's short date and long time patterns, for
                    // example "M/d/yyyy h:mm:ss tt" under en-US, and is used for the output date.
                    var getCurrentCultureDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                    string dateTimeFormat = string.Intern(getCurrentCultureDateTimePattern.ShortDatePattern + " "
                        + getCurrentCultureDateTimePattern.LongTimePattern);

                    Dictionary<string, string> headerTitle = new Dictionary<string, string>();
                    // The exported total is capped in text only: a sum of 7200 is written as
                    // "5000+", while 4200 is written as "4200".
                    string totalResultCount = TotalResultCount > 5000 ? 5000.ToString() + "+" : TotalResultCount.ToString();


                    // Dictionary.Add throws on a repeated key. If two of these resource strings
                    // were equal, the export would stop before WriteEventAsHtml and the exception
                    // would only be logged.
                    headerTitle.Add(Resources.HtmlHeaderOutputDate, DateTime.Now.ToString(dateTimeFormat));
                    headerTitle.Add(Resources.HtmlHeaderLoginUser, _CurrentLoginUser);
                    headerTitle.Add(Resources.HtmlHeaderFilterCondition, ExportHtmlFilter);
                    headerTitle.Add(Resources.HtmlHeaderTotalResult, totalResultCount);
                    headerTitle.Add(Resources.HtmlHeaderDisplayedResult, ResultCount.ToString());
                    // The header is passed together with the AlarmResults collection as it stands
                    // when the background work reaches this call.
                    ReportUtils.WriteEventAsHtml(fileName, headerTitle, AlarmResults);
                });
            }
            catch (Exception exc)
            {
                Utilities.WriteLogException(exc.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ResearchVehicle()
        {
            try
            {
                if (AlarmItemSelected == null)
                    return;

                VehicleAlarmViewModel vehicleAlarm = null;
                if(AlarmItemSelected is VehicleAlarmViewModel)
                {
                    vehicleAlarm = (VehicleAlarmViewModel)AlarmItemSelected;
                }

                if (vehicleAlarm == null)
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void OpenPeopleSearchOption()
        {
            // The popup flag is set only when the selected item is a PeopleAlarmViewModel; a null
            // selection or any other item type leaves everything unchanged.
            if (AlarmItemSelected == null)
                return;
            if (AlarmItemSelected is PeopleAlarmViewModel)
            {
                ((PeopleAlarmViewModel)AlarmItemSelected).IsOpenResearchPopup = true;
            }
        }

        public void ClosePeopleSearchOption()
        {
            // This mirrors OpenPeopleSearchOption and clears the flag only on a selected people
            // alarm.
            if (AlarmItemSelected == null)
                return;
            if (AlarmItemSelected is PeopleAlarmViewModel)
            {
                ((PeopleAlarmViewModel)AlarmItemSelected).IsOpenResearchPopup = false;
            }
        }

        /// <summary>
        /// The result is the names of servers that have at least one camera whose Capability
        /// contains the lowercased name of the systemType enum member. Names come in server-list
        /// order, once per matching server entry.
        /// </summary>
        public List<string> GetMultiAIServerSupport(SystemType systemType)
        {
            List<string> lstServerSupport = new List<string>();

            try
            {
                var lstServerCamera = GetAllCameraItem();

                if (lstServerCamera != null)
                {
                    foreach (var server in lstServerCamera)
                    {
                        // An exception here, such as from a null CameraInfo or Capability, ends
                        // the loop. The catch then clears the list, so callers get an empty result
                        // instead of a partial one.
                        var result = server.CameraInfo
                        .Where(a => a.Capability.Contains(systemType.ToString().ToLower())).Any();

                        if (result)
                        {
                            lstServerSupport.Add(server.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                lstServerSupport.Clear();
            }

            return lstServerSupport;
        }

        public List<ServerViewModel> GetAllCameraItem()
        {
            List<ServerViewModel> listServers = new List<ServerViewModel>();
            try
            {
                // This model's own CameraSearchModel is preferred and the filter section's is the
                // fallback; when both are null, or the chosen one has null Servers, the empty list
                // is returned.
                var camSearh = CameraSearchModel ?? _PastEventFilterSectionViewModel?.CameraSearchModel;
                if (camSearh?.Servers != null)
                {
                    // ToList copies the server references into a new list that the caller can
                    // iterate while the source collection changes; the server objects themselves
                    // are shared.
                    listServers = camSearh.Servers.ToList();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // On failure the list is cleared, so callers receive an empty list and never a
                // partial one.
                listServers.Clear();
            }

            return listServers;
        }
        #endregion
    }
}
