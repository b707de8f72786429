/*
 * Loads and holds AI server state for the plugin's workspaces: alarm categories, best-shot types,
 * the OS time zone and versions from system info, cameras per AI server, facility map placements,
 * app data items, watchlist permissions and attribute settings. Each request here takes one of two
 * paths. When Utilities.GetNetworkCommunicationMode() returns 2, it goes as an iAGMessage added to
 * DraroDexFactory.DraroDexMessage, sent through SendRequestTo3rdServerCB and awaited; otherwise
 * RequestApi calls the server directly. OnRequestGetServers runs the main sequence, fetching
 * system info and servers before the map, app data and permission steps that read
 * CameraSearchModel.Servers. Much of the state is static, shared by every instance and cleared by
 * Dispose.
 */
#region

using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Dispose tears down both instance lists and the static collections. Disposing any one
    /// instance therefore empties the shared data that other instances and static callers read.
    /// </summary>
    public class AIPluginViewModel : ViewModelBase, IDisposable
    {

        #region Properties

        /// <summary>
        /// Static list of face alarm categories. InitializeFaceCategoryList rebuilds it from the
        /// merged AlarmTypes. RefreshFaceCategories clears it and may replace it with a new list
        /// for one server.
        /// </summary>
        public static List<string> FaceCategories { get; set; } = new();
        /// <summary>
        /// One entry per Section after GetSystemInfoAIServer merges the responses of all servers.
        /// Each entry's AlarmTypes list holds distinct names in sorted order.
        /// </summary>
        public List<AlarmType> AlarmTypes { get; set; } = new();
        /// <summary>
        /// Filled with one object per system info result that carries an AIVMDObject.
        /// GetSystemInfoAIServer clears it at the start of each call.
        /// </summary>
        public List<AIVMDObject> AIVMDObjects { get; set; } = new();
        public List<BestShotType> BestShotTypes { get; set; } = new();
        /// <summary>
        /// Filled by GetSystemInfoAIServer with each result's AIFreeTextObject. That method's reset
        /// step at the top does not include this list.
        /// </summary>
        public List<AIFreeTextObject> FreeTextObjects { get; set; } = new();
        public bool HasExportPermission { get; set; } = true;
        /// <summary>
        /// Static list rebuilt by OnRequestGetServers, one entry per DraroDexFactory.Maps item.
        /// GetMapLocationList then turns it into the MaplocationItemList shown by the search model.
        /// </summary>
        public static List<AIMapInfo> MapLocations { get; set; } = new();
        private CameraSearchViewModel _CameraSearchModel;
        /// <summary>
        /// Static mirror of the instance's CameraSearchModel, kept in step by that property's
        /// setter. Dispose disposes it and replaces it with a new empty CameraSearchViewModel.
        /// </summary>
        public static CameraSearchViewModel CameraViewModel { get; set; } = new();
        /// <summary>
        /// Holds the version of the last system info result processed. MultiAISoftVersions keeps
        /// the versions of all results in response order.
        /// </summary>
        public static string MultiAISoftVersion { get; set; } = string.Empty;
        public static PluginVersionItem PluginVersionSetting { get; set; }
        public string CurrentLoginUser { get; set; }
        public bool IsNotificationNewerVersion { get; set; } = false;
        private List<string> _VaxtorNotSupportCountries { set; get; } = new();
        /// <summary>
        /// Static, distinct, non-blank alarm names from the "custom" section of AlarmTypes.
        /// InitializeCustomAlarmList rebuilds it on every GetSystemInfoAIServer run.
        /// </summary>
        public static List<string> CustomAlarmType { get; set; } = new();
        /// <summary>
        /// Static, distinct, non-blank alarm names from the "anomaly" section of AlarmTypes.
        /// InitializeAnomalyAlarmList rebuilds it on every GetSystemInfoAIServer run.
        /// </summary>
        public static List<string> AnomalyAlarmType { get; set; } = new();

        /// <summary>
        /// The setter stores the value both in the instance field and in the static
        /// CameraViewModel. Code reading the static property therefore gets the same search model
        /// this instance uses. The change notification is raised only after both are updated.
        /// </summary>
        public CameraSearchViewModel CameraSearchModel
        {
            get => _CameraSearchModel;
            set
            {
                _CameraSearchModel = value;
                CameraViewModel = _CameraSearchModel;
                OnPropertyChanged(nameof(CameraSearchModel));
            }
        }

        public bool HasFacewatchlistPermission { get; set; }
        public bool HasPeoplewatchlistPermission { get; set; }
        public bool HasVehiclewatchlistPermission { get; set; }
        public bool HasLPRWatchlistPermission { get; set; }
        public static OSInfo OSInfo { get; set; }
        public bool HasOCRWatchlistPermission { get; set; }
        public bool HasContainerWatchlistPermission { get; set; }
        public static System.Collections.Generic.Dictionary<string, string> ListSnapShot { get; set; }
        public static List<Country> Countries { set; get; }
        public static string OCRTitleDisplayText { get; set; }
        public static string OCRCodeDisplayText { get; set; }
        public static bool IsInitializeModel { get; set; }

        /// <summary>
        /// Thumbnail Info
        /// </summary>
        public static Visibility IsVisibleThumbnailInfo { get; set; }
        public static VerticalAlignment IsPositionTopOfInformation { get; set; }

        public static bool IsFaceAppSupported { get; set; } = true;
        public static bool IsPeopleAppSupported { get; set; } = true;
        public static bool IsVehicleAppSupported { get; set; } = true;
        public static bool IsLPRAppSupported { get; set; } = true;

        /// <summary>
        /// LPR Data
        /// </summary>
        public static ObservableCollection<AlarmEventItem> LPRAlarmEventItems { get; set; } = new();
        /// <summary>
        /// Static, deduplicated app data items gathered from connected servers by GetAIAppInfoData.
        /// The same list is passed to AIAppDataChanged subscribers.
        /// </summary>
        public static List<DataItem> AppDataItems { get; set; } = new();
        /// <summary>
        /// The attribute setting items currently in effect. GetSystemInfoAIServer loads them from
        /// XML or from Utilities.LoadAttributeSettings. SaveAttributeSetting replaces them with the
        /// combined People, Face, Vehicle and LPR items from the dialog.
        /// </summary>
        public static List<AttributeSettingItem> AttributeSettings { get; set; } = new();
        /// <summary>
        /// The baseline that SaveAttributeSetting compares against to decide whether watchlists
        /// must be deleted. When it is null, every section counts as changed.
        /// </summary>
        public static List<AttributeSettingItem> OldAttributeSettings { get; set; } = new();
        /// <summary>
        /// A new list is created on each GetSystemInfoAIServer call, with one version per system
        /// info result. ValidVersionSupportedOccupancy and the newer-server check read the first
        /// three characters of each entry.
        /// </summary>
        public static List<string> MultiAISoftVersions { get; set; }

        #region OCR

        public static ObservableCollection<AlarmEventItem> OCRAlarmEventItems { get; set; } = new();

        #endregion

        #region ContainerID

        public static ObservableCollection<AlarmEventItem> ContainerAlarmEventItems { get; set; } = new();

        #endregion

        #endregion
        /// <summary>
        /// Signature of the app data notification. GetAIAppInfoData raises it with the deduplicated
        /// AppDataItems and LPRDataType.Brand.
        /// </summary>
        public delegate void AIAppData(List<DataItem> data, Constants.LPRDataType type);
        /// <summary>
        /// Static event, so subscribers are shared by all instances. It is raised only when
        /// GetAIAppInfoData found at least one server in CameraSearchModel.Servers.
        /// </summary>
        public static event AIAppData AIAppDataChanged;
        /// <summary>
        /// Set by GetSystemInfoAIServer. It is true when IsNewerVersion returned true for the first
        /// three characters of any server version compared with DraroDexServerVersionWarning.
        /// </summary>
        public static bool HasNewerDraroDexServer { get; set; } = false;
        /// <summary>
        /// Set by ValidVersionSupportedOccupancy from the plugin assembly version compared with the
        /// server versions and with DraroDexPluginVersionCompare.
        /// </summary>
        public static bool HasSupportOccupanyVersionOlder { get; set; } = false;
        private bool _IsRefreshData = false;
        /// <summary>
        /// Extra text passed to the message box that reports watchlist deletion counts after a
        /// successful attribute save.
        /// </summary>
        public static string ApplyChangeConfigMessage { get; set; } = Resources.ReopenEventMonitorMessage;
        /// <summary>
        /// Reference version compared with the first three characters of each server version, for
        /// example "2.3" from "2.3.4".
        /// </summary>
        private const string DraroDexServerVersionWarning = "2.1";
        /// <summary>
        /// Reference version compared with the full plugin assembly version when the plugin and
        /// server short versions fail the first IsNewerVersion check.
        /// </summary>
        private const string DraroDexPluginVersionCompare = "3.1.0";
        /// <summary>
        /// Set by OnRequestGetServers before any camera list is built.
        /// CreateCamerasFromConnectedServer, CreateCamerasFromLocalModeServer and
        /// PopulateCameraCapability use it to choose which cameras and capabilities to keep for the
        /// workspace.
        /// </summary>
        public Constants.PluginWorkspaceType _PluginScreenType;

        public AIPluginViewModel()
        {
            Utilities.LoadLibs();
        }

        /// <summary>
        /// Holds the most recently decoded facility map image. Its pixel size serves as a fallback
        /// when converting camera coordinates to percentages. Dispose releases it.
        /// </summary>
        private Bitmap _bitmapImage;

        /// <summary>
        /// Rebuilds alarm types, best-shot types, VMD objects, OS info and server versions from
        /// every system info response. It then derives the category lists, the version flags, the
        /// attribute settings and the OCR titles from those results. The order matters: the
        /// category lists read AlarmTypes, and the version checks read MultiAISoftVersions. Any
        /// exception is logged, and the steps after the throwing one are skipped.
        /// </summary>
        public void GetSystemInfoAIServer()
        {
            try
            {
                // Clearing first keeps results from a previous call from merging with the new
                // ones. OSInfo is reset to null so the fallback below can detect whether any
                // server supplied it.
                AlarmTypes.Clear();
                BestShotTypes.Clear();
                AIVMDObjects.Clear();
                OSInfo = null;
                MultiAISoftVersions = new List<string>();
                List<SystemInfoResponse> responses = null;
                Guid gModuleMessage = Guid.NewGuid();
                // A mode value of 2 sends an iAGMessage through DraroDexFactory. Any other value
                // calls RequestApi.GetSystemInfo, which returns one response per server.
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage iagMessage = new iAGMessage()
                    {
                        MessageId = gModuleMessage,
                        ApiName = "GetSystemInfo"
                    };
                    // The message is registered in DraroDexMessage before sending so that
                    // GetProgressingMessage can find it later by MessageId. Sending and waiting
                    // happen only while its Response is still null.
                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                    if (iagMessage.Response is null)
                    {
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                    }
                    // The reply is looked up again by MessageId rather than read from the local
                    // object. The message is removed from DraroDexMessage only when a response
                    // arrived; on a missing response it stays registered.
                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                    {
                        responses = JsonConvert.DeserializeObject<List<SystemInfoResponse>>(iagMessageResponse.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        iagMessage = null;
                    }
                }
                else
                {
                    responses = RequestApi.GetInstance().GetSystemInfo();
                }

                if (responses != null)
                {
                    // Each response's ResultBody is processed in order, so later servers extend or
                    // add to what earlier servers contributed.
                    foreach (var infoResult in responses.Select(x => x.ResultBody))
                    {
                        if (infoResult.AlarmTypes != null)
                        {
                            foreach (var alarmType in infoResult.AlarmTypes)
                            {
                                // Sections are merged by name. For example, server A gives face
                                // ["b","a"] and server B gives face ["c","a"]. A's entry is added
                                // sorted as ["a","b"], and B's new name "c" is appended, giving
                                // ["a","b","c"] after the re-sort. A section not seen before is
                                // added as the response's own object.
                                alarmType.AlarmTypes = alarmType.AlarmTypes.OrderBy(a => a).ToList();
                                var addingType = AlarmTypes.FirstOrDefault(a => a.Section.Equals(alarmType.Section));
                                if (addingType == null)
                                {
                                    AlarmTypes.Add(alarmType);
                                    continue;
                                }

                                foreach (var item in alarmType.AlarmTypes)
                                {
                                    if (!addingType.AlarmTypes.Contains(item))
                                        addingType.AlarmTypes.Add(item);
                                }

                                addingType.AlarmTypes = addingType.AlarmTypes.OrderBy(a => a).ToList();
                            }

                            // OSInfo is taken from the first result that has a non-null AlarmTypes
                            // list. Results without alarm types never supply it.
                            if (OSInfo == null)
                            {
                                OSInfo = infoResult.OSInfo;
                            }
                        }

                        // For best-shot types the first server reporting a Section wins. Later
                        // servers with the same Section are ignored rather than merged.
                        if (infoResult.BestshotTypes != null)
                        {
                            foreach (var bestshotType in infoResult.BestshotTypes)
                            {
                                if (!BestShotTypes.Any(a => a.Section.Equals(bestshotType.Section)))
                                {
                                    BestShotTypes.Add(bestshotType);
                                }
                            }
                        }

                        if (infoResult.AIVMDObject != null)
                        {
                            AIVMDObjects.Add(infoResult.AIVMDObject);
                        }

                        if (infoResult.AIFreeTextObject != null)
                        {
                            FreeTextObjects.Add(infoResult.AIFreeTextObject);
                        }

                        // The single version property ends up holding the last result's version.
                        // The list keeps one entry per result, including duplicates.
                        MultiAISoftVersion = infoResult.MultiAISoftVersion;
                        MultiAISoftVersions.Add(infoResult.MultiAISoftVersion);
                    }
                }

                if (MultiAISoftVersions != null)
                {
                    foreach (string aisoftVersion in MultiAISoftVersions)
                    {
                        // Only the first three characters are compared, so "2.3.4" is checked as
                        // "2.3" against "2.1". The loop stops at the first true result, so the
                        // flag is true if any server passes. A version shorter than three
                        // characters makes Substring throw, and the outer catch then skips the
                        // remaining steps.
                        HasNewerDraroDexServer = Utilities.IsNewerVersion(aisoftVersion.Substring(0, 3), DraroDexServerVersionWarning, true);
                        if (HasNewerDraroDexServer)
                        {
                            break;
                        }
                    }
                }

                // not retrieved osinfo from server (when server without StatusBody returned in GetSystemInfo)
                // local computer timezone info will be used sent to server as default values.
                if (OSInfo is null)
                {
                    TimeZone localZone = TimeZone.CurrentTimeZone;

                    // GetUtcOffset is taken at default(DateTime) and turned into minutes. An
                    // offset of +05:30 gives 5 * 60 + 30 = 330, and -03:30 gives -3 * 60 - 30 =
                    // -210. DayLightSavingTime is "1" or "0" for the same date.
                    OSInfo = new OSInfo
                    {
                        DayLightSavingTime = localZone.IsDaylightSavingTime(default(DateTime))
                        ? "1" : "0",
                        TimeZone = ((localZone.GetUtcOffset(default(DateTime)).Hours * 60) + localZone.GetUtcOffset(default(DateTime)).Minutes).ToString(),
                    };
                }

                // These must run after AlarmTypes is merged above, because each one filters
                // AlarmTypes by its section name. ValidVersionSupportedOccupancy needs
                // MultiAISoftVersions filled.
                InitializeFaceCategoryList();

                InitializeCustomAlarmList();

                InitializeAnomalyAlarmList();

                ValidVersionSupportedOccupancy();

                // With the user attribute configuration on, the visible items from the XML file
                // are migrated and given display text from resources. They then define the current
                // user's available attribute names for each of the four types.
                if (Utilities.GetDraroDexPluginSetting().UserAttributesConfig)
                {
                    var visibleAttributeSettingItems = Utilities.ReadAttbWithXMLFile().Where(x => x.IsVisible).ToList();
                    AttributeSettings = Utilities.MigrateAttributeSetting(visibleAttributeSettingItems);
                    foreach (AttributeSettingItem item in AttributeSettings)
                    {
                        item.Display = Utilities.GetResourceByAttributeName(item.Name);
                    }

                    // An item counts as available when it is hidden or explicitly checked. For
                    // example, a visible unchecked Face item is left out, while a hidden Face item
                    // is kept whatever its check state.
                    DraroDexFactory.CurrentUser.AvailableFaceAttributes = AttributeSettings.Where(x => (!x.IsVisible || x.IsChecked == true) && x.Type == (int)Constants.AttributeType.Face).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailablePeopleAttributes = AttributeSettings.Where(x => (!x.IsVisible || x.IsChecked == true) && x.Type == (int)Constants.AttributeType.People).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableVehicleAttributes = AttributeSettings.Where(x => (!x.IsVisible || x.IsChecked == true) && x.Type == (int)Constants.AttributeType.Vehicle).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableLPRAttributes = AttributeSettings.Where(x => (!x.IsVisible || x.IsChecked == true) && x.Type == (int)Constants.AttributeType.LPR).Select(x => x.Name).ToList();
                }
                else
                {
                    // Without the user configuration, each of the user's existing People, Vehicle
                    // and LPR name lists is migrated in place when present. Face names are left as
                    // they are, and the settings list comes from LoadAttributeSettings.
                    if (DraroDexFactory.CurrentUser?.AvailablePeopleAttributes != null)
                    {
                        DraroDexFactory.CurrentUser.AvailablePeopleAttributes = Utilities.MigrateAttributeSetting(DraroDexFactory.CurrentUser.AvailablePeopleAttributes);
                    }
                    if (DraroDexFactory.CurrentUser?.AvailableVehicleAttributes != null)
                    {
                        DraroDexFactory.CurrentUser.AvailableVehicleAttributes = Utilities.MigrateAttributeSetting(DraroDexFactory.CurrentUser.AvailableVehicleAttributes);
                    }
                    if (DraroDexFactory.CurrentUser?.AvailableLPRAttributes != null)
                    {
                        DraroDexFactory.CurrentUser.AvailableLPRAttributes = Utilities.MigrateAttributeSetting(DraroDexFactory.CurrentUser.AvailableLPRAttributes);
                    }
                    AttributeSettings = Utilities.LoadAttributeSettings();
                }

                // This assigns the same list object, not a copy. SaveAttributeSetting later
                // assigns a new list to AttributeSettings, so OldAttributeSettings keeps this
                // loaded set as its baseline for change detection.
                OldAttributeSettings = AttributeSettings;

                // Registry values override the OCR titles. A missing or empty value falls back to
                // the resource strings.
                var title = Utilities.VIGetRegistryValue("OCRFilterName");
                OCRTitleDisplayText = string.IsNullOrEmpty(title) ? Resources.OCRTitle : title;

                var codeTitle = Utilities.VIGetRegistryValue("OCRCodeName");
                OCRCodeDisplayText = string.IsNullOrEmpty(codeTitle) ? Resources.OCRCodeTitle : codeTitle;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// AnomalyAlarmList
        /// </summary>
        private void InitializeAnomalyAlarmList()
        {
            // Rebuilds the anomaly list from scratch on each call. Blank names are skipped, and
            // names are added once, in the order they appear across "anomaly" sections.
            AnomalyAlarmType.Clear();
            if (AlarmTypes != null)
            {
                // The section name is the lowercase enum name compared with an exact,
                // case-sensitive Equals. A section reported as "Anomaly" would not match.
                var anomalyAlarmTypes = AlarmTypes.Where(a => a.Section.Equals(Constants.SystemType.Anomaly.ToString().ToLower()))
                    .ToList();
                if (anomalyAlarmTypes != null)
                {
                    foreach (AlarmType alarmType in anomalyAlarmTypes)
                    {
                        foreach (string item in alarmType.AlarmTypes)
                        {
                            if (string.IsNullOrWhiteSpace(item)) continue;

                            if (!AnomalyAlarmType.Contains(item))
                                AnomalyAlarmType.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CustomAlarmList
        /// </summary>
        private void InitializeCustomAlarmList()
        {
            // Same steps as the anomaly list, for sections equal to the lowercase Custom enum
            // name. Blank names are skipped and repeats are added once.
            CustomAlarmType.Clear();
            if (AlarmTypes != null)
            {
                var customAlarmTypes = AlarmTypes.Where(a => a.Section.Equals(Constants.SystemType.Custom.ToString().ToLower())).ToList();
                if (customAlarmTypes != null)
                {
                    foreach (AlarmType alarmType in customAlarmTypes)
                    {
                        foreach (string item in alarmType.AlarmTypes)
                        {
                            if (string.IsNullOrWhiteSpace(item)) continue;

                            if (!CustomAlarmType.Contains(item))
                                CustomAlarmType.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RefreshOSInfo
        /// </summary>
        public static void RefreshOSInfo()
        {
            // Fetches system info again only to update the static OSInfo. The first response whose
            // ResultBody carries OSInfo wins. When none does, or the request fails, the previous
            // OSInfo is kept, and exceptions are written to the log file.
            try
            {
                List<SystemInfoResponse> responses = null;
                Guid gModuleMessage = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage iagMessage = new iAGMessage()
                    {
                        MessageId = gModuleMessage,
                        ApiName = "GetSystemInfo"
                    };
                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                    if (iagMessage.Response is null)
                    {
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                    }
                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                    {
                        responses = JsonConvert.DeserializeObject<List<SystemInfoResponse>>(iagMessageResponse.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        iagMessage = null;
                    }
                }
                else
                {
                    responses = RequestApi.GetInstance().GetSystemInfo();
                }
                if (responses != null && responses.Count > 0)
                {
                    // ResultBody?.OSInfo tolerates responses without a result body. Such entries
                    // are skipped rather than throwing.
                    var responseResult = responses.FirstOrDefault(x => x.ResultBody?.OSInfo != null);
                    if (responseResult != null)
                    {
                        OSInfo = responseResult.ResultBody.OSInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogFile.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds FaceCategories from every "face" section of the merged AlarmTypes. Blank names
        /// are skipped, and each name is kept once in first-seen order, which is sorted order when
        /// one section exists.
        /// </summary>
        private void InitializeFaceCategoryList()
        {
            FaceCategories.Clear();
            if (AlarmTypes != null)
            {
                var faceTypes = AlarmTypes.Where(a => a.Section.Equals(Constants.SystemType.Face.ToString().ToLower()))
                    .ToList();
                if (faceTypes != null)
                {
                    foreach (AlarmType alarmType in faceTypes)
                    {
                        foreach (string item in alarmType.AlarmTypes)
                        {

                            if (string.IsNullOrWhiteSpace(item)) continue;

                            if (!FaceCategories.Contains(item))
                                FaceCategories.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Main loading sequence for a workspace. It records the workspace type and initializes the
        /// client API, then loads system info and container map data. Next it fetches each server's
        /// camera tree in parallel, then builds facility maps, app data, countries and permissions
        /// from the resulting CameraSearchModel.Servers. An exception at any step is logged and
        /// ends the sequence there.
        /// </summary>
        public void OnRequestGetServers(Constants.PluginWorkspaceType pluginWorkspaceType)
        {
            try
            {
                Utilities.CurrentSelectedTab = Utilities.GetCurrentSelectedTabAnalysis();
                // _PluginScreenType must be set before GetServerInfos runs, because the camera
                // creation methods filter by it.
                _PluginScreenType = pluginWorkspaceType;
                RequestApi.GetInstance().InitialDefaultClientAPI();
                GetSystemInfoAIServer();
                ContainerMapHelper.LoadContainerMapInformation();
                if (RequestApi.GetInstance().ClientAPIByServer != null)
                {
                    // ConcurrentBag lets the parallel server tasks below add results without extra
                    // locking. The bag's enumeration order is not guaranteed, and the list is
                    // sorted by name further down.
                    var servers = new ConcurrentBag<ServerViewModel>();

                    // A default CancellationToken cannot be canceled, so every task started below
                    // runs to completion.
                    var token = new CancellationToken();
                    var tasks = new List<Task>();
                    if (DraroDexFactory.IsLocalMode)
                    {
                        // In local mode a fixed server list response is parsed. It has one
                        // multi-AI server entry with srv_id "9999" and one VMS entry. Its cameras
                        // come from DraroDexFactory.CamerasInfoItems through GetServerInfos,
                        // grouped under the name "Local Server".
                        var intranetResponse = JsonConvert.DeserializeObject<ServerInfoResponse>(@"{""status_body"":{""status"":true,""details"":[{""srv_id"":""9999"",""code"":""00000"",""message"":""OK""}]},""result_body"":{""system_type_list"":[{""system_type"":""multi-AI"",""srv_id_list"":[{""srv_id"":""9999"",""hostname"":""Multi-AI"",""communication_mode"":""https"",""https_port_tool"":""8092"",""get_api_version"":""1.0""}]},{""system_type"":""vms"",""srv_id_list"":[{""srv_id"":""11111"",""hostname"":""Other VMS"",""ip_address"":""10.10.10.10"",""communication_mode"":""http"",""notification_port"":""8082"",""notification_type"":[""lpr_detection""],""vms_type"":""OtherVMS"",""soft_version"":""-""}]}]}}");
                        List<ServerViewModel> serverInfos = GetServerInfos(intranetResponse.ResultBody.SystemTypes, "Local Server");

                        foreach (var serverInfo in serverInfos)
                        {
                            servers.Add(serverInfo);
                        }
                    }

                    // One task per server key in ClientAPIByServer. Each task fetches that
                    // server's system type list, then its cameras. A failure inside one task is
                    // logged there and does not stop the other tasks.
                    foreach (var serverName in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                    {
                        tasks.Add(Task.Factory.StartNew(() =>
                        {
                            ServerInfoResponse serverInfoResponse = null;
                            try
                            {
                                Guid gModuleMessage = Guid.NewGuid();
                                if (Utilities.GetNetworkCommunicationMode() == 2)
                                {
                                    iAGMessage iagMessage = new iAGMessage
                                    {
                                        MessageId = gModuleMessage,
                                        ApiName = "GetServersList",
                                        Request = new ServerInfoRequest(),
                                        ServerName = serverName
                                    };
                                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                    if (iagMessage.Response is null)
                                    {
                                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                        Utilities.WaitForReceiveRespone(iagMessage);
                                    }
                                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                                    {
                                        serverInfoResponse = JsonConvert.DeserializeObject<ServerInfoResponse>(iagMessageResponse.Response.ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                        iagMessage = null;
                                    }
                                }
                                else
                                {
                                    serverInfoResponse = RequestApi.GetInstance().GetServersList(new ServerInfoRequest(), serverName);
                                }

                                // Servers that return no result body or no system types contribute
                                // nothing. GetServerInfos also drops servers that end up with no
                                // cameras.
                                if (serverInfoResponse != null && serverInfoResponse.ResultBody != null && serverInfoResponse.ResultBody.SystemTypes != null)
                                {
                                    List<ServerViewModel> serverInfos = GetServerInfos(serverInfoResponse.ResultBody.SystemTypes, serverName);

                                    foreach (var serverInfo in serverInfos)
                                    {
                                        servers.Add(serverInfo);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                            }
                        }, token));
                    }

                    // Blocks the calling thread until every server task has finished, so the bag
                    // is complete before it replaces CameraSearchModel.Servers.
                    Task.WaitAll(tasks.ToArray());

                    CameraSearchModel.Servers = new ObservableCollection<ServerViewModel>(servers
                        .ToList());
                }
                // Sorting by trimmed, lowercased name runs whether or not the server list was
                // replaced above. It therefore also orders the existing Servers when
                // ClientAPIByServer is null.
                CameraSearchModel.Servers = new ObservableCollection<ServerViewModel>(CameraSearchModel.Servers.OrderBy(a => a.ServerName.Trim().ToLower()));

                // Map locations are rebuilt from DraroDexFactory.Maps on every call. The stored
                // width and height are overwritten by the decoded image's pixel size when MapData
                // decodes to a bitmap.
                MapLocations?.Clear();
                foreach (Models.Map map in DraroDexFactory.Maps)
                {
                    var aiMap = new AIMapInfo
                    {
                        MapID = map.MapID.ToString(),
                        MapName = map.MapName,
                        MapData = map.MapData,
                        ServerID = map.ServerID,
                        Width = map.Width,
                        Height = map.Height
                    };

                    if (map.MapData != null)
                    {
                        string base64String = Convert.ToBase64String(map.MapData);
                        _bitmapImage = Utilities.Base64StringToBitmap(base64String);

                        if (_bitmapImage != null)
                        {
                            aiMap.Width = _bitmapImage.Width;
                            aiMap.Height = _bitmapImage.Height;
                        }
                    }

                    // FacilityMapItems is created only for maps that have camera placements.
                    // Cameras not found in any loaded server are left out, because they cannot be
                    // named.
                    if (map.CameraMaps != null && map.CameraMaps.Count > 0)
                    {
                        aiMap.FacilityMapItems = new ArrayList();

                    foreach (CameraMap info in map.CameraMaps)
                    {
                        var imgByteMap = _bitmapImage;
                        double x;
                        double y;
                        // Stored percentages win when either is positive. Otherwise pixel
                        // coordinates are divided by the image size. For example, CoordinateX 320
                        // on a 640-pixel-wide bitmap gives 0.5. The stored map size is the next
                        // fallback, and 0,0 is used when no size is known.
                        if (info.X_Percent > 0 || info.Y_Percent > 0)
                        {
                            x = info.X_Percent;
                            y = info.Y_Percent;
                        }
                        else if (imgByteMap != null && imgByteMap.Width > 0 && imgByteMap.Height > 0)
                        {
                            x = (double)info.CoordinateX / imgByteMap.Width;
                            y = (double)info.CoordinateY / imgByteMap.Height;
                        }
                        else if (map.Width > 0 && map.Height > 0)
                        {
                            x = (double)info.CoordinateX / map.Width;
                            y = (double)info.CoordinateY / map.Height;
                        }
                        else
                        {
                            x = 0;
                            y = 0;
                        }

                        // Direction defaults to 0 when null, and a FacilityMapID of 0 or less
                        // becomes an empty string.
                        var mapItemInfo = new FacilityMapItemInfo
                        {
                            ItemId = info.CameraID,
                            Direction = info.Direction ?? 0,
                            X_Percent = (double?)x,
                            Y_Percent = (double?)y,
                            LinkType = info.LinkType,
                            Active = info.Active,
                            FacilityMapId = info.FacilityMapID > 0 ? info.FacilityMapID.ToString() : string.Empty,
                            Length = info.Length,
                            Range = info.Range,
                            LinkId = info.LinkId.ToString(),
                            CameraImageClassification = info.CameraImageClassification
                        };

                        // Searches the servers in order and stops at the first one listing this
                        // camera id. The camera's name comes from that first match.
                        CameraViewModel type = null;
                        foreach (ServerViewModel serverViewModel in CameraSearchModel.Servers)
                        {
                            type = serverViewModel.CameraInfo.FirstOrDefault(a => a.CameraId == info.CameraID);
                            if (type != null)
                            {
                                break;
                            }
                        }

                        if (type != null)
                        {
                            mapItemInfo.Name = type.CameraName;
                            aiMap.FacilityMapItems.Add(mapItemInfo);
                        }
                    }
                    }

                    MapLocations.Add(aiMap);
                }

                // These steps read the Servers and MapLocations built above, so they must stay
                // after them. LoadAuth receives every camera of every server flattened into one
                // list.
                GetMapLocationList();
                GetAIAppInfoData();
                InitializeData(); // Call Initilize data
                LoadAuth(DraroDexFactory.CurrentUser, CameraSearchModel.Servers.SelectMany(x => x.CameraInfo).ToList());
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Combines two conditions for each watchlist type: the user's permission from
        /// AuthenticateUser, and at least one loaded camera with the matching capability. For
        /// example, a non-admin whose AllowLPRWatchlist is null, with one camera listing "lpr",
        /// gets HasLPRWatchlistPermission true. A null camera list leaves every flag false.
        /// </summary>
        public void LoadAuth(User userLogin, List<CameraViewModel> cameraItems)
        {
            var hasFace = false;
            var hasPeople = false;
            var hasVehicle = false;
            var hasLPR = false;
            var hasOCR = false;
            var hasContainer = false;
            bool hasFaceWatchlistPermission = false, hasPeoplewatchlistPermission = false,
                hasVehiclewatchlistPermission = false, hasLPRWatchlistPermission = false,
                hasOCRWatchlistPermission = false, hasContainerWatchlistPermission = false;
            AuthenticateUser(userLogin, ref hasFaceWatchlistPermission, ref hasPeoplewatchlistPermission,
                ref hasVehiclewatchlistPermission, ref hasLPRWatchlistPermission,
                ref hasOCRWatchlistPermission, ref hasContainerWatchlistPermission);

            if (cameraItems != null)
            {
                // Capability is matched by exact lowercase name. The camera creation methods fill
                // it through ToLower on connected servers, so "LPR" reported by a server still
                // becomes "lpr".
                hasFace = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.Face.ToString().ToLower())).Any();
                hasPeople = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.People.ToString().ToLower())).Any();
                hasVehicle = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())).Any();
                hasLPR = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.LPR.ToString().ToLower())).Any();
                // The OCR permission is tied to the Genesis capability, not to a capability named
                // after OCR.
                hasOCR = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.Genesis.ToString().ToLower())).Any();
                hasContainer = cameraItems.Where(a => a.Capability.Contains(Constants.SystemType.Container.ToString().ToLower())).Any();
            }

            HasFacewatchlistPermission = hasFaceWatchlistPermission && hasFace;
            HasPeoplewatchlistPermission = hasPeoplewatchlistPermission && hasPeople;
            HasVehiclewatchlistPermission = hasVehiclewatchlistPermission && hasVehicle;
            HasLPRWatchlistPermission = hasLPRWatchlistPermission && hasLPR;
            HasOCRWatchlistPermission = hasOCRWatchlistPermission && hasOCR;
            HasContainerWatchlistPermission = hasContainerWatchlistPermission && hasContainer;
        }

        /// <summary>
        /// Admins get every watchlist permission. For other users, the vehicle, LPR, OCR and
        /// container flags are nullable, and an unset flag counts as granted, as the login defaults do.
        /// </summary>
        private void AuthenticateUser(User userLogin, ref bool hasFaceWatchlistPermission, ref bool hasPeoplewatchlistPermission, ref bool hasVehiclewatchlistPermission, ref bool hasLPRWatchlistPermission, ref bool hasOCRWatchlistPermission, ref bool hasContainerWatchlistPermission)
        {
            if (userLogin.IsAdmin)
            {
                hasFaceWatchlistPermission = true;
                hasPeoplewatchlistPermission = true;
                hasVehiclewatchlistPermission = true;
                hasLPRWatchlistPermission = true;
                hasOCRWatchlistPermission = true;
                hasContainerWatchlistPermission = true;
            }
            else
            {
                hasFaceWatchlistPermission = userLogin.AllowFaceWatchlist;
                hasPeoplewatchlistPermission = userLogin.AllowPeopleWatchlist;
                hasVehiclewatchlistPermission = userLogin.AllowVehicleWatchlist != false;
                hasLPRWatchlistPermission = userLogin.AllowLPRWatchlist != false;
                hasOCRWatchlistPermission = userLogin.AllowOCRWatchlist != false;
                hasContainerWatchlistPermission = userLogin.AllowContainerWatchlist != false;
            }
        }

        /// <summary>
        /// Wraps the cameras fetched for one AI server in a single ServerViewModel, with the fixed
        /// ServerId "9999" and the AI server's name. The server is returned only when it has at
        /// least one camera, expanded and marked connected. An exception yields an empty list.
        /// </summary>
        public List<ServerViewModel> GetServerInfos(List<ServerInfoResult> ServerInfoResultList, string aiServerName)
        {
            List<ServerViewModel> serverList = new List<ServerViewModel>();
            try
            {
                // Cameras are sorted by name before they go into the observable collection, so the
                // tree shows them alphabetically.
                var serverViewModel = new ServerViewModel
                {
                    ServerId = "9999",
                    ServerName = aiServerName,
                    CameraInfo = new ObservableCollection<CameraViewModel>(GetCamerasFromConnectedServer(ServerInfoResultList, aiServerName).OrderBy(x => x.CameraName).ToList())
                };

                if (serverViewModel.CameraInfo != null && serverViewModel.CameraInfo.Count > 0)
                {
                    serverViewModel.IsConnected = true;
                    serverViewModel.IsExpanded = true;
                    serverList.Add(serverViewModel);
                }

                // ServerType is set after the object may already be in serverList. Because the
                // list holds the same reference, the added server still gets the AIServer type.
                serverViewModel.ServerType = DraroDex.Plugins.Logic.Common.Constants.ServerType.AIServer;

            }
            catch (Exception ex)
            {
                serverList.Clear();
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return serverList;
        }

        /// <summary>
        /// In local mode, cameras come from CreateCamerasFromLocalModeServer. Otherwise the server
        /// ids of every non-"vms" system type are sent in one camera list request to the named AI
        /// server. Cameras are built from each returned system type in turn. On an exception the
        /// list is emptied, so callers get an empty list rather than null.
        /// </summary>
        private List<CameraViewModel> GetCamerasFromConnectedServer(List<ServerInfoResult> serverInfoResults, string serverName)
        {
            List<CameraViewModel> cameras = new List<CameraViewModel>();
            try
            {
                if (DraroDexFactory.IsLocalMode)
                {
                    var localModeCameras = CreateCamerasFromLocalModeServer(serverName);
                    if (localModeCameras != null && localModeCameras.Any())
                    {
                        cameras.AddRange(localModeCameras);
                    }
                    return (cameras);
                }

                var cameraInfoRequest = new CameraInfoRequest();

                // VMS entries and null ids are excluded. For a local-mode style list this keeps
                // only "9999" and drops the VMS server's id.
                cameraInfoRequest.SrvId = serverInfoResults
                    .Where(x => x.SystemType != "vms" && x.ServerItems != null)
                    .SelectMany(x => x.ServerItems)
                    .Where(item => item?.ServerId != null)
                    .Select(item => item.ServerId).ToList();

                CameraInfoResponse cameraInfoResponse = null;
                Guid gModuleMessage = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage iagMessage = new iAGMessage
                    {
                        MessageId = gModuleMessage,
                        ApiName = "GetCameraList",
                        Request = cameraInfoRequest,
                        ServerName = serverName
                    };
                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                    if (iagMessage.Response is null)
                    {
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                    }
                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                    {
                        cameraInfoResponse = JsonConvert.DeserializeObject<CameraInfoResponse>(iagMessageResponse.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                    }
                }
                else
                {
                    cameraInfoResponse = RequestApi.GetInstance().GetCameraList(cameraInfoRequest, serverName);
                }

                // System types with no server items are skipped. A null result from
                // CreateCamerasFromConnectedServer, which it returns after an exception, adds
                // nothing.
                if (cameraInfoResponse != null && cameraInfoResponse.ResultBody != null && cameraInfoResponse.ResultBody.SystemTypes != null)
                {
                    foreach (var item in cameraInfoResponse.ResultBody.SystemTypes)
                    {
                        if (item?.ServerItems == null)
                            continue;

                        List<CameraViewModel> cameraByServers = CreateCamerasFromConnectedServer(item.ServerItems, serverName);
                        if (cameraByServers != null && cameraByServers.Any())
                        {
                            cameras.AddRange(cameraByServers);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                cameras.Clear();
            }
            return cameras;
        }

        /// <summary>
        /// Turns the camera items of each server into CameraViewModels for this workspace type.
        /// Disabled cameras and, in recording search, cameras without a searchable capability are
        /// skipped. Access filtering comes last. When the user has an access list, cameras whose id
        /// is in it are kept. With no list, cameras whose Camera conversion succeeded are kept.
        /// With no current user, nothing is kept.
        /// </summary>
        private List<CameraViewModel> CreateCamerasFromConnectedServer(List<SrvIdItem> serverItems, string multiAIServerName)
        {
            var cameraViewModels = new List<CameraViewModel>();
            try
            {
                foreach (SrvIdItem serverItem in serverItems)
                {
                    foreach (CamerasInfoItem cameraItem in serverItem.Cameras)
                    {
                        // Capabilities are lowercased in place on the item. The occupancy entry
                        // added below and the Capability list copied into the view model therefore
                        // use the same lowercase names.
                        cameraItem.AICapability = cameraItem.AICapability.ConvertAll(x => x.ToLower());

                        switch (_PluginScreenType)
                        {
                            case Constants.PluginWorkspaceType.EventMonitor:
                                var aiCapabilities = cameraItem.AICapability.ConvertAll(d => d.ToLower());
                                bool isAreaCount = aiCapabilities.Any(x => Constants.SystemType.PeopleAreaCount.ToString().ToLower().Equals(x));
                                bool isPeopleCount = aiCapabilities.Any(x => Constants.SystemType.PeopleCount.ToString().ToLower().Equals(x));
                                bool isVehicleCount = aiCapabilities.Any(x => Constants.SystemType.VehicleCount.ToString().ToLower().Equals(x));
                                bool isThreeSixtyPeopleCount = aiCapabilities.Any(x => "360peoplecount".Equals(x));

                                //PeopleCount + ThreeSixtyPeopleCount ==> PeopleCount,  ThreeSixtyPeopleCount
                                if ((isPeopleCount && isThreeSixtyPeopleCount && !isVehicleCount && !isAreaCount)
                                || (isPeopleCount && isVehicleCount && isThreeSixtyPeopleCount && !isAreaCount)
                                || (isPeopleCount && isVehicleCount && isAreaCount && !isThreeSixtyPeopleCount)
                                || (isAreaCount && !isVehicleCount && !isPeopleCount && !isThreeSixtyPeopleCount)
                                || (isPeopleCount && !isAreaCount && !isVehicleCount && !isThreeSixtyPeopleCount)
                                )
                                {
                                    // Reached for the five combinations listed in the condition.
                                    // For example, ["peoplecount"] alone adds "occupancy", and so
                                    // does ["peopleareacount"] alone.
                                    // ["peoplecount","vehiclecount"] without area or 360 counts
                                    // matches none of them and gets no occupancy entry.
                                    cameraItem.AICapability.Add(Constants.SystemType.Occupancy.ToString().ToLower());
                                }
                                break;

                            // Recording search keeps only cameras with at least one of the listed
                            // search capabilities. That includes the "freetext-clip" and
                            // "aivmd-bestshot" strings. Other cameras are skipped before any view
                            // model is built.
                            case Constants.PluginWorkspaceType.RecordingSearch:
                                if (!cameraItem.AICapability.Contains(Constants.SystemType.Face.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.People.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.LPR.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.Genesis.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.Container.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains(Constants.SystemType.FreeText.ToString().ToLower())
                                    && !cameraItem.AICapability.Contains("freetext-clip")
                                    && !cameraItem.AICapability.Contains("aivmd-bestshot"))
                                {
                                    continue;
                                }
                                break;
                            default:
                                break;
                        }

                        // Only the exact string "false" disables a camera. Null, "False" or any
                        // other value keeps it.
                        if ("false".Equals(cameraItem.IsEnabled))
                        {
                            continue;
                        }

                        var cameraViewModel = new CameraViewModel()
                        {
                            CameraName = cameraItem.CameraName,
                            CameraId = cameraItem.CameraId,
                            ServerId = serverItem.ServerId,
                            CameraIP = cameraItem.CameraIP,
                            CameraModel = cameraItem.CameraModel,
                            HTTPPort = cameraItem.HttpPort,
                            MetaProtocol = cameraItem.MetaProtocol,
                            Username = cameraItem.Username,
                            Capability = cameraItem.AICapability.ConvertAll(x => x.ToLower())
                        };

                        // PopulateCameraCapability runs after Capability is set, because it reads
                        // the capability list together with the workspace type.
                        cameraViewModel.PopulateCameraCapability(_PluginScreenType);
                        cameraViewModel.CameraType = DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera;
                        cameraViewModel.ServerName = multiAIServerName;
                        cameraViewModel.CommunicationMode = cameraItem.CommunicationMode;
                        cameraViewModel.LocationInfo = cameraItem.AILocationInfo;

                        if (cameraItem.ImageMatching != null)
                        {
                            cameraViewModel.PhotoSupportedMatching = cameraItem.ImageMatching;
                        }

                        // Free-text matching is on only for the exact value "on". A null, empty or
                        // any other value leaves it off.
                        if (!string.IsNullOrEmpty(cameraItem.FreeTextMatching))
                        {
                            cameraViewModel.HasFreeTextMatchingFunction = cameraItem.FreeTextMatching == "on" ? true : false;
                        }
                        else
                        {
                            cameraViewModel.HasFreeTextMatchingFunction = false;
                        }

                        // Any of these three capability strings marks the camera as supporting
                        // free text, independently of the matching flag above.
                        if (cameraItem.AICapability.Contains("aivmd-bestshot")
                           || cameraItem.AICapability.Contains("freetext")
                           || cameraItem.AICapability.Contains("freetext-clip"))
                        {
                            cameraViewModel.HasSupportedFreeText = true;
                        }

                        // Conversion failures are logged here so the camera can still reach the
                        // access filter. Without a user access list, a camera whose Camera stayed
                        // null is then dropped.
                        try
                        {
                            cameraViewModel.Camera = ConvertToCameraInfo(cameraViewModel);

                            if (cameraViewModel.Camera != null)
                            {
                                // When extended camera info is in use, ConvertToCameraInfo already
                                // took ServerName from the callback's camera, so only the AI
                                // server name fields are set here.
                                if (!DraroDexFactory.UseGetExtendCameraInfo)
                                {
                                    cameraViewModel.Camera.ServerName = multiAIServerName;
                                }

                                cameraViewModel.Camera.AIServerName = multiAIServerName;
                                cameraViewModel.LocationInfo = cameraViewModel.LocationInfo;
                                cameraViewModel.Camera.AIServerNames.Add(multiAIServerName);

                                
                            }


                        }
                        catch (Exception ex)
                        {
                            Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                        }

                        // With a non-empty AccessCameras list, the camera is added once for each
                        // entry equal to its id. The Camera conversion result is not checked on
                        // this path.
                        var user = DraroDexFactory.CurrentUser;
                        if (user != null)
                        {
                            if (user.AccessCameras != null && user.AccessCameras.Count > 0)
                            {
                                foreach (var item in user.AccessCameras)
                                {
                                    if (cameraViewModel.CameraId == item)
                                    {
                                        cameraViewModels.Add(cameraViewModel);
                                    }
                                }
                            }
                            else
                            {
                                if (cameraViewModel.Camera != null)
                                {
                                    cameraViewModels.Add(cameraViewModel);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception discards the whole list and returns null, including cameras
                // already built. The caller treats null as no cameras.
                cameraViewModels = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return cameraViewModels;
        }

        /// <summary>
        /// Builds camera view models for local mode from DraroDexFactory.CamerasInfoItems, taking a
        /// snapshot list first. The workspace filters, the disabled check, conversion and access
        /// filtering follow the same steps as the connected-server version. A null source list
        /// returns an empty list, and an exception returns null.
        /// </summary>
        public List<CameraViewModel> CreateCamerasFromLocalModeServer(string multiAIServerName)
        {
            var cameraViewModels = new List<CameraViewModel>();
            try
            {
                List<CamerasInfoItem> cameraInfoItems = DraroDexFactory.CamerasInfoItems?.ToList();
                if (cameraInfoItems == null)
                {
                    return cameraViewModels;
                }
                foreach (CamerasInfoItem cameraItem in cameraInfoItems)
                {
                    switch (_PluginScreenType)
                    {
                        case Constants.PluginWorkspaceType.EventMonitor:
                            // In the event monitor, a camera whose only capability is vehicle is
                            // skipped. The check lowercases a copy, so "Vehicle" also matches.
                            if (cameraItem.AICapability.Count == 1 && cameraItem.AICapability.ConvertAll(x => x.ToLower()).Contains(Constants.SystemType.Vehicle.ToString().ToLower()))
                            {
                                continue;
                            }
                            break;

                        case Constants.PluginWorkspaceType.RecordingSearch:
                            // Unlike the connected-server path, capabilities are not lowercased
                            // here before this check, so the stored names must already be
                            // lowercase to pass it.
                            if (!cameraItem.AICapability.Contains(Constants.SystemType.Face.ToString().ToLower())
                                && !cameraItem.AICapability.Contains(Constants.SystemType.People.ToString().ToLower())
                                && !cameraItem.AICapability.Contains(Constants.SystemType.Vehicle.ToString().ToLower())
                                && !cameraItem.AICapability.Contains(Constants.SystemType.LPR.ToString().ToLower())
                                && !cameraItem.AICapability.Contains(Constants.SystemType.Genesis.ToString().ToLower())
                                && !cameraItem.AICapability.Contains(Constants.SystemType.Container.ToString().ToLower()))
                            {
                                continue;
                            }
                            break;
                        default:
                            break;
                    }

                    if ("false".Equals(cameraItem.IsEnabled))
                    {
                        continue;
                    }

                    // Local cameras all get ServerId "9999", matching the srv_id of the built-in
                    // local response. Capability shares the source item's list rather than a
                    // lowercased copy.
                    var cameraViewModel = new CameraViewModel()
                    {
                        CameraName = cameraItem.CameraName,
                        CameraId = cameraItem.CameraId,
                        ServerId = "9999",
                        CameraIP = cameraItem.CameraIP,
                        CameraModel = cameraItem.CameraModel,
                        HTTPPort = cameraItem.HttpPort,
                        MetaProtocol = cameraItem.MetaProtocol,
                        Username = cameraItem.Username,
                        Capability = cameraItem.AICapability
                    };

                    cameraViewModel.PopulateCameraCapability(_PluginScreenType);
                    cameraViewModel.CameraType = DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera;
                    cameraViewModel.ServerName = multiAIServerName;
                    cameraViewModel.CommunicationMode = cameraItem.CommunicationMode;

                    try
                    {
                        cameraViewModel.Camera = ConvertToCameraInfo(cameraViewModel);

                        if (cameraViewModel.Camera != null)
                        {
                            // The local path always sets the camera's ServerName to the local
                            // server name, whatever UseGetExtendCameraInfo is.
                            cameraViewModel.Camera.ServerName = multiAIServerName;
                            cameraViewModel.Camera.AIServerName = multiAIServerName;
                            cameraViewModel.Camera.AIServerNames.Add(multiAIServerName);
                        }


                    }
                    catch (Exception ex)
                    {
                        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                    }

                    // Access filtering matches the connected-server path: a listed id adds the
                    // camera per matching entry, an empty or missing list requires a converted
                    // Camera, and no current user adds nothing.
                    var user = DraroDexFactory.CurrentUser;
                    if (user != null)
                    {
                        var accessCameras = user.AccessCameras?.ToList();
                        List<string> cameras = accessCameras;
                        if (cameras != null && cameras.Count > 0)
                        {
                            foreach (var item in cameras)
                            {
                                if (cameraViewModel.CameraId == item)
                                {
                                    cameraViewModels.Add(cameraViewModel);
                                }
                            }
                        }
                        else
                        {
                            if (cameraViewModel.Camera != null)
                            {
                                cameraViewModels.Add(cameraViewModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cameraViewModels = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return cameraViewModels;
        }

        /// <summary>
        /// Builds an AICameraInfo for a view model. With UseGetExtendCameraInfo on, the server
        /// name, server id and brand come from the camera returned by the extended information
        /// callback, and a null result gives null. Otherwise every field comes from the view model,
        /// and the brand is left null. The result is then given AI server names from
        /// CameraSearchModel.CameraModels when the search model has them. Exceptions are logged and
        /// return what was built so far.
        /// </summary>
        public AICameraInfo ConvertToCameraInfo(CameraViewModel cameraViewModel, bool IsLPRCamera = false)
        {
            AICameraInfo aiCamera = null;

            try
            {
                if (cameraViewModel != null && cameraViewModel.CameraId != null)
                {
                    if (DraroDexFactory.UseGetExtendCameraInfo)
                    {
                        Camera cameraResult = CallBack.RaiseOnHandleGetCameraExtendInformationEvent(cameraViewModel.CameraId);
                        if (cameraResult != null)
                        {
                            aiCamera = new AICameraInfo()
                            {
                                ServerName = cameraResult.ServerName,
                                CameraID = cameraViewModel.CameraId,
                                CameraName = cameraViewModel.CameraName,
                                ServerID = cameraResult.ServerID,
                                CameraIP = cameraViewModel.CameraIP,
                                HTTPPort = cameraViewModel.HTTPPort,
                                CameraModel = cameraViewModel.CameraModel,
                                CommunicationMode = cameraViewModel.CommunicationMode,
                                CameraBrand = cameraResult.Brand
                            };
                        }
                    }
                    else
                    {
                        aiCamera = new AICameraInfo()
                        {
                            ServerName = cameraViewModel.ServerName,
                            CameraID = cameraViewModel.CameraId,
                            CameraName = cameraViewModel.CameraName,
                            ServerID = cameraViewModel.ServerId,
                            CameraIP = cameraViewModel.CameraIP,
                            HTTPPort = cameraViewModel.HTTPPort,
                            CameraModel = cameraViewModel.CameraModel,
                            CommunicationMode = cameraViewModel.CommunicationMode,
                            CameraBrand = null
                        };
                    }

                    if (aiCamera != null && CameraSearchModel != null && CameraSearchModel.CameraModels != null)
                    {
                        var camera = CameraSearchModel.CameraModels.FirstOrDefault(a => a.CameraId.Equals(aiCamera.CameraID)
                            && a.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera
                            && a.ServerId == aiCamera.ServerID);

                        var cameras = CameraSearchModel.CameraModels.Where(x => x.CameraId == camera.CameraId && x.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera);
                        if (camera != null)
                        {
                            aiCamera.AIServerName = camera.ServerName;
                            // AIServerName comes from the entry with the same id and server id.
                            // AIServerNames lists the server name of every AI camera entry with
                            // this id. For example, camera "C1" loaded under servers "A" and "B"
                            // gives ["A","B"].
                            aiCamera.AIServerNames = cameras.Select(x => x.ServerName).ToList();
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return aiCamera;
        }

        /// <summary>
        /// ConvertToCameraInfo
        /// </summary>
        /// <param name="cameraId"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public AICameraInfo ConvertToCameraInfo(string cameraId, string serverId)
        {
            // Looks up a camera already in CameraSearchModel.CameraModels by both camera id and
            // server id. ServerName and brand come from the entry's Camera when it has one.
            // Without extended camera info, ServerName is then replaced by the AI camera entry's
            // server name. A missing camera or an empty id returns null.
            AICameraInfo aiCamera = null;

            try
            {
                if (CameraSearchModel != null && !string.IsNullOrEmpty(cameraId))
                {
                    var camera = CameraSearchModel.CameraModels.FirstOrDefault(x => x.CameraId == cameraId && x.ServerId == serverId);
                    if (camera != null)
                    {
                        aiCamera = new AICameraInfo()
                        {
                            ServerName = camera.Camera != null ? camera.Camera.ServerName : camera.ServerName,
                            CameraID = camera.CameraId,
                            CameraName = camera.CameraName,
                            ServerID = camera.ServerId,
                            CameraIP = camera.CameraIP,
                            HTTPPort = camera.HTTPPort,
                            CameraModel = camera.CameraModel,
                            CommunicationMode = camera.CommunicationMode,
                            CameraBrand = camera.Camera != null ? camera.Camera.CameraBrand : null
                        };
                    }

                    if (aiCamera != null && CameraSearchModel != null && CameraSearchModel.CameraModels != null)
                    {
                        var tempCamera = CameraSearchModel.CameraModels.FirstOrDefault(a => a.CameraId.Equals(aiCamera.CameraID)
                                                                                   && a.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera
                                                                                   && a.ServerId == serverId);

                        var cameras = CameraSearchModel.CameraModels.Where(x => x.CameraId == camera.CameraId && x.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera);
                        if (tempCamera != null)
                        {
                            aiCamera.AIServerName = tempCamera.ServerName;
                            aiCamera.AIServerNames = cameras.Select(x => x.ServerName).ToList();

                            // With extended camera info, the server name from the entry's Camera
                            // is kept. Otherwise the AI server name overrides it.
                            if (!DraroDexFactory.UseGetExtendCameraInfo)
                            {
                                aiCamera.ServerName = tempCamera.ServerName;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return aiCamera;
        }

        /// <summary>
        /// ConvertToCameraInfo
        /// </summary>
        /// <param name="cameraId"></param>
        /// <returns></returns>
        public AICameraInfo ConvertToCameraInfo(string cameraId)
        {
            // Looks up the first CameraModels entry with this id on any server. ServerName is
            // filled only from the first AI camera entry with the id. AIServerNames collects the
            // server names of every AI camera entry sharing the id. An empty id returns null.
            AICameraInfo aiCamera = null;

            try
            {
                if (!string.IsNullOrEmpty(cameraId))
                {
                    var camera = CameraSearchModel.CameraModels.FirstOrDefault(x => x.CameraId == cameraId);
                    if (camera != null)
                    {
                        aiCamera = new AICameraInfo()
                        {
                            CameraID = camera.CameraId,
                            CameraName = camera.CameraName,
                            ServerID = camera.ServerId,
                            CameraIP = camera.CameraIP,
                            HTTPPort = camera.HTTPPort,
                            CameraModel = camera.CameraModel,
                            CommunicationMode = camera.CommunicationMode
                        };
                    }

                    if (aiCamera != null && CameraSearchModel != null && CameraSearchModel.CameraModels != null)
                    {
                        var tempCamera = CameraSearchModel.CameraModels.FirstOrDefault(a => a.CameraId.Equals(aiCamera.CameraID)
                                                                                   && a.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera);

                        var cameras = CameraSearchModel.CameraModels.Where(x => x.CameraId == camera.CameraId && x.CameraType == DraroDex.Plugins.Logic.Common.Constants.CameraType.AICamera);
                        if (tempCamera != null)
                        {
                            aiCamera.AIServerName = tempCamera.ServerName;
                            aiCamera.ServerName = tempCamera.ServerName;
                            aiCamera.AIServerNames = cameras.Select(x => x.ServerName).ToList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return aiCamera;
        }

        /// <summary>
        /// Turns MapLocations into the map tree of the search model. Each map keeps the cameras
        /// that match a loaded server camera, and maps with no matches are dropped. The remaining
        /// maps are sorted by name, and every camera starts unchecked.
        /// </summary>
        public void GetMapLocationList()
        {
            try
            {
                if (MapLocations == null)
                {
                    return;
                }

                var mapItemViewModels = new List<MapItemViewModel>();

                foreach (AIMapInfo mapInfo in MapLocations)
                {
                    var mapItemViewModel = new MapItemViewModel
                    {
                        Name = mapInfo.MapName,
                        MapItemID = mapInfo.MapID
                    };

                    if (mapInfo.FacilityMapItems != null)
                    {
                        foreach (FacilityMapItemInfo facilityMapItemInfo in mapInfo.FacilityMapItems)
                        {
                            CameraViewModel cameraView = null;
                            if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                            {
                                foreach (ServerViewModel serverViewModel in CameraSearchModel.Servers)
                                {
                                    // Camera ids are compared after lowercasing both sides, and
                                    // only cameras whose Camera conversion succeeded can match.
                                    // The first server holding the camera wins, and later servers
                                    // are not searched.
                                    cameraView = serverViewModel.CameraInfo.FirstOrDefault(a => a.Camera != null && a.Camera.CameraID.ToLower().Equals(facilityMapItemInfo.ItemId.ToLower()));
                                    if (cameraView != null)
                                    {
                                        var cameraItem = new MapCameraItem
                                        {
                                            CameraId = cameraView.CameraId,
                                            CameraName = cameraView.CameraName,
                                            ItemID = facilityMapItemInfo.ItemId,
                                            SrvIdCamera = cameraView.ServerId,
                                            IsChecked = false
                                        };

                                        mapItemViewModel.CameraItems.Add(cameraItem);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (mapItemViewModel.CameraItems.Count > 0)
                    {
                        mapItemViewModels.Add(mapItemViewModel);
                    }
                }
                // Replaces the whole map list rather than updating it. A map removed from
                // DraroDexFactory.Maps disappears after the next load.
                CameraSearchModel.MaplocationItemList = new ObservableCollection<MapItemViewModel>(mapItemViewModels.OrderBy(a => a.Name).ToList());
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Currently runs only the country load. OnRequestGetServers calls it after the map and app
        /// data steps.
        /// </summary>
        private void InitializeData()
        {
            GetCountries();
        }

        /// <summary>
        /// ContainerMapHelper loads the countries first, and the static Countries then takes its
        /// list. The two stay the same list object.
        /// </summary>
        private void GetCountries()
        {
            ContainerMapHelper.GetCountries();
            Countries = ContainerMapHelper.Countries;
        }

        /// <summary>
        /// Requests app data items from every connected server one after another and stamps each
        /// item with its server name. The items are merged, deduplicated and sorted, then
        /// AIAppDataChanged is raised. When Servers is null or empty, AppDataItems keeps its
        /// previous value and no event is raised.
        /// </summary>
        private void GetAIAppInfoData()
        {
            try
            {
                var allAIAppInfos = new List<DataItem>();
                _IsRefreshData = true;
                if (CameraSearchModel.Servers != null && CameraSearchModel.Servers.Any())
                {
                    var servers = CameraSearchModel.Servers.Where(a => a.IsConnected);
                    foreach (var server in servers)
                    {
                        AIAppResponse aiAppResponse = null;
                        Guid gModuleMessage = Guid.NewGuid();
                        if (Utilities.GetNetworkCommunicationMode() == 2)
                        {
                            iAGMessage iagMessage = new iAGMessage
                            {
                                MessageId = gModuleMessage,
                                ApiName = "GetDataAIAppInfo",
                                ServerName = server.ServerName
                            };
                            DraroDexFactory.DraroDexMessage.Add(iagMessage);
                            if (iagMessage.Response is null)
                            {
                                DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                Utilities.WaitForReceiveRespone(iagMessage);
                            }
                            iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                            if (iagMessageResponse != null && iagMessageResponse.Response != null)
                            {
                                aiAppResponse = JsonConvert.DeserializeObject<AIAppResponse>(iagMessageResponse.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                iagMessage = null;
                            }
                        }
                        else
                        {
                            aiAppResponse = RequestApi.GetInstance().GetDataAIAppInfo(server.ServerName);
                        }

                        // A server's items are used only when DataFlag is exactly "1" and the item
                        // list is not empty. Items with empty display text are dropped.
                        if (aiAppResponse != null && aiAppResponse.ResultBody != null
                        && aiAppResponse.ResultBody.DataFlag.Equals("1")
                        && aiAppResponse.ResultBody.AppDataItems != null && aiAppResponse.ResultBody.AppDataItems.Any())
                        {
                            var aiAppInfos = aiAppResponse.ResultBody.AppDataItems.Where(x => !string.IsNullOrEmpty(x.DisplayText)).ToList();
                            foreach (var aiAppInfo in aiAppInfos)
                            {
                                aiAppInfo.ServerName = server.ServerName;
                            }
                            allAIAppInfos.AddRange(aiAppInfos);
                        }
                    }
                    // Grouping uses the lowercased display text and server name, keeping the first
                    // item of each group. "Toyota" and "toyota" from server A collapse into one
                    // item, while the same text from server B stays separate. The result is sorted
                    // by DisplayText.
                    AppDataItems = allAIAppInfos.GroupBy(x => new { displayText = x.DisplayText.ToLower(), serverName = x.ServerName.ToLower() }).Select(x => x.FirstOrDefault()).OrderBy(x => x.DisplayText).ToList();
                    AIAppDataChanged?.Invoke(AppDataItems, Constants.LPRDataType.Brand);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Reloads FaceCategories from one named AI server's system info. The list is cleared
        /// first, so it stays empty when the server returns nothing or the request fails. In
        /// message mode only the first deserialized response is read, and exceptions go to the log
        /// file.
        /// </summary>
        public static void RefreshFaceCategories(string aIServerSelectedItem)
        {
            try
            {
                FaceCategories.Clear();
                var faceCategoryList = new List<string>();

                SystemInfoResponse systemInfoResponse = null;
                Guid gModuleMessage = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage iagMessage = new iAGMessage
                    {
                        MessageId = gModuleMessage,
                        ApiName = "GetSystemInfo",
                        ServerName = aIServerSelectedItem
                    };
                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                    if (iagMessage.Response is null)
                    {
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                    }
                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                    {
                        List<SystemInfoResponse> systemInfoResponses = JsonConvert.DeserializeObject<List<SystemInfoResponse>>(iagMessageResponse.Response.ToString());
                        systemInfoResponse = systemInfoResponses != null ? systemInfoResponses.FirstOrDefault() : null;
                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        iagMessage = null;
                    }
                }
                else
                {
                    systemInfoResponse = RequestApi.GetInstance().GetSystemInfo(aIServerSelectedItem);
                }

                // Only sections equal to the lowercase face name contribute, and empty names are
                // skipped.
                if (systemInfoResponse != null && systemInfoResponse.ResultBody.AlarmTypes != null)
                {
                    foreach (AlarmType alarmType in systemInfoResponse.ResultBody.AlarmTypes)
                    {
                        if (alarmType.Section.Equals(Constants.SystemType.Face.ToString().ToLower()))
                        {
                            faceCategoryList.AddRange(alarmType.AlarmTypes.Where(x => !string.IsNullOrEmpty(x)).ToList());
                        }
                    }
                }

                if (faceCategoryList != null && faceCategoryList.Any())
                {
                    // Distinct names are sorted, for example ["b","a","b"] becomes ["a","b"]. The
                    // check above leaves the cleared list in place when nothing was found, instead
                    // of assigning a new empty list.
                    FaceCategories = faceCategoryList.Where(x => !string.IsNullOrEmpty(x)).GroupBy(x => new { x }).Select(c => c.FirstOrDefault()).OrderBy(x => x).ToList();
                }
            }
            catch (Exception ex)
            {
                WriteLogFile.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the face categories of one AI server without touching FaceCategories. In message
        /// mode every deserialized response contributes. With RequestApi a single response is read.
        /// Duplicates are kept and the order is not sorted. An exception returns null rather than
        /// an empty list, so callers must handle both.
        /// </summary>
        public static List<string> GetFaceCategory(string aiServerName)
        {
            try
            {
                var faceCategoryList = new List<string>();

                SystemInfoResponse systemInfoResponse = null;
                Guid gModuleMessage = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage iagMessage = new iAGMessage
                    {
                        MessageId = gModuleMessage,
                        ApiName = "GetSystemInfo",
                        ServerName = aiServerName
                    };
                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                    if (iagMessage.Response is null)
                    {
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                    }
                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                    {
                        List<SystemInfoResponse> systemInfoResponses = JsonConvert.DeserializeObject<List<SystemInfoResponse>>(iagMessageResponse.Response.ToString());
                        // The message is removed from DraroDexMessage after a response arrives,
                        // even when the deserialized list is null or empty.
                        if (systemInfoResponses != null && systemInfoResponses.Any())
                        {
                            foreach (SystemInfoResponse systemInfoResult in systemInfoResponses)
                            {
                                if (systemInfoResult != null && systemInfoResult.ResultBody != null && systemInfoResult.ResultBody.AlarmTypes != null)
                                {
                                    foreach (AlarmType alarmType in systemInfoResult.ResultBody.AlarmTypes)
                                    {
                                        if (alarmType.Section.Equals(Constants.SystemType.Face.ToString().ToLower()))
                                        {
                                            faceCategoryList.AddRange(alarmType.AlarmTypes.Where(x => !string.IsNullOrEmpty(x)).ToList());
                                        }
                                    }
                                }
                            }
                        }
                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        iagMessage = null;
                    }
                }
                else
                {
                    systemInfoResponse = RequestApi.GetInstance().GetSystemInfo(aiServerName);
                    if (systemInfoResponse != null && systemInfoResponse.ResultBody.AlarmTypes != null)
                    {
                        foreach (AlarmType alarmType in systemInfoResponse.ResultBody.AlarmTypes)
                        {
                            if (alarmType.Section.Equals(Constants.SystemType.Face.ToString().ToLower()))
                            {
                                faceCategoryList.AddRange(alarmType.AlarmTypes.Where(x => !string.IsNullOrEmpty(x)).ToList());
                            }
                        }
                    }
                }

                return faceCategoryList;
            }
            catch (Exception ex)
            {
                WriteLogFile.LogError(ex.ToString());
                return null;
            }
        }


        #region AttributeSettings
        /// <summary>
        /// Saves the attribute dialog result. When any People, Vehicle or LPR check state changed,
        /// the user must confirm deleting all watchlists of those types before the save continues.
        /// A refusal sets saveResult false and returns. On success it reports delete counts,
        /// updates the current user's available attributes, persists the user and sets saveResult
        /// true. An exception is logged and leaves saveResult unchanged.
        /// </summary>
        public static void SaveAttributeSetting(AttributeSetting attributeSettings, ref bool saveResult)
        {
            try
            {
                // Validation shows its own message when a section has nothing checked. This method
                // then only reports failure.
                if (!ValidationAttributeSetting(attributeSettings))
                {
                    saveResult = false;
                    return;
                }

                int deleteSuccess = 0;
                int deleteFailure = 0;

                // The combined list becomes the new AttributeSettings, in the order People, Face,
                // Vehicle, LPR.
                List<AttributeSettingItem> tempAttributeSettings = new List<AttributeSettingItem>();
                tempAttributeSettings.AddRange(attributeSettings.PeopleAttributeSettings);
                tempAttributeSettings.AddRange(attributeSettings.FaceAttributeSettings);
                tempAttributeSettings.AddRange(attributeSettings.VehicleAttributeSettings);
                tempAttributeSettings.AddRange(attributeSettings.LPRAttributeSettings);

                // A section counts as changed when an old item of that type has a new item with
                // the same name whose IsChecked is the opposite. For example, old People "age"
                // checked and new "age" unchecked marks People as changed. A name missing from
                // either side does not count. A null OldAttributeSettings marks every section as
                // changed.
                bool isPeopleChangeData = OldAttributeSettings == null || (OldAttributeSettings != null && OldAttributeSettings.Any(x =>
                Constants.AttributeType.People.GetHashCode().Equals(x.Type) && attributeSettings.PeopleAttributeSettings.Any(n => n.Name.Equals(x.Name) && n.IsChecked.Equals(!x.IsChecked))));

                bool isVehicleChangeData = OldAttributeSettings == null || (OldAttributeSettings != null && OldAttributeSettings.Any(x =>
                Constants.AttributeType.Vehicle.GetHashCode().Equals(x.Type) && attributeSettings.VehicleAttributeSettings.Any(n => n.Name.Equals(x.Name) && n.IsChecked.Equals(!x.IsChecked))));

                // For LPR, a flip of the "owner" attribute is ignored, so toggling only that item
                // does not trigger watchlist deletion.
                bool isLPRChangeData = OldAttributeSettings == null || (OldAttributeSettings != null && OldAttributeSettings.Any(x =>
                Constants.AttributeType.LPR.GetHashCode().Equals(x.Type) && attributeSettings.LPRAttributeSettings.Any(n => n.Name.Equals(x.Name) && !"owner".Equals(x.Name) && n.IsChecked.Equals(!x.IsChecked))));

                bool isConfirmDelete = false;
                if (isPeopleChangeData || isVehicleChangeData || isLPRChangeData)
                {
                    // The resource text contains the escaped line-feed entity, which is replaced
                    // with real line breaks before display.
                    var confirmMessage = Resources.AttributeSettingConfirmMessage.Replace("&amp;#10;", Environment.NewLine);
                    var resultShowBox = MessageBoxHub.ShowMesBoxUI2(confirmMessage, string.Empty,
                        Constants.MessageLayoutType.YesNoLayout, null, true, true);
                    if (resultShowBox.HasValue && resultShowBox.Value)
                    {
                        // The deletions run through Dispatcher.Invoke, which waits for the
                        // delegate to finish, so the counts and isConfirmDelete are set before the
                        // lines below read them.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            isConfirmDelete = true;
                            if (isPeopleChangeData)
                            {
                                DeletePeopleWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                            if (isVehicleChangeData)
                            {
                                DeleteVehicleWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                            if (isLPRChangeData)
                            {
                                DeleteLPRWatchlist(ref deleteSuccess, ref deleteFailure);
                            }
                        }));
                    }
                    else
                    {
                        saveResult = false;
                        return;
                    }
                }

                // The status text lists the success count and the failure count when each is above
                // zero. When both are zero, the plain apply-change message is shown instead.
                string strStatusSaveWatchlists = string.Empty;

                if (deleteSuccess > 0)
                {
                    strStatusSaveWatchlists = strStatusSaveWatchlists + string.Format(Resources.DeleteItemsSuccessMessage, deleteSuccess) + Environment.NewLine;
                }

                if (deleteFailure > 0)
                {
                    strStatusSaveWatchlists = strStatusSaveWatchlists + string.Format(Resources.DeleteItemsFailureMessage, deleteFailure);
                }

                // Every path reaching this check satisfies it. The refused case returned above,
                // and a confirmed change sets isConfirmDelete inside the synchronous Invoke.
                if (!(isPeopleChangeData || isVehicleChangeData || isLPRChangeData) || ((isPeopleChangeData || isVehicleChangeData || isLPRChangeData) && isConfirmDelete))
                {
                    AttributeSettings = tempAttributeSettings;
                    if (!string.IsNullOrEmpty(strStatusSaveWatchlists))
                    {
                        MessageBoxHub.Show(strStatusSaveWatchlists, string.Empty, Constants.MessageLayoutType.OKLayout, ApplyChangeConfigMessage, false, null, false);
                    }
                    else
                    {
                        MessageBoxHub.Show(Resources.ApplyChangeMessage1, string.Empty, Constants.MessageLayoutType.OKLayout, null, false, null, false);
                    }

                    // Only checked items of the matching type become available here. Hidden items
                    // are not added, unlike the load in GetSystemInfoAIServer.
                    DraroDexFactory.CurrentUser.AvailableFaceAttributes = attributeSettings.FaceAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.Face).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailablePeopleAttributes = attributeSettings.PeopleAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.People).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableVehicleAttributes = attributeSettings.VehicleAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.Vehicle).Select(x => x.Name).ToList();
                    DraroDexFactory.CurrentUser.AvailableLPRAttributes = attributeSettings.LPRAttributeSettings.Where(x => x.IsChecked && x.Type == (int)Constants.AttributeType.LPR).Select(x => x.Name).ToList();
                    DraroDexFactory.SaveCurrentUserCB();
                    saveResult = true;
                    // After a successful save this handler removes itself from
                    // DraroDexFactory.OnHandleSaveAttributeSetting, so later raises of that event
                    // no longer call it. A failed or refused save stays subscribed.
                    DraroDexFactory.OnHandleSaveAttributeSetting -= SaveAttributeSetting;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Validate AttributeSetting
        /// </summary>
        /// <param name="attributeSetting"></param>
        /// <returns></returns>
        private static bool ValidationAttributeSetting(AttributeSetting attributeSetting)
        {
            // Requires at least one checked attribute in each of the People, Vehicle and LPR
            // sections, checked in that order. The first empty section is named in the message
            // box. Face is not checked. An exception, such as a null section list, is logged and
            // returns false.
            try
            {
                if (!attributeSetting.PeopleAttributeSettings.Any(x => x.IsChecked))
                {
                    MessageBoxHub.Show(Resources.People, string.Empty, Constants.MessageLayoutType.OKLayout, Resources.AttributeSettingMessage1, true, null, false);
                    return false;
                }
                if (!attributeSetting.VehicleAttributeSettings.Any(x => x.IsChecked))
                {
                    MessageBoxHub.Show(Resources.VehicleWatchlistsTabTitle, string.Empty, Constants.MessageLayoutType.OKLayout, Resources.AttributeSettingMessage1, true, null, false);
                    return false;
                }
                if (!attributeSetting.LPRAttributeSettings.Any(x => x.IsChecked))
                {
                    MessageBoxHub.Show(Resources.LPRTitle, string.Empty, Constants.MessageLayoutType.OKLayout, Resources.AttributeSettingMessage1, true, null, false);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        #region Delete Watchlists that are saved with old Attribute

        /// <summary>
        /// Deletes every people watchlist on every server in ClientAPIByServer. First it collects
        /// each server's lists that have at least one entry, then it deletes entries with a
        /// non-empty matchingListId one by one. A delete succeeds only when StatusBody.Status is
        /// exactly "true"; a missing response or any other status counts as a failure. The counts
        /// are ref parameters, so an exception keeps the counts already added.
        /// </summary>
        public static void DeletePeopleWatchlist(ref int deleteSuccess, ref int deleteFailure)
        {
            try
            {
                var watchListResults = new Dictionary<string, SectionPeopleGetResponse>();
                foreach (var server in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                {
                    SectionPeopleGetResponse watchlistResults = null;

                    var request = new GetMatchingRequests();

                    Guid gModuleMessage = Guid.NewGuid();
                    if (Utilities.GetNetworkCommunicationMode() == 2)
                    {
                        iAGMessage iagMessage = new iAGMessage
                        {
                            MessageId = gModuleMessage,
                            ApiName = "GetPeopleWatchlist",
                            Request = request,
                            ServerName = server
                        };
                        DraroDexFactory.DraroDexMessage.Add(iagMessage);
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                        iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                        if (iagMessageResponse != null && iagMessageResponse.Response != null)
                        {
                            watchlistResults = JsonConvert.DeserializeObject<SectionPeopleGetResponse>(iagMessageResponse.Response.ToString());
                            DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        }
                    }
                    else
                    {
                        watchlistResults = RequestApi.GetInstance().GetPeopleWatchlist(request, server);
                    }

                    // Servers whose response is missing or has no lists are left out of the
                    // dictionary, so the delete loop never visits them.
                    if (watchlistResults != null
                        && watchlistResults.ResultBody != null
                        && watchlistResults.ResultBody.MatchingList != null
                        && watchlistResults.ResultBody.MatchingList.Any())
                    {
                        watchListResults.Add(server, watchlistResults);
                    }
                }

                if (watchListResults != null)
                {
                    foreach (var serverWatchlist in watchListResults)
                    {
                        foreach (var watchlist in serverWatchlist.Value.ResultBody.MatchingList)
                        {
                            if (!string.IsNullOrEmpty(watchlist.matchingListId))
                            {

                                DeleteMatchingResponse deleteMatchingResponse = null;
                                if (Utilities.GetNetworkCommunicationMode() == 2)
                                {
                                    Guid gModuleMessage = Guid.NewGuid();
                                    iAGMessage iagMessage = new iAGMessage
                                    {
                                        AppType = DraroDex.Plugins.Logic.Common.Constants.SystemType.People.ToString().ToLower(),
                                        MessageId = gModuleMessage,
                                        MatchingListId = watchlist.matchingListId,
                                        ServerName = serverWatchlist.Key,
                                        ApiName = "DeleteMatchingList"
                                    };
                                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                    if (iagMessage.Response is null)
                                    {
                                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                        Utilities.WaitForReceiveRespone(iagMessage);
                                    }
                                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                                    {
                                        deleteMatchingResponse = JsonConvert.DeserializeObject<DeleteMatchingResponse>(iagMessageResponse.Response.ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                        iagMessage = null;
                                    }
                                }
                                else
                                {
                                    deleteMatchingResponse = RequestApi.GetInstance().DeleteMatchingList(
                                       DraroDex.Plugins.Logic.Common.Constants.SystemType.People.ToString().ToLower(),
                                       watchlist.matchingListId, serverWatchlist.Key);
                                }

                                if (deleteMatchingResponse != null
                                    && deleteMatchingResponse.StatusBody != null
                                    && "true".Equals(deleteMatchingResponse.StatusBody.Status))
                                {
                                    deleteSuccess = deleteSuccess + 1;
                                }
                                else
                                {
                                    deleteFailure = deleteFailure + 1;
                                }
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
        /// Same two phases as the people deletion, using the vehicle watchlist request and the
        /// vehicle app type. Status "true" adds to deleteSuccess, and anything else, including no
        /// response, adds to deleteFailure.
        /// </summary>
        public static void DeleteVehicleWatchlist(ref int deleteSuccess, ref int deleteFailure)
        {
            try
            {
                var watchListResults = new Dictionary<string, SectionVehicleGetResponse>();
                foreach (var server in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                {
                    SectionVehicleGetResponse watchlistResults = null;
                    if (Utilities.GetNetworkCommunicationMode() == 2)
                    {
                        Guid gModuleMessage = Guid.NewGuid();
                        iAGMessage iagMessage = new iAGMessage
                        {
                            MessageId = gModuleMessage,
                            Request = new GetMatchingRequests(),
                            ServerName = server,
                            ApiName = "GetVehicleWatchlist"
                        };
                        DraroDexFactory.DraroDexMessage.Add(iagMessage);
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                        iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                        if (iagMessageResponse != null && iagMessageResponse.Response != null)
                        {
                            watchlistResults = JsonConvert.DeserializeObject<SectionVehicleGetResponse>(iagMessageResponse.Response.ToString());
                            DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        }
                    }
                    else
                    {
                        watchlistResults = RequestApi.GetInstance().GetVehicleWatchlist(new GetMatchingRequests(), server);
                    }
                    if (watchlistResults != null
                        && watchlistResults.ResultBody != null
                        && watchlistResults.ResultBody.MatchingList != null
                        && watchlistResults.ResultBody.MatchingList.Any())
                    {
                        watchListResults.Add(server, watchlistResults);
                    }
                }

                if (watchListResults != null)
                {
                    foreach (var serverWatchlist in watchListResults)
                    {
                        foreach (var watchlist in serverWatchlist.Value.ResultBody.MatchingList)
                        {
                            if (!string.IsNullOrEmpty(watchlist.matchingListId))
                            {
                                DeleteMatchingResponse deleteMatchingResponse = null;
                                if (Utilities.GetNetworkCommunicationMode() == 2)
                                {
                                    Guid gModuleMessage = Guid.NewGuid();
                                    iAGMessage iagMessage = new iAGMessage
                                    {
                                        AppType = DraroDex.Plugins.Logic.Common.Constants.SystemType.Vehicle.ToString().ToLower(),
                                        MessageId = gModuleMessage,
                                        MatchingListId = watchlist.matchingListId,
                                        ServerName = serverWatchlist.Key,
                                        ApiName = "DeleteMatchingList"
                                    };
                                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                    if (iagMessage.Response is null)
                                    {
                                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                        Utilities.WaitForReceiveRespone(iagMessage);
                                    }
                                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                                    {
                                        deleteMatchingResponse = JsonConvert.DeserializeObject<DeleteMatchingResponse>(iagMessageResponse.Response.ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                        iagMessage = null;
                                    }
                                }
                                else
                                {
                                    deleteMatchingResponse = RequestApi.GetInstance().DeleteMatchingList(
                                        DraroDex.Plugins.Logic.Common.Constants.SystemType.Vehicle.ToString().ToLower(),
                                        watchlist.matchingListId, serverWatchlist.Key);
                                }

                                if (deleteMatchingResponse != null
                                    && deleteMatchingResponse.StatusBody != null
                                    && "true".Equals(deleteMatchingResponse.StatusBody.Status))
                                {
                                    deleteSuccess = deleteSuccess + 1;
                                }
                                else
                                {
                                    deleteFailure = deleteFailure + 1;
                                }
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

        #endregion

        #endregion

        private void ValidVersionSupportedOccupancy()
        {
            var result = false;
            var pluginVersion = "1.0.0.0";
            var ver = Assembly.Load("DraroDex.Plugins.Logic.Common");
            if (ver != null) pluginVersion = ver.GetName().Version.ToString();

            if (MultiAISoftVersions != null)
            {
                foreach (var aisoftVersion in MultiAISoftVersions)
                {
                    result = Utilities.IsNewerVersion(pluginVersion.Substring(0, 3), aisoftVersion.Substring(0, 3), false);
                    if (!result)
                    {
                        HasSupportOccupanyVersionOlder = Utilities.IsNewerVersion(DraroDexPluginVersionCompare, pluginVersion, false);
                    }
                    if (HasSupportOccupanyVersionOlder)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same two phases as the people deletion, using the LPR watchlist request and the LPR app
        /// type. Each entry with a non-empty matchingListId gets one delete call, whose result adds
        /// to one of the two counters.
        /// </summary>
        public static void DeleteLPRWatchlist(ref int deleteSuccess, ref int deleteFailure)
        {
            try
            {
                var watchListResults = new Dictionary<string, SectionLPRGetResponse>();
                foreach (var server in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                {
                    SectionLPRGetResponse watchlistResults = null;
                    if (Utilities.GetNetworkCommunicationMode() == 2)
                    {
                        Guid gModuleMessage = Guid.NewGuid();
                        iAGMessage iagMessage = new iAGMessage
                        {
                            MessageId = gModuleMessage,
                            Request = new GetMatchingRequests(),
                            ServerName = server,
                            ApiName = "GetLPRWatchlist"
                        };
                        DraroDexFactory.DraroDexMessage.Add(iagMessage);
                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                        Utilities.WaitForReceiveRespone(iagMessage);
                        iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                        if (iagMessageResponse != null && iagMessageResponse.Response != null)
                        {
                            watchlistResults = JsonConvert.DeserializeObject<SectionLPRGetResponse>(iagMessageResponse.Response.ToString());
                            DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                        }
                    }
                    else
                    {
                        watchlistResults = RequestApi.GetInstance().GetLPRWatchlist(new GetMatchingRequests(), server);
                    }

                    if (watchlistResults != null
                        && watchlistResults.ResultBody != null
                        && watchlistResults.ResultBody.MatchingList != null
                        && watchlistResults.ResultBody.MatchingList.Any())
                    {
                        watchListResults.Add(server, watchlistResults);
                    }
                }

                if (watchListResults != null)
                {
                    foreach (var watchlistResuts in watchListResults)
                    {
                        foreach (var watchlist in watchlistResuts.Value.ResultBody.MatchingList)
                        {
                            if (!string.IsNullOrEmpty(watchlist.matchingListId))
                            {
                                DeleteMatchingResponse deleteMatchingResponse = null;
                                if (Utilities.GetNetworkCommunicationMode() == 2)
                                {
                                    Guid gModuleMessage = Guid.NewGuid();
                                    iAGMessage iagMessage = new iAGMessage
                                    {
                                        AppType = DraroDex.Plugins.Logic.Common.Constants.SystemType.LPR.ToString().ToLower(),
                                        MessageId = gModuleMessage,
                                        MatchingListId = watchlist.matchingListId,
                                        ServerName = watchlistResuts.Key,
                                        ApiName = "DeleteMatchingList"
                                    };
                                    DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                    if (iagMessage.Response is null)
                                    {
                                        DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                        Utilities.WaitForReceiveRespone(iagMessage);
                                    }
                                    iAGMessage iagMessageResponse = Utilities.GetProgressingMessage(gModuleMessage);
                                    if (iagMessageResponse != null && iagMessageResponse.Response != null)
                                    {
                                        deleteMatchingResponse = JsonConvert.DeserializeObject<DeleteMatchingResponse>(iagMessageResponse.Response.ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                        iagMessage = null;
                                    }
                                }
                                else
                                {
                                    deleteMatchingResponse = RequestApi.GetInstance().DeleteMatchingList(
                                        DraroDex.Plugins.Logic.Common.Constants.SystemType.LPR.ToString().ToLower(),
                                        watchlist.matchingListId, watchlistResuts.Key);
                                }

                                if (deleteMatchingResponse != null
                                    && deleteMatchingResponse.StatusBody != null
                                    && "true".Equals(deleteMatchingResponse.StatusBody.Status))
                                {
                                    deleteSuccess = deleteSuccess + 1;
                                }
                                else
                                {
                                    deleteFailure = deleteFailure + 1;
                                }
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
        /// Builds a multi-line text block of key=value pairs describing the current state. It
        /// starts with a header line and the given stage, then the type name and counts of the
        /// instance and static collections. A null collection is reported as 0, for example
        /// "AlarmTypesCount=0".
        /// </summary>
        private string BuildSharedResourceSnapshot(string stage)
        {
            var sb = new StringBuilder();
            sb.AppendLine("[AIPluginViewModelSharedTrace]");
            sb.AppendLine($"Stage={stage}");
            sb.AppendLine($"ViewModelType={GetType().FullName}");
            sb.AppendLine($"CameraSearchModelExists={_CameraSearchModel != null}");
            sb.AppendLine($"AlarmTypesCount={AlarmTypes?.Count ?? 0}");
            sb.AppendLine($"AIVMDObjectsCount={AIVMDObjects?.Count ?? 0}");
            sb.AppendLine($"BestShotTypesCount={BestShotTypes?.Count ?? 0}");
            sb.AppendLine($"FaceCategoriesCount={FaceCategories?.Count ?? 0}");
            sb.AppendLine($"MapLocationsCount={MapLocations?.Count ?? 0}");
            sb.AppendLine($"CameraViewModelExists={CameraViewModel != null}");
            sb.AppendLine($"LPRAlarmEventItemsCount={LPRAlarmEventItems?.Count ?? 0}");
            sb.AppendLine($"OCRAlarmEventItemsCount={OCRAlarmEventItems?.Count ?? 0}");
            sb.AppendLine($"ContainerAlarmEventItemsCount={ContainerAlarmEventItems?.Count ?? 0}");
            sb.AppendLine($"CountriesCount={Countries?.Count ?? 0}");
            sb.AppendLine($"ListSnapShotCount={ListSnapShot?.Count ?? 0}");
            sb.AppendLine($"AppDataItemsCount={AppDataItems?.Count ?? 0}");
            sb.AppendLine($"AttributeSettingsCount={AttributeSettings?.Count ?? 0}");
            sb.AppendLine($"OldAttributeSettingsCount={OldAttributeSettings?.Count ?? 0}");
            sb.AppendLine($"CustomAlarmTypeCount={CustomAlarmType?.Count ?? 0}");
            sb.AppendLine($"AnomalyAlarmTypeCount={AnomalyAlarmType?.Count ?? 0}");
            sb.AppendLine($"FreeTextObjectsCount={FreeTextObjects?.Count ?? 0}");
            return sb.ToString();
        }

        /// <summary>
        /// Disposes the search model and clears the instance lists. It then clears or replaces the
        /// static collections, disposing attribute items and alarm event items first. Because most
        /// of these are static, every instance loses this data. The three alarm event collections
        /// and OldAttributeSettings are replaced with new empty collections after their items are
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            _CameraSearchModel?.Dispose();
            AlarmTypes.Clear();
            AIVMDObjects.Clear();
            BestShotTypes.Clear();
            FaceCategories.Clear();
            _IsRefreshData = false;
            MapLocations.Clear();
            // The static mirror is disposed and then replaced with a fresh, empty
            // CameraSearchViewModel, so later static reads never get null from here.
            if (CameraViewModel != null)
            {
                CameraViewModel.Dispose();
                CameraViewModel = new CameraSearchViewModel();
            }

            foreach (AttributeSettingItem item in OldAttributeSettings)
            {
                item.Dispose();
            }
            OldAttributeSettings.Clear();
            OldAttributeSettings = new List<AttributeSettingItem>();

            if (OCRAlarmEventItems != null)
            {
                foreach (AlarmEventItem alarmEventItem in OCRAlarmEventItems)
                {
                    alarmEventItem.Dispose();
                }

                OCRAlarmEventItems.Clear();
                OCRAlarmEventItems = new ObservableCollection<AlarmEventItem>();
            }
            if (LPRAlarmEventItems != null)
            {
                foreach (AlarmEventItem alarmEventItem in LPRAlarmEventItems)
                {
                    alarmEventItem.Dispose();
                }

                LPRAlarmEventItems.Clear();
                LPRAlarmEventItems = new ObservableCollection<AlarmEventItem>();
            }

            if (ContainerAlarmEventItems != null)
            {
                foreach (AlarmEventItem alarmEventItem in ContainerAlarmEventItems)
                {
                    alarmEventItem.Dispose();
                }

                ContainerAlarmEventItems.Clear();
                ContainerAlarmEventItems = new ObservableCollection<AlarmEventItem>();
            }

            _bitmapImage?.Dispose();

            // GC.Collect forces a blocking collection of all generations at once. SuppressFinalize
            // tells the runtime not to run a finalizer for this object.
            GC.Collect();
            GC.SuppressFinalize(this);
        }
    }
}
