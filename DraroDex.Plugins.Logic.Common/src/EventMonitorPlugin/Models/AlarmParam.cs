/*
 * Holds the alarm list state for the event monitor and runs the detail view of the selected alarm.
 * OpenDetailAlarmItem stores the selected item and tab. It then calls SettingDetailAlarmItem to
 * set the item's action and registration flags and to choose a panel height, raises
 * LoadAnalysisInformationEventHandler with that height, and binds the playback panel.
 * CloseDetailAlarmItem undoes the selection. Detail records and watchlist permission are not
 * fetched here; they are pulled from subscribers through events with ref parameters, so each
 * lookup yields null or false when nothing answers. The class also turns people and vehicle
 * details into normalised HighScoreAttribute lists, writes visible alarms to CSV, and forwards
 * thumbnail-save and clip-export requests.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models
{
    /// <summary>
    /// Bindable view model. Only StatusList and AlarmResults raise OnPropertyChanged when they are
    /// replaced. The other public properties are plain auto-properties and notify nothing when set.
    /// </summary>
    public class AlarmParam : ViewModelBase
    {
        /// <summary>
        /// Status choices for an alarm. The constructor fills them with the new, viewed and
        /// dismissed resource texts, in that order.
        /// </summary>
        private ObservableCollection<string> _StatusList;
        public ObservableCollection<string> StatusList
        {
            get { return _StatusList; }
            set
            {
                _StatusList = value;
                OnPropertyChanged("StatusList");
            }
        }

        /// <summary>
        /// User name copied once in the constructor. Later changes to DraroDexFactory.CurrentUser
        /// are not reflected here.
        /// </summary>
        private string _CurrentLoginUser { get; set; }
        private ObservableCollection<AlarmItemViewModel> _AlarmResults;
        /// <summary>
        /// Raised by ExportVideoPlayerFromMenu with a single camera id and a five-second window
        /// that starts at the alarm time.
        /// </summary>
        public delegate void OnHandleExportVideoClipEventHandler(List<int> cameras, DateTime startTime, DateTime endTime);
        public event OnHandleExportVideoClipEventHandler OnHandleExportVideoClip;

        /// <summary>
        /// These delegates pass ref parameters so that a subscriber can fill in a value that the
        /// raising method then returns. With no subscriber, the caller's initial null or false
        /// stays. With several subscribers, each one sees the value left by the previous one, and
        /// the last assignment wins.
        /// </summary>
        public delegate void OnHandleGetMultiAIServerListEventHandler(ref List<string> serverList, Constants.SystemType systemType);
        public delegate void OnHandleGetDetailPeopleAlarmItemEventHandler(ref PeopleAlarmEventItem peopleAlarmEventItem, string matchingListID);
        public delegate void OnHandleGetDetailVehicleAlarmItemEventHandler(ref VehicleAlarmEventItem vehicleAlarmEventItem, string matchingListID);
        public delegate void OnHandleGetDetailLPRAlarmItemEventHandler(ref LPRAlarmEventItem vehicleAlarmEventItem, string matchingListID);
        public event OnHandleGetDetailPeopleAlarmItemEventHandler OnHandleGetDetailPeopleAlarmItem;
        public event OnHandleGetDetailVehicleAlarmItemEventHandler OnHandleGetDetailVehicleAlarmItem;
        public event OnHandleGetDetailLPRAlarmItemEventHandler OnHandleGetDetailLPRAlarmItem;
        public event OnHandleGetMultiAIServerListEventHandler OnHandleGetMultiAIServerList;
        public delegate void OnFaceWatchlistDataChangedEventHandler(string matchingListId, string serverName);
        public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;

        /// <summary>
        /// Raised by SettingRegistrationButton. A subscriber must set hasPermission to true, or
        /// every registration flag stays false.
        /// </summary>
        public delegate void OnHandleValidPermissionWatchlistEventHandler(Constants.PermissionWatchlistType watchlistType, ref bool hasPermission);
        public event OnHandleValidPermissionWatchlistEventHandler OnHandleValidPermissionWatchlist;
        /// <summary>
        /// Alarm rows for the grid. Replacing the collection notifies bindings.
        /// CloseDetailAlarmItem clears it in place instead, so the same instance stays bound.
        /// </summary>
        public ObservableCollection<AlarmItemViewModel> AlarmResults
        {
            get { return _AlarmResults; }
            set
            {
                _AlarmResults = value;
                OnPropertyChanged("AlarmResults");
            }
        }
        /// <summary>
        /// Second alarm collection. It is created with AlarmResults in the constructor and cleared
        /// with it when all data is cleared; setting it raises no notification.
        /// </summary>
        public ObservableCollection<AlarmItemViewModel> ClonedAlarmResults { get; set; }
        /// <summary>
        /// Alarm whose detail is open. OpenDetailAlarmItem sets it, and
        /// GetHighScoreAttributesVehicle reads it, so vehicle attributes depend on it being set
        /// first.
        /// </summary>
        public AlarmItemViewModel AlarmItemSelected { get; set; }
        public PluginMenuViewModel PluginMenuModel { get; set; }
        public CameraSearchViewModel CameraSearch { get; set; }

        /// <summary>
        /// Raised by OpenDetailAlarmItem on the UI thread. It carries the height chosen in
        /// SettingDetailAlarmItem (199 when the further-action area is expanded, 229 when
        /// collapsed) and the tab the detail was opened from.
        /// </summary>
        public delegate void OnHandleLoadAnalysisInformationEventHandler(object sender, double analyisActualHeight, Constants.EventMonitorTabSelected selectedTab);
        public event OnHandleLoadAnalysisInformationEventHandler LoadAnalysisInformationEventHandler;
        /// <summary>
        /// Tab of the current detail. OpenDetailAlarmItem stores it before calling
        /// SettingDetailAlarmItem, which reads it to decide how the people attribute-search button
        /// is gated.
        /// </summary>
        private Constants.EventMonitorTabSelected _SelectedTab = Constants.EventMonitorTabSelected.None;

        /// <summary>
        /// _AlarmResults has no initializer, so it is always null here and both collections are
        /// always created. The field is assigned directly, so no AlarmResults notification fires
        /// during construction.
        /// </summary>
        public AlarmParam()
        {
            if (_AlarmResults == null)
            {
                _AlarmResults = new ObservableCollection<AlarmItemViewModel>();
                ClonedAlarmResults = new ObservableCollection<AlarmItemViewModel>();
            }

            AlarmItemSelected = null;
            PluginMenuModel = new PluginMenuViewModel(Constants.PluginWorkspaceType.EventMonitor);
            // DraroDexFactory.CurrentUser must already be set when this object is constructed.
            _CurrentLoginUser = DraroDexFactory.CurrentUser.UserName;
            // Assigned through the property, so StatusList raises its change notification even
            // during construction.
            StatusList = new ObservableCollection<string>()
            {
                Resources.AlarmStatusNew,
                Resources.Viewed,
                Resources.Dismissed,
            };
        }


        /// <summary>
        /// Close popup button
        /// </summary>
        /// <param name="clearAllData"></param>
        public void CloseDetailAlarmItem(bool clearAllData = false)
        {
            try
            {
                // With clearAllData, both lists are emptied and the selected item is disposed and
                // dropped. Without it, the item stays referenced but is marked unselected and its
                // playback is closed, so the same item can be reopened later.
                if (clearAllData)
                {
                    if (AlarmResults != null)
                    {
                        // Clear keeps the collection instances, so bindings stay attached and only
                        // observe the reset.
                        AlarmResults.Clear();
                    }
                    if (ClonedAlarmResults != null)
                    {
                        ClonedAlarmResults.Clear();
                    }
                }
                if (AlarmItemSelected != null)
                {
                    if (clearAllData == false)
                    {
                        AlarmItemSelected.IsSelect = false;

                        // The cast assumes every People item is a PeopleAlarmViewModel. Otherwise
                        // it throws, the catch logs the exception, and
                        // ClosePlaybackDetailAlarmItem is skipped.
                        if (AlarmItemSelected.EventType == Constants.SystemType.People)
                        {
                            ((PeopleAlarmViewModel)AlarmItemSelected).IsOpenResearchPopup = false;
                        }

                        AlarmItemSelected.ClosePlaybackDetailAlarmItem();
                    }
                    else
                    {
                        // Dispose runs before the reference is cleared. A repeated call then finds
                        // null and does nothing.
                        AlarmItemSelected.Dispose();
                        AlarmItemSelected = null;
                    }
                }
            }
            catch (Exception ex)
            { 
                // Exceptions are logged with the method name and are not rethrown, so callers see
                // no failure.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets the action and registration flags of one alarm from its event type, the watchlist
        /// permissions and its attributes, and writes the panel height to analyisActualHeight. The
        /// flags are reset first, so an item that is reopened keeps no flags from its previous
        /// event type or permissions.
        /// </summary>
        private void SettingDetailAlarmItem(AlarmItemViewModel alarmItem, ref double analyisActualHeight)
        {
            try
            { 
                // Init data
                alarmItem.IsPeopleAlarmItem = false;
                alarmItem.IsFaceAlarmItem = false;
                alarmItem.IsVehicleAlarmItem = false;
                alarmItem.IsVehicleRegistered = false;
                alarmItem.IsFaceRegistered = false;

                alarmItem.IsLPRAlarmItem = false;
                alarmItem.IsLPRResearch = false;
                alarmItem.IsLPRRegistered = false;

                alarmItem.IsOCRRegistered = false;
                alarmItem.IsOCRResearch = false;

                alarmItem.IsContainerRegistered = false;
                alarmItem.IsContainerResearch = false;

                // Change alarm button visibility and register button
                switch (alarmItem.EventType)
                {
                    // People only marks the item. Face, Vehicle, LPR, Genesis and Container also
                    // ask SettingRegistrationButton, which needs both permission from a subscriber
                    // and a matching event type. Any other event type leaves all these flags
                    // false.
                    case Constants.SystemType.People:
                        alarmItem.IsPeopleAlarmItem = true;
                        break;
                    case Constants.SystemType.Face:
                        alarmItem.IsFaceAlarmItem = true;
                        alarmItem.IsFaceRegistered = SettingRegistrationButton(Constants.PermissionWatchlistType.FaceWatchlist, alarmItem);
                        break;
                    case Constants.SystemType.Vehicle:
                        alarmItem.IsVehicleAlarmItem = true;
                        alarmItem.IsVehicleRegistered = SettingRegistrationButton(Constants.PermissionWatchlistType.VehicleWatchlist, alarmItem);
                        break;
                    case Constants.SystemType.LPR:
                        alarmItem.IsLPRAlarmItem = true;
                        // Research starts as true and is turned off when there is no plate. For
                        // example, an LPR alarm with an empty PlateNumber gets IsLPRResearch
                        // false, and SettingRegistrationButton applies the same plate rule to
                        // registration.
                        alarmItem.IsLPRResearch = true;
                        alarmItem.IsLPRRegistered = SettingRegistrationButton(Constants.PermissionWatchlistType.LPRWatchlist, alarmItem);
                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            alarmItem.IsLPRResearch = false;
                        break;
                    case Constants.SystemType.Genesis:
                        // Genesis alarms use the OCR flags and the OCR watchlist permission, with
                        // the same empty-plate rule as LPR.
                        alarmItem.IsOCRResearch = true;
                        alarmItem.IsOCRRegistered = SettingRegistrationButton(Constants.PermissionWatchlistType.OCRWatchList, alarmItem);
                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            alarmItem.IsOCRResearch = false;
                        break;
                    case Constants.SystemType.Container:
                        alarmItem.IsContainerResearch = true;
                        alarmItem.IsContainerRegistered = SettingRegistrationButton(Constants.PermissionWatchlistType.ContainerWatchlist, alarmItem);
                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            alarmItem.IsContainerResearch = false;
                        break;
                }

                // Any of these flags, including IsAIVMDOrSoundItem set elsewhere, expands the
                // further-action area with height 199; otherwise the area collapses with height
                // 229. A vehicle item always has IsVehicleAlarmItem true, so it expands even
                // without registration.
                if (alarmItem.IsPeopleAlarmItem || alarmItem.IsFaceAlarmItem || alarmItem.IsFaceRegistered ||
                    alarmItem.IsVehicleAlarmItem || alarmItem.IsLPRResearch || alarmItem.IsLPRRegistered
                    || alarmItem.IsOCRResearch || alarmItem.IsOCRRegistered || alarmItem.IsContainerResearch || alarmItem.IsContainerRegistered
                    || alarmItem.IsAIVMDOrSoundItem)
                {
                    alarmItem.IsCollapsedFurtherAction = false;
                    analyisActualHeight = 199;

                    // Set is has button item
                    alarmItem.HasVisibleActionButton = true;
                }
                else
                {
                    alarmItem.IsCollapsedFurtherAction = true;
                    analyisActualHeight = 229;
                    alarmItem.HasVisibleActionButton = false;
                }

                // Init data
                if (alarmItem.GetType() == typeof(PeopleAlarmViewModel))
                {
                    // The GetType comparison above is exact, so a subclass of PeopleAlarmViewModel
                    // skips this block entirely.
                    PeopleAlarmViewModel peopleAlarmItem = (PeopleAlarmViewModel)alarmItem;
                    if (peopleAlarmItem != null)
                    {
                        // If true, get search people photo option 2
                        peopleAlarmItem.IsAllowResearchPeopleOption2 = false;

                        // Option 2 needs the top or bottom attribute setting checked (Type 0,
                        // matched by exact name) and at least one similar-less-miss result from
                        // this item's attributes. Otherwise it stays false.
                        bool isCheckedTop = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "top".Equals(x.Name) && x.IsChecked);
                        bool isCheckedBottom = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "bottom".Equals(x.Name) && x.IsChecked);
                        // Fetched through the people detail event. The list is empty when no
                        // subscriber answers or the lookup throws.
                        List<HighScoreAttribute> highScoreAttributes = GetHighScoreAttributes(peopleAlarmItem);

                        // If have top and has at least similar attribute
                        // Rule 1: similar less miss attruibute must have at least one attribute matching
                        // Rule 2: when user uncheck top and bottom, system must check similarlessmiss is true
                        if ((isCheckedTop || isCheckedBottom) && ResponseWrapper.GetAttributesSimilarLessMissResult(highScoreAttributes).Any())
                        {
                            peopleAlarmItem.IsAllowResearchPeopleOption2 = true;
                        }

                        // UPDATED: Check show button research attribute on Event detail or Track monitor
                        if (_SelectedTab == Constants.EventMonitorTabSelected.LiveEventTab)
                        {
                            // From the live event tab, any attribute is enough. From other tabs,
                            // the thumbnail must also report UpperBody as yes. For example, two
                            // attributes with UpperBody "no" give true on the live tab but false
                            // elsewhere.
                            peopleAlarmItem.IsPeopleSearchAttribute = (highScoreAttributes != null && highScoreAttributes.Any());
                        }
                        else
                        {
                            peopleAlarmItem.IsPeopleSearchAttribute = SettingPeopleSearchAttributeButton(peopleAlarmItem.ThumbnailResponseData) && (highScoreAttributes != null && highScoreAttributes.Any());
                        }

                        peopleAlarmItem.PeopleAttributes = highScoreAttributes;
                        // This overwrites the true set by the switch. The flag becomes false when
                        // neither photo search nor attribute search is available, and
                        // HasVisibleActionButton follows it, so such an item is collapsed by the
                        // final check below.
                        peopleAlarmItem.IsPeopleAlarmItem = (peopleAlarmItem.IsPeopleSearchPhoto) || (peopleAlarmItem.IsPeopleSearchAttribute);
                        // The border is shown only when both search buttons are visible together.
                        peopleAlarmItem.IsVisibleBoder = (peopleAlarmItem.IsPeopleSearchPhoto && peopleAlarmItem.IsPeopleSearchAttribute);

                        // Set is has button item
                        alarmItem.HasVisibleActionButton = peopleAlarmItem.IsPeopleAlarmItem;
                    }
                }
                if (alarmItem.GetType() == typeof(VehicleAlarmViewModel))
                {
                    VehicleAlarmViewModel vehicleAlarmItem = (VehicleAlarmViewModel)alarmItem;
                    if (vehicleAlarmItem != null)
                    {
                        // Looked up from AlarmItemSelected's matching list id, not from alarmItem.
                        // OpenDetailAlarmItem assigns both to the same item before calling here.
                        List<HighScoreAttribute> highScoreAttributes = GetHighScoreAttributesVehicle();
                        vehicleAlarmItem.VehicleAttributes = highScoreAttributes;
                    }
                }

                // Final check after the people block may have turned the button flag off. The
                // height is forced back to 229 and the area is collapsed, overriding the 199
                // chosen above.
                if (alarmItem.HasVisibleActionButton == false)
                {
                    analyisActualHeight = 229;
                    alarmItem.IsCollapsedFurtherAction = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }
        /// <summary>
        /// Builds type and color attributes from the selected alarm's vehicle detail. A missing
        /// detail gives an empty list. An exception, for example when no alarm is selected, is
        /// logged and also gives an empty list.
        /// </summary>
        public List<HighScoreAttribute> GetHighScoreAttributesVehicle()
        {

            var attributes = new List<HighScoreAttribute>();
            try
            {
                VehicleAlarmEventItem vehicleAlarmEventItem = this.GetDetailVehicleAlarmItem(AlarmItemSelected.MatchingListId);
                if (vehicleAlarmEventItem != null)
                {
                    // Type is added before color, and each only when it is non-empty, so the list
                    // holds zero, one or two entries.
                    if (!string.IsNullOrEmpty(vehicleAlarmEventItem.VehicleType))
                        ConvertToHighScoreAttributeVehicle(ref attributes, "vehicle_type", vehicleAlarmEventItem.VehicleType);
                    if (!string.IsNullOrEmpty(vehicleAlarmEventItem.VehicleColor))
                        ConvertToHighScoreAttributeVehicle(ref attributes, "vehicle_color", vehicleAlarmEventItem.VehicleColor);
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                attributes.Clear();
            }
            return attributes;

        }

        /// <summary>
        /// Normalises a vehicle value to the token form used in attributes and always appends
        /// exactly one entry. Colors match either a name or a hex code; for example, "Gray" and
        /// "#808080" both become the gray enum name. An unmatched color passes through unchanged.
        /// </summary>
        private void ConvertToHighScoreAttributeVehicle(ref List<HighScoreAttribute> attributes, string type, string value)
        {
            switch (type)
            {
                case "vehicle_color":
                    switch (value)
                    {
                        case "Black":
                        case "#000000":
                            value = Constants.ColorValue.black.ToString();
                            break;
                        case "Gray":
                        case "#808080":
                            value = Constants.ColorValue.gray.ToString();
                            break;
                        case "White":
                        case "#FEFEFE":
                            value = Constants.ColorValue.white.ToString();
                            break;
                        case "Brown":
                        case "#81481F":
                            value = Constants.ColorValue.brown.ToString();
                            break;
                        case "Yellow":
                        case "#FEFE54":
                            value = Constants.ColorValue.yellow.ToString();
                            break;
                        case "Green":
                        case "#377E22":
                            value = Constants.ColorValue.green.ToString();
                            break;
                        case "Blue":
                        case "#0000F4":
                            value = Constants.ColorValue.blue.ToString();
                            break;
                        case "Purple":
                        case "#9400D3":
                            value = Constants.ColorValue.purple.ToString();
                            break;
                        case "Pink":
                        case "#FF69B4":
                            value = Constants.ColorValue.pink.ToString();
                            break;
                        case "Red":
                        case "#D00404":
                            value = Constants.ColorValue.red.ToString();
                            break;
                    }
                    break;
                case "vehicle_type":
                    // Two localized names map to fixed tokens, and any other type is lower-cased,
                    // so "Sedan" becomes "sedan". GetHighScoreAttributesVehicle passes only
                    // non-empty values, so ToLower never sees null from that caller.
                    if (value == Resources.TwoWheelsVehicleName)
                    {
                        value = "two-wheels";
                    }
                    else
                    {
                        if (value == Resources.VehiclePickUpTruckName)
                        {
                            value = "pickup";
                        }
                        else
                        {
                            value = value.ToLower();
                        }
                    }
                    break;
            }

            // Runs for every type, including types the switch does not handle, whose value is kept
            // as given.
            attributes.Add(new HighScoreAttribute { AttributeItem = type, AttributeValue = value });
        }

        /// <summary>
        /// Export all filtered alarm results in the selected pagechange action.
        /// </summary>
        /// <param name="fileName"></param>
        public async Task ExportCSV(string fileName, ObservableCollection<AlarmItemViewModel> alarmResults)
        {
            // The row building and the file write run on a thread-pool task. Any exception inside
            // it surfaces at the await and is logged in full with ex.ToString(); nothing is
            // rethrown to the caller.
            try
            {
                await Task.Run(() =>
                {
                    List<string> header = new List<string>()
                    {
                        Resources.CSVHeaderAlarmDateTime,
                        Resources.CSVHeaderCameraName,
                        Resources.CSVHeaderEvent,
                        Resources.CSVHeaderDetails,
                    };
                    // Dates use the culture's short date pattern followed by its long time
                    // pattern. For example, "M/d/yyyy" and "h:mm:ss tt" combine to "M/d/yyyy
                    // h:mm:ss tt".
                    CultureInfo tzInfo = CultureInfo.CurrentCulture;
                    DateTimeFormatInfo dateTimeFormatInfo = tzInfo.DateTimeFormat;
                    var dateTimePattern = string.Intern(dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.LongTimePattern);
                    List<List<string>> listData = new List<List<string>>();
                    foreach (var item in alarmResults)
                    {
                        // Only items with IsVisibled true are written. The collection is
                        // enumerated off the UI thread, so it must not be modified while the task
                        // runs, or the enumeration throws and the export is only logged.
                        if (item.IsVisibled == true)
                        {
                            List<string> row;
                            // Each field is wrapped in double quotes. Line breaks in Details
                            // become commas so that each alarm stays on one CSV line, and null
                            // Details gives an empty quoted field.
                            if (item.Details != null)
                                row = new List<string>()
                                    {
                                        "\"" + item.DateItem.ToString(dateTimePattern) + "\"",
                                        "\"" + item.CameraInfo.CameraName + "\"",
                                        "\"" + item.EventName + "\"",
                                        "\"" + item.Details.Replace(Environment.NewLine, ",") + "\"",
                                    };
                            else
                                row = new List<string>()
                                    {
                                        "\"" + item.DateItem.ToString(dateTimePattern) + "\"",
                                        "\"" + item.CameraInfo.CameraName + "\"",
                                        "\"" + item.EventName + "\"",
                                        "\"" + string.Empty + "\"",
                                    };

                            listData.Add(row);
                        }
                    }
                    // Called once after all rows are built, even when no item is visible and only
                    // the header is written.
                    ReportUtils.WriteCSV(fileName, header, listData);
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Gets the detail vehicle alarm item.
        /// </summary>
        /// <param name="matchingListId">The matching list identifier.</param>
        /// <returns></returns>
        public VehicleAlarmEventItem GetDetailVehicleAlarmItem(string matchingListId)
        {
            // Returns whatever the subscriber assigns through ref. It is null if nobody subscribes
            // or the subscriber leaves it unset.
            VehicleAlarmEventItem vehicleAlarmEventItem = null;

            OnHandleGetDetailVehicleAlarmItem?.Invoke(ref vehicleAlarmEventItem, matchingListId);

            return vehicleAlarmEventItem;
        }

        public PeopleAlarmEventItem GetDetailPeopleAlarmItem(string matchingListId)
        {
            // Same ref pattern as the vehicle lookup. GetHighScoreAttributes yields an empty list
            // whenever this returns null.
            PeopleAlarmEventItem peopleAlarmEventItem = null;

            OnHandleGetDetailPeopleAlarmItem?.Invoke(ref peopleAlarmEventItem, matchingListId);

            return peopleAlarmEventItem;
        }

        /// <summary>
        /// Normalises one people attribute value to its token form and appends exactly one entry.
        /// Color types map known names to the ColorValue enum name and otherwise fall back to
        /// Utilities.GetColorNameByValue. The yes/no types map the localized resource texts and
        /// leave other text unchanged. Gender, age, hair style and garments pass through as given.
        /// </summary>
        private void ConvertToHighScoreAttribute(ref List<HighScoreAttribute> attributes, string type, string value)
        {
            switch (type)
            {
                case "hair_color":
                case "upper_color":
                case "lower_color":
                case "bag_color":
                case "shoes_color":
                    // Starts empty for each call, and every branch below assigns it before it
                    // replaces value.
                    string val = string.Empty;
                    switch (value)
                    {
                        case "Gray":
                            val = Constants.ColorValue.gray.ToString();
                            break;
                        case "White":
                            val = Constants.ColorValue.white.ToString();
                            break;
                        case "Red":
                            val = Constants.ColorValue.red.ToString();
                            break;
                        case "Black":
                            val = Constants.ColorValue.black.ToString();
                            break;
                        case "Blue":
                            val = Constants.ColorValue.blue.ToString();
                            break;
                        case "Brown":
                            val = Constants.ColorValue.brown.ToString();
                            break;
                        case "Green":
                            val = Constants.ColorValue.green.ToString();
                            break;
                        case "Yellow":
                            val = Constants.ColorValue.yellow.ToString();
                            break;
                        case "Purple":
                            val = Constants.ColorValue.purple.ToString();
                            break;
                        case "Pink":
                            val = Constants.ColorValue.pink.ToString();
                            break;
                        case "Orange":
                            val = Constants.ColorValue.orange.ToString();
                            break;
                        case "Aqua":
                            val = Constants.ColorValue.aqua.ToString();
                            break;
                        case "Beige":
                            val = Constants.ColorValue.beige.ToString();
                            break;
                        case "Navy":
                            val = Constants.ColorValue.navy.ToString();
                            break;
                        case "Gold":
                            val = Constants.ColorValue.gold.ToString();
                            break;
                        default:
                            val = Utilities.GetColorNameByValue(value);
                            break;
                    }

                    value = val;
                    break;
                case "bag":
                    // Bag is the only three-way case: the localized bag, no-bag and backpack texts
                    // become "yes", "none" and "backpack".
                    if (value == Resources.Bag)
                    {
                        value = "yes";
                    }
                    else if (value == Resources.NoBag)
                    {
                        value = "none";
                    }
                    else if (value == Resources.Backpacks)
                    {
                        value = "backpack";
                    }
                    break;
                case "sunglasses":
                    if (value == Resources.SunGlasses)
                    {
                        value = "yes";
                    }
                    else if (value == Resources.NoGlasses)
                    {
                        value = "none";
                    }
                    break;
                case "beard":
                    if (value == Resources.Beard)
                    {
                        value = "yes";
                    }
                    else if (value == Resources.NoBeard)
                    {
                        value = "none";
                    }
                    break;
                case "face_mask":
                    if (value == Resources.Mask)
                    {
                        value = "yes";
                    }
                    else if (value == Resources.NoMask)
                    {
                        value = "none";
                    }
                    break;
                case "hat":
                    // Hat is compared case-insensitively against literal text rather than resource
                    // strings, so "No" and "NONE" both become "none". A null value throws, and
                    // GetHighScoreAttributes' catch then empties the whole list.
                    if (value.ToLower() == "yes")
                        value = "yes";
                    else if (value.ToLower() == "no" || value.ToLower() == "none")
                        value = "none";
                    break;

            }

            // Appended even for empty or unmapped values, so each call adds exactly one entry.
            attributes.Add(new HighScoreAttribute { AttributeItem = type, AttributeValue = value });

        }

        /// <summary>
        /// Generates high score attribute(s) for a given <b>AlarmItemViewModel</b>.
        /// </summary>
        /// <param name="alarmItemViewModel"></param>
        /// <returns></returns>
        public List<HighScoreAttribute> GetHighScoreAttributes(AlarmItemViewModel alarmItemViewModel)
        {
            // Walks each tooltip and each attribute key it carries. Plain keys add one entry from
            // Content, color keys add one entry per ColorItems element, and exclude keys add the
            // IsExcludedItem flag. Unknown keys are ignored. For example, a tooltip with key
            // upper_color and two color items adds two upper_color entries.
            var attributes = new List<HighScoreAttribute>();
            try
            {
                PeopleAlarmEventItem peopleAlarmEventItem = GetDetailPeopleAlarmItem(alarmItemViewModel.MatchingListId);

                if (peopleAlarmEventItem != null && peopleAlarmEventItem.ItemContentTooltips != null)
                {
                    // A tooltip whose Attributes is null throws. The catch then empties the list,
                    // discarding entries already built from earlier tooltips.
                    foreach (DetailPeopleMatchingItem itemContentToolTip in peopleAlarmEventItem.ItemContentTooltips)
                    {
                        foreach (var item in itemContentToolTip.Attributes)
                        {
                            switch (item)
                            {
                                case "gender":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "age":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "hair_style":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "hair_color":
                                    if (itemContentToolTip.ColorItems != null)
                                    {
                                        foreach (ColorContentItem i in itemContentToolTip.ColorItems)
                                            ConvertToHighScoreAttribute(ref attributes, item, i.ColorName);
                                    }
                                    break;
                                case "exclude_hair_color":
                                    SetExcludeColorAttribute(ref attributes, item, itemContentToolTip.IsExcludedItem);
                                    break;
                                case "hat":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "upper_garment":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "upper_color":
                                    if (itemContentToolTip.ColorItems != null)
                                    {
                                        foreach (ColorContentItem i in itemContentToolTip.ColorItems)
                                        {
                                            ConvertToHighScoreAttribute(ref attributes, item, i.ColorName);
                                        }
                                    }
                                    break;
                                case "exclude_upper_color":
                                    SetExcludeColorAttribute(ref attributes, item, itemContentToolTip.IsExcludedItem);
                                    break;
                                case "lower_garment":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "lower_color":
                                    if (itemContentToolTip.ColorItems != null)
                                    {
                                        foreach (ColorContentItem i in itemContentToolTip.ColorItems)
                                            ConvertToHighScoreAttribute(ref attributes, item, i.ColorName);
                                    }
                                    break;
                                case "bag":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "bag_color":
                                    if (itemContentToolTip.ColorItems != null)
                                    {
                                        foreach (ColorContentItem i in itemContentToolTip.ColorItems)
                                        {
                                            ConvertToHighScoreAttribute(ref attributes, item, i.ColorName);
                                        }
                                    }
                                    break;
                                case "exclude_bag_color_select":
                                    SetExcludeColorAttribute(ref attributes, item, itemContentToolTip.IsExcludedItem);
                                    break;
                                case "shoes_color":
                                    if (itemContentToolTip.ColorItems != null)
                                    {
                                        foreach (ColorContentItem i in itemContentToolTip.ColorItems)
                                            ConvertToHighScoreAttribute(ref attributes, item, i.ColorName);
                                    }
                                    break;
                                case "exclude_shoes_color_select":
                                    SetExcludeColorAttribute(ref attributes, item, itemContentToolTip.IsExcludedItem);
                                    break;
                                case "sunglasses":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "beard":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                                case "face_mask":
                                    ConvertToHighScoreAttribute(ref attributes, item, itemContentToolTip.Content);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                // Clearing on failure means callers get either the complete list or an empty one,
                // never a partial list.
                attributes.Clear();
            }

            return attributes;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False", capitalised, unlike the lower-case tokens of the
        /// other attributes.
        /// </summary>
        private void SetExcludeColorAttribute(ref List<HighScoreAttribute> attributes, string type, bool excludeValue)
        {
            attributes.Add(new HighScoreAttribute { AttributeItem = type, AttributeValue = excludeValue.ToString() });
        }

        /// <summary>
        /// Settings the registration button and set visible for all type alarm
        /// </summary>
        /// <param name="watchlistType">Type of the watchlist.</param>
        /// <param name="alarmItem">The alarm item.</param>
        /// <returns></returns>
        private bool SettingRegistrationButton(Constants.PermissionWatchlistType watchlistType, AlarmItemViewModel alarmItem)
        {
            // Returns true only when a subscriber grants permission for the watchlist type and the
            // alarm's event type matches it, compared as lower-cased names. The LPR, OCR and
            // container types also need a non-empty PlateNumber. For example, LPRWatchlist with
            // permission for an LPR alarm with an empty plate gives false.
            bool isRegistration = false;

            bool hasPermission = false;
            // With no subscriber, hasPermission stays false and the method returns false for every
            // type.
            OnHandleValidPermissionWatchlist?.Invoke(watchlistType, ref hasPermission);
            if (hasPermission)
            {
                switch (watchlistType)
                {

                    case Constants.PermissionWatchlistType.FaceWatchlist:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.Face.ToString().ToLower()))
                            isRegistration = true;
                        break;

                    case Constants.PermissionWatchlistType.PeopleWatchlist:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.People.ToString().ToLower()))
                            isRegistration = true;
                        break;

                    case Constants.PermissionWatchlistType.VehicleWatchlist:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.Vehicle.ToString().ToLower()))
                            isRegistration = true;
                        break;

                    case Constants.PermissionWatchlistType.LPRWatchlist:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.LPR.ToString().ToLower()))
                            isRegistration = true;

                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            isRegistration = false;
                        break;

                    case Constants.PermissionWatchlistType.OCRWatchList:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.Genesis.ToString().ToLower()))
                            isRegistration = true;

                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            isRegistration = false;
                        break;

                    case Constants.PermissionWatchlistType.ContainerWatchlist:
                        if (alarmItem.EventType.ToString().ToLower().Equals(Constants.SystemType.Container.ToString().ToLower()))
                            isRegistration = true;

                        if (string.IsNullOrEmpty(alarmItem.PlateNumber))
                            isRegistration = false;
                        break;
                }
            }

            return isRegistration;
        }

        /// <summary>
        /// Open popup detail button
        /// </summary>
        public void OpenDetailAlarmItem(AlarmItemViewModel newAlarmItem, Constants.EventMonitorTabSelected selectedTab, DataGrid dataGridParent, Grid playbackPanel)
        {
            // Order matters here. The item and tab must be stored before SettingDetailAlarmItem,
            // which reads both, and the height it computes is then passed to the analysis handler.
            try
            {
                // Case don't config camera, only show message
                if (newAlarmItem.CameraInfo == null)
                {
                    // Returns before AlarmItemSelected is changed, so any previously open detail
                    // stays selected.
                    MessageBoxHub.ShowBasicDialog(Resources.CameraNotConfigMessage, string.Empty, Constants.MessageLayoutType.OKLayout);

                    return;
                }
                // Set current alarm item
                AlarmItemSelected = newAlarmItem;
                // Reset current if change tab
                AlarmItemSelected.IsSelect = true;

                double analyisActualHeight = 0;
                _SelectedTab = selectedTab;
                SettingDetailAlarmItem(AlarmItemSelected, ref analyisActualHeight);

                // FreeText alarms take their likelihood from Sublikelihood as a percent, so 85
                // becomes 0.85. If the response or its body is missing, the whole response is
                // replaced by a new one with an empty body before the likelihood is set.
                if (AlarmItemSelected.EventType == Constants.SystemType.FreeText)
                {
                    if (AlarmItemSelected.ThumbnailResponseData != null
                        && AlarmItemSelected.ThumbnailResponseData.ResultBody != null)
                        AlarmItemSelected.ThumbnailResponseData.ResultBody.Likelihood = AlarmItemSelected.Sublikelihood / 100d;
                    else
                    {
                        AlarmItemSelected.ThumbnailResponseData = new ThumbnailResponse()
                        {
                            ResultBody = new DetectInfoThumbnailResponse()
                        };
                        AlarmItemSelected.ThumbnailResponseData.ResultBody.Likelihood = AlarmItemSelected.Sublikelihood / 100d;
                    }
                }

                if (AlarmItemSelected.CameraInfo != null)
                {
                    // The grid's layout is invalidated and updated synchronously before the
                    // handlers below are invoked.
                    dataGridParent.InvalidateArrange();
                    dataGridParent.InvalidateMeasure();
                    dataGridParent.InvalidateVisual();
                    dataGridParent.UpdateLayout();
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        int seconds = DraroDexFactory.CurrentUser.StartPlaybackTime;
                        DateTime startTime = AlarmItemSelected.DateItem.AddSeconds(-1 * seconds);
                        DateTime endTime = AlarmItemSelected.DateItem.AddSeconds(0);
                        int aiObjectId = AlarmItemSelected.GraphicsObjectID;

                    }), System.Windows.Threading.DispatcherPriority.Send);

                    // Dispatcher.Invoke with Send priority runs the handler on the UI thread and
                    // waits until it returns.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        LoadAnalysisInformationEventHandler?.Invoke(this, analyisActualHeight, selectedTab);
                    }), System.Windows.Threading.DispatcherPriority.Send);

                    // set viewed
                    if (Resources.AlarmStatusNew.Equals(AlarmItemSelected.Status))
                    {
                        // Only alarms whose Status equals the new-status resource text are marked
                        // "viewed". Invoke still waits for this Background-priority call to
                        // complete.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            AlarmItemSelected.UpdateAlarm("viewed");
                        },
                        System.Windows.Threading.DispatcherPriority.Background);
                    }


                    // The playback panel's bindings resolve against the selected alarm item.
                    playbackPanel.DataContext = AlarmItemSelected;

                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }
        /// <summary>
        /// Save image detection by click menu button
        /// </summary>
        /// <param name="alarmItem"></param>
        public void SaveThumbnailFromMenu(AlarmItemViewModel alarmItem)
        {

            // Does nothing without an item or a detection bitmap.
            if (alarmItem == null || alarmItem.BitmapDetection == null)
            {
                return;
            }

            // Generate file name and save the image.
            Utilities.SaveImage(alarmItem.DateItem, alarmItem.BitmapDetection);
        }

        /// <summary>
        /// Export video clip from here 
        /// </summary>
        /// <param name="alarmItem"></param>
        public void ExportVideoPlayerFromMenu(AlarmItemViewModel alarmItem)
        {
            if (alarmItem == null || alarmItem.CameraInfo == null) return;

            List<int> cameraIDs = new List<int>();
            // Convert.ToInt32 throws for non-numeric text, and a null id converts to 0. An id of
            // zero or less leaves the list empty, so nothing is raised.
            int cameraId = Convert.ToInt32(alarmItem.CameraInfo.CameraID);

            if (cameraId > 0)
            {
                cameraIDs.Add(cameraId);
            }
            if (cameraIDs.Count < 1) return;

            //add 5s to set time ifor export and preview of alarm.
            DateTime startTime = alarmItem.DateItem;
            // For example, an alarm at 10:00:00 exports the clip from 10:00:00 to 10:00:05.
            DateTime endTime = alarmItem.DateItem.AddSeconds(5);
            OnHandleExportVideoClip?.Invoke(cameraIDs, startTime, endTime);

        }

        /// <summary>
        /// Used only outside the live event tab. It is true when the thumbnail body reports
        /// UpperBody as "yes" in any letter case; a missing response, body or value gives false.
        /// </summary>
        private bool SettingPeopleSearchAttributeButton(Domain.Response.ThumbnailResponse.ThumbnailResponse thumbnailResponse)
        {
            bool visibility = thumbnailResponse != null && thumbnailResponse.ResultBody != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.UpperBody)
                && thumbnailResponse.ResultBody.UpperBody.ToLower().Equals("yes");
            return visibility;
        }
    }
}
