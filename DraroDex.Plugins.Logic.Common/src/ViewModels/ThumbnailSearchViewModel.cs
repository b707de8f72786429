/*
 * Backs the thumbnail recording-search panel. It holds one sub view model per search kind (free
 * text, face, people, vehicle, LPR, OCR, container, interest area, filter), plus result, date and
 * UI-state properties that raise change notifications for WPF binding. The constructor only wires
 * commands. LoadDataAsync then loads shared search history, subscribes callbacks and calls
 * InitializeAsync, which runs Initialize on a worker thread and afterwards, on the dispatcher,
 * enables the filter area and raises InitializationCompleted. The initialization flag is a static
 * member of AIPluginViewModel shared by every instance, so the constructor resets it and
 * InitializeAsync skips work once it is set.
 */
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using PictureBox = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
using TM = TextModeration.TM;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// String forms of the boolean values, kept as constants so callers compare against one
        /// spelling.
        /// </summary>
        public const string TRUE = "true";
        public const string FALSE = "false";
        /// <summary>
        /// Events raised to the hosting view; LoadDataAsync and Initialize subscribe this
        /// instance's own RunSearchRecording and RecordingSearchSizeChanged handlers to the first
        /// two.
        /// </summary>
        public event OnHandleRunSearchRecordingEventHandler OnHandleRunSearchRecording;
        public event OnHandleFilterItemSizeChangedEventHandler OnHandleFilterItemSizeChanged;
        public event EventHandler ShowMaxSearchResultExceeded;
        public event EventHandler InitializeSelectedDatesEvent;
        public event EventHandler ShowWarningWindowEvent;
        public event EventHandler InitializationCompleted;
        #region Properties
        #region search history data
        /// <summary>
        /// Filled by LoadDataAsync from an XML file in the temporary directory, and only when the
        /// user saves search history and shared saving is on; otherwise it stays null.
        /// </summary>
        private List<UserSearchHistory> HistorySettingData { get; set; }

        #endregion
        /// <summary>
        /// Starts true, unlike IsChangeDisplayMode, which starts false.
        /// </summary>
        public bool IsChangeSort { get; set; } = true;
        public bool IsChangeDisplayMode { get; set; }
        private bool IsLoaded { get; set; }

        private int _NumberMaxResultConfig = 0;
        private int _RemainderNumber = 0;
        private int _ResetCount = 0;
        private bool _ExceedSearchMaxConfig = false;
        /// <summary>
        /// Two separate cancellation sources, so cancelling one operation does not cancel work tied
        /// to the other.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;
        private CancellationTokenSource _CancellationGenetec;

        private readonly Thread _ThreadGetThumbnail = null;
        /// <summary>
        /// Concurrent dictionaries hold per-server and per-index state that several threads may
        /// write at once; the plain lists are not thread-safe.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _SessionIDByAIServer = new();
        private readonly ConcurrentDictionary<int, BaseThumbnail> _LocalMultiThreadThumbnails = new();
        private readonly List<List<BaseThumbnail>> _LocalCacheThumbnails = [];
        private ConcurrentDictionary<string, StringBuilder> _LogGetThumbnailForMultiThread = new();
        private int _RetryTime = 0;
        private readonly IInterestSearchAreaService _interestSearchAreaService;
        private readonly ConcurrentDictionary<string, int> _SearchResultIndexByAIServer = new();
        private bool _SessionHasExceedLitmit = false;
        private bool _ExceedMaxConnection = false;
        private bool _SessionExpiredTime = false;
        private bool _IsCameraAppErrorCodeX0002 = false;
        private bool _IsCameraAppErrorCodeX0003 = false;
        private string _CameraAppErrorMessage = null;
        private string _SearchErrorMessage = null;
        private bool _IsTokenCountExceeded = false;
        private bool _IsGettingThumbnail = false;
        private bool _IsGettingAdvancedThumbnail = false;
        private bool _ProcessTimeout = false;
        private readonly List<ThumbnailItemResult> _PendingThumbnails = [];
        private DispatcherTimer _AlertWorkspaceTimer;
        private bool _IsChangedSortSearch = false;
        private bool _IsChangedDisplayModeSearch = false;
        private bool _IsSearchScrollChanged = false;
        private List<DateTime> _ListTimeLive = [];

        private DateTimeViewModel _DateSearch;
        private DateTime _CurrentHeaderDate;
        /// <summary>
        /// Assigning this replaces the whole date model and notifies bindings; Initialize instead
        /// writes the backing field, which raises no notification.
        /// </summary>
        public DateTimeViewModel DateSearch
        {
            get { return _DateSearch; }
            set
            {
                _DateSearch = value;
                OnPropertyChanged("DateSearch");
            }
        }

        private bool _IsContinueSearchTimeline = false;

        private PluginResultViewModel _ResultSearch;
        /// <summary>
        /// Result panel model; Initialize creates it and subscribes the scroll, load-more, sort and
        /// display-mode handlers, so replacing it through this setter leaves those handlers on the
        /// old instance.
        /// </summary>
        public PluginResultViewModel ResultSearch
        {
            get { return _ResultSearch; }
            set
            {
                _ResultSearch = value;
                OnPropertyChanged("ResultSearch");
            }
        }


        private FreeTextSearchViewModel _FreeTextSearchModel;
        /// <summary>
        /// Each search-kind model below is first created by Initialize through its backing field;
        /// the setters exist for later replacement and raise PropertyChanged.
        /// </summary>
        public FreeTextSearchViewModel FreeTextSearchModel
        {
            get { return _FreeTextSearchModel; }
            set
            {
                _FreeTextSearchModel = value;
                OnPropertyChanged("FreeTextSearchModel");
            }
        }
        private FaceSearchViewModel _FaceSearchModel;
        public FaceSearchViewModel FaceSearchModel
        {
            get { return _FaceSearchModel; }
            set
            {
                _FaceSearchModel = value;
                OnPropertyChanged("FaceSearchModel");
            }
        }

        private PeopleSearchViewModel _PeopleSearchModel;
        public PeopleSearchViewModel PeopleSearchModel
        {
            get { return _PeopleSearchModel; }
            set
            {
                _PeopleSearchModel = value;
                OnPropertyChanged("PeopleSearchModel");
            }
        }
        private VehicleSearchViewModel _VehicleSearchModel;
        public VehicleSearchViewModel VehicleSearchModel
        {
            get { return _VehicleSearchModel; }
            set
            {
                _VehicleSearchModel = value;
                OnPropertyChanged("VehicleSearchModel");
            }
        }

        private InterestAreaSearchViewModel _InterestAreaSearchModel;
        public InterestAreaSearchViewModel InterestAreaSearchModel
        {
            get
            {
                return _InterestAreaSearchModel;
            }
            set
            {
                _InterestAreaSearchModel = value;
                OnPropertyChanged("InterestAreaSearchModel");
            }
        }

        private LPRSearchViewModel _LPRSearchModel;
        public LPRSearchViewModel LPRSearchModel
        {
            get { return _LPRSearchModel; }
            set
            {
                _LPRSearchModel = value;
                OnPropertyChanged("LPRSearchModel");
            }
        }


        private OCRSearchViewModel _OCRSearchModel;
        public OCRSearchViewModel OCRSearchModel
        {
            get { return _OCRSearchModel; }
            set
            {
                _OCRSearchModel = value;
                OnPropertyChanged("OCRSearchModel");
            }
        }


        private ContainerSearchViewModel _ContainerSearchModel;
        public ContainerSearchViewModel ContainerSearchModel
        {
            get { return _ContainerSearchModel; }
            set
            {
                _ContainerSearchModel = value;
                OnPropertyChanged("ContainerSearchModel");
            }
        }

        private FilterSearchViewModel _FilterSearchModel;
        public FilterSearchViewModel FilterSearchModel
        {
            get { return _FilterSearchModel; }
            set
            {
                _FilterSearchModel = value;
                OnPropertyChanged("FilterSearchModel");
            }
        }

        private bool _IsShowFreeTextSearch;
        /// <summary>
        /// Tab visibility flags; each setter notifies unconditionally, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsShowFreeTextSearch
        {
            get { return _IsShowFreeTextSearch; }
            set
            {
                _IsShowFreeTextSearch = value;
                OnPropertyChanged("IsShowFreeTextSearch");
            }
        }

        private bool _IsShowFaceSearch;
        public bool IsShowFaceSearch
        {
            get { return _IsShowFaceSearch; }
            set
            {
                _IsShowFaceSearch = value;
                OnPropertyChanged("IsShowFaceSearch");
            }
        }

        private bool _IsShowPeopleSearch;
        public bool IsShowPeopleSearch
        {
            get { return _IsShowPeopleSearch; }
            set
            {
                _IsShowPeopleSearch = value;
                OnPropertyChanged("IsShowPeopleSearch");
            }
        }

        private bool _IsShowVehicleSearch;
        public bool IsShowVehicleSearch
        {
            get { return _IsShowVehicleSearch; }
            set
            {
                _IsShowVehicleSearch = value;
                OnPropertyChanged("IsShowVehicleSearch");
            }
        }

        private bool _IsShowLPRSearch;
        public bool IsShowLPRSearch
        {
            get { return _IsShowLPRSearch; }
            set
            {
                _IsShowLPRSearch = value;
                OnPropertyChanged("IsShowLPRSearch");
            }
        }

        private bool _IsShowInterestArea;
        public bool IsShowInterestArea
        {
            get
            {
                return _IsShowInterestArea;
            }
            set
            {
                _IsShowInterestArea = value;
                OnPropertyChanged("IsShowInterestArea");
            }
        }




        private bool _IsShowOCRSearch;
        public bool IsShowOCRSearch
        {
            get { return _IsShowOCRSearch; }
            set
            {
                _IsShowOCRSearch = value;
                OnPropertyChanged("IsShowOCRSearch");
            }
        }

        private bool _IsShowContainerSearch;
        public bool IsShowContainerSearch
        {
            get { return _IsShowContainerSearch; }
            set
            {
                _IsShowContainerSearch = value;
                OnPropertyChanged("IsShowContainerSearch");
            }
        }

        private bool _IsQuickSearchDate = false;
        public bool IsQuickSearchDate
        {
            get { return _IsQuickSearchDate; }
            set
            {
                _IsQuickSearchDate = value;
                OnPropertyChanged("IsQuickSearchDate");
            }
        }

        private bool _IsFilterDataChanged = false;
        /// <summary>
        /// Besides notifying, this records a filter change that happened during a running search:
        /// while FlagSearching is true, any assignment, including false, sets
        /// FlagCheckedChangeFilterItem. Nothing in this setter ever clears that flag.
        /// </summary>
        public bool IsFilterDataChanged
        {
            get => _IsFilterDataChanged;
            set
            {
                _IsFilterDataChanged = value;
                OnPropertyChanged("IsFilterDataChanged");
                if (FlagSearching)
                {
                    FlagCheckedChangeFilterItem = true;
                }
            }
        }
        private bool _IsEnableSearchButton = false;
        public bool IsEnableSearchButton
        {
            get { return _IsEnableSearchButton; }
            set
            {
                _IsEnableSearchButton = value;
                OnPropertyChanged("IsEnableSearchButton");
            }
        }

        private string _SearchButtonName;
        public string SearchButtonName
        {
            get { return _SearchButtonName; }
            set
            {
                _SearchButtonName = value;
                OnPropertyChanged("SearchButtonName");
            }
        }
        public ICommand SearchThumbnailCommand { get; set; }

        private bool _IsExpandFilterSearch = true;
        public bool IsExpandFilterSearch
        {
            get { return _IsExpandFilterSearch; }
            set
            {
                _IsExpandFilterSearch = value;
                OnPropertyChanged("IsExpandFilterSearch");
            }
        }

        private bool _IsShowPopupMessage;
        public bool IsShowPopupMessage
        {
            get { return _IsShowPopupMessage; }
            set
            {
                _IsShowPopupMessage = value;
                OnPropertyChanged("IsShowPopupMessage");
            }
        }

        private string _TextMessage;
        public string TextMessage
        {
            get { return _TextMessage; }
            set
            {
                _TextMessage = value;
                OnPropertyChanged("TextMessage");
            }
        }

        private bool _IsAlertSuccessfully;
        public bool IsAlertSuccessfully
        {
            get { return _IsAlertSuccessfully; }
            set
            {
                _IsAlertSuccessfully = value;
                OnPropertyChanged("IsAlertSuccessfully");
            }
        }

        private Constants.FilterBorderThicknessStyle _SearchTimeBorderThickness = Constants.FilterBorderThicknessStyle.Bottom;
        public Constants.FilterBorderThicknessStyle SearchTimeBorderThickness
        {
            get { return _SearchTimeBorderThickness; }
            set
            {
                _SearchTimeBorderThickness = value;
                OnPropertyChanged("SearchTimeBorderThickness");
            }
        }

        private ObservableCollection<string> _TimeRanges;
        public ObservableCollection<string> TimeRanges
        {
            get { return _TimeRanges; }
            set
            {
                _TimeRanges = value;
                OnPropertyChanged("TimeRanges");
            }
        }

        private string _SelectedTimeRange;
        /// <summary>
        /// Notifies only when the value actually changes, so setting the same range again raises no
        /// event. InitTimeRanges sets it to the past-24-hours entry.
        /// </summary>
        public string SelectedTimeRange
        {
            get { return _SelectedTimeRange; }
            set
            {
                if (_SelectedTimeRange != value)
                {
                    _SelectedTimeRange = value;
                    OnPropertyChanged("SelectedTimeRange");
                }
            }
        }

        private bool _AllowExport = false;
        public bool AllowExport
        {
            get { return _AllowExport; }
            set
            {
                _AllowExport = value;
                OnPropertyChanged("AllowExport");
            }
        }

        private bool _IsProgress = false;
        public bool IsProgress
        {
            get { return _IsProgress; }
            set
            {
                _IsProgress = value;
                OnPropertyChanged("IsProgress");
            }
        }

        /// <summary>
        /// Show/Hide playback workspace
        /// </summary>
        private bool _IsVisiblePlaybackPanel = false;
        public bool IsVisiblePlaybackPanel
        {
            get { return _IsVisiblePlaybackPanel; }
            set
            {
                _IsVisiblePlaybackPanel = value;
                OnPropertyChanged("IsVisiblePlaybackPanel");
            }
        }

        public bool IsCancelSearchRequest { get; set; }

        /// <summary>
        /// BrushConverter parses the hex string into a brush, and the cast keeps it typed as
        /// SolidColorBrush; this value is the starting button colour.
        /// </summary>
        private Brush _SearchButtonColor = new BrushConverter().ConvertFrom("#585780") as SolidColorBrush;
        public Brush SearchButtonColor
        {
            get { return _SearchButtonColor; }
            set
            {
                _SearchButtonColor = value;
                OnPropertyChanged("SearchButtonColor");
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, so the view does not react when they
        /// change.
        /// </summary>
        public bool FlagCheckedChangeFilterItem { get; set; } = false;
        public bool FlagSearching { get; set; } = false;

        private string ExportHtmlFilter = string.Empty;
        private bool _IsContinueSearch = false;
        /// <summary>
        /// Like SelectedTimeRange, this notifies only on an actual change.
        /// </summary>
        public bool IsContinueSearch
        {
            get { return _IsContinueSearch; }
            set
            {
                if (_IsContinueSearch != value)
                {
                    _IsContinueSearch = value;
                    OnPropertyChanged("IsContinueSearch");
                }
            }
        }
        private bool _scrollToTop = false;
        public bool ScrollToTop
        {
            get { return _scrollToTop; }
            set
            {
                _scrollToTop = value;
                OnPropertyChanged("ScrollToTop");
            }
        }

        private bool _IsThumbnailDisplayOptionPlateImage = false;
        private bool OCR_ThumbnailDisplayOptions = false;
        private bool Container_ThumbnailDisplayOptions = false;
        private bool _IsNoFaceRelevanceResult = false;

        private int _PageNumber;
        public int PageNumber
        {
            get { return _PageNumber; }
            set
            {
                _PageNumber = value;
                OnPropertyChanged("PageNumber");
            }
        }
        private bool _IsResearch = false;
        public bool IsResearch
        {
            get { return _IsResearch; }
            set
            {
                _IsResearch = value;
                OnPropertyChanged("IsResearch");
            }
        }


        private bool _IsEnabledDisplayMode = false;
        public bool IsEnabledDisplayMode
        {
            get
            {
                return _IsEnabledDisplayMode;
            }
            set
            {
                _IsEnabledDisplayMode = value;
                OnPropertyChanged("IsEnabledDisplayMode");
            }
        }

        private bool _IsDisplayModeTimeline = false;
        public bool IsDisplayModeTimeline
        {
            get
            {
                return _IsDisplayModeTimeline;
            }
            set
            {
                _IsDisplayModeTimeline = value;
                OnPropertyChanged("IsDisplayModeTimeline");
            }
        }

        /// <summary>
        /// A public field rather than a property, so bindings and PropertyChanged do not observe
        /// it.
        /// </summary>
        public bool IsVisibleAnalysisActionButton = false;

        public FrameworkElement ResultContentLayout { get; set; }

        private double _dateContinueHeight = 0;
        public double DateContinueHeight
        {
            get { return _dateContinueHeight; }
            set
            {
                _dateContinueHeight = value;
                OnPropertyChanged("DateContinueHeight");
            }
        }

        private Visibility _dateContinueVisibility = Visibility.Collapsed;
        public Visibility DateContinueVisibility
        {
            get { return _dateContinueVisibility; }
            set
            {
                _dateContinueVisibility = value;
                OnPropertyChanged("DateContinueVisibility");
            }
        }

        private string _dateContinueText;
        public string DateContinueText
        {
            get { return _dateContinueText; }
            set
            {
                _dateContinueText = value;
                OnPropertyChanged("DateContinueText");
            }
        }

        private double _spinnerTitleHeight;

        public double SpinnerTitleHeight
        {
            get { return _spinnerTitleHeight; }
            set
            {
                _spinnerTitleHeight = value;
                OnPropertyChanged("SpinnerTitleHeight");
            }
        }

        private bool _enableFilterArea = false;
        public bool EnableFilterArea
        {
            get => _enableFilterArea;
            set
            {
                _enableFilterArea = value;
                OnPropertyChanged("EnableFilterArea");
            }
        }
        public ICommand ClearFilterCommand { get; set; }
        public ICommand OpenWatchlistSetUpCommand { get; set; }
        public ICommand ExpandCommand { get; set; }
        public ICommand InitializeCommand { get; }

        /// <summary>
        /// Each path combines baseDir with a fixed file name; the related word-list, config and
        /// service fields start null.
        /// </summary>
        private string whitelistPath = Path.Combine(baseDir, "config1.dll");
        private string blacklistPath = Path.Combine(baseDir, "config2.dll");
        private string configPath = Path.Combine(baseDir, "config3.dll");
        private TM.WordListData whitelist = null;
        private TM.WordListData blacklist = null;
        private TM.ModelConfigDll config = null;
        private TM.ModerationService _moderationService = null;
        private bool _DisposedValue = false;
        #endregion

        /// <summary>
        /// When no current user exists, the constructor returns after setting the lists and flags,
        /// and every command property stays null. LoadDataAsync makes the same user check before it
        /// touches InitializeCommand.
        /// </summary>
        public ThumbnailSearchViewModel(IInterestSearchAreaService interestSearchAreaService)
        {
            _interestSearchAreaService = interestSearchAreaService;
            // Resets the shared static flag, so a newly built instance will run Initialize again
            // even if an earlier instance had completed it.
            IsInitializeModel = false;
            EnableFilterArea = false;
            MapLocations = new List<AIMapInfo>();
            FaceCategories = new List<string>();

            var userInfo = DraroDexFactory.CurrentUser;
            if (userInfo == null)
                return;

            // Every command's can-execute predicate returns true, so the buttons are never
            // disabled through the commands. The async lambdas are awaited inside the handler
            // rather than by the command caller.
            SearchThumbnailCommand = new RelayCommand<object>((param) => { return true; }, async (param) => await SearchDataAsync(param));
            ClearFilterCommand = new RelayCommand<object>((param) => { return true; }, (param) => ClearFilter());
            OpenWatchlistSetUpCommand = new RelayCommand<object>((param) => { return true; }, (param) => OpenWatchlistSetUp(param));
            ExpandCommand = new RelayCommand<object>((param) => { return true; }, (param) => ExpandFilter(param));
            InitializeCommand = new RelayCommand<object>((param) => { return true; }, async (param) => await InitializeAsync());

        }

        #region Load data

        /// <summary>
        /// Entry point after construction. It loads history, attaches event handlers, then runs
        /// initialization. Each call adds the handlers again with +=, so one call per instance
        /// keeps one subscription each.
        /// </summary>
        public async Task LoadDataAsync()
        {
            var currentUser = DraroDexFactory.CurrentUser;
            if (currentUser == null) return;

            // The loaded list is copied into a new ObservableCollection on SearchHistoryService,
            // so later edits to either collection do not change the other.
            if (currentUser.SaveSearchHistory && DraroDexFactory.UseSharedSave)
            {
                string filePath = Utilities.GetTemproraryFileDirectory() + "\\SearchHistoryDatabase.xml";
                HistorySettingData = Utilities.GetHistorySearchFreeText(filePath);
                SearchHistoryService.SharedHistorySource = new ObservableCollection<UserSearchHistory>(HistorySettingData);
            }

            // Removes the base SaveAttributeSetting handler from the factory event; -= does
            // nothing if it was never attached.
            DraroDexFactory.OnHandleSaveAttributeSetting -= AIPluginViewModel.SaveAttributeSetting;
            OnHandleRunSearchRecording += new OnHandleRunSearchRecordingEventHandler(RunSearchRecording);
            CallBack.OnHandleChangeButtonSearchBackgroundEvent += ChangeButtonSearchBackground;
            CallBack.OnHandleUpdateConfigurationEvent += UpdateConfiguration;

            // CanExecute always returns true here, so InitializeAsync always runs; InitializeAsync
            // itself decides whether any work is done.
            if (InitializeCommand.CanExecute(null))
            {
                await InitializeAsync();

            }
        }
        #endregion

        #region search data
        /// <summary>
        /// Search button handler that forwards to SearchRecordingData with all three flag arguments
        /// set to false.
        /// </summary>
        private async Task SearchDataAsync(object param)
        {
            await SearchRecordingData(param, false, false, false);
        }

        /// <summary>
        /// Builds the fixed list of three localized ranges (24 hours, week, month) and selects the
        /// first.
        /// </summary>
        private void InitTimeRanges()
        {
            TimeRanges = new ObservableCollection<string> { Properties.Resources.Past24Hours, Properties.Resources.PastWeek, Properties.Resources.PastMonth };
            SelectedTimeRange = Properties.Resources.Past24Hours;
        }

        /// <summary>
        /// The early return sits inside try, so the finally block still runs. That means
        /// InitializationCompleted fires even when the model was already initialized, and also when
        /// Initialize threw; in the throwing case the exception is only logged.
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                if (IsInitializeModel) return;

                // Initialize runs on a thread-pool thread, so it writes backing fields, which
                // raise no property notifications, and the UI learns of completion only through
                // the dispatcher call below.
                await Task.Run(() =>
                {
                    Initialize(_interestSearchAreaService);
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // After a short delay, the flag update and the event are queued on the UI
                // dispatcher at Background priority. InvokeAsync is not awaited, so
                // InitializeAsync can return before handlers of InitializationCompleted have run.
                await Task.Delay(50);
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    EnableFilterArea = true;
                    AIPluginViewModel.IsInitializeModel = true;
                    InitializationCompleted?.Invoke(this, EventArgs.Empty);
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Builds every sub model and hooks all handlers, then sets the shared static
        /// IsInitializeModel flag. It reads DraroDexFactory.CurrentUser without a null check, so it
        /// depends on the caller having confirmed a user exists, as LoadDataAsync does.
        /// </summary>
        public void Initialize(IInterestSearchAreaService interestSearchAreaService)
        {
            Utilities.SetPluginLanguage(DraroDexFactory.CurrentUser.Language);

            FeatureUtils = Models.Class.PeopleFeatureUtils.GetInstance();
            CameraSearchModel = new CameraSearch.CameraSearchViewModel();
            // Requests the server list for the recording-search workspace before the camera and
            // search models are built.
            OnRequestGetServers(Constants.PluginWorkspaceType.RecordingSearch);

            //Model
            _InterestAreaSearchModel = new InterestAreaSearchViewModel(CameraSearchModel, interestSearchAreaService);
            _SearchButtonName = Properties.Resources.DisplayTextSearchButton;
            _DateSearch = new DateTimeViewModel(true);
            _FreeTextSearchModel = new FreeTextSearchViewModel();
            _FaceSearchModel = new FaceSearchViewModel();
            _PeopleSearchModel = new PeopleSearchViewModel();
            _VehicleSearchModel = new VehicleSearchViewModel();
            _LPRSearchModel = new LPRSearchViewModel();
            _OCRSearchModel = new OCRSearchViewModel();
            _ContainerSearchModel = new ContainerSearchViewModel();

            // The literal is the receiver of Equals, so a null user option yields false instead of
            // throwing. Only the exact string "PlateImage" turns each option on.
            _IsThumbnailDisplayOptionPlateImage = "PlateImage".Equals(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions);
            OCR_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.OCR_ThumbnailDisplayOptions);
            Container_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.Container_ThumbnailDisplayOptions);

            // Subscribes with +=, so each run of Initialize adds another handler to this event.
            OnHandleFilterItemSizeChanged += new OnHandleFilterItemSizeChangedEventHandler(RecordingSearchSizeChanged);

            // A connection test is started only when no AI server connection is ready yet.
            if (AIServerHelper.ReadyAIServerConnections.Count < 1)
            {
                AIServerHelper.TestConnectAIServer();
            }

            CameraSearchModel.DisplaySelectedCamera(false);
            CameraSearchModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.RecordingSearch);
            // Copies the shared country list, appends an "ADR" entry, then re-sorts by display
            // text, so ADR ends up in alphabetical order. For example, a list holding AT and BE
            // becomes ADR, AT, BE. The copy keeps the shared AIPluginViewModel.Countries list
            // unchanged.
            if (_LPRSearchModel.LPRParam != null)
            {
                _LPRSearchModel.LPRParam.Countries = new ObservableCollection<DataItem>(AIPluginViewModel.Countries);
                _LPRSearchModel.LPRParam.Countries.Add(new DataItem() { DisplayText = "ADR", ValueText = "ADR" });
                _LPRSearchModel.LPRParam.Countries = new ObservableCollection<DataItem>(_LPRSearchModel.LPRParam.Countries.OrderBy((x) => x.DisplayText));
                _LPRSearchModel.LPRParam.GetBrandParams(AIPluginViewModel.AppDataItems);
                _LPRSearchModel.LPRParam.States = new ObservableCollection<DataItem>();
            }
            CameraSearchModel._ViewMapPermissionMessage = Properties.Resources.ViewMapMessage;

            // Runs outside the LPRParam null check above, so it is reached even when LPRParam is
            // null.
            _LPRSearchModel.AddHandlerLPRParamSearch();

            // Result model handlers are attached right after creation and before the filter
            // controls load, so any event raised while the filters and presets load already
            // reaches this instance.
            _ResultSearch = new PluginResultViewModel();
            _ResultSearch.OnHandleSearchRecordingByScrollChanged += SearchRecordingByScrollChanged;
            _ResultSearch.OnHandleSearchRecordingByLoadMoreButton += SearchRecordingByLoadMoreButton;
            _ResultSearch.OnHandleSearchRecordingBySortItem += SearchBySortItemSelected;
            _ResultSearch.OnHandleSearchRecordingByModeDisplayItem += SearchRecordingByDisplayMode;
            AddHandlerForFilterControl();
            AddHandlerFilterSearch();
            LoadFilterControlModel();
            InitTimeRanges();
            LoadPreset();

            DisplaySearchButtonCenterScreen(false);

            DisplayTabControl();

            // Set last, so the flag is true only after every earlier step has finished without
            // throwing; InitializeAsync then sets it again on the dispatcher.
            IsInitializeModel = true;
        }

        /// <summary>
        /// Sizes the people and vehicle tab headers from the camera support flags. The fewer tabs
        /// are visible, the wider each header is.
        /// </summary>
        private void DisplayTabControl()
        {
            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.IsVisibleTabControlPhoto = CameraViewModel._HasSupportSearchPhotoPeople;
                PeopleSearchModel.IsVisibleTabControlFreeText = CameraViewModel._HasSupportSearchFreeTextPeople;
                PeopleSearchModel.IsVisibleTabControl = PeopleSearchModel.IsVisibleTabControlPhoto || PeopleSearchModel.IsVisibleTabControlFreeText;

                // For people: both photo and free-text tabs give width 93, exactly one gives 140,
                // and neither gives 280 while IsVisibleTabControl stays false. For example, photo
                // support without free-text support yields a visible tab control with width 140.
                if (PeopleSearchModel.IsVisibleTabControlPhoto && PeopleSearchModel.IsVisibleTabControlFreeText)
                {
                    PeopleSearchModel.WidthTabItemControl = 93;
                }
                else if (_PeopleSearchModel.IsVisibleTabControlPhoto || PeopleSearchModel.IsVisibleTabControlFreeText)
                {
                    PeopleSearchModel.WidthTabItemControl = 140;
                }
                else
                {
                    PeopleSearchModel.WidthTabItemControl = 280;
                }
            }

            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.IsVisibleTabControlFreeText = CameraViewModel._HasSupportSearchFreeTextVehicle;
                VehicleSearchModel.IsVisibleTabControl = VehicleSearchModel.IsVisibleTabControlFreeText;

                // Vehicles only have the free-text tab, so width is 140 when it is supported and
                // 280 when it is not.
                if (VehicleSearchModel.IsVisibleTabControlFreeText)
                {
                    VehicleSearchModel.WidthTabItemControl = 140;
                }
                else
                {
                    VehicleSearchModel.WidthTabItemControl = 280;
                }
            }
        }
        #endregion
    }
}
