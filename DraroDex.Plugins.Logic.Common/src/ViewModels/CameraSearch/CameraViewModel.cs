/*
 * View models for a camera-selection tree of servers holding cameras, plus map items.
 * CameraViewModel turns a camera's capability strings into a display name and icon list for a
 * workspace. When its check state changes, it rebuilds SupportedApps and raises up to five events,
 * and three flags the caller sets beforehand switch some of them on or off. ServerViewModel
 * forwards its check state to a handler unless AllowSelectServerItem is false, and disposing a
 * server disposes every camera it holds. All three classes are serializable while their event
 * fields are NonSerialized, so handlers are left out and must be attached again after
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch
{
    [Serializable]
    public class CameraViewModel:ViewModelBase,IDisposable
    {
        #region Delegate And Event
        public delegate void OnHandleCheckMapCameraItemEventHandler();
        /// <summary>
        /// Keeps subscriber delegates out of serialization; a deserialized instance has no
        /// handlers, and each raise in this class uses ?.Invoke.
        /// </summary>
        [field: NonSerialized]
        public event OnHandleCheckMapCameraItemEventHandler OnHandleCheckMapCameraItem;
        public delegate void OnHandleCheckSupportedCameraItemEventHandler(List<string> ai_capability,bool status);
        [field: NonSerialized]
        public event OnHandleCheckSupportedCameraItemEventHandler OnHandleCheckSupportedCameraItem;
        public delegate void OnHandleCheckServerItemEventHandler(string serverName);
        [field: NonSerialized]
        public event OnHandleCheckServerItemEventHandler OnHandleCheckServerItem;
        public delegate void OnHandleCheckedMapCameraItemWatchlistEventHandler(string cameraId,string SrvID,bool value, string multiAIServerName);
        [field: NonSerialized]
        public event OnHandleCheckedMapCameraItemWatchlistEventHandler OnHandleCheckedMapCameraItemWatchlist;

        public delegate void OnHandlerFilterEventEventHandler();
        [field: NonSerialized]
        public event OnHandlerFilterEventEventHandler OnHandlerFilterEvent;

        #endregion
        #region Member    
        private string _CameraName;
        private AICameraInfo _Camera;
        private string _CapabilityName;
        private List<CameraCapacityImage> _CapabilitySources;
        private bool _IsVisibled;
        /// <summary>
        /// Each instance converts all of these bitmaps when it is constructed.
        /// PopulateCameraCapability reads only FreeTextIcon from this set; its other cases build a
        /// new image from the resource on every call.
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
        private BitmapImage PeopleCountIcon { get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.peopleCount500);
        private BitmapImage FreeTextIcon{ get; set; } = BaseViewModel.BitmapToImageSource(Properties.Resources.FreeTextIcon_Dark);
        private bool? _IsChecked = false;
        #endregion

        #region Properties
        /// <summary>
        /// True makes an IsChecked change skip rebuilding SupportedApps and skip
        /// OnHandleCheckSupportedCameraItem.
        /// </summary>
        public bool IsUpdateStateRelateFlag { get; set; }
        /// <summary>
        /// True makes an IsChecked change skip OnHandleCheckMapCameraItem.
        /// </summary>
        public bool IsNotUpdateCameraInMapFlag { get; set; }
        /// <summary>
        /// Unlike the other two flags, true turns an event on: OnHandleCheckServerItem fires only
        /// while this is set.
        /// </summary>
        public bool IsUpdateStateServerItem { get; set; }
        public Nullable<bool> IsChecked
        {
            get => _IsChecked;
            set
            {
                // Assigning the current value changes nothing and raises no notification or event.
                if (!Equals(_IsChecked, value))
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");

                    if (!IsUpdateStateRelateFlag)
                    {
                        // Reads Value, so changing the state to null throws
                        // InvalidOperationException; only true and false work through this setter.
                        if (_IsChecked.Value)
                        {
                            // Rebuilt from scratch on each check. Any capability containing
                            // "freetext" (which covers "freetext-clip") or "aivmd-bestshot"
                            // collapses into one "freetext" entry; other entries are added once.
                            // Example: ["face", "freetext-clip", "aivmd-bestshot", "face"] gives
                            // ["face", "freetext"].
                            SupportedApps = new List<string>();
                            foreach (var item in Capability)
                            {
                                if (item.Contains("freetext") || item.Contains("freetext-clip") || item.Contains("aivmd-bestshot"))
                                {
                                    if (!SupportedApps.Contains("freetext"))
                                        SupportedApps.Add("freetext");
                                }
                                else 
                                if (!SupportedApps.Contains(item))
                                    SupportedApps.Add(item);
                            }

                        }
                        else
                        {
                            // Unchecking empties the existing list in place rather than replacing
                            // it, so any holder of that reference sees it empty.
                            SupportedApps.Clear();
                        }
                        // Handlers receive the raw Capability list, not the SupportedApps just
                        // built, together with the new state.
                        OnHandleCheckSupportedCameraItem?.Invoke(Capability, _IsChecked.Value);
                    }
                    // Raised with ServerName, not ServerId.
                    if (IsUpdateStateServerItem)
                    {
                        OnHandleCheckServerItem?.Invoke(ServerName);
                    }
                    if (!IsNotUpdateCameraInMapFlag)
                    {
                        OnHandleCheckMapCameraItem?.Invoke();
                    }
                    // The watchlist and filter events fire on every change regardless of the
                    // flags. They come after the optional supported-app, server and map events, in
                    // that order.
                    OnHandleCheckedMapCameraItemWatchlist?.Invoke(CameraId, ServerId, _IsChecked.Value, ServerName);
                    OnHandlerFilterEvent?.Invoke();
                }
            }
        }
        public string CameraName { get => _CameraName; set { _CameraName = value; OnPropertyChanged("CameraName"); } }
        public AICameraInfo Camera { get => _Camera; set { _Camera = value; OnPropertyChanged("Camera"); } }
        public string CameraId { get; set; }
        public string ServerId { get; set; }
        public string CameraIP { get; set; }
        public string CameraModel { get; set; }
        public string HTTPPort { get; set; }
        public string MetaProtocol { get; set; }
        public string Username { get; set; }
        public List<string> Capability { get; set; }
        public Constants.CameraType CameraType { get; set; }
        public bool HasFreeTextMatchingFunction { get; set; } = false;
        public bool HasSupportedFreeText { get; set; } = false;
        public List<string> LocationInfo { get; set; }
        /// <summary>
        /// Filled by the IsChecked setter with merged free-text entries, or copied whole from
        /// Capability by InitSupportedApps.
        /// </summary>
        public List<string> SupportedApps { get; set; }
        public string ServerName { get; set; }
        public string CommunicationMode { get; set; }
        public string CapabilityName { get => _CapabilityName; set { _CapabilityName = value; OnPropertyChanged("CapabilityName"); } }
        public List<CameraCapacityImage> CapabilitySources { get => _CapabilitySources; set { _CapabilitySources = value; OnPropertyChanged("CapabilitySources"); } }
        public List<string> PhotoSupportedMatching { get; set; }
        public bool IsVisibled { get => _IsVisibled; set { _IsVisibled = value; OnPropertyChanged("IsVisibled"); } }
        #endregion
        #region Init   
        public CameraViewModel()
        {
            // Both lists start empty, so the IsChecked setter and InitSupportedApps can iterate
            // and copy a new instance without a null check.
            this.Capability = new List<string>();
            this.SupportedApps = new List<string>();
        }
        /// <summary>
        /// While populating all ai capability based on current info we will set name and icon.
        /// Both icon and name setup is done in same method to make the code straight forward.
        /// This is not safe code based on "type-safety" rather this is fast to develop
        /// </summary>
        public void PopulateCameraCapability(Constants.PluginWorkspaceType pluginWorkspaceType)
        {
            // With no capability list the name becomes empty, but any earlier CapabilitySources
            // list is left as it was.
            if (Capability == null)
            {
                _CapabilityName = string.Empty;
            }
            else
            {
                List<string> cameraName = new List<string>();
                // Backing fields are written directly, so this method raises no PropertyChanged
                // for CapabilityName or CapabilitySources.
                _CapabilitySources = new List<CameraCapacityImage>();
                // Consulted only when the converter returns None for a capability; a string found
                // here is then shown with the free-text title and icon.
                List<string> customFreeTextTypeAI = new List<string>()
                {
                    Constants.SystemType.People.ToString().ToLower(), "freetext-clip", "aimvd-bestshot"
                };
                foreach (var item in Capability)
                {
                    var type = Utilities.ConvertStringToSystemTypeEnum(item);

                    // Note: Here to differentiate People, Freetext and Bestshot for camera info capability icon
                    if (type == Constants.SystemType.None && customFreeTextTypeAI.Contains(item))
                    {
                        type = Constants.SystemType.FreeText;
                    }

                    // Types with no case, None included, add neither a name nor an icon, so names
                    // and icons stay paired one to one.
                    switch (type)
                    {
                        case Constants.SystemType.Face:
                            cameraName.Add(Properties.Resources.FacialRecognition);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.FaceIcon) });
                            break;
                        case Constants.SystemType.People:
                            cameraName.Add(Properties.Resources.People);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.PeopleIcon) });
                            break;
                        case Constants.SystemType.Vehicle:
                            cameraName.Add(Properties.Resources.Vehicle);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.VehicleIcon) });
                            break;
                        case Constants.SystemType.Aivmd:
                            // Aivmd is listed only in the EventMonitor workspace; in any other
                            // workspace the capability is skipped.
                            if (pluginWorkspaceType == Constants.PluginWorkspaceType.EventMonitor)
                            {
                                cameraName.Add(Properties.Resources.AIVMDEventControlTitle);
                                _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.AIVMDIcon) });
                            }
                            break;
                        case Constants.SystemType.Sound:
                            // Sound is likewise listed only for EventMonitor.
                            if (pluginWorkspaceType == Constants.PluginWorkspaceType.EventMonitor)
                            {
                                cameraName.Add(Properties.Resources.SystemTypeSound);
                                _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.SoundIcon) });
                            }
                            break;
                        case Constants.SystemType.LPR:
                            cameraName.Add(Properties.Resources.LPR);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.LPRIcon) });
                            break;
                        case Constants.SystemType.Genesis:
                            cameraName.Add(Properties.Resources.Genesis);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.OCRIcon) });
                            break;
                        case Constants.SystemType.Container:
                            cameraName.Add(Properties.Resources.ContainerTitle);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.ContainerIcon) });
                            break;
                        case Constants.SystemType.Anomaly:
                            cameraName.Add(Properties.Resources.AnomalyEventControlTitle);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.AnomalyIcon) });
                            break;
                        case Constants.SystemType.Occupancy:
                            cameraName.Add(Properties.Resources.DisplayTextOccupancyDetection);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.peopleCount500) });
                            break;
                        case Constants.SystemType.Custom:
                            cameraName.Add(Properties.Resources.Custom);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.CustomIcon) });
                            break;
                        case Constants.SystemType.VCA:
                            cameraName.Add(Properties.Resources.VCA);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.VCAIcon) });
                            break;
                        case Constants.SystemType.AccessControl:
                            cameraName.Add(Properties.Resources.AccessControl);
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = BaseViewModel.BitmapToImageSource(Properties.Resources.AccessControlIcon) });
                            break;
                        case Constants.SystemType.FreeText:
                            cameraName.Add(Properties.Resources.AIFreeTextTitle);
                            // Uses the instance's preloaded FreeTextIcon instead of converting a
                            // resource here.
                            _CapabilitySources.Add(new CameraCapacityImage() { ImageSource = FreeTextIcon });
                            break;
                    }
                }
                // Names follow Capability order and are not de-duplicated. A camera listing Face
                // and LPR gets the two resource titles joined as "A, B", and a repeated capability
                // appears twice.
                _CapabilityName = string.Join(", ", cameraName);
            }
        }
        public void InitSupportedApps()
        {
            // Copies Capability into a new list, so edits to SupportedApps leave Capability
            // untouched. Unlike the IsChecked path, it keeps duplicates and does not merge
            // free-text variants. A null Capability makes the List constructor throw
            // ArgumentNullException.
            this.SupportedApps = new List<string>(Capability);
        }
        #endregion
        #region IDisposable Support
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Cleared through the property setters, so the notifying ones (CameraName,
                    // Camera, CapabilityName, CapabilitySources) raise PropertyChanged during
                    // disposal.
                    this.CameraName = null;
                    if (this.Camera != null)
                    {
                        // Disposing a CameraViewModel also disposes its AICameraInfo, so that
                        // object must not be shared with another view model still in use.
                        this.Camera.Dispose();
                        this.Camera = null;
                    }
                    this.CapabilityName = null;
                    this.CameraId = null;
                    this.ServerId = null;
                    this.CameraIP = null;
                    this.CameraModel = null;
                    this.HTTPPort = null;
                    this.Username = null;
                    if (Capability != null)
                    {
                        this.Capability.Clear();
                        this.Capability = null;
                    }
                    if (CapabilitySources != null)
                    {
                        this.CapabilitySources.Clear();
                        this.CapabilitySources = null;
                    }
                }
            }
            // Set outside the disposing branch, so a call with disposing false also marks the
            // instance disposed and later calls do nothing.
            _DisposedValue = true;
        }


        public void Dispose()
        {
            Dispose(true);
        }
        #endregion               
    }

    /// <summary>
    /// Holds a map's name, id and camera list; its check state is reported only through its two
    /// events.
    /// </summary>
    [Serializable]
    public class MapItemViewModel : ViewModelBase
    {
        #region Delegate and Event
        public delegate void OnCheckedChangeMapItemEventHandler(string mapItemID, Nullable<bool> state);
        [field: NonSerialized]
        public event OnCheckedChangeMapItemEventHandler OnCheckedChangeMapItem;

        public delegate void OnCheckedChangeMapItemMenuEventHandler(Nullable<bool> isChecked, string mapItemID);
        [field: NonSerialized]
        public event OnCheckedChangeMapItemMenuEventHandler OnCheckedChangeMapItemMenu;
        #endregion
        #region Member
        private string _Name;
        private Nullable<bool> _IsChecked;
        #endregion        
        #region Properties
        public string Name { get => _Name; set { _Name = value; OnPropertyChanged("Name"); } }
        public Nullable<bool> IsChecked
        {
            get => _IsChecked;
            set
            {
                // Every assignment, even of the same value, raises the notification and both
                // events; the two events carry the same data in opposite parameter order.
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
                OnCheckedChangeMapItem?.Invoke(MapItemID, _IsChecked);
                OnCheckedChangeMapItemMenu?.Invoke(_IsChecked, MapItemID);
            }
        }
        public string MapItemID { get; set; }
        public List<MapCameraItem> CameraItems { get; set; }
        #endregion
        #region Init
        public MapItemViewModel()
        {
            // Always true here because no initializer sets CameraItems, so each map item starts
            // with an empty list.
            if (CameraItems == null)
            {
                CameraItems = new List<MapCameraItem>();
            }
        }
        #endregion
    }
    /// <summary>
    /// CameraInfo is an ObservableCollection, so adding or removing cameras notifies a bound view,
    /// while replacing the whole collection raises CameraInfo's own notification.
    /// </summary>
    [Serializable]
    public class ServerViewModel : ViewModelBase, IDisposable
    {
        #region Delegate and Event
        public delegate void OnHandleSelectCameraItemByServerEventHandler(string serverName, bool status);
        [field: NonSerialized]
        public event OnHandleSelectCameraItemByServerEventHandler OnHandleSelectCameraItemByServer;
        #endregion
        #region Member
        private string _ServerName;
        private string _ServerId;
        private bool _IsConnected;
        private bool _IsExpanded;
        private ObservableCollection<CameraViewModel> _CameraInfo;
        private Nullable<bool> _IsServerChecked;
        #endregion
        #region Properties
        public string ServerName { get => _ServerName; set { _ServerName = value; OnPropertyChanged("ServerName"); } }
        public string ServerId { get => _ServerId; set { _ServerId = value; OnPropertyChanged("ServerId"); } }
        public bool IsConnected { get => _IsConnected; set { _IsConnected = value; OnPropertyChanged("IsConnected"); } }
        public bool IsExpanded { get => _IsExpanded; set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); } }
        public Constants.ServerType ServerType { get; set; } 
        public ObservableCollection<CameraViewModel> CameraInfo { get => _CameraInfo; set { _CameraInfo = value; OnPropertyChanged("CameraInfo"); } }
        public Nullable<bool> IsServerChecked
        {
            get => _IsServerChecked;
            set
            {
                // The field is set before the handler runs and the notification comes after it, so
                // a handler reading IsServerChecked already sees the new state.
                _IsServerChecked = value;              
                // When server item is unchecked, we don't requery for camera source from this unchecked server
                if (AllowSelectServerItem)
                {
                    // Value throws if null is assigned while AllowSelectServerItem is true.
                    OnHandleSelectCameraItemByServer?.Invoke(_ServerName, _IsServerChecked.Value);
                }
                OnPropertyChanged("IsServerChecked");
            }
        }
        /// <summary>
        /// Defaults to true; setting it false lets IsServerChecked change without
        /// OnHandleSelectCameraItemByServer being raised.
        /// </summary>
        public bool AllowSelectServerItem { get; set; } = true;
        #endregion
        #region Init     
        public ServerViewModel()
        {
            // Always null on construction, so the collection is created here through the field,
            // with no notification.
            if (_CameraInfo == null)
            {
                _CameraInfo = new ObservableCollection<CameraViewModel>();
            }
        }
        #endregion
        #region IDisposable Support
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (this.CameraInfo != null)
                    {
                        // Each camera is disposed before the collection is cleared, so a server
                        // owns its CameraViewModel instances; the null-conditional skips null
                        // slots.
                        foreach (var item in this.CameraInfo)
                        {
                            item?.Dispose();
                        }
                        this.CameraInfo.Clear();
                        this.CameraInfo = null;
                    }
                    this.ServerName = null;
                    this.ServerId = null;
                    // Detaches every subscriber, so the disposed server no longer keeps their
                    // handlers reachable.
                    this.OnHandleSelectCameraItemByServer = null;
                    // Set only inside the disposing branch, so Dispose(false) leaves the instance
                    // unmarked and a later Dispose() still runs the cleanup.
                    _DisposedValue = true;
                }
            }
        }

        #endregion
        #region IDispose
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
