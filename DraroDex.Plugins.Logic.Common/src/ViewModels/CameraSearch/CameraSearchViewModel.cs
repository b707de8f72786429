/*
 * Builds and keeps in step a camera picker for a search or monitoring workspace in a WPF plugin.
 * CreateCameraSupportedList takes the cameras under Servers and sorts them by name. It derives a
 * sorted list of AI apps (SupportedCameraList), each with optional sub-functions, and wires
 * camera, server, app and function events back into this class. After that, a change at any level
 * reaches the others: app and function toggles set camera checks, camera checks roll up into app,
 * function, server and overall tri-state values, and map entries follow tree checks by camera id.
 * The class flags IsUpdateChkAllFlag and IsUpdateStatusAllCamera are lowered while an aggregate is
 * written back, so that setter does not cascade again; Dispose detaches handlers, disposes held
 * items and clears the collections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch
{
    /// <summary>
    /// The whole view model is marked serializable, but the event backing fields below carry
    /// NonSerialized, so their subscriber lists are not part of the serialized state.
    /// </summary>
    [Serializable]
    public class CameraSearchViewModel : ViewModelBase, IDisposable
    {
        #region Declare Variables

        /// <summary>
        /// Maps a camera id to every MapCameraItem with that id across all map locations, so one
        /// camera shown on several maps updates everywhere. It stays null until MaplocationItemList
        /// first raises CollectionChanged, and HandleCameraChangeStatusInMap does nothing while it
        /// is null.
        /// </summary>
        private Dictionary<string, List<MapCameraItem>> _cameraLookup;
        /// <summary>
        /// Each instance converts its own copy of the resource bitmaps when it is created. The
        /// resulting image objects are assigned by reference to IconSupported of every
        /// SupportedCameraModel built for the matching app.
        /// </summary>
        private BitmapImage FaceIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.FaceIcon);

        private BitmapImage PeopleIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.PeopleIcon);

        private BitmapImage VehicleIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.VehicleIcon);

        private BitmapImage LPRIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.LPRIcon);

        private BitmapImage OCRIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.OCRIcon);

        private BitmapImage ContainerIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.ContainerIcon);

        private BitmapImage SoundIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.SoundIcon);

        private BitmapImage AIVMDIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.AIVMDIcon);
        private BitmapImage VCAIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.VCAIcon);

        private BitmapImage AccessControlIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.AccessControlIcon);

        private BitmapImage CustomIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.CustomIcon);

        private BitmapImage AnomalyIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.AnomalyIcon);

        /// <summary>
        /// Used as the icon of the Occupancy app entry in the EventMonitor workspace.
        /// </summary>
        private BitmapImage PeopleCountIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.peopleCount500);

        /// <summary>
        /// The FreeText app entry uses this icon in both the RecordingSearch and EventMonitor
        /// workspaces.
        /// </summary>
        private BitmapImage FreeTextIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.FreeTextIcon_Dark);

        /// <summary>
        /// In RecordingSearch, a camera flagged HasSupportedFreeText also counts as a member of
        /// these apps. The values are lowercase so they match SupportedValue. For example, a camera
        /// with no "people" capability but with HasSupportedFreeText still counts toward the people
        /// app.
        /// </summary>
        private List<string> AICapabilityFreeTextSupportAppBestshot { get; set; } = new List<string> { "people", "vehicle", "freetext" };
        /// <summary>
        /// The EventMonitor counterpart: only the freetext app takes in free-text cameras. Any
        /// other workspace uses an empty set, so no app gains members that way.
        /// </summary>
        private List<string> AICapabilityFreeTextSupportAppEvent { get; set; } = new List<string> { "freetext" };

        /// <summary>
        /// While true, setting IsCheckedAll to true or false pushes that state down to every app.
        /// SelectAllCameraItem lowers it while it writes the computed aggregate, so that write does
        /// not cascade back down.
        /// </summary>
        private bool IsUpdateChkAllFlag { get; set; } = true;

        /// <summary>
        /// While true, choosing an entry in StatusItemSelected drives IsCheckedAll.
        /// SetSelectionAllCamera and SelectionChangeStatusAllCamera lower it around their own
        /// writes so the two properties do not feed each other in a loop.
        /// </summary>
        private bool IsUpdateStatusAllCamera { get; set; } = true;

        /// <summary>
        /// Source of the camera tree. In the watchlist workspaces, CreateCameraSupportedList
        /// replaces it with filtered deep copies, so references taken before that call point at the
        /// old objects.
        /// </summary>
        private ObservableCollection<ServerViewModel> _Servers;

        /// <summary>
        /// All five commands are created in the constructor with a can-execute that returns true,
        /// and each forwards its parameter to the public method of the same purpose.
        /// </summary>
        public ICommand OpenCameraPopupCommand { get; set; }

        public ICommand OpenMapLocationCommand { get; set; }

        public ICommand ClosePopupCommand { get; set; }

        public ICommand CameraPopupKeyDownCommand { get; set; }

        public ICommand CloseMapContainerCommand { get; set; }

        /// <summary>
        /// The five _HasSupport flags are recomputed by CreateCameraSupportedList over all cameras
        /// in Servers. In local mode they are all forced true. GetSupportedFuntion and
        /// AddSupportedCameraModel read them to decide which Photo and Free text function entries
        /// exist.
        /// </summary>
        public bool _HasSupportSearchPhotoPeople = false;

        public bool _HasSupportSearchFreeTextPeople = false;

        public bool _HasSupportSearchPhotoVehicle = false;

        public bool _HasSupportSearchFreeTextVehicle = false;

        public bool _HasSupportSearchFreeTextOther = false;

        /// <summary>
        /// Overall check. SelectAllCameraItem sets it to true when every app is checked, false when
        /// every app is unchecked and null when the apps are mixed.
        /// </summary>
        private bool? _IsCheckedAllCamera;

        private ObservableCollection<SupportedCameraModel> _SupportedCameraList;

        private ObservableCollection<MapItemViewModel> _MapLocaltionList;

        private MapItemViewModel _MapItemSelected;

        private int _TotalCameraSelected;

        private string _AvailableCameraText;

        private bool _IsExpandMapContainer;

        private int _ItemCameraSize;

        private string _MapName;

        private ObservableCollection<StatusAllCameraModel> _StatusAllCameraItems;

        private StatusAllCameraModel _StatusItemSelected;

        /// <summary>
        /// Set from the workspace passed to CreateCameraSupportedList. It chooses which free-text
        /// app list applies and whether People and Vehicle entries get sub-functions.
        /// </summary>
        private Constants.PluginWorkspaceType _WindowScreenType;

        private Constants.FilterBorderThicknessStyle _CameraBorderthickness = Constants.FilterBorderThicknessStyle.Bottom;

        private string _SearchCameraText;

        private bool _IsCameraPopupOpen;

        /// <summary>
        /// Fallback for IsMapButtonVisible, read only when there are no map locations.
        /// </summary>
        private bool _isMapButtonVisible;

        private object _MapControlItem;

        /// <summary>
        /// Message shown by OpenMapLocation when there is no map to open.
        /// </summary>
        public string _ViewMapPermissionMessage { get; set; } = Properties.Resources.ViewMapMessage;

        #endregion Declare Variables

        public delegate void OnHandleCameraItemCheckedChangedEventHandler();

        public delegate void OnHandleSelectedMapItemEventHandler(MapItemViewModel mapItem);

        public delegate void OnHandleCameraSizeChangedEventHandler(int value);

        public delegate void OnHandleSelectedAllCameraEventHandler();

        /// <summary>
        /// Raised when TotalCameraSelected is set, even to the same value, and after
        /// MapCameraItemChecked resynchronizes the map entries.
        /// </summary>
        [field: NonSerialized]
        public event OnHandleCameraItemCheckedChangedEventHandler OnHandleCameraItemCheckedChanged;

        /// <summary>
        /// Raised from the MapItemSelected setter with the new value, including null.
        /// </summary>
        [field: NonSerialized]
        public event OnHandleSelectedMapItemEventHandler OnHandleSelectedMapItem;

        /// <summary>
        /// OnHandleSelectedAllCamera is never raised in this class, and Dispose does not clear it.
        /// </summary>
        [field: NonSerialized]
        public event OnHandleSelectedAllCameraEventHandler OnHandleSelectedAllCamera;

        /// <summary>
        /// Raised from the ItemCameraSize setter. The constructor's first write happens before
        /// anyone can subscribe, so that write reaches no handler.
        /// </summary>
        [field: NonSerialized]
        public event OnHandleCameraSizeChangedEventHandler OnHandleCameraSizeChanged;

        #region Public Properties

        /// <summary>
        /// These two lists are never assigned in this class; it only disposes their items and
        /// clears them in Dispose.
        /// </summary>
        public List<AIServerInfo> AIServersInfo { get; set; }

        public List<AICameraInfo> AICamerasInfo { get; set; }

        /// <summary>
        /// Flat list of every camera that CreateCameraSupportedList processed. It is cleared and
        /// refilled on each call, and disposed in Dispose.
        /// </summary>
        public List<CameraViewModel> CameraModels { get; set; }

        /// <summary>
        /// Read from the factory on every access. No change notification is raised for it, so a
        /// binding sees a new value only when it re-reads the property.
        /// </summary>
        public bool IsDisplayViewMapButton
        {
            get { return DraroDexFactory.HasDisplayViewMapButton; }
        }

        public ObservableCollection<ServerViewModel> Servers
        {
            get => _Servers;
            set
            {
                _Servers = value;
                OnPropertyChanged("Servers");
            }
        }

        /// <summary>
        /// Tri-state overall check. A null value is stored and notified but never cascades.
        /// </summary>
        public bool? IsCheckedAll
        {
            get => _IsCheckedAllCamera;
            set
            {
                _IsCheckedAllCamera = value;
                OnPropertyChanged("IsCheckedAll");
                // The cascade runs only for a definite true or false while IsUpdateChkAllFlag is
                // up. It sets every app to the new state first, then moves the Select all /
                // Deselect all selector to the matching entry.
                if (_IsCheckedAllCamera.HasValue && IsUpdateChkAllFlag)
                {
                    SupportedItemCameraChecked(value);
                    SetSelectionAllCamera((bool)value);
                }
            }
        }

        public ObservableCollection<SupportedCameraModel> SupportedCameraList
        {
            get => _SupportedCameraList;
            set
            {
                _SupportedCameraList = value;
                OnPropertyChanged("SupportedCameraList");
            }
        }

        /// <summary>
        /// Replacing the collection also notifies IsMapButtonVisible, because that getter depends
        /// on the list's contents.
        /// </summary>
        public ObservableCollection<MapItemViewModel> MaplocationItemList
        {
            get => _MapLocaltionList;
            set
            {
                _MapLocaltionList = value;
                OnPropertyChanged("MaplocationItemList");
                OnPropertyChanged("IsMapButtonVisible");
            }
        }

        public MapItemViewModel MapItemSelected
        {
            get => _MapItemSelected;
            set
            {
                _MapItemSelected = value;
                OnPropertyChanged("MapItemSelected");
                // Subscribers receive the new value. Dispose sets this to null before it clears
                // the event, so they receive null once during disposal.
                OnHandleSelectedMapItem?.Invoke(_MapItemSelected);
            }
        }

        public int TotalCameraSelected
        {
            get => _TotalCameraSelected;
            set
            {
                _TotalCameraSelected = value;
                OnPropertyChanged("TotalCameraSelected");
                // Handlers run even when the count has not changed, because the setter does not
                // compare old and new values.
                OnHandleCameraItemCheckedChanged?.Invoke();
            }
        }

        public string AvailableCameraText
        {
            get => _AvailableCameraText;
            set
            {
                _AvailableCameraText = value;
                OnPropertyChanged("AvailableCameraText");
            }
        }

        public bool IsExpandMapContainer
        {
            get => _IsExpandMapContainer;
            set
            {
                _IsExpandMapContainer = value;
                OnPropertyChanged("IsExpandMapContainer");
            }
        }

        public int ItemCameraSize
        {
            get => _ItemCameraSize;
            set
            {
                _ItemCameraSize = value;
                OnPropertyChanged("ItemCameraSize");
                // Raised for every write, including the constructor's initial value of 1.
                OnHandleCameraSizeChanged?.Invoke(_ItemCameraSize);
            }
        }

        public string MapName
        {
            get => _MapName;
            set
            {
                _MapName = value;
                OnPropertyChanged("MapName");
            }
        }

        public ObservableCollection<StatusAllCameraModel> StatusAllCameraItems
        {
            get => _StatusAllCameraItems;
            set
            {
                _StatusAllCameraItems = value;
                OnPropertyChanged("StatusAllCameraItems");
            }
        }

        public StatusAllCameraModel StatusItemSelected
        {
            get => _StatusItemSelected;
            set
            {
                _StatusItemSelected = value;
                OnPropertyChanged("StatusItemSelected");
                // A user choice reaches IsCheckedAll only while IsUpdateStatusAllCamera is up.
                // Programmatic writes lower the flag so they do not echo back.
                if (IsUpdateStatusAllCamera)
                {
                    SelectionChangeStatusAllCamera();
                }
            }
        }

        public Constants.FilterBorderThicknessStyle CameraBorderthickness
        {
            get => _CameraBorderthickness;
            set
            {
                _CameraBorderthickness = value;
                OnPropertyChanged("CameraBorderthickness");
            }
        }

        public Constants.PluginWorkspaceType WindowScreenType
        {
            get => _WindowScreenType;
            set
            {
                _WindowScreenType = value;
                OnPropertyChanged("WindowScreenType");
            }
        }

        public string SearchCameraText
        {
            get => _SearchCameraText;
            set
            {
                _SearchCameraText = value;
                OnPropertyChanged("SearchCameraText");
                // Each keystroke re-runs the name filter over every camera.
                ShowCameraByFilter(SearchCameraText);
            }
        }

        public bool IsCameraPopupOpen
        {
            get => _IsCameraPopupOpen;
            set
            {
                _IsCameraPopupOpen = value;
                OnPropertyChanged("IsCameraPopupOpen");
            }
        }

        public bool IsMapButtonVisible
        {
            get
            {
                // Any map location forces the button visible, whatever was stored. For example,
                // with two maps the getter returns true even after IsMapButtonVisible was set to
                // false.
                if (MaplocationItemList != null && MaplocationItemList.Count > 0)
                {
                    return true;
                }
                else
                {
                    return _isMapButtonVisible;
                }
            }
            set
            {
                _isMapButtonVisible = value;
                OnPropertyChanged("IsMapButtonVisible");
            }
        }

        public object MapControlItem
        {
            get => _MapControlItem;
            set
            {
                _MapControlItem = value;
                OnPropertyChanged("MapControlItem");
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// For new CameraSearchViewModel(), C# overload resolution prefers this parameterless
        /// constructor to the optional-parameter one, and it chains with true, so the OCR
        /// display-name callback is subscribed.
        /// </summary>
        public CameraSearchViewModel()
            : this(true)
        {

        }

        /// <summary>
        /// Pass false to skip subscribing to the shared OCR display-name callback. Any exception is
        /// logged and swallowed, so a half-built instance can still be returned.
        /// </summary>
        public CameraSearchViewModel(bool subscribeToSupportedCameraTextChange = true)
        {
            try
            {
                // The backing fields have no initializers, so at this point each null check
                // succeeds and a fresh empty collection is created. This runs before any property
                // that reads them.
                if (_Servers == null)
                {
                    _Servers = new ObservableCollection<ServerViewModel>();
                }
                if (_MapLocaltionList == null)
                {
                    _MapLocaltionList = new ObservableCollection<MapItemViewModel>();
                }
                if (_SupportedCameraList == null)
                {
                    _SupportedCameraList = new ObservableCollection<SupportedCameraModel>();
                }
                if (_StatusAllCameraItems == null)
                {
                    _StatusAllCameraItems = new ObservableCollection<StatusAllCameraModel>();
                }

                // These go through the setters, so change notifications are raised even though
                // nothing is bound yet.
                IsExpandMapContainer = false;
                ItemCameraSize = 1;
                IsCameraPopupOpen = false;

                OpenCameraPopupCommand = new RelayCommand<object>((param) => true, (param) => OpenCameraPopup());
                ClosePopupCommand = new RelayCommand<object>((param) => true, (param) => ClosePopup(param));
                CameraPopupKeyDownCommand = new RelayCommand<object>((param) => true, (param) => CameraPopup_KeyDown(param));
                OpenMapLocationCommand = new RelayCommand<object>((param) => true, (param) => OpenMapLocation(param));
                CloseMapContainerCommand = new RelayCommand<object>((param) => true, (param) => CloseMapContainer());

                // With no servers yet, this sets TotalCameraSelected to 0.
                DisplaySelectedCamera(false);
                // On the still-empty Servers this yields an empty app list and the two selector
                // entries. Because supportedType is None and matches no app, the else branch sets
                // IsCheckedAll to true, which selects the Select all entry, and
                // AvailableCameraText ends with "(0)".
                CreateCameraSupportedList(Utilities.PluginWorkspaceType);

                // The callback is static, so this subscription keeps the instance reachable until
                // Dispose removes it.
                if (subscribeToSupportedCameraTextChange)
                {
                    CallBack.OnHandleSupportedCameraTextChangeEvent += UpdateOCRDisplayNameFilter;
                }

                // The handler is attached to the collection instance created above, so
                // _cameraLookup is only built once that collection is first changed.
                MaplocationItemList.CollectionChanged += MaplocationItemList_CollectionChanged;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        #endregion Constructor

        #region Public Functions

        /// <summary>
        /// Rebuilds the whole picker for a workspace. The optional supportedType preselects a
        /// single app, and serverName limits the watchlist workspaces to one server. Call it after
        /// Servers has been filled; an exception is logged and the remaining steps are skipped.
        /// </summary>
        public void CreateCameraSupportedList(Constants.PluginWorkspaceType pluginWorkspaceType, Constants.SystemType supportedType = Constants.SystemType.None, string serverName = null)
        {
            try
            {
                // Servers is null only if a caller assigned null; then nothing is rebuilt, not
                // even AvailableCameraText.
                if (Servers == null)
                {
                    return;
                }

                if (CameraModels == null)
                {
                    CameraModels = new List<CameraViewModel>();
                }

                var supportedAppFaceLabel = Properties.Resources.Face;
                var supportedAppPeopleLabel = Properties.Resources.People;
                var supportedAppVehicleLabel = Properties.Resources.Vehicle;
                var supportedAppLprLabel = Properties.Resources.LPRTitle;
                var supportedAppAIvmdLabel = Properties.Resources.AIVMDEventControlTitle;
                var supportedAppSoundLabel = Properties.Resources.SystemTypeSound;
                var supportedAppOccupancyLabel = Properties.Resources.DisplayTextOccupancyDetection;
                var supportedAppAnomalyLabel = Properties.Resources.AnomalyEventControlTitle;
                // The OCR app label follows the current user's configured display name when one is
                // set, and otherwise the resource title. UpdateOCRDisplayNameFilter later renames
                // it through the callback.
                var supportedAppOCRLabel = string.IsNullOrEmpty(DraroDexFactory.CurrentUser?.OCRFilterDisplayName) ? Properties.Resources.OCRTitle : DraroDexFactory.CurrentUser.OCRFilterDisplayName;
                var supportedAppContainerLabel = Properties.Resources.Container;
                var supportedAppFreeTextLabel = Properties.Resources.Others;
                var supportedAppCustomLabel = Properties.Resources.CustomEventControlTitle;
                var supportedAppVCALabel = Properties.Resources.VCA;
                var supportedAppAccessControlLabel = Properties.Resources.AccessControl;
                var supportedAppFreeTextSearchLabel = Properties.Resources.AIFreeTextTitle;

                // Sort order used in RecordingSearch. Apps are ordered by these numbers after
                // collection, not by the order in which they were added.
                int sortIndexFaceApp = 1;
                int sortIndexPeopleApp = 2;
                int sortIndexVehicleApp = 3;
                int sortIndexFreeTextApp = 4;
                int sortIndexLprApp = 5;
                int sortIndexOcrApp = 6;
                int sortIndexContainerApp = 13;

                // Sort order used in EventMonitor. After sorting the list reads Face, People,
                // Vehicle, FreeText, Sound, AIVMD, Occupancy, Custom, Anomaly, LPR, OCR,
                // Container, VCA, AccessControl, so Sound (5) comes before AIVMD (6) even though
                // AIVMD is added first.
                int sortIndexFaceAppEvent = 1;
                int sortIndexPeopleAppEvent = 2;
                int sortIndexVehicleAppEvent = 3;
                int sortIndexFreeTextAppEvent = 4;
                int sortIndexSoundApp = 5;
                int sortIndexAIVMDApp = 6;
                int sortIndexLprAppEvent = 11;
                int sortIndexOcrAppEvent = 12;
                int sortIndexContainerAppEvent = 13;
                int sortIndexCustomAppEvent = 9;
                int sortIndexAnomalyEvent = 10;
                int sortIndexVcaAppEvent = 14;
                int sortIndexAccessControlAppEvent = 15;
                int sortIndexOccupancyAppEvent = 8;

                // Cleared so that cameras from a previous call do not stay in the flat list. Event
                // handlers attached to those earlier cameras are not removed here.
                CameraModels.Clear();
                WindowScreenType = pluginWorkspaceType;
                // Watchlist workspaces replace Servers with deep copies that hold only the named
                // server and only its cameras with the matching capability. FaceWatchlistMenu has
                // no case here, so it keeps the full tree and filters only the app list below.
                switch (WindowScreenType)
                {

                    case Constants.PluginWorkspaceType.PeopleWatchlistMenu:
                        List<ServerViewModel> peopleServerFilteredList = GetServerCameraBySupported(Servers.ToList(), Constants.SystemType.People, serverName);
                        Servers = new ObservableCollection<ServerViewModel>(peopleServerFilteredList);
                        break;

                    case Constants.PluginWorkspaceType.VehicleWatchlistMenu:
                        List<ServerViewModel> vehicleServerFilteredList = GetServerCameraBySupported(Servers.ToList(), Constants.SystemType.Vehicle, serverName);
                        Servers = new ObservableCollection<ServerViewModel>(vehicleServerFilteredList);
                        break;

                    case Constants.PluginWorkspaceType.LPRWatchlistMenu:
                        List<ServerViewModel> lprServerFilteredList = GetServerCameraBySupported(Servers.ToList(), Constants.SystemType.LPR, serverName);
                        Servers = new ObservableCollection<ServerViewModel>(lprServerFilteredList);
                        break;

                    case Constants.PluginWorkspaceType.OCRWatchlistMenu:
                        // The OCR watchlist filters on the Genesis system type; Genesis is also
                        // the type behind the OCR app entry.
                        List<ServerViewModel> ocrServerFilteredList = GetServerCameraBySupported(Servers.ToList(), Constants.SystemType.Genesis, serverName);
                        Servers = new ObservableCollection<ServerViewModel>(ocrServerFilteredList);
                        break;

                    case Constants.PluginWorkspaceType.ContainerWatchlistMenu:
                        List<ServerViewModel> containerServerFilteredList = GetServerCameraBySupported(Servers.ToList(), Constants.SystemType.Container, serverName);
                        Servers = new ObservableCollection<ServerViewModel>(containerServerFilteredList);
                        break;
                }

                // In local mode every search-function flag is on, so People and Vehicle each get
                // Attribute, Photo and Free text entries regardless of camera data.
                if (DraroDexFactory.IsLocalMode)
                {
                    _HasSupportSearchPhotoPeople = true;
                    _HasSupportSearchFreeTextPeople = true;
                    _HasSupportSearchPhotoVehicle = true;
                    _HasSupportSearchFreeTextVehicle = true;
                    _HasSupportSearchFreeTextOther = true;
                }
                else
                {
                    // Photo search for people needs one camera that both has the "people"
                    // capability and lists "people" in PhotoSupportedMatching. Capability entries
                    // match only as whole lowercase strings, so an entry "People" would not count.
                    _HasSupportSearchPhotoPeople = Servers.Any(a => a.CameraInfo.Any(x =>
                    x.Capability.Contains(Constants.SystemType.People.ToString().ToLower())
                    && x.PhotoSupportedMatching != null
                    && x.PhotoSupportedMatching.Contains(Constants.SystemType.People.ToString().ToLower())));

                    // Any camera with HasSupportedFreeText turns this on even without the people
                    // capability. A single free-text camera therefore enables free-text search for
                    // People and Vehicle alike.
                    _HasSupportSearchFreeTextPeople = Servers.Any(a => a.CameraInfo.Any(x =>
                        (x.Capability.Contains(Constants.SystemType.People.ToString().ToLower())
                        && x.HasFreeTextMatchingFunction)
                        || x.HasSupportedFreeText));

                    _HasSupportSearchPhotoVehicle = Servers.Any(a => a.CameraInfo.Any(x =>
                    x.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())
                    && x.PhotoSupportedMatching != null
                    && x.PhotoSupportedMatching.Contains(Constants.SystemType.Vehicle.ToString().ToLower())));

                    _HasSupportSearchFreeTextVehicle = Servers.Any(a => a.CameraInfo.Any(x =>
                        (x.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())
                        && x.HasFreeTextMatchingFunction)
                        || x.HasSupportedFreeText));

                    // Drives the single Free text function of the Aivmd, Custom and FreeText apps
                    // in GetSupportedFuntion.
                    _HasSupportSearchFreeTextOther = Servers.Any(a => a.CameraInfo.Any(x => x.HasSupportedFreeText));
                }

                List<SupportedCameraModel> _supportedCameraModelList = new List<SupportedCameraModel>();
                foreach (var serverItem in Servers)
                {
                    // Each server's CameraInfo is rewritten in place in trimmed, case-insensitive
                    // name order. For example, cameras named " beta" and "Alpha" end up as Alpha,
                    // then beta. A null CameraName throws here and aborts the rebuild.
                    List<CameraViewModel> cameraListOrderBy = serverItem.CameraInfo.OrderBy(x => x.CameraName.Trim().ToLower()).ToList();
                    serverItem.CameraInfo.Clear();
                    foreach (var cameraItem in cameraListOrderBy)
                    {
                        serverItem.CameraInfo.Add(cameraItem);
                        // Each camera can add at most one entry per app. An app seen on an earlier
                        // camera is not added again, but People and Vehicle may merge extra
                        // functions from later cameras in AddSupportedCameraModel.
                        switch (pluginWorkspaceType)
                        {
                            case Constants.PluginWorkspaceType.RecordingSearch:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Face, sortIndexFaceApp, FaceIcon, supportedAppFaceLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.People, sortIndexPeopleApp, PeopleIcon, supportedAppPeopleLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Vehicle, sortIndexVehicleApp, VehicleIcon, supportedAppVehicleLabel);
                                // In RecordingSearch a free-text camera creates the People,
                                // Vehicle and FreeText entries even without those capabilities,
                                // but only if no earlier camera created them. Their functions are
                                // taken from this camera, so Attribute is missing when it lacks
                                // the capability until a later camera with it merges Attribute in.
                                if (cameraItem.HasSupportedFreeText && !_supportedCameraModelList.Any(a => a.SupportedValue.Equals(Constants.SystemType.People.ToString().ToLower())))
                                    _supportedCameraModelList.Add(new SupportedCameraModel
                                    {
                                        IsSupportedAppChecked = false,
                                        SupportedValue = Constants.SystemType.People.ToString().ToLower(),
                                        TextSupported = supportedAppPeopleLabel,
                                        SortIndex = sortIndexPeopleApp,
                                        IconSupported = PeopleIcon,
                                        HasSupportedFuntion = true,
                                        SupportedFuntions = GetSupportedFuntion(cameraItem, Constants.SystemType.People)
                                    });

                                if (cameraItem.HasSupportedFreeText && !_supportedCameraModelList.Any(a => a.SupportedValue.Equals(Constants.SystemType.Vehicle.ToString().ToLower())))
                                    _supportedCameraModelList.Add(new SupportedCameraModel
                                    {
                                        IsSupportedAppChecked = false,
                                        SupportedValue = Constants.SystemType.Vehicle.ToString().ToLower(),
                                        TextSupported = supportedAppVehicleLabel,
                                        SortIndex = sortIndexVehicleApp,
                                        IconSupported = VehicleIcon,
                                        HasSupportedFuntion = true,
                                        SupportedFuntions = GetSupportedFuntion(cameraItem, Constants.SystemType.Vehicle)
                                    });
                                if (cameraItem.HasSupportedFreeText && !_supportedCameraModelList.Any(a => a.SupportedValue.Equals(Constants.SystemType.FreeText.ToString().ToLower())))
                                    _supportedCameraModelList.Add(new SupportedCameraModel
                                    {
                                        IsSupportedAppChecked = false,
                                        SupportedValue = Constants.SystemType.FreeText.ToString().ToLower(),
                                        TextSupported = supportedAppFreeTextLabel,
                                        SortIndex = sortIndexFreeTextApp,
                                        IconSupported = FreeTextIcon,
                                        HasSupportedFuntion = true,
                                        SupportedFuntions = GetSupportedFuntion(cameraItem, Constants.SystemType.FreeText)
                                    });

                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.LPR, sortIndexLprApp, LPRIcon, supportedAppLprLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Genesis, sortIndexOcrApp, OCRIcon, supportedAppOCRLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Container, sortIndexContainerApp, ContainerIcon, supportedAppContainerLabel);
                                break;

                            case Constants.PluginWorkspaceType.EventMonitor:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Face, sortIndexFaceAppEvent, FaceIcon, supportedAppFaceLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.People, sortIndexPeopleAppEvent, PeopleIcon, supportedAppPeopleLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Vehicle, sortIndexVehicleAppEvent, VehicleIcon, supportedAppVehicleLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Aivmd, sortIndexAIVMDApp, AIVMDIcon, supportedAppAIvmdLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Sound, sortIndexSoundApp, SoundIcon, supportedAppSoundLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Occupancy, sortIndexOccupancyAppEvent, PeopleCountIcon, supportedAppOccupancyLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Custom, sortIndexCustomAppEvent, CustomIcon, supportedAppCustomLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Anomaly, sortIndexAnomalyEvent, AnomalyIcon, supportedAppAnomalyLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.LPR, sortIndexLprAppEvent, LPRIcon, supportedAppLprLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Genesis, sortIndexOcrAppEvent, OCRIcon, supportedAppOCRLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Container, sortIndexContainerAppEvent, ContainerIcon, supportedAppContainerLabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.VCA, sortIndexVcaAppEvent, VCAIcon, supportedAppVCALabel);
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.AccessControl, sortIndexAccessControlAppEvent, AccessControlIcon, supportedAppAccessControlLabel);

                                // The EventMonitor FreeText app is keyed on the raw "freetext" or
                                // "freetext-clip" capability rather than HasSupportedFreeText, and
                                // the entry is built without any sub-function list.
                                if ((cameraItem.Capability.Contains("freetext") || cameraItem.Capability.Contains("freetext-clip"))
                                    && !_supportedCameraModelList.Any(a => a.SupportedValue.Equals(Constants.SystemType.FreeText.ToString().ToLower())))
                                    _supportedCameraModelList.Add(new SupportedCameraModel
                                    {
                                        IsSupportedAppChecked = false,
                                        SupportedValue = Constants.SystemType.FreeText.ToString().ToLower(),
                                        TextSupported = supportedAppFreeTextSearchLabel,
                                        SortIndex = sortIndexFreeTextAppEvent,
                                        IconSupported = FreeTextIcon
                                    });
                                break;

                            // Watchlist workspaces show exactly one app at most, with sort index
                            // 1.
                            case Constants.PluginWorkspaceType.PeopleWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.People, 1, PeopleIcon, supportedAppPeopleLabel);
                                break;

                            case Constants.PluginWorkspaceType.FaceWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Face, 1, FaceIcon, supportedAppFaceLabel);
                                break;

                            case Constants.PluginWorkspaceType.VehicleWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Vehicle, 1, VehicleIcon, supportedAppVehicleLabel);
                                break;

                            case Constants.PluginWorkspaceType.LPRWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.LPR, 1, LPRIcon, supportedAppLprLabel);
                                break;

                            case Constants.PluginWorkspaceType.OCRWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Genesis, 1, OCRIcon, supportedAppOCRLabel);
                                break;

                            case Constants.PluginWorkspaceType.ContainerWatchlistMenu:
                                AddSupportedCameraModel(ref _supportedCameraModelList, cameraItem, Constants.SystemType.Container, 1, ContainerIcon, supportedAppContainerLabel);
                                break;
                        }
                        // Camera events are routed here: a check change rolls up into app and
                        // function states, and then into the server tri-state and the map entries.
                        // Calling this method again on the same camera objects attaches the
                        // handlers again.
                        cameraItem.OnHandleCheckSupportedCameraItem += SupportedCameraChecked;
                        cameraItem.OnHandleCheckServerItem += SelectServerItemFromCameraViewModel;
                        cameraItem.OnHandleCheckMapCameraItem += MapCameraItemChecked;

                        // Capability is populated for the workspace after the app entries were
                        // derived from the previous Capability values, and is then copied onto the
                        // underlying Camera.
                        cameraItem.PopulateCameraCapability(pluginWorkspaceType);
                        cameraItem.Camera.Capability = cameraItem.Capability;
                        CameraModels.Add(cameraItem);
                        // Every camera starts unchecked. IsUpdateStateRelateFlag is raised only
                        // for the duration of this write and lowered again right after.
                        cameraItem.IsUpdateStateRelateFlag = true;
                        cameraItem.IsChecked = false;
                        cameraItem.IsUpdateStateRelateFlag = false;
                    }
                    // Only a People preselection unchecks a server that has no people camera. For
                    // other types the server state is set by the preselect step below.
                    if (Constants.SystemType.People.Equals(supportedType) && !serverItem.CameraInfo.Any(a => a.Capability.Contains((supportedType).ToString().ToLower())))
                    {
                        serverItem.IsServerChecked = false;
                    }
                    serverItem.OnHandleSelectCameraItemByServer += OnHandleSelectCameraItemByServerItem;
                }

                // OrderBy is stable, so apps with equal SortIndex keep the order in which they
                // were added.
                _supportedCameraModelList = _supportedCameraModelList.OrderBy(a => a.SortIndex).ToList();
                SupportedCameraList = new ObservableCollection<SupportedCameraModel>(_supportedCameraModelList);

                // The selector always holds exactly these two entries, matched later by their
                // resource text. StatusItemSelected may still point at an entry from the previous
                // build until SetSelectionAllCamera replaces it.
                StatusAllCameraItems.Clear();
                StatusAllCameraItems.Add(new StatusAllCameraModel { Name = Properties.Resources.SelectAll });
                StatusAllCameraItems.Add(new StatusAllCameraModel { Name = Properties.Resources.DeselectAll });

                // Handlers are attached only after the list is final. Replacing a
                // SupportedFuntions collection during merging therefore loses no subscription,
                // because the same function objects are carried over.
                foreach (var supportedItem in SupportedCameraList)
                {
                    supportedItem.OnHandleSelectCameraBySupportedApp += CheckedCameraItemBySupported;
                    supportedItem.OnHandleDislayCameraSelected += DisplaySelectedCamera;
                    if (supportedItem.SupportedFuntions != null && supportedItem.SupportedFuntions.Any())
                    {
                        foreach (var funtionvItem in supportedItem.SupportedFuntions)
                        {
                            funtionvItem.OnHandleSelectFunctionSupported += CheckedCameraItemByFuntionSupported;
                        }
                    }
                }

                // The type name is lowercased to match SupportedValue. The default None never
                // matches an app, so the check-all path below is taken.
                var camSuppItem = SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(supportedType.ToString().ToLower()));
                if (camSuppItem != null)
                {
                    // Every app is cleared first so that exactly one app ends up checked.
                    foreach (var suppItem in SupportedCameraList) suppItem.IsSupportedAppChecked = false;
                    camSuppItem.IsSupportedAppChecked = true;
                }
                else
                {
                    // Pushes true to every app and selects the Select all entry. Each server is
                    // then marked checked with AllowSelectServerItem lowered around the write.
                    IsCheckedAll = true;
                    if (Servers != null)
                    {
                        foreach (var serverItem in Servers)
                        {
                            serverItem.AllowSelectServerItem = false;
                            serverItem.IsServerChecked = true;
                            serverItem.AllowSelectServerItem = true;
                        }
                    }
                }

                SetAvailableCameraItem();
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Returns deep copies of the servers whose ServerName equals serverName exactly (ordinal
        /// and case-sensitive; a null serverName keeps only servers whose name is also null) and
        /// that have at least one camera with the lowercase capability. Each copy holds deep copies
        /// of just those cameras. For example, server "A" with a people camera and a face camera,
        /// filtered for People, yields one copy of "A" containing only the people camera.
        /// </summary>
        private List<ServerViewModel> GetServerCameraBySupported(List<ServerViewModel> serverList, Constants.SystemType systemType, string serverName)
        {
            var serverFiltered = new List<ServerViewModel>();
            try
            {
                foreach (var serverItem in serverList)
                {
                    if (serverItem.ServerName != serverName)
                    {
                        continue;
                    }

                    if (serverItem.CameraInfo.Any(a => a.Capability.Contains(systemType.ToString().ToLower())))
                    {
                        // The copy's camera list is emptied and refilled, so the copy never shares
                        // CameraInfo entries with the original server.
                        var serverFilteredNew = (ServerViewModel)Utilities.DeepCopy(serverItem);
                        serverFilteredNew.CameraInfo.Clear();
                        foreach (var cameraItem in serverItem.CameraInfo.Cast<CameraViewModel>()
                                                        .Where(cameraItem => cameraItem.Capability.Contains(systemType.ToString().ToLower()))
                                                        .Select(cameraItem => new { cameraItem, newCameraModel = (CameraViewModel)Utilities.DeepCopy(cameraItem) })
                                                        .Select(a => a.newCameraModel))
                        {
                            serverFilteredNew.CameraInfo.Add(cameraItem);
                        }
                        serverFiltered.Add(serverFilteredNew);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // On any failure the partial result is discarded and an empty list is returned,
                // which leaves the workspace with no servers.
                serverFiltered.Clear();
            }

            return serverFiltered;
        }

        /// <summary>
        /// Counts every camera under Servers, whether checked or filtered out. For example, servers
        /// with 3 and 2 cameras give the AvailableCameras text followed by "(5)".
        /// </summary>
        private void SetAvailableCameraItem()
        {
            try
            {
                var availableCameraTotal = 0;
                if (Servers != null)
                {
                    foreach (var serverItem in Servers)
                    {
                        availableCameraTotal += serverItem.CameraInfo.Count;
                    }
                }

                AvailableCameraText = $"{Properties.Resources.AvailableCameras} ({availableCameraTotal})";
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Selects the first map location, if any, through the setter, so OnHandleSelectedMapItem
        /// fires with it.
        /// </summary>
        public void GetMapItemSelected()
        {
            try
            {
                if (_MapLocaltionList != null && _MapLocaltionList.Any())
                {
                    MapItemSelected = _MapLocaltionList[0];
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs after any tree camera's check changes. Every map entry is recomputed from the tree,
        /// so its cost grows with maps × map cameras × all tree cameras.
        /// </summary>
        private void MapCameraItemChecked()
        {
            try
            {
                if (MaplocationItemList != null)
                {
                    foreach (var mapItem in MaplocationItemList)
                    {
                        foreach (var cameraMap in mapItem.CameraItems)
                        {
                            cameraMap.IsChecked = IsCheckStatusCameraItem(cameraMap.CameraId);
                        }
                    }

                    OnHandleCameraItemCheckedChanged?.Invoke();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// True when a camera with this exact id is checked under any server. TryAdd keeps only the
        /// first camera per server name, so a duplicate id within one server is ignored. For
        /// example, id "7" unchecked under S1 and checked under S2 returns true.
        /// </summary>
        private bool IsCheckStatusCameraItem(string CameraId)
        {
            try
            {
                if (Servers == null)
                {
                    return false;
                }

                var checkedState = new ConcurrentDictionary<string, bool>();
                var filteredItems = Servers.SelectMany(serverItem =>
                          serverItem.CameraInfo.Where(cameraItem => cameraItem.CameraId.Equals(CameraId))
                                               .Select(cameraItem => new { serverItem, cameraItem }));

                foreach (var item in filteredItems)
                {
                    var serverItem = item.serverItem;
                    var cameraItem = item.cameraItem;

                    // A null IsChecked makes this cast throw; the catch logs it and the method
                    // returns false.
                    checkedState.TryAdd(serverItem.ServerName, (bool)cameraItem.IsChecked);
                }

                var hasCheckedItem = false;
                foreach (var item in checkedState)
                {
                    if (Convert.ToBoolean(item.Value))
                    {
                        hasCheckedItem = true;
                        break;
                    }
                }

                return hasCheckedItem;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return false;
        }

        /// <summary>
        /// Adds the app entry for systemType when this camera has the capability and no entry
        /// exists yet. For People and Vehicle, a camera that does not create the entry may still
        /// merge Attribute and Free text functions into an existing one. It returns at once when
        /// Utilities.CheckUnsupportedSystemType returns false for the type.
        /// </summary>
        private void AddSupportedCameraModel(ref List<SupportedCameraModel> listSupportedCameraType, CameraViewModel cameraTreeviewItem, Constants.SystemType systemType, int sortIndex, ImageSource imageIcon, string text = "")
        {
            try
            {
                if (!Utilities.CheckUnsupportedSystemType(systemType)) return;

                if (cameraTreeviewItem.Capability.Contains(systemType.ToString().ToLower()) && !listSupportedCameraType.Where(a => a.SupportedValue.Equals(systemType.ToString().ToLower())).Any())
                {
                    SupportedCameraModel supportedCameraModelNew = new SupportedCameraModel
                    {
                        IsSupportedAppChecked = false,
                        SupportedValue = systemType.ToString().ToLower(),
                        TextSupported = text,
                        IconSupported = imageIcon,
                        SortIndex = sortIndex
                    };

                    // The flag marks entries built for the recording search layout.
                    if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                        supportedCameraModelNew.HasRecordingWindowType = true;

                    switch (systemType)
                    {
                        case Constants.SystemType.People:
                            if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                            {
                                supportedCameraModelNew.HasSupportedFuntion = true;
                                // Functions come from this first camera. Photo and Free text
                                // depend on workspace-wide flags, so they can appear even when
                                // this camera itself lacks photo matching.
                                supportedCameraModelNew.SupportedFuntions = GetSupportedFuntion(cameraTreeviewItem, systemType);
                            }
                            break;

                        case Constants.SystemType.Vehicle:
                            if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                            {
                                supportedCameraModelNew.HasSupportedFuntion = true;
                                supportedCameraModelNew.SupportedFuntions = GetSupportedFuntion(cameraTreeviewItem, systemType);
                            }
                            break;
                    }
                    listSupportedCameraType.Add(supportedCameraModelNew);
                }
                else if (systemType == Constants.SystemType.People || systemType == Constants.SystemType.Vehicle)
                {
                    if (listSupportedCameraType != null && listSupportedCameraType.Count > 0)
                    {
                        var result = listSupportedCameraType.FirstOrDefault(a => a.SupportedValue.Equals(systemType.ToString().ToLower()));
                        if (result != null)
                        {
                            switch (systemType)
                            {
                                case Constants.SystemType.People:
                                    if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                                    {
                                        // Merges Attribute once any later camera has the
                                        // capability. For example, an entry created by a
                                        // free-text-only camera first has no Attribute; a later
                                        // "people" camera adds Attribute with SortIndex 1. Photo
                                        // is never merged here; it only comes from
                                        // GetSupportedFuntion when the entry is created.
                                        if (cameraTreeviewItem.Capability.Contains(Constants.SystemType.People.ToString().ToLower()) && !result.SupportedFuntions.Any(x => x.TextSupportedFuntion == Properties.Resources.SupportedAttribute))
                                            result.SupportedFuntions.Add(new SupportedFuntionModel
                                            {
                                                TextSupportedFuntion = Properties.Resources.SupportedAttribute,
                                                IsSupportedFuntionChecked = true,
                                                SupportedFuntionValue = "on",
                                                SupportedApp = systemType.ToString().ToLower(),
                                                SortIndex = 1
                                            });

                                        if (_HasSupportSearchFreeTextPeople && !result.SupportedFuntions.Any(x => x.TextSupportedFuntion == Properties.Resources.SupportedFreeText))
                                            result.SupportedFuntions.Add(new SupportedFuntionModel
                                            {
                                                TextSupportedFuntion = Properties.Resources.SupportedFreeText,
                                                IsSupportedFuntionChecked = true,
                                                SupportedFuntionValue = "on",
                                                SupportedApp = systemType.ToString().ToLower(),
                                                SortIndex = 3
                                            });
                                    }
                                    break;
                                case Constants.SystemType.Vehicle:
                                    if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                                    {
                                        if (cameraTreeviewItem.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower()) && !result.SupportedFuntions.Any(x => x.TextSupportedFuntion == Properties.Resources.SupportedAttribute))
                                            result.SupportedFuntions.Add(new SupportedFuntionModel
                                            {
                                                TextSupportedFuntion = Properties.Resources.SupportedAttribute,
                                                IsSupportedFuntionChecked = true,
                                                SupportedFuntionValue = "on",
                                                SupportedApp = systemType.ToString().ToLower(),
                                                SortIndex = 1
                                            });

                                        if (_HasSupportSearchFreeTextVehicle && !result.SupportedFuntions.Any(x => x.TextSupportedFuntion == Properties.Resources.SupportedFreeText))
                                            result.SupportedFuntions.Add(new SupportedFuntionModel
                                            {
                                                TextSupportedFuntion = Properties.Resources.SupportedFreeText,
                                                IsSupportedFuntionChecked = true,
                                                SupportedFuntionValue = "on",
                                                SupportedApp = systemType.ToString().ToLower(),
                                                SortIndex = 2
                                            });
                                    }
                                    break;
                            }
                            // The functions are re-sorted into a new collection so that merged
                            // entries take their place by SortIndex, for example Attribute ahead
                            // of Free text.
                            if (result.SupportedFuntions != null)
                            {
                                var sortItems = result.SupportedFuntions.OrderBy(x => x.SortIndex).ToList();
                                result.SupportedFuntions = new ObservableCollection<SupportedFuntionModel>(sortItems);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Server check toggled by the user: every camera under the first server with that exact
        /// name takes the status. IsUpdateStateServerItem is lowered around each write and restored
        /// after it. The server tri-state is then recomputed while AllowSelectServerItem is held
        /// down.
        /// </summary>
        private void OnHandleSelectCameraItemByServerItem(string serverName, bool status)
        {
            if (Servers != null)
            {
                var serverFilter = Servers.FirstOrDefault(a => a.ServerName.Equals(serverName));
                if (serverFilter != null)
                {
                    serverFilter.AllowSelectServerItem = false;
                    foreach (var cameraItem in serverFilter.CameraInfo)
                    {
                        cameraItem.IsUpdateStateServerItem = false;
                        cameraItem.IsChecked = status;
                        cameraItem.IsUpdateStateServerItem = true;
                    }
                    SelectServerItemFromCameraViewModel(serverName);
                    serverFilter.AllowSelectServerItem = true;
                }
            }
        }

        /// <summary>
        /// Derives a server's tri-state from its cameras: all unchecked gives false, all checked
        /// gives true, anything else gives null. For example, 1 of 3 checked gives null. A camera
        /// whose IsChecked is null matches neither count, so it makes the server mixed. A server
        /// with no cameras never enters the loop and keeps its state.
        /// </summary>
        private void SelectServerItemFromCameraViewModel(string serverName)
        {
            if (Servers != null)
            {
                var serverFilter = Servers.FirstOrDefault(a => a.ServerName.Equals(serverName));
                if (serverFilter != null)
                {
                    foreach (var cameraItem in serverFilter.CameraInfo)
                    {
                        serverFilter.AllowSelectServerItem = false;
                        var totalCamera = serverFilter.CameraInfo.Count;
                        if (serverFilter.CameraInfo.Count(a => a.IsChecked == false) == totalCamera)
                        {
                            serverFilter.IsServerChecked = false;
                        }
                        else if (serverFilter.CameraInfo.Count(a => a.IsChecked == true) == totalCamera)
                        {
                            serverFilter.IsServerChecked = true;
                        }
                        else
                        {
                            serverFilter.IsServerChecked = null;
                        }

                        serverFilter.AllowSelectServerItem = true;
                    }
                }
            }
        }

        /// <summary>
        /// App toggled: sets the check of every camera in that app. When unchecking, a camera stays
        /// checked if it also belongs to another app that is still checked or mixed. Either way the
        /// app tag is added to or removed from the camera's SupportedApps, and then the server and
        /// overall states are recomputed.
        /// </summary>
        private void CheckedCameraItemBySupported(bool? status, string supportedItem)
        {
            try
            {
                if (Servers == null) return;

                IEnumerable<string> freeTextCapabilities;
                bool hasCameraSupportFreeText;

                // The free-text rule applies only to RecordingSearch and EventMonitor; in any
                // other workspace an app's members are its capability holders alone.
                if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                {
                    freeTextCapabilities = AICapabilityFreeTextSupportAppBestshot;
                    hasCameraSupportFreeText = freeTextCapabilities.Contains(supportedItem);
                }
                else if (WindowScreenType == Constants.PluginWorkspaceType.EventMonitor)
                {
                    freeTextCapabilities = AICapabilityFreeTextSupportAppEvent;
                    hasCameraSupportFreeText = freeTextCapabilities.Contains(supportedItem);
                }
                else
                {
                    freeTextCapabilities = Array.Empty<string>();
                    hasCameraSupportFreeText = false;
                }

                // The lists above are plain List instances, so a new set is built for fast
                // lookups.
                var freeTextCapabilitySet = freeTextCapabilities as HashSet<string> ?? new HashSet<string>(freeTextCapabilities);

                var allCameras = Servers.SelectMany(s => s.CameraInfo);

                var camerasInSupportedApp = hasCameraSupportFreeText
                    ? allCameras.Where(c => c.Capability.Contains(supportedItem) || c.HasSupportedFreeText)
                    : allCameras.Where(c => c.Capability.Contains(supportedItem));

                // Other apps count as active when checked or mixed; only a definite false is
                // excluded.
                var supportedItemModels = SupportedCameraList
                    .Where(a => a.SupportedValue != supportedItem &&
                                (!a.IsSupportedAppChecked.HasValue || a.IsSupportedAppChecked.Value))
                    .Select(a => a.SupportedValue)
                    .ToList();

                var cameraListSupportedItemModels = new HashSet<string>(supportedItemModels);

                foreach (var cameraItem in camerasInSupportedApp)
                {
                    cameraItem.IsUpdateStateServerItem = false;

                    bool hasSupportedApp = false;
                    foreach (var otherApp in cameraListSupportedItemModels)
                    {
                        if (cameraItem.Capability.Contains(otherApp) ||
                            (freeTextCapabilitySet.Contains(otherApp) && cameraItem.HasSupportedFreeText))
                        {
                            hasSupportedApp = true;
                            break;
                        }
                    }

                    bool canUpdateCamera = true;
                    // GetValueOrDefault treats a null status as unchecking. For example, a camera
                    // with "face" and "people", with Face still checked: unchecking People leaves
                    // the camera checked but removes "people" from its SupportedApps.
                    if (!status.GetValueOrDefault() && hasSupportedApp)
                        canUpdateCamera = false;

                    cameraItem.IsUpdateStateRelateFlag = true;
                    // When it is allowed, a null status is written as-is, leaving the camera
                    // itself in the null state.
                    if (canUpdateCamera)
                        cameraItem.IsChecked = status;
                    cameraItem.IsUpdateStateRelateFlag = false;

                    if (status.GetValueOrDefault())
                    {
                        if (!cameraItem.SupportedApps.Contains(supportedItem)) cameraItem.SupportedApps.Add(supportedItem);
                    }
                    else if (cameraItem.SupportedApps.Contains(supportedItem))
                    {
                        cameraItem.SupportedApps.Remove(supportedItem);
                    }

                    cameraItem.IsUpdateStateServerItem = true;
                }

                SelectServerItemBySupported();
                SelectAllCameraItem();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets every app to the given state. For apps with functions, when state is true, the app
        /// shows true if all "on" functions are checked, false if none are, and otherwise null. The
        /// functions themselves are not changed, so checking all over a partly-off function list
        /// leaves the app mixed.
        /// </summary>
        private void SupportedItemCameraChecked(bool? state)
        {
            try
            {
                if (SupportedCameraList == null) return;

                foreach (var supportedItem in SupportedCameraList)
                {
                    supportedItem.IsSupportedAppChecked = state;
                    if (!supportedItem.HasSupportedFuntion || !state.GetValueOrDefault())
                        continue;

                    supportedItem.IsUpdateSupportCameraItem = true;
                    var functionItems = supportedItem.SupportedFuntions;
                    if (functionItems != null && functionItems.Count > 0)
                    {
                        int checkedCount = functionItems.Count(f => f.SupportedFuntionValue == "on" && f.IsSupportedFuntionChecked == state);

                        bool? appState;
                        if (checkedCount == 0)
                            appState = false;
                        else if (checkedCount == functionItems.Count)
                            appState = true;
                        else
                            appState = (StatusItemSelected != null && IsCheckedAll.HasValue && !IsCheckedAll.Value) ? false : (bool?)null;

                        supportedItem.IsSupportedAppChecked = appState;
                    }
                    supportedItem.IsUpdateSupportCameraItem = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Moves the selector to the Select all or Deselect all entry, found by its resource text,
        /// without letting the setter drive IsCheckedAll back. If the entry is missing, the
        /// selector becomes null.
        /// </summary>
        private void SetSelectionAllCamera(bool isCheckedAll)
        {
            try
            {
                IsUpdateStatusAllCamera = false;
                StatusItemSelected = isCheckedAll
                    ? StatusAllCameraItems.FirstOrDefault(a => a.Name.Equals(Properties.Resources.SelectAll))
                    : StatusAllCameraItems.FirstOrDefault(a => a.Name.Equals(Properties.Resources.DeselectAll));
                IsUpdateStatusAllCamera = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Camera check changed: recomputes every app and its functions from all cameras. Counters
        /// track membership per function (Attribute by capability, Photo by capability plus photo
        /// matching, Free text by matching function or free-text membership). A camera with a null
        /// IsChecked throws here, and this method has no catch of its own.
        /// </summary>
        private void SupportedCameraChecked(List<string> ai_capability, bool status)
        {
            foreach (var supportedItem in SupportedCameraList)
            {
                int totalCamera = 0;
                int totalChecked = 0;
                var checkedCamerasInApp = new List<CameraViewModel>();
                bool hasFreeTextSupport = false;
                var functionCounters = new Dictionary<string, CameraCounter>
                {
                    { Properties.Resources.SupportedAttribute, new CameraCounter() },
                    { Properties.Resources.SupportedPhoto, new CameraCounter() },
                    { Properties.Resources.SupportedFreeText, new CameraCounter() }
                };

                if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                    hasFreeTextSupport = AICapabilityFreeTextSupportAppBestshot.Contains(supportedItem.SupportedValue);
                else if (WindowScreenType == Constants.PluginWorkspaceType.EventMonitor)
                    hasFreeTextSupport = AICapabilityFreeTextSupportAppEvent.Contains(supportedItem.SupportedValue);

                var cameras = Servers.SelectMany(s => s.CameraInfo).ToList();
                foreach (var cameraItem in cameras)
                {
                    if (cameraItem.Capability.Contains(supportedItem.SupportedValue))
                    {
                        functionCounters[Properties.Resources.SupportedAttribute].TotalCamera++;
                        if (cameraItem.IsChecked.Value) functionCounters[Properties.Resources.SupportedAttribute].TotalChecked++;
                    }

                    if (cameraItem.Capability.Contains(supportedItem.SupportedValue)
                        && cameraItem.PhotoSupportedMatching != null && cameraItem.PhotoSupportedMatching.Contains(supportedItem.SupportedValue))
                    {
                        functionCounters[Properties.Resources.SupportedPhoto].TotalCamera++;
                        if (cameraItem.IsChecked.Value) functionCounters[Properties.Resources.SupportedPhoto].TotalChecked++;
                    }

                    if ((cameraItem.Capability.Contains(supportedItem.SupportedValue) && cameraItem.HasFreeTextMatchingFunction)
                        || (hasFreeTextSupport && cameraItem.HasSupportedFreeText))
                    {
                        functionCounters[Properties.Resources.SupportedFreeText].TotalCamera++;
                        if (cameraItem.IsChecked.Value) functionCounters[Properties.Resources.SupportedFreeText].TotalChecked++;
                    }

                    if (cameraItem.Capability.Contains(supportedItem.SupportedValue) || (hasFreeTextSupport && cameraItem.HasSupportedFreeText))
                    {
                        totalCamera++;
                        if (cameraItem.IsChecked.Value) totalChecked++;
                    }

                    // Cameras are collected only when checked and tagged with the app in
                    // SupportedApps, so a checked camera that was never tagged through an app
                    // toggle does not count for apps without free-text membership.
                    if (cameraItem.IsChecked.Value && cameraItem.SupportedApps.Contains(supportedItem.SupportedValue))
                        checkedCamerasInApp.Add(cameraItem);
                }

                supportedItem.IsUpdateSupportCameraItem = true;
                if (supportedItem.HasSupportedFuntion)
                {
                    foreach (var funtionItem in supportedItem.SupportedFuntions)
                    {
                        funtionItem.IsUpdateSupportFuntion = true;
                        // Only functions whose text is one of the three counter keys are
                        // recomputed; any other function keeps its state.
                        if (functionCounters.ContainsKey(funtionItem.TextSupportedFuntion))
                        {
                            var counter = functionCounters[funtionItem.TextSupportedFuntion];
                            funtionItem.IsSupportedFuntionChecked = GetStateSupported(counter.TotalCamera, counter.TotalChecked, status, funtionItem.IsSupportedFuntionChecked);
                        }
                        funtionItem.IsUpdateSupportFuntion = false;
                    }
                }

                // Free-text-aware apps compare checked members against all members; the rest count
                // only checked cameras tagged with the app. For example, a Face app with 4
                // cameras, 2 of them checked and tagged, evaluates GetStateSupported(4, 2, true,
                // …) and becomes null.
                if (hasFreeTextSupport)
                    supportedItem.IsSupportedAppChecked = GetStateSupported(totalCamera, totalChecked, status, supportedItem.IsSupportedAppChecked);
                else
                    supportedItem.IsSupportedAppChecked = GetStateSupported(totalCamera, checkedCamerasInApp.Count, status, supportedItem.IsSupportedAppChecked);
                supportedItem.IsUpdateSupportCameraItem = false;
            }

            // The overall check and the selected count are refreshed after every app has been
            // recomputed.
            SelectAllCameraItem();
            DisplaySelectedCamera(false);
        }

        /// <summary>
        /// Tri-state rule for an app or function after one camera changed. With no members the
        /// result is false. When a camera was checked: all checked gives true, none gives false,
        /// otherwise null. When a camera was unchecked, checked members remain, and the current
        /// state is true or null: the result is true if all are still checked, otherwise null; in
        /// every other case it is false. For example, 1 of 3 after an uncheck gives null if the
        /// item was true, but stays false if it was already false.
        /// </summary>
        private bool? GetStateSupported(int totalCamera, int cameraCheckedCnt, bool status, bool? currentStatus)
        {
            if (totalCamera == 0)
                return false;

            if (status)
            {
                if (cameraCheckedCnt == totalCamera) return true;
                if (cameraCheckedCnt == 0) return false;
                return null;
            }

            bool isCurrentChecked = !currentStatus.HasValue || currentStatus.Value;
            if (cameraCheckedCnt > 0 && isCurrentChecked)
                return cameraCheckedCnt == totalCamera ? true : (bool?)null;

            return false;
        }

        /// <summary>
        /// Builds the initial sub-functions for an app, all starting checked and "on". People and
        /// Vehicle get Attribute (1) if the camera has the capability, Photo (2) and Free text (3)
        /// per the workspace-wide flags. Aivmd, Custom and FreeText get only Free text, and any
        /// other type gets an empty collection. Null is returned only when an exception occurs.
        /// </summary>
        private ObservableCollection<SupportedFuntionModel> GetSupportedFuntion(CameraViewModel cameraTreeviewItem, Constants.SystemType systemType, List<CameraViewModel> cameras = null)
        {
            try
            {
                var functionItems = new List<SupportedFuntionModel>();
                switch (systemType)
                {
                    case Constants.SystemType.People:
                        if (cameraTreeviewItem.Capability.Contains(Constants.SystemType.People.ToString().ToLower()))
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedAttribute,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 1
                            });
                        if (_HasSupportSearchPhotoPeople)
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedPhoto,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 2
                            });
                        if (_HasSupportSearchFreeTextPeople)
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedFreeText,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 3
                            });
                        break;

                    case Constants.SystemType.Vehicle:
                        if (cameraTreeviewItem.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower()))
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedAttribute,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 1
                            });
                        if (_HasSupportSearchPhotoVehicle)
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedPhoto,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 2
                            });
                        if (_HasSupportSearchFreeTextVehicle)
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedFreeText,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower(),
                                SortIndex = 3
                            });
                        break;

                    case Constants.SystemType.Aivmd:
                    case Constants.SystemType.Custom:
                    case Constants.SystemType.FreeText:
                        // These Free text entries have no SortIndex set, so they keep the default
                        // value of the SupportedFuntionModel type.
                        if (_HasSupportSearchFreeTextOther)
                            functionItems.Add(new SupportedFuntionModel
                            {
                                TextSupportedFuntion = Properties.Resources.SupportedFreeText,
                                IsSupportedFuntionChecked = true,
                                SupportedFuntionValue = "on",
                                SupportedApp = systemType.ToString().ToLower()
                            });
                        break;
                }

                var sortItems = functionItems.OrderBy(x => x.SortIndex).ToList();
                return new ObservableCollection<SupportedFuntionModel>(sortItems);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Function toggled: affects cameras that belong to the app and satisfy that function.
        /// Checking checks and tags them. Unchecking clears only cameras that neither another
        /// active app nor another active function of the same app still covers. The app's tri-state
        /// is then set from the other functions.
        /// </summary>
        private void CheckedCameraItemByFuntionSupported(bool? status, string supportedApp, string functionSupported)
        {
            try
            {
                if (Servers == null) return;

                bool hasCameraSupportFreeText = false;
                if (WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch)
                    hasCameraSupportFreeText = AICapabilityFreeTextSupportAppBestshot.Contains(supportedApp);
                else if (WindowScreenType == Constants.PluginWorkspaceType.EventMonitor)
                    hasCameraSupportFreeText = AICapabilityFreeTextSupportAppEvent.Contains(supportedApp);

                Func<CameraViewModel, bool> conditionFunction;
                // The function is identified by its displayed resource text, so it must match the
                // text used when the function entries were created.
                if (functionSupported == Properties.Resources.SupportedAttribute)
                    conditionFunction = c => c.Capability != null && c.Capability.Contains(supportedApp);
                else if (functionSupported == Properties.Resources.SupportedPhoto)
                    conditionFunction = c => c.PhotoSupportedMatching != null && c.PhotoSupportedMatching.Contains(supportedApp);
                else if (functionSupported == Properties.Resources.SupportedFreeText)
                    conditionFunction = c => c.HasFreeTextMatchingFunction || c.HasSupportedFreeText;
                else
                    conditionFunction = c => false;

                var camerasInSupportedApp = Servers.SelectMany(s => s.CameraInfo)
                    .Where(a => (a.Capability.Contains(supportedApp) || (hasCameraSupportFreeText && a.HasSupportedFreeText)) && conditionFunction(a))
                    .ToList();

                List<string> freeTextCapabilities = WindowScreenType == Constants.PluginWorkspaceType.RecordingSearch
                    ? AICapabilityFreeTextSupportAppBestshot
                    : WindowScreenType == Constants.PluginWorkspaceType.EventMonitor
                        ? AICapabilityFreeTextSupportAppEvent
                        : new List<string>();

                var targetSupportApp = SupportedCameraList.FirstOrDefault(a => a.SupportedValue == supportedApp);
                if (targetSupportApp == null) return;

                var otherSupportedApps = SupportedCameraList
                    .Where(a => a.SupportedValue != supportedApp &&
                                (!a.IsSupportedAppChecked.HasValue || a.IsSupportedAppChecked.Value))
                    .ToList();

                var otherFunctions = targetSupportApp.SupportedFuntions?
                    .Where(f => f.TextSupportedFuntion != functionSupported)
                    .ToList();

                // Counts the other functions that are mixed or differ from the new status. A null
                // SupportedFuntions leaves this null and the following .Value throws, which is
                // logged before any camera changes.
                var countNotEqualCheckFunctions = otherFunctions?.Count(f =>
                    !f.IsSupportedFuntionChecked.HasValue || f.IsSupportedFuntionChecked != status);
                int notEqualCheckFunctionCount = countNotEqualCheckFunctions.Value;

                foreach (var cameraItem in camerasInSupportedApp)
                {
                    cameraItem.IsUpdateStateServerItem = false;

                    bool hasSupportedApp = false;
                    var relatedApps = otherSupportedApps
                        .Where(a => cameraItem.Capability.Contains(a.SupportedValue) ||
                                    (freeTextCapabilities.Contains(a.SupportedValue) && cameraItem.HasSupportedFreeText))
                        .ToList();

                    foreach (var otherApp in relatedApps)
                    {
                        if (cameraItem.Capability.Contains(otherApp.SupportedValue))
                        {
                            hasSupportedApp = true;
                            break;
                        }

                        // Free-text membership in another app protects the camera only while that
                        // app's own Free text function is on or mixed.
                        if (freeTextCapabilities.Contains(otherApp.SupportedValue) && cameraItem.HasSupportedFreeText)
                        {
                            hasSupportedApp = otherApp.HasSupportedFuntion &&
                                otherApp.SupportedFuntions.Any(x => x.TextSupportedFuntion == Properties.Resources.SupportedFreeText
                                && (!x.IsSupportedFuntionChecked.HasValue || x.IsSupportedFuntionChecked.Value));

                            if (hasSupportedApp) break;
                        }
                    }

                    bool hasSupportedFunction = false;
                    if (otherFunctions != null)
                    {
                        // Other functions of the same app still cover the camera when on or mixed.
                        // For example, with People Photo turned off, a people camera with photo
                        // matching stays checked because Attribute is still on.
                        foreach (var funcItem in otherFunctions.Where(x => !x.IsSupportedFuntionChecked.HasValue || x.IsSupportedFuntionChecked.Value))
                        {
                            if ((funcItem.TextSupportedFuntion == Properties.Resources.SupportedAttribute &&
                                    cameraItem.Capability.Contains(supportedApp)) ||
                                (funcItem.TextSupportedFuntion == Properties.Resources.SupportedPhoto &&
                                    cameraItem.PhotoSupportedMatching != null && cameraItem.PhotoSupportedMatching.Contains(supportedApp)) ||
                                (funcItem.TextSupportedFuntion == Properties.Resources.SupportedFreeText &&
                                    (cameraItem.HasFreeTextMatchingFunction || cameraItem.HasSupportedFreeText)))
                            {
                                hasSupportedFunction = true;
                                break;
                            }
                        }
                    }

                    // A null status throws here; the catch logs it after earlier cameras may
                    // already have been processed.
                    if (status.Value)
                    {
                        UpdateCameraSelection(cameraItem, true, supportedApp, true);
                    }
                    else if (!hasSupportedApp && !hasSupportedFunction)
                    {
                        UpdateCameraSelection(cameraItem, false, supportedApp, false);
                    }

                    cameraItem.IsUpdateStateServerItem = true;
                }

                targetSupportApp.IsUpdateSupportCameraItem = true;
                // For example, turning Photo off while Attribute and Free text stay on counts 2
                // differing functions, so the app becomes null; if all three end up off, the count
                // is 0 and the app becomes false.
                targetSupportApp.IsSupportedAppChecked = notEqualCheckFunctionCount == 0 ? status : (bool?)null;
                targetSupportApp.IsUpdateSupportCameraItem = false;

                SelectServerItemBySupported();
                SelectAllCameraItem();
                DisplaySelectedCamera(false);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets the check with IsUpdateStateRelateFlag raised only for the write, then adds the app
        /// tag (without duplicates) or removes it.
        /// </summary>
        private void UpdateCameraSelection(CameraViewModel cam, bool isChecked, string appVal, bool isAdd)
        {
            cam.IsUpdateStateRelateFlag = true;
            cam.IsChecked = isChecked;
            cam.IsUpdateStateRelateFlag = false;
            if (isAdd)
            {
                if (!cam.SupportedApps.Contains(appVal)) cam.SupportedApps.Add(appVal);
            }
            else
                cam.SupportedApps.Remove(appVal);
        }

        /// <summary>
        /// Recomputes the tri-state of every server with the same rule as
        /// SelectServerItemFromCameraViewModel. The result is recomputed once per camera, and
        /// servers without cameras are left unchanged.
        /// </summary>
        private void SelectServerItemBySupported()
        {
            if (Servers != null)
            {
                foreach (var serverItem in Servers)
                {
                    foreach (var cameraItem in serverItem.CameraInfo)
                    {
                        serverItem.AllowSelectServerItem = false;
                        var totalCamera = serverItem.CameraInfo.Count;
                        if (serverItem.CameraInfo.Where(a => a.IsChecked == false).Count() == totalCamera)
                            serverItem.IsServerChecked = false;
                        else if (serverItem.CameraInfo.Where(a => a.IsChecked == true).Count() == totalCamera)
                            serverItem.IsServerChecked = true;
                        else
                            serverItem.IsServerChecked = null;

                        serverItem.AllowSelectServerItem = true;
                    }
                }
            }
        }

        /// <summary>
        /// Narrows the search to one function of one app: IsCheckedAll false unchecks every app
        /// first, then only the function whose text matches stays checked. If no app with that
        /// value has functions, FirstOrDefault yields null and the exception is logged after the
        /// apps were already unchecked.
        /// </summary>
        public void CheckedCameraSupportedFuntion(string supportedApp, string functionSupported)
        {
            try
            {
                IsCheckedAll = false;
                var funtionItems = SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(supportedApp) && a.HasSupportedFuntion).SupportedFuntions;
                if (funtionItems != null)
                {
                    foreach (var funtionItem in funtionItems)
                    {
                        funtionItem.IsSupportedFuntionChecked = false;
                        if (funtionItem.TextSupportedFuntion.Equals(functionSupported))
                            funtionItem.IsSupportedFuntionChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// With isLoaded false, counts checked cameras across all servers into TotalCameraSelected,
        /// for example 2 + 1 gives 3; with true it does nothing. A null IsChecked throws and leaves
        /// the previous count.
        /// </summary>
        public void DisplaySelectedCamera(bool isLoaded)
        {
            try
            {
                if (!isLoaded)
                {
                    if (Servers == null)
                    {
                        return;
                    }

                    var cnt = 0;
                    foreach (var serverItem in Servers)
                    {
                        cnt += serverItem.CameraInfo.Count(a => a.IsChecked.Value);
                    }

                    TotalCameraSelected = cnt;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Derives the overall check from the apps without cascading: all true gives true, all
        /// false gives false, otherwise null. For example, true, false, null gives null. An empty
        /// app list satisfies the first count (0 == 0) and gives true.
        /// </summary>
        private void SelectAllCameraItem()
        {
            try
            {
                IsUpdateChkAllFlag = false;
                if (SupportedCameraList.Count(a => a.IsSupportedAppChecked.HasValue && a.IsSupportedAppChecked.Value) == SupportedCameraList.Count)
                {
                    IsCheckedAll = true;
                }
                else if (SupportedCameraList.Count(a => a.IsSupportedAppChecked.HasValue && !a.IsSupportedAppChecked.Value) == SupportedCameraList.Count)
                {
                    IsCheckedAll = false;
                }
                else
                {
                    IsCheckedAll = null;
                }
                IsUpdateChkAllFlag = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Disposes the bitmap passed in after copying it, so the caller must not use it
        /// afterwards. Returns null for null input or on failure.
        /// </summary>
        private BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            try
            {
                if (bitmap == null)
                {
                    return null;
                }
                BitmapImage bitmapImage = null;
                using (MemoryStream memory = new MemoryStream())
                {
                    using (var newBitmap = new System.Drawing.Bitmap(bitmap))
                    {
                        bitmap.Dispose();
                        bitmap = null;
                        newBitmap.Save(memory, ImageFormat.Png);
                        memory.Position = 0;
                        bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memory;
                        // OnLoad decodes the whole image during EndInit, so the memory stream can
                        // be disposed when the using block ends.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                    }
                }
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #region Camera Map

        /// <summary>
        /// Mirrors a tree check onto every map entry with this id; the key match is exact and
        /// case-sensitive. Entries already in the target state are not written, which avoids
        /// needless change notifications.
        /// </summary>
        public void HandleCameraChangeStatusInMap(string cameraId, bool status)
        {
            try
            {
                if (string.IsNullOrEmpty(cameraId) || _cameraLookup == null)
                {
                    return;
                }

                if (_cameraLookup.TryGetValue(cameraId, out var mapItems))
                {
                    foreach (var cameraMap in mapItems)
                    {
                        if (cameraMap.IsChecked != status)
                        {
                            cameraMap.IsChecked = status;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors a map check onto every tree camera whose Camera.CameraID matches
        /// case-insensitively, under all servers. IsNotUpdateCameraInMapFlag is raised only around
        /// each write. A null cameraId throws and is logged.
        /// </summary>
        public void HandleCameraChangeStatusInCameraTree(string cameraId, bool status)
        {
            try
            {
                if (Servers == null)
                {
                    return;
                }

                foreach (var serverItem in Servers)
                {
                    foreach (var cameraItem in serverItem.CameraInfo)
                    {
                        if (cameraItem.Camera != null && cameraItem.Camera.CameraID.ToLower().Equals(cameraId.ToLower()))
                        {
                            cameraItem.IsNotUpdateCameraInMapFlag = true;
                            cameraItem.IsChecked = status;
                            cameraItem.IsNotUpdateCameraInMapFlag = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns the selector choice into IsCheckedAll true or false; any other entry name is
        /// ignored. The flag is lowered so that the nested selector update from the IsCheckedAll
        /// cascade does not re-enter here.
        /// </summary>
        private void SelectionChangeStatusAllCamera()
        {
            try
            {
                if (StatusItemSelected == null)
                {
                    return;
                }

                IsUpdateStatusAllCamera = false;
                if (StatusItemSelected.Name.Equals(Properties.Resources.SelectAll))
                {
                    IsCheckedAll = true;
                }
                else if (StatusItemSelected.Name.Equals(Properties.Resources.DeselectAll))
                {
                    IsCheckedAll = false;
                }
                IsUpdateStatusAllCamera = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Compares trimmed, lowercased names against trimmed, lowercased input; null input leaves
        /// visibility untouched. Empty input is contained in every name, so every camera takes the
        /// else branch.
        /// </summary>
        private void ShowCameraByFilter(string inputText)
        {
            try
            {
                if (Servers != null && inputText != null)
                {
                    foreach (var serverItem in Servers)
                    {
                        foreach (var cameraItem in serverItem.CameraInfo)
                        {
                            if (!cameraItem.CameraName.Trim().ToLower().Contains(inputText.Trim().ToLower()))
                            {
                                cameraItem.IsVisibled = true;
                            }
                            else
                            {
                                cameraItem.IsVisibled = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Opening the camera popup only collapses the map container; the popup itself is opened by
        /// its binding.
        /// </summary>
        public void OpenCameraPopup()
        {
            try
            {
                IsExpandMapContainer = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// The flag is cleared before the cast, so a parameter of the wrong type still closes the
        /// bound popup while the InvalidCastException is logged. A null parameter casts to null and
        /// is skipped.
        /// </summary>
        public void ClosePopup(object param)
        {
            try
            {
                IsCameraPopupOpen = false;
                var popup = (System.Windows.Controls.Primitives.Popup)param;
                if (popup != null && popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// True when any camera with this exact id under any server has the lowercased systemType
        /// both as a capability and in its photo list. There is no catch, so a null Servers or
        /// systemType throws to the caller.
        /// </summary>
        public bool GetSupportPhotoByCameraId(string cameraId, string systemType)
        {
            // Only the photo list is lowered before comparison.
            return Servers.Any(a => a.CameraInfo.Any(x =>
                    x.CameraId == cameraId
                    && x.Capability.Contains(systemType.ToLower())
                    && x.PhotoSupportedMatching != null && x.PhotoSupportedMatching.ConvertAll<string>(c => c.ToLower()).Contains(systemType.ToLower())));
        }

        /// <summary>
        /// Expects an ObjectEventParameter carrying the menu button and the key event. Escape
        /// closes the popup and returns focus to the button; other keys do nothing, and parameters
        /// of other types are logged.
        /// </summary>
        public void CameraPopup_KeyDown(object param)
        {
            try
            {
                var objEvents = (ObjectEventParameter)param;
                var btnMenuCamera = (System.Windows.Controls.Button)objEvents.Param;
                var paramEvent = (System.Windows.Input.KeyEventArgs)objEvents.EventArgs;
                if (paramEvent.Key == System.Windows.Input.Key.Escape)
                {
                    IsCameraPopupOpen = false;
                    btnMenuCamera.Focus();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing while the map is already expanded. The parameter is cast before the map
        /// check, so a wrong type is logged without showing any message. With no map locations the
        /// permission message is shown instead of expanding; otherwise the first map is selected.
        /// </summary>
        public void OpenMapLocation(object param)
        {
            try
            {
                if (IsExpandMapContainer)
                {
                    return;
                }

                var inputParams = (ControlsObjectsParameter)param;
                if (MaplocationItemList == null || MaplocationItemList.Count == 0)
                {
                    MessageBoxHub.ShowDialog(_ViewMapPermissionMessage, string.Empty, Constants.MessageLayoutType.OKLayout);
                    return;
                }
                IsExpandMapContainer = true;

                GetMapItemSelected();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CloseMapContainer()
        {
            try
            {
                IsExpandMapContainer = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// update config name from callback
        /// </summary>
        /// <param name="orcName"></param>
        public void UpdateOCRDisplayNameFilter(string orcName)
        {
            try
            {
                if (SupportedCameraList != null && SupportedCameraList.Count > 0)
                {
                    foreach (var item in SupportedCameraList)
                    {
                        // Only the first app whose label equals the old name is renamed, for
                        // example an "OCR" label becomes the current user's configured name. A
                        // null CurrentUser throws and is logged.
                        if (item.TextSupported == orcName)
                        {
                            item.TextSupported = DraroDexFactory.CurrentUser.OCRFilterDisplayName;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Capabilities are lowercased here, unlike the exact matches used elsewhere, so
        /// "PeopleCount" counts. Exactly four combinations pass: count with 360, count with vehicle
        /// and 360, count with vehicle and area, or area alone. For example, "peoplecount" alone
        /// gives false, and "peoplecount" plus "360peoplecount" gives true.
        /// </summary>
        private bool IsValidCameraSupportOccupancy(CameraViewModel cameraItem)
        {
            if (cameraItem == null) return false;
            var occupancyTypes = Constants.SystemType.PeopleCount.ToString().ToLower();
            var areaTypes = Constants.SystemType.PeopleAreaCount.ToString().ToLower();
            var vehicleTypes = Constants.SystemType.VehicleCount.ToString().ToLower();
            var areaTypes360 = "360peoplecount";

            var capabilities = new HashSet<string>(cameraItem.Capability.Select(c => c.ToLower()));

            bool hasOccupancy = capabilities.Contains(occupancyTypes);
            bool hasArea = capabilities.Contains(areaTypes);
            bool hasVehicle = capabilities.Contains(vehicleTypes);
            bool has360 = capabilities.Contains(areaTypes360);

            // && binds tighter than ||, so the last term is hasArea together with none of the
            // other three flags.
            return
                (hasOccupancy && has360 && !(hasArea || hasVehicle)) ||
                (hasOccupancy && hasVehicle && has360 && !hasArea) ||
                (hasOccupancy && hasVehicle && hasArea && !has360) ||
                hasArea && !(hasOccupancy || hasVehicle || has360);
        }

        #endregion Camera Map

        #endregion Public Functions

        /// <summary>
        /// Rebuilds the whole lookup on any add, remove or reset of map locations. Changes inside a
        /// location's CameraItems raise no event here, so they are picked up only on the next outer
        /// change.
        /// </summary>
        private void MaplocationItemList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _cameraLookup = MaplocationItemList?
                .SelectMany(m => m.CameraItems)
                .GroupBy(c => c.CameraId)
                .ToDictionary(g => g.Key, g => g.ToList()) ?? new Dictionary<string, List<MapCameraItem>>();
        }

        #region Dispose

        private static void DisposeItem(IDisposable disposable)
        {
            if (disposable == null) return;
            disposable.Dispose();
        }

        /// <summary>
        /// Disposes each distinct item once across every call sharing disposedRefs, keyed by
        /// RuntimeHelpers.GetHashCode, which ignores overridden GetHashCode. A camera held both in
        /// CameraModels and under a server is therefore disposed a single time. Items that are not
        /// IDisposable are skipped.
        /// </summary>
        private static void DisposeItems<T>(IEnumerable<T> items, HashSet<int> disposedRefs) where T : class
        {
            if (items == null) return;

            foreach (var item in items)
            {
                if (item is null) continue;

                int itemHash = RuntimeHelpers.GetHashCode(item);
                if (!disposedRefs.Add(itemHash)) continue;

                if (item is IDisposable disposable)
                    DisposeItem(disposable);
            }
        }

        /// <summary>
        /// Set only inside the disposing branch, so Dispose(false) does nothing and a later
        /// Dispose(true) still runs.
        /// </summary>
        private bool _DisposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Detached before the map list is cleared below, so that Clear does not
                    // rebuild _cameraLookup.
                    MaplocationItemList.CollectionChanged -= MaplocationItemList_CollectionChanged;
                    var disposedRefs = new HashSet<int>();

                    CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateOCRDisplayNameFilter;
                    if (MapControlItem is IDisposable disposableMapControl)
                        disposableMapControl.Dispose();

                    // All six calls share one set, so objects appearing in several of these
                    // collections are disposed only once.
                    DisposeItems(CameraModels, disposedRefs);
                    DisposeItems(SupportedCameraList, disposedRefs);
                    DisposeItems(StatusAllCameraItems, disposedRefs);
                    DisposeItems(Servers, disposedRefs);
                    DisposeItems(AIServersInfo, disposedRefs);
                    DisposeItems(AICamerasInfo, disposedRefs);

                    if (MaplocationItemList != null)
                    {
                        foreach (var itemList in MaplocationItemList)
                        {
                            itemList?.CameraItems?.Clear();
                        }
                    }

                    // The selections are reset after the items are disposed. Setting
                    // StatusItemSelected to null reaches SelectionChangeStatusAllCamera, which
                    // returns early on null.
                    MapControlItem = null;
                    MapItemSelected = null;
                    StatusItemSelected = null;

                    SupportedCameraList?.Clear();
                    MaplocationItemList?.Clear();
                    StatusAllCameraItems?.Clear();
                    Servers?.Clear();
                    CameraModels?.Clear();
                    AIServersInfo?.Clear();
                    AICamerasInfo?.Clear();

                    // The handler lists are dropped only after the resets above, so subscribers
                    // still receive the null map selection.
                    OnHandleCameraItemCheckedChanged = null;
                    OnHandleSelectedMapItem = null;
                    OnHandleCameraSizeChanged = null;
                    _DisposedValue = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // A full garbage collection is forced on every explicit dispose, after all references
            // above have been released.
            GC.Collect();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
