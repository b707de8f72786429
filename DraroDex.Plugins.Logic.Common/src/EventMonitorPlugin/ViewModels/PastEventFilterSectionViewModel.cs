/*
 * Drives the past-event search panel: it holds the bindable filter state for each alarm category
 * section, the search button's look, the popup message fields and the saved search presets. The
 * constructor wires three relay commands and subscribes to a callback for the search button
 * background. It then builds the result, camera and date-time models and loads presets from an XML
 * file in the temporary directory. Presets are read per current user from JSON stored inside each
 * deserialized PluginInfo and shown through AlarmSearchViewModel.PresetList. RestorePresetByItem
 * pushes a chosen preset back into the date range, the camera checkboxes and every non-null
 * section model, while SetPresetForCurrentUser writes the list back into a user's preset setting.
 * Errors in these preset paths are logged and swallowed rather than rethrown.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmSearch;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region Members

        /// <summary>
        /// Compile-time constant of 30000; being protected const, derived classes see the same
        /// fixed value and cannot change it per instance.
        /// </summary>
        protected const int _ResultCount = 30000;
        /// <summary>
        /// No initializer sets this token source, so it is null until some code assigns it.
        /// </summary>
        protected CancellationTokenSource _CancelTokenPastEventTab;
        protected Thread _SearchPastAlarmItemThread;
        protected bool _IsSearchButtonClicked;
        protected bool _IsGettingAlarmPastEvent;
        protected bool _IsPastEventThreadRunning;
        protected DispatcherTimer _AlertWorkspaceTimer;
        /// <summary>
        /// Each string key owns its own StringBuilder; the ConcurrentDictionary lets several
        /// threads add and look up keys without a separate lock.
        /// </summary>
        protected ConcurrentDictionary<string, StringBuilder> _LogMultiThreadGetThumbnailPastEvent = new ConcurrentDictionary<string, StringBuilder>();
        protected DataGrid _PastAlarmResultGrid;
        /// <summary>
        /// This map, the page-index, session and retry maps below all start empty at construction
        /// and are ConcurrentDictionary instances, so entries can be added and read from several
        /// threads without external locking.
        /// </summary>
        protected ConcurrentDictionary<string, AlarmItemViewModel> _LocalAlarmPastEventThread = new ConcurrentDictionary<string, AlarmItemViewModel>();
        /// <summary>
        /// Unlike the concurrent maps around it, this is a plain list of lists and offers no
        /// synchronization of its own.
        /// </summary>
        protected List<List<AlarmItemViewModel>> _LocalCachePastAlarmModels = new List<List<AlarmItemViewModel>>();
        protected ConcurrentDictionary<string, int> _PageIndexByAIServer = new ConcurrentDictionary<string, int>();
        protected bool _IsQuickSearchDate = false;
        protected DateTime _CurrentHeaderDate;
        protected bool _IsContinueSearch = false;
        protected ConcurrentDictionary<string, string> _SessionIDByAIServer = new ConcurrentDictionary<string, string>();
        protected ConcurrentDictionary<string, int> _RetryTime = new ConcurrentDictionary<string, int>();
        protected int _NumberMaxResultConfig = 0;
        protected bool _ExceedSearchResultConfig = false;
        protected bool _SessionExceedLimit = false;
        protected bool _SessionExpiredTime = false;
        protected bool _ExceedMaxConnection = false;
        protected List<AlarmItemResult> _PendingAlarmItems = new List<AlarmItemResult>();
        protected bool _IsSearchScrollChanged;
        protected AlarmItemViewModel _AlarmItemViewModel;
        protected AlarmlModel _AlarmModel;
        protected bool _IsContinueSearchTimeline = false;
        protected bool _IsChangedDisplayModeSearch = false;
        #endregion
        #region Properties
        #region Commands
        /// <summary>
        /// Assigned once in the constructor; each wraps a RelayCommand whose can-execute lambda
        /// returns true, so the command itself never disables its bound control.
        /// </summary>
        public ICommand OpenWatchlistSetUpCommand { get; set; }
        public ICommand SearchPastEventCommand { get; set; }
        public ICommand ClearFilterRegionCommand { get; set; }
        #endregion
        public bool IsCancelRequestSearch { get; set; }
        public bool IsInitializeModels { get; set; }
        public Dictionary<string, int> PastEventFilter { get; set; }
        public FrameworkElement ResultContentLayout { get; set; }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged; the other
        /// notifying properties below work the same way except SelectedTimeRange, which checks for
        /// a change first.
        /// </summary>
        public bool IsQuickSearchDate
        {
            get
            {
                return this._IsQuickSearchDate;
            }
            set
            {
                _IsQuickSearchDate = value;
                OnPropertyChanged("IsQuickSearchDate");
            }
        }
        /// <summary>
        /// Bindings must use the exact name FilterHeaderLiveEventBorderThickess, which is also the
        /// string passed to OnPropertyChanged; the value starts as Bottom from its field
        /// initializer.
        /// </summary>
        public FilterBorderThicknessStyle FilterHeaderLiveEventBorderThickess
        {
            get
            {
                return _FilterHeaderLiveEventBorderThickness;
            }
            set
            {
                _FilterHeaderLiveEventBorderThickness = value;
                OnPropertyChanged("FilterHeaderLiveEventBorderThickess");
            }
        }
        public FilterBorderThicknessStyle SearchtimePastEventBorderthickness
        {
            get
            {
                return _SearchtimePastEventBorderthickness;
            }
            set
            {
                _SearchtimePastEventBorderthickness = value;
                OnPropertyChanged("SearchtimePastEventBorderthickness");
            }
        }
        /// <summary>
        /// Starts as Resources.DisplayTextSearchButton through the backing field's initializer.
        /// </summary>
        public string SearchButtonName
        {
            get
            {
                return _SearchButtonName;
            }
            set
            {
                _SearchButtonName = value;
                OnPropertyChanged("SearchButtonName");
            }
        }
        public bool IsEnableSearchButton
        {
            get
            {
                return _IsEnableSearchButton;
            }
            set
            {
                _IsEnableSearchButton = value;
                OnPropertyChanged("IsEnableSearchButton");
            }
        }
        public bool IsExpandFilterSearch
        {
            get
            {
                return _IsExpandFilterSearch;
            }
            set
            {
                _IsExpandFilterSearch = value;
                OnPropertyChanged("IsExpandFilterSearch");
            }
        }
        /// <summary>
        /// Starts as the brush parsed in the backing field's initializer.
        /// </summary>
        public Brush SearchButtonColor
        {
            get
            {
                return _SearchButtonColor;
            }
            set
            {
                _SearchButtonColor = value;
                OnPropertyChanged("SearchButtonColor");
            }
        }
        public bool IsFilterDataSearchChanged
        {
            get
            {
                return _IsFilterDataSearchChanged;
            }
            set
            {
                _IsFilterDataSearchChanged = value;
                OnPropertyChanged("IsFilterDataSearchChanged");
                // Any assignment made while IsSearching is true sets the flag, even an assignment
                // of false; this setter never clears it, so it stays true until other code assigns
                // false.
                if (this.IsSearching) { this.IsFilterDataSearchChangedWhileSearching = true; }
            }
        }
        /// <summary>
        /// Defaults to EventMonitorTabSelected.PastEventTab through its backing field.
        /// </summary>
        public EventMonitorTabSelected SelectedTab
        {
            get
            {
                return _SelectedTab;
            }

            set
            {
                _SelectedTab = value;
                OnPropertyChanged("SelectedTab");
            }
        }
        public bool IsLoadingDataPastEventTab
        {
            get
            {
                return _IsLoadingDataPastEventTab;
            }

            set
            {
                _IsLoadingDataPastEventTab = value;
                OnPropertyChanged("IsLoadingDataPastEventTab");
            }
        }
        public bool IsAlarmUpdateInProgress
        {
            get
            {
                return _IsAlarmUpdateInProgress;
            }

            set
            {
                _IsAlarmUpdateInProgress = value;
                OnPropertyChanged("IsAlarmUpdateInProgress");
            }
        }
        /// <summary>
        /// Plain auto-properties with no change notification, so bound controls are not told when
        /// they change; IsSearching is what gates the flag set in IsFilterDataSearchChanged.
        /// </summary>
        public bool IsFilterDataSearchChangedWhileSearching { get; set; }
        public bool IsSearching { get; set; }
        /// <summary>
        /// Assigned in the constructor with new DateTimeViewModel(false), so RestorePresetByItem
        /// can write DateFrom and DateTo on it later.
        /// </summary>
        public DateTimeViewModel SearchTimePastEventModel
        {
            get
            {
                return _SearchTimePastEventModel;
            }

            set
            {
                _SearchTimePastEventModel = value;
                OnPropertyChanged("SearchTimePastEventModel");
            }
        }
        public string SelectedTimeRange
        {
            get
            {
                return _SelectedTimeRange;
            }
            set
            {
                // Uses the string != operator, an ordinal value comparison, so assigning an equal
                // string, or null over null, raises no PropertyChanged.
                if (this._SelectedTimeRange != value)
                {
                    this._SelectedTimeRange = value;
                    OnPropertyChanged("SelectedTimeRange");
                }
            }
        }
        /// <summary>
        /// TextMessage, IsShowPopupMessage, PopupMessageWidth and IsAlertSuccessfully are plain
        /// notifying wrappers with no validation; PopupMessageWidth accepts any double, zero and
        /// negatives included.
        /// </summary>
        public string TextMessage
        {
            get => _TextMessage;
            set
            {
                _TextMessage = value;
                OnPropertyChanged("TextMessage");
            }
        }
        public bool IsShowPopupMessage
        {
            get => _IsShowPopupMessage;
            set
            {
                _IsShowPopupMessage = value;
                OnPropertyChanged("IsShowPopupMessage");
            }
        }
        public double PopupMessageWidth
        {
            get => _PopupMessageWidth;
            set
            {
                _PopupMessageWidth = value;
                OnPropertyChanged("PopupMessageWidth");
            }
        }
        public bool IsAlertSuccessfully
        {
            get => _IsAlertSuccessfully;
            set
            {
                _IsAlertSuccessfully = value;
                OnPropertyChanged("IsAlertSuccessfully");
            }
        }
        /// <summary>
        /// The preset methods always reach PresetList through this property, so they act on
        /// whichever AlarmSearchViewModel instance is current; InitAlarmPreset assigns a new one.
        /// </summary>
        public AlarmSearchViewModel AlarmSearchViewModel
        {
            get => _AlarmSearchViewModel;
            set
            {
                _AlarmSearchViewModel = value;
                OnPropertyChanged("AlarmSearchViewModel");
            }
        }
        /// <summary>
        /// This and the other section models have no initializer and stay null until assigned;
        /// RestorePresetByItem null-checks each one and skips a null section.
        /// </summary>
        public SectionFaceAlarmViewModel FacePastEventModel
        {
            get
            {
                return _FacePastEventModel;
            }

            set
            {
                _FacePastEventModel = value;
                OnPropertyChanged("FacePastEventModel");
            }
        }
        public SectionPeopleAlarmViewModel PeoplePastEventModel
        {
            get
            {
                return _PeoplePastEventModel;
            }

            set
            {
                _PeoplePastEventModel = value;
                OnPropertyChanged("PeoplePastEventModel");
            }
        }
        public SectionAIVMDAlarmViewModel AIVMDPastEventModel
        {
            get
            {
                return _AIVMDPastEventModel;
            }

            set
            {
                _AIVMDPastEventModel = value;
                OnPropertyChanged("AIVMDPastEventModel");
            }
        }
        public SectionSoundAlarmViewModel SoundPastEventModel
        {
            get
            {
                return _SoundPastEventModel;
            }

            set
            {
                _SoundPastEventModel = value;
                OnPropertyChanged("SoundPastEventModel");
            }
        }
        public SectionOtherAlarmViewModel OtherPastEventModel
        {
            get
            {
                return _OtherPastEventModel;
            }

            set
            {
                _OtherPastEventModel = value;
                OnPropertyChanged("OtherPastEventModel");
            }
        }
        public SectionVehicleAlarmViewModel VehiclePastEventModel
        {
            get
            {
                return _VehiclePastEventModel;
            }

            set
            {
                _VehiclePastEventModel = value;
                OnPropertyChanged("VehiclePastEventModel");
            }
        }
        public SectionCustomAlarmViewModel CustomPastEventModel
        {
            get
            {
                return _CustomPastEventModel;
            }

            set
            {
                _CustomPastEventModel = value;
                OnPropertyChanged("CustomPastEventModel");
            }
        }
        public SectionAnomalyAlarmViewModel AnomalyPastEventModel
        {
            get
            {
                return _AnomalyPastEventModel;
            }

            set
            {
                _AnomalyPastEventModel = value;
                OnPropertyChanged("AnomalyPastEventModel");
            }
        }
        public SectionLPRAlarmViewModel LPRPastEventModel
        {
            get
            {
                return _LPRPastEventModel;
            }

            set
            {
                _LPRPastEventModel = value;
                OnPropertyChanged("LPRPastEventModel");
            }
        }

        public SectionOCRAlarmViewModel OCRPastEventModel
        {
            get
            {
                return _OCRPastEventModel;
            }

            set
            {
                _OCRPastEventModel = value;
                OnPropertyChanged("OCRPastEventModel");
            }
        }

        public SectionContainerAlarmViewModel ContainerPastEventModel
        {
            get
            {
                return _ContainerPastEventModel;
            }

            set
            {
                _ContainerPastEventModel = value;
                OnPropertyChanged("ContainerPastEventModel");
            }
        }
        public SectionOccupancyAlarmViewModel OccupancyPastEventModel
        {
            get
            {
                return _OccupancyPastEventModel;
            }

            set
            {
                _OccupancyPastEventModel = value;
                OnPropertyChanged("OccupancyPastEventModel");
            }
        }
        /// <summary>
        /// Set in the constructor with this instance passed in, before most other setup has run.
        /// </summary>
        public PastEventResultViewModel PastEventResultModel
        {
            get
            {
                return _PastEventResultModel;
            }

            set
            {
                _PastEventResultModel = value;
                OnPropertyChanged("PastEventResultModel");
            }
        }
        /// <summary>
        /// Initialized to null rather than an empty bag, so readers must null-check before
        /// enumerating it.
        /// </summary>
        public ConcurrentBag<SectionFaceGetResponseItem> FaceAlarmDetails { get; set; } = null;
        public SectionAIFreeTextViewModel FreeTextPastEventModel
        {
            get
            {
                return _FreeTextPastEventModel;
            }

            set
            {
                _FreeTextPastEventModel = value;
                OnPropertyChanged("FreeTextPastEventModel");
            }
        }
        #endregion
        #region Events
        public event OnHandleRefreshBorderBrushColorEventHandler OnHandleRefreshBorderBrushColor;
        public event OnHandleEventMonitorSizeChangedEventHandler OnHandleEventMonitorSizeChanged;
        #endregion
        #region Variable
        private FilterBorderThicknessStyle _FilterHeaderLiveEventBorderThickness = FilterBorderThicknessStyle.Bottom;
        private FilterBorderThicknessStyle _SearchtimePastEventBorderthickness = FilterBorderThicknessStyle.Bottom;
        private string _SearchButtonName = Resources.DisplayTextSearchButton;
        private bool _IsExpandFilterSearch = true;
        /// <summary>
        /// BrushConverter parses the hex string once per instance; ConvertFrom returns object,
        /// hence the cast to Brush.
        /// </summary>
        private Brush _SearchButtonColor = (Brush)new BrushConverter().ConvertFrom("#585780");
        private bool _DisposedValue = false;
        private EventMonitorTabSelected _SelectedTab = EventMonitorTabSelected.PastEventTab;
        private bool _IsEnableSearchButton;
        private bool _IsFilterDataSearchChanged;
        private bool _IsLoadingDataPastEventTab;
        private bool _IsAlarmUpdateInProgress;
        private DateTimeViewModel _SearchTimePastEventModel;
        private string _SelectedTimeRange;
        private string _TextMessage;
        private bool _IsShowPopupMessage;
        private double _PopupMessageWidth;
        private bool _IsAlertSuccessfully;
        #region Model data
        private AlarmSearchViewModel _AlarmSearchViewModel;
        private SectionFaceAlarmViewModel _FacePastEventModel;
        private SectionPeopleAlarmViewModel _PeoplePastEventModel;
        private SectionAIVMDAlarmViewModel _AIVMDPastEventModel;
        private SectionSoundAlarmViewModel _SoundPastEventModel;
        private SectionOtherAlarmViewModel _OtherPastEventModel;
        private SectionVehicleAlarmViewModel _VehiclePastEventModel;
        private SectionCustomAlarmViewModel _CustomPastEventModel;
        private SectionAnomalyAlarmViewModel _AnomalyPastEventModel;
        private SectionLPRAlarmViewModel _LPRPastEventModel;
        private SectionOCRAlarmViewModel _OCRPastEventModel;
        private SectionContainerAlarmViewModel _ContainerPastEventModel;
        private SectionOccupancyAlarmViewModel _OccupancyPastEventModel;
        private PastEventResultViewModel _PastEventResultModel;
        private SectionAIFreeTextViewModel _FreeTextPastEventModel;
        #endregion
        #endregion

        #region Constructors

        public PastEventFilterSectionViewModel(string currentLoginUser) : base()
        {

            // Only SearchPastEvent receives the command parameter from the view; the other two
            // commands ignore it.
            OpenWatchlistSetUpCommand = new RelayCommand<object>((param) => true, (param) => OpenWatchlistSetUp());
            SearchPastEventCommand = new RelayCommand<object>((param) => true, (param) => SearchPastEvent(param));
            ClearFilterRegionCommand = new RelayCommand<object>((param) => true, (param) => ResetFilterControlData());
            // The subscription makes the CallBack event source hold a reference to this instance
            // until the handler is removed.
            CallBack.OnHandleChangeButtonSearchBackgroundEvent += ChangeButtonSearchBackground;
            IsInitializeModels = false;
            CurrentLoginUser = currentLoginUser;
            // Passes this while the constructor is still running, so PastEventResultViewModel
            // receives an instance whose date model and presets are not yet set.
            PastEventResultModel = new PastEventResultViewModel(this);
            // Copies the permission value once; a later change to HasExportPermission here does
            // not reach the result model through this line.
            PastEventResultModel.HasExportPermission = HasExportPermission;
            CameraSearchModel = new CameraSearchViewModel();
            GetAIServerInformation();
            SearchTimePastEventModel = new DateTimeViewModel(false);
            CheckAICameraIsAvailable();
            DisplaySearchButtonCenterScreen(false);
            AddHandlerPastEventMonitorTab();
            GetAllFaceRegisteredItem();
            SetCurrentFilterData();
            // InitAlarmPreset is virtual, so an override in a derived class runs here before that
            // derived constructor's body has executed.
            InitAlarmPreset();
            // Raised last, handing out the result model only after every setup step above has run.
            CallBack.RaiseOnhandleLoadAnalysisInformationEvent(PastEventResultModel);
        }
        protected virtual void InitAlarmPreset()
        {
            // AlarmSearchViewModel must exist before LoadPreset, which adds items to its
            // PresetList; without it LoadPreset would hit a null reference that its catch block
            // only logs.
            AlarmSearchViewModel = new AlarmSearchViewModel();
            SetAlarmSearchViewModelEvent();
            LoadPreset();
        }
        /// <summary>
        /// Applies a saved preset to the live filter controls by writing into the existing models
        /// rather than creating new ones.
        /// </summary>
        protected virtual void RestorePresetByItem(AlarmPresetData presetData)
        {
            try
            {
                // A null preset skips every restore step but still reaches ResizeItemSearch and
                // the success alert below.
                if (presetData != null)
                {
                    // "yes".Equals is a case-sensitive ordinal comparison, so values such as "Yes"
                    // or null leave the dates untouched.
                    if ("yes".Equals(presetData.IncludeDatetime))
                    {
                        // Both dates are set before ApplyFilterSearch runs, so it sees the new
                        // range; _SearchTimePastEventModel is the same object the property
                        // returns.
                        SearchTimePastEventModel.DateFrom = presetData.DateTimeAlarmPreset.DateFrom;
                        SearchTimePastEventModel.DateTo = presetData.DateTimeAlarmPreset.DateTo;
                        _SearchTimePastEventModel.ApplyFilterSearch();
                    }
                    if ("yes".Equals(presetData.IncludeCamera))
                    {
                        // Every camera on every server is unchecked first, so the preset's camera
                        // list replaces the current selection instead of adding to it.
                        if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                        {
                            foreach (var server in CameraSearchModel.Servers)
                                foreach (var camera in server.CameraInfo)
                                    camera.IsChecked = false;
                        }
                        // A camera is checked only when the server name matches and both CameraId
                        // and ServerId match. For example, a saved entry for server A camera 3
                        // checks nothing if only server B is listed now, and that camera simply
                        // stays unchecked.
                        foreach (CameraAlarmItemSelectPreset item in presetData.CameraAlarmSelectPreset)
                        {
                            if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                            {
                                foreach (var server in CameraSearchModel.Servers)
                                {
                                    if (server.ServerName.Equals(item.ServerName))
                                    {
                                        foreach (var camera in server.CameraInfo)
                                        {
                                            if (camera.CameraId.Equals(item.CameraID) && camera.ServerId.Equals(item.ServerID))
                                                camera.IsChecked = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // face alarm data
                    if (FacePastEventModel != null)
                    {
                        // Each section copies its on/off flag first, then restores its fields;
                        // sound, AIVMD, custom and free text receive only their sub-preset, while
                        // face, people, vehicle, LPR, OCR and container receive the whole
                        // presetData.
                        FacePastEventModel.IsOnFilter = presetData.FaceAlarmPreset.IsFilterControlTurnOn;
                        FacePastEventModel.RestorePresetFaceSearch(presetData);
                    }
                    // people alarm data
                    if (PeoplePastEventModel != null)
                    {
                        PeoplePastEventModel.IsOnFilter = presetData.PeopleAlarmPreset.IsFilterControlTurnOn;
                        PeoplePastEventModel.RestorePresetPeopleSearch(presetData);
                    }
                    // vehicle alarm data
                    if (VehiclePastEventModel != null)
                    {
                        VehiclePastEventModel.IsOnFilter = presetData.VehicleAlarmPreset.IsFilterControlTurnOn;
                        VehiclePastEventModel.RestorePresetVehicleSearch(presetData);
                    }
                    // sound alarm data
                    if (SoundPastEventModel != null)
                    {
                        SoundPastEventModel.IsOnFilter = presetData.SoundAlarmPreset.IsFilterControlTurnOn;
                        SoundPastEventModel.RestorePresetSoundSearch(presetData.SoundAlarmPreset);
                    }
                    // AIVMD alarm data
                    if (AIVMDPastEventModel != null)
                    {
                        AIVMDPastEventModel.IsOnFilter = presetData.AIVMDAlarmPreset.IsFilterControlTurnOn;
                        AIVMDPastEventModel.RestorePresetAIVMDSearch(presetData.AIVMDAlarmPreset);
                    }
                    // LPR alarm
                    if (LPRPastEventModel != null)
                    {
                        LPRPastEventModel.IsOnFilter = presetData.LPRAlarmPreset.IsFilterControlTurnOn;
                        LPRPastEventModel.RestorePresetLPRSearch(presetData);
                    }
                    // custom alarm data
                    if (CustomPastEventModel != null)
                    {
                        CustomPastEventModel.IsOnFilter = presetData.CustomAlarmPreset.IsFilterControlTurnOn;
                        // Custom fields are restored only when the preset lists at least one alarm
                        // type; a null or empty AlarmType changes nothing in that section except
                        // IsOnFilter.
                        if (presetData.CustomAlarmPreset.AlarmType != null && presetData.CustomAlarmPreset.AlarmType.Any())
                            CustomPastEventModel.RestorePresetPastEventCustomSearch(presetData.CustomAlarmPreset);
                    }
                    // anomaly
                    if (AnomalyPastEventModel != null)
                        AnomalyPastEventModel.IsOnFilter = presetData.AnomalyAlarmPreset.IsFilterControlTurnOn;
                    // OCRv2
                    if (OCRPastEventModel != null)
                    {
                        OCRPastEventModel.IsOnFilter = presetData.OCRAlarmPreset.IsFilterControlTurnOn;
                        OCRPastEventModel.RestorePresetOCRSearch(presetData);
                    }
                    // Container
                    if (ContainerPastEventModel != null)
                    {
                        ContainerPastEventModel.IsOnFilter = presetData.ContainerAlarmPreset.IsFilterControlTurnOn;
                        ContainerPastEventModel.RestorePresetContainerSearch(presetData);
                    }
                    // Occupancy
                    if (OccupancyPastEventModel != null)
                    {
                        // Anomaly and occupancy receive only the IsOnFilter flag; no other field
                        // of theirs is restored from the preset.
                        OccupancyPastEventModel.IsOnFilter = presetData.OccupancyAlarmPreset.IsFilterControlTurnOn;
                    }
                    // ai free text
                    if (FreeTextPastEventModel != null)
                    {
                        FreeTextPastEventModel.IsOnFilter = presetData.AIFreeTextAlarmPreset.IsFilterControlTurnOn;
                        FreeTextPastEventModel.RestorePresetAIFreeTextSearch(presetData.AIFreeTextAlarmPreset);
                    }
                }
                // Runs whether or not presetData was null; if any step above throws, the catch
                // skips both this call and the success alert, and the sections restored up to that
                // point keep their new values.
                ResizeItemSearch();
                SettingAlertWorkspace(true, true, Resources.ApplyFilterSuccess, false);
            }
            catch (Exception ex)
            {
                // Only the message and this method's name, taken through reflection, are logged;
                // the stack trace is not written and the exception is not rethrown.
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Appends to the existing PresetList rather than replacing it; because of the
        /// duplicate-name check, loading again into the same list adds nothing for names already
        /// present.
        /// </summary>
        public virtual void LoadPreset()
        {
            try
            {
                // One fixed file name under the temporary directory holds presets for several
                // users; entries are told apart by username below.
                string filePath = Utilities.GetTemproraryFileDirectory() + "\\Event_preset.xml";
                List<PluginInfo> plugins;
                // A missing file leaves plugins null, which the check below treats the same as an
                // empty list.
                if (File.Exists(filePath))
                {
                    // The using block disposes the stream even if Deserialize throws; content that
                    // does not deserialize as List<PluginInfo> throws into the catch, and nothing
                    // is loaded.
                    XmlSerializer serializer = new XmlSerializer(typeof(List<PluginInfo>));
                    using (FileStream myFileStream = File.OpenRead(filePath))
                    {
                        plugins = (List<PluginInfo>)serializer.Deserialize(myFileStream);
                        myFileStream.Close();
                    }
                }
                else
                    plugins = null;
                // A current user is required because each preset set is matched by username.
                if (plugins != null && plugins.Count > 0 && DraroDexFactory.GetCurrentUser() != null)
                {
                    foreach (var item in plugins)
                    {
                        // Each PluginInfo carries its settings as JSON in CharData; the cast
                        // throws if CharData holds another type, and the catch then ends the load,
                        // keeping presets already added.
                        var eventPreset = JsonConvert.DeserializeObject<EventPresetSetting>((string)item.CharData);
                        // The username comparison is case-sensitive ordinal Equals, entries with
                        // an empty username are skipped, and only the first match is used.
                        var userPresetSetting = eventPreset.UserList.FirstOrDefault(x => !string.IsNullOrEmpty(x.Username) && x.Username.Equals(DraroDexFactory.GetCurrentUser().UserName));
                        if (userPresetSetting != null)
                        {
                            foreach (var userPreset in userPresetSetting.PresetData)
                            {
                                // Stops this user's remaining presets once more than 11 non-latest
                                // entries are listed, or at the first preset with an empty name.
                                // For example, with 11 listed, one more is added to make 12, and
                                // the next pass sees 12 > 11 and breaks; latest-condition entries
                                // never count toward the limit.
                                if (AlarmSearchViewModel.PresetList.Count(a => !a.IsLatestSearchCondition) > 11 || string.IsNullOrEmpty(userPreset.PresetName))
                                {
                                    break;
                                }
                                else
                                {
                                    //Not allow display duplicated preset name
                                    if (AlarmSearchViewModel.PresetList.Any(a => a.PresetName.Trim().ToLower() == userPreset.PresetName.Trim().ToLower()))
                                    {
                                    }
                                    else
                                    {
                                        // Reached only when no listed name equals this one after
                                        // trimming and lower-casing, so " Front Gate" and "front
                                        // gate" collide and the second is dropped. A
                                        // latest-condition preset is shown under the localized
                                        // resource name instead of its stored name.
                                        var preset = new AlarmPresetItemViewModel
                                        {
                                            PresetName = userPreset.LatestSearchCondition ? Resources.LatestSearchCondition : userPreset.PresetName,
                                            PresetID = userPreset.PresetID,
                                            PresetData = userPreset,
                                            IsLatestSearchCondition = userPreset.LatestSearchCondition
                                        };
                                        SetTooltipForPresetItem(preset);
                                        // The result of IsConfigurationHasChanged is stored once
                                        // here when the item is added; this line does not
                                        // re-evaluate it on later changes.
                                        preset.IsEnablePresetSettingItem = IsConfigurationHasChanged(preset);
                                        AlarmSearchViewModel.PresetList.Add(preset);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Unless isDeletePreset is set, saves or refreshes the named preset in PresetList, then
        /// rewrites userPresetSetting.PresetData to mirror the whole list in its current order.
        /// With isDeletePreset true nothing is added or edited, so the copy reflects PresetList as
        /// it stands.
        /// </summary>
        private void SetPresetForCurrentUser(AlarmPresetSetting userPresetSetting, string presetName, bool isDeletePreset, bool isLastestConditionSearch)
        {
            try
            {
                if (!isDeletePreset)
                {
                    // Names match after trimming and lower-casing, so saving "Lobby " when "lobby"
                    // exists updates that entry instead of adding a second one.
                    var preset = AlarmSearchViewModel.PresetList.FirstOrDefault(a => a.PresetName.Trim().ToLower().Equals(presetName.Trim().ToLower()));
                    if (preset == null)
                    {
                        // A new preset gets a fresh GUID as its ID; a latest-search-condition
                        // preset is inserted at index 0 so it heads the list, while others are
                        // appended.
                        preset = new AlarmPresetItemViewModel
                        {
                            PresetID = Guid.NewGuid().ToString(),
                            PresetName = presetName,
                            PresetData = SetPresetByPresetName(presetName, isLastestConditionSearch),
                            IsLatestSearchCondition = isLastestConditionSearch
                        };
                        SetTooltipForPresetItem(preset);
                        preset.IsEnablePresetSettingItem = IsConfigurationHasChanged(preset);
                        if (isLastestConditionSearch)
                            AlarmSearchViewModel.PresetList.Insert(0, preset);
                        else
                            AlarmSearchViewModel.PresetList.Add(preset);
                    }
                    else
                    {
                        // An existing entry keeps its ID, name and list position; only its data,
                        // tooltip and enabled state are refreshed.
                        preset.PresetData = SetPresetByPresetName(presetName, isLastestConditionSearch);
                        SetTooltipForPresetItem(preset);
                        preset.IsEnablePresetSettingItem = IsConfigurationHasChanged(preset);
                    }
                }
                // Clearing and refilling keeps the saved order identical to PresetList, including
                // a latest-condition entry at the front.
                userPresetSetting.PresetData?.Clear();
                foreach (var item in AlarmSearchViewModel.PresetList)
                {
                    userPresetSetting.PresetData.Add(item.PresetData);
                }
                // Saving the latest search condition shows no alert, so only saves of named
                // presets show the success message.
                if (!isLastestConditionSearch)
                {
                    SettingAlertWorkspace(true, true, Resources.DisplayTextSuccessfullySaveFilters, false);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with this method's name and swallowed, and any list changes
                // made before the exception stay in place.
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
        }
        #endregion
    }
}
