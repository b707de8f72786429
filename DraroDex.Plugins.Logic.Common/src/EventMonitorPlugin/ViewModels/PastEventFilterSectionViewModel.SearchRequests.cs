/*
 * Builds and runs past-event alarm searches for the event monitor's filter panel.
 * InitializeSearchAlarmTask drives a search. It resets per-search flags and puts the UI into a
 * searching state. It then awaits SearchAlarmRequestAsync, refreshes the timeline view and raises
 * session dialogs from flags read after the request. CreateAlarmSearchRequest fills one
 * AlarmSearchRequest per server: a sort order, a UTC date window, and one section per AI type that
 * has checked, supporting cameras on that server; per-type Create*SearchRequest helpers then add
 * that type's filter details. Camera lists come from CameraSearchModel and are only built in the
 * past-event tab; in the live tab they are empty.
 */
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Starts or continues a past-event search. With scrollFlag true, SetDisplayMode,
        /// GetCameraForTimeline and ChangedDisplayTimeLineMode are skipped, so the current display
        /// mode and timeline cameras are kept; with it false, they are rebuilt.
        /// _IsSearchScrollChanged is raised for the whole run and lowered after the request or the
        /// timeline refresh completes. Exceptions from any step are logged and swallowed, so the
        /// dialog checks after the try still run.
        /// </summary>
        private async Task InitializeSearchAlarmTask(CancellationToken token, bool scrollFlag = false)
        {
            _IsSearchScrollChanged = true;

            try
            {
                // When a cancel is pending the request is skipped, but the timeline block and the
                // dialogs below still run, and _IsSearchScrollChanged stays raised unless timeline
                // mode lowers it.
                if (!IsCancelRequestSearch)
                {
                    // These flags are cleared before the request, so the _ExceedMaxConnection
                    // check at the end of the method does not see a value left from an earlier
                    // run.
                    _ExceedSearchResultConfig = false;
                    _SessionExceedLimit = false;
                    _ExceedMaxConnection = false;
                    // The maximum result count is re-read from configuration on every run, so a
                    // changed setting takes effect on the next search.
                    this._NumberMaxResultConfig = Utilities.GetMaxResultSearchConfig();
                    // While the search runs, the search button shows the Cancel text, and
                    // IsSearching and IsLoadingDataPastEventTab mark the busy state.
                    this.SearchButtonName = Properties.Resources.Cancel;
                    this.IsFilterDataSearchChangedWhileSearching = false;
                    this.IsSearching = true;
                    // Reset before the request so that it only reflects errors raised during this
                    // search.
                    BaseClientApi.HasExceptionErrorRequest = false;
                    PastEventResultModel.IsDisplayLoadMoreButton = false;
                    IsLoadingDataPastEventTab = true;

                    // For a fresh search the display mode and the cameras shown on the timeline
                    // are set up before the request is sent.
                    if (!scrollFlag)
                    {
                        this.SetDisplayMode();
                        GetCameraForTimeline();
                    }
                    // Because of ConfigureAwait(false), the code after this await may run off the
                    // UI thread, which is why the later UI work goes through
                    // Application.Current.Dispatcher.
                    await this.SearchAlarmRequestAsync(token, scrollFlag).ConfigureAwait(false);
                    _IsSearchScrollChanged = false;
                }

                if (!scrollFlag)
                {
                    // This also runs for a fresh search whose request was skipped because a cancel
                    // was pending.
                    this.ChangedDisplayTimeLineMode();
                }

                // In timeline mode the load-more button is hidden and the timeline alarms are
                // built, even when the request above was skipped.
                if (PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine)
                {
                    //Reset
                    this.PastEventResultModel.IsDisplayLoadMoreButton = false;
                    // The dispatcher call is awaited, so _IsSearchScrollChanged is lowered only
                    // after GetPastEventTimelineAlarm has finished on the UI thread.
                    await Application.Current.Dispatcher.InvokeAsync(() => {
                        this.GetPastEventTimelineAlarm(scrollFlag);
                    });
                    _IsSearchScrollChanged = false;
                }
            }
            catch(Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            // The session timeout dialog is shown only for scroll loads, and only when
            // _SessionExpiredTime is set.
            if (scrollFlag && _SessionExpiredTime)
            {
                await Application.Current.Dispatcher.InvokeAsync(() => {
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.SearchSessionTimeOut, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null);
                });
            }


            // This dialog is shown on the UI thread, since the current thread may not be the UI
            // thread after the ConfigureAwait(false) above.
            if (_ExceedMaxConnection)
            {
                await Application.Current.Dispatcher.InvokeAsync(() => {
                    MessageBoxHub.ShowDialog(Properties.Resources.SessionExceedLimitMessage, string.Empty, Constants.MessageLayoutType.OKLayout, Properties.Resources.SessionExceedLimitMessage2, true);
                });
            }
        }

        /// <summary>
        /// Returns false only when all ten models in the first check are null; the Anomaly, Custom
        /// and FreeText models are not part of that check. Past that guard, it returns true when
        /// any of the thirteen models has IsOnFilter set, or when IsAllFilterOff reports that none
        /// is set. This class's IsAllFilterOff negates the same thirteen checks, so with it the
        /// result is true either way, and only an override of IsAllFilterOff can make it false.
        /// </summary>
        public bool IsSearchAIAlarm()
        {
            if (FacePastEventModel == null
                && PeoplePastEventModel == null
                && VehiclePastEventModel == null
                && AIVMDPastEventModel == null
                && SoundPastEventModel == null
                && OtherPastEventModel == null
                && LPRPastEventModel == null
                && OCRPastEventModel == null
                && ContainerPastEventModel == null
                && OccupancyPastEventModel == null)
            {
                return false;
            }

            return FacePastEventModel != null && FacePastEventModel.IsOnFilter
                || PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter
                || VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter
                || AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter
                || SoundPastEventModel != null && SoundPastEventModel.IsOnFilter
                || OtherPastEventModel != null && OtherPastEventModel.IsOnFilter
                || AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter
                || LPRPastEventModel != null && LPRPastEventModel.IsOnFilter
                || CustomPastEventModel != null && CustomPastEventModel.IsOnFilter
                || OCRPastEventModel != null && OCRPastEventModel.IsOnFilter
                || ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter
                || OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter
                || FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter
                || IsAllFilterOff();
        }

        /// <summary>
        /// True when no filter model is both non-null and switched on; a null model counts as off.
        /// It tests the same thirteen models as IsSearchAIAlarm, in a different order.
        /// </summary>
        protected virtual bool IsAllFilterOff()
        {
            return !(FacePastEventModel != null && FacePastEventModel.IsOnFilter
                || PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter
                || VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter
                || AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter
                || SoundPastEventModel != null && SoundPastEventModel.IsOnFilter
                || OtherPastEventModel != null && OtherPastEventModel.IsOnFilter
                || AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter
                || LPRPastEventModel != null && LPRPastEventModel.IsOnFilter
                || CustomPastEventModel != null && CustomPastEventModel.IsOnFilter
                || ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter
                || OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter
                || FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter
                || OCRPastEventModel != null && OCRPastEventModel.IsOnFilter);
        }

        /// <summary>
        /// Returns true only in the past-event tab, for a server whose name matches and whose
        /// IsServerChecked is not false, and only if IsValidServerHasCameraSuportForSection accepts
        /// that server. The live tab, a missing camera model or server list, a name with no match,
        /// and any exception (which is logged) all give false.
        /// </summary>
        protected bool HasCameraChecked(string serverName)
        {
            try
            {
                switch (SelectedTab)
                {
                    case Constants.EventMonitorTabSelected.LiveEventTab:
                        break;
                    case Constants.EventMonitorTabSelected.PastEventTab:
                        if (this.CameraSearchModel == null || this.CameraSearchModel.Servers == null)
                        {
                            return false;
                        }

                        // Equals is called on each server's ServerName, so a server with a null
                        // name throws, and the catch turns that into false.
                        if (CameraSearchModel.Servers.Any(s => s.ServerName.Equals(serverName) && s.IsServerChecked != false))
                        {
                            return IsValidServerHasCameraSuportForSection(serverName);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return false;
        }

        /// <summary>
        /// When no section filter in GetFilterControlStatus is on, any server qualifies and this
        /// returns true. Otherwise the server qualifies as soon as one active section type has at
        /// least one checked, supporting camera on it. For example, with Face and LPR on, a server
        /// with no Face camera but one LPR camera returns true on the LPR entry.
        /// </summary>
        public bool IsValidServerHasCameraSuportForSection(string servername)
        {
            Dictionary<Constants.SystemType, bool> filterControl = GetFilterControlStatus();
            if (!filterControl.Any(a => a.Value))
                return true;
            else
            {
                foreach (KeyValuePair<Constants.SystemType, bool> keyValuePair in filterControl)
                {
                    if (keyValuePair.Value)
                    {
                        List<Domain.Request.Models.CameraSectionItem> lst = this.CreateCameraSearchRequest(keyValuePair.Key, servername);
                        if (lst.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the checked cameras on the named server that support systemType, as camera and
        /// server id pairs. Matching uses the lowercased enum name: SystemType.LPR becomes "lpr",
        /// which must equal an entry's SupportedValue and also appear in the camera's
        /// SupportedApps. A camera is added only when that entry exists, its IsSupportedAppChecked
        /// is not false, and camera.IsChecked is true rather than false or null. If several servers
        /// share the name, cameras from each of them are added.
        /// </summary>
        private List<Domain.Request.Models.CameraSectionItem> CreateCameraSearchRequest(Constants.SystemType systemType, string serverName)
        {
            List<Domain.Request.Models.CameraSectionItem> items = new List<Domain.Request.Models.CameraSectionItem>();
            SupportedCameraModel sectionValue = null;

            switch (SelectedTab)
            {
                case Constants.EventMonitorTabSelected.LiveEventTab:
                    break;
                case Constants.EventMonitorTabSelected.PastEventTab:
                    if (this.CameraSearchModel == null || this.CameraSearchModel.Servers == null)
                    {
                        return items;
                    }
                    // The supported-app entry is looked up once per call; if no entry matches, the
                    // loop below adds no cameras.
                    sectionValue = CameraSearchModel.SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(systemType.ToString().ToLower()));
                    foreach (ServerViewModel server in CameraSearchModel.Servers)
                    {
                        if (server.ServerName != serverName)
                            continue;

                        foreach (CameraViewModel camera in server.CameraInfo)
                        {
                            if (sectionValue != null && !sectionValue.IsSupportedAppChecked.Equals(false) && camera.IsChecked == true && camera.SupportedApps.Contains(systemType.ToString().ToLower()))
                            {
                                items.Add(new Domain.Request.Models.CameraSectionItem
                                {
                                    CameraId = camera.CameraId,
                                    ServerId = camera.ServerId
                                });
                            }
                        }
                    }
                    break;
            }

            return items;
        }

        /// <summary>
        /// Fills the request for one server. Sections are created only when the server has cameras
        /// for them; isValidate adds every such section, and so does having no filter switched on.
        /// Section details are filled afterwards, and only in the past-event tab.
        /// </summary>
        protected void CreateAlarmSearchRequest(ref AlarmSearchRequest request, bool isValidate, string serverName)
        {
            // Ascending order is used only in timeline mode with exactly one active past-event
            // filter. Every other case, including timeline mode with two active filters, sorts
            // newest first.
            var issubTimeSeach = (PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine);
            var filterItemCount = GetFilterControlStatusPastEvent().Where(x => x.Value).Count();
            if (issubTimeSeach && filterItemCount == 1)
            {
                request.Sort = new SortData
                {
                    SortItem = "shot-date-time",
                    SortType = "asc"
                };
            }
            else
            {
                request.Sort = new SortData
                {
                    SortItem = "shot-date-time",
                    SortType = "desc"
                };
            }
            // After the search button has been used, the window is either the user's explicit
            // range or a quick range from SelectedTimeRange up to now. Otherwise it is the last 30
            // days up to now. Every bound is converted to UTC and formatted as "yyyy-MM-dd
            // HH:mm:ss" with the invariant culture, so neither the local time zone nor the UI
            // culture changes the text that is sent.
            if (this._IsSearchButtonClicked)
            {
                if (!this.IsQuickSearchDate)
                {
                    request.DateFrom = SearchTimePastEventModel.DateFrom.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    request.DateTo = SearchTimePastEventModel.DateTo.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                else
                {
                    request.DateFrom = Utilities.GetStartDateByTimeRange(this.SelectedTimeRange).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    request.DateTo = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                request.DateFrom = DateTime.Now.AddDays(-30).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                request.DateTo = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            // True when none of these twelve models is switched on; OtherPastEventModel is not
            // part of this check. In that case every type that has supporting cameras gets a
            // section, as if all types were selected.
            bool isNotSelectAnyButtom = !(FacePastEventModel != null && FacePastEventModel.IsOnFilter
                 || PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter
                 || VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter
                 || AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter
                 || SoundPastEventModel != null && SoundPastEventModel.IsOnFilter
                 || CustomPastEventModel != null && CustomPastEventModel.IsOnFilter
                 || LPRPastEventModel != null && LPRPastEventModel.IsOnFilter
                 || AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter
                 || OCRPastEventModel != null && OCRPastEventModel.IsOnFilter
                 || ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter
                 || OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter
                 || FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter);

            //Face
            List<Domain.Request.Models.CameraSectionItem> items = this.CreateCameraSearchRequest(Constants.SystemType.Face, serverName);
            // Each block below follows the same rule: a section is created when the server has at
            // least one camera for that type, and the type's filter is on, isValidate is set, or
            // nothing is selected. items is reassigned from a fresh call before each block, so no
            // two sections share a list.
            if (items.Count > 0
                && (FacePastEventModel != null && FacePastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionFace = new SectionFaceAlarmRequest();
                request.SectionFace.Cameras = items;
            }
            //People
            items = this.CreateCameraSearchRequest(Constants.SystemType.People, serverName);
            if (items.Count > 0
                && (PeoplePastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionPeople = new SectionPeopleAlarmRequest();
                request.SectionPeople.Cameras = items;
            }
            //Vehicle
            items = this.CreateCameraSearchRequest(Constants.SystemType.Vehicle, serverName);
            if (items.Count > 0
                && (VehiclePastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionVehicle = new SectionVehicleAlarmRequest();
                request.SectionVehicle.Cameras = items;
            }
            //LPR
            items = CreateCameraSearchRequest(Constants.SystemType.LPR, serverName);
            if (items.Count > 0 && (LPRPastEventModel != null && LPRPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionLPR = new SectionLPRAlarmRequest();
                request.SectionLPR.Cameras = items;
            }
            //AIVMD
            items = this.CreateCameraSearchRequest(Constants.SystemType.Aivmd, serverName);
            if (items.Count > 0
                && (AIVMDPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionAIVMD = new SectionAIVmdAlarmRequest();
                request.SectionAIVMD.Cameras = items;
            }
            //Sound
            items = this.CreateCameraSearchRequest(Constants.SystemType.Sound, serverName);
            if (items.Count > 0
                && (SoundPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionSound = new SectionSoundAlarmRequest();
                request.SectionSound.Cameras = items;
            }

            //Anomaly
            items = this.CreateCameraSearchRequest(Constants.SystemType.Anomaly, serverName);
            if (items.Count > 0
                && (AnomalyPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionAnomaly = new SectionAnomalyAlarmRequest();
                request.SectionAnomaly.Cameras = items;
            }
            
            //Custom
            items = this.CreateCameraSearchRequest(Constants.SystemType.Custom, serverName);
            if (items.Count > 0
                && (CustomPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionCustom = new SectionCustomAlarmRequest();
                request.SectionCustom.Cameras = items;
            }
            //OCR
            items = this.CreateCameraSearchRequest(Constants.SystemType.Genesis, serverName);
            // The OCR section takes its cameras from the Genesis system type.
            if (items.Count > 0
                && (OCRPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
                request.SectionOCR = new SectionOCRAlarmRequest() { Cameras = items };

            //container
            items = this.CreateCameraSearchRequest(Constants.SystemType.Container, serverName);
            if (items.Count > 0
                && (ContainerPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
                request.SectionContainer = new SectionContainerAlarmRequest() { Cameras = items };

            //occupancy
            var occupancyItems = this.CreateCameraSearchRequest(Constants.SystemType.Occupancy, serverName);
            // Occupancy uses the same camera lookup as the other types, keyed on
            // SystemType.Occupancy, and its section type comes from Cod.Request.
            if (occupancyItems.Any() && (OccupancyPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
                request.SectionOccupancy = new Cod.Request.SectionOccupancyAlarmRequest() { Cameras = occupancyItems };

            //freetext
            items = this.CreateCameraSearchRequest(Constants.SystemType.FreeText, serverName);
            if (items.Count > 0
                && (FreeTextPastEventModel.IsOnFilter || isValidate || isNotSelectAnyButtom))
            {
                request.SectionAIFreeText = new SectionAIFreeTextAlarmRequest();
                request.SectionAIFreeText.Cameras = items;
            }

            // Outside the past-event tab the camera lookups return empty lists, so no sections
            // exist at this point and nothing is left to fill.
            if (SelectedTab != Constants.EventMonitorTabSelected.PastEventTab)
                return;
            // Detail helpers run only for the sections created above. The Face, People, Occupancy
            // and FreeText helpers here add nothing when their own filter is off, so those
            // sections, when added through isValidate or an empty selection, carry cameras only.
            // Anomaly has no detail step.
            if (request.SectionFace != null)
                this.CreateFaceSearchRequest(request.SectionFace);
            if (request.SectionPeople != null)
                this.CreatePeopleSearchRequest(request.SectionPeople);
            if (request.SectionVehicle != null)
                this.CreateVehicleSearchRequest(request.SectionVehicle);
            if (request.SectionAIVMD != null)
                this.CreateAIVMDSearchRequest(request.SectionAIVMD);
            if (request.SectionSound != null)
                this.CreateSoundSearchRequest(request.SectionSound);
            if (request.SectionCustom != null)
                this.CreateCustomSearchRequest(request.SectionCustom);
            if (request.SectionLPR != null)
                this.CreateLPRSearchRequest(request.SectionLPR);
            if (request.SectionOCR != null)
                this.CreateOCRSearchRequest(request.SectionOCR);
            if (request.SectionContainer != null)
                this.CreateContainerSearchRequest(request.SectionContainer);
            if (request.SectionOccupancy != null)
                this.CreateOccupancySearchRequest(request.SectionOccupancy);
            if (request.SectionAIFreeText != null)
                this.CreateFreeTextSearchRequest(request.SectionAIFreeText);
        }

        /// <summary>
        /// Lists the checked cameras on the named server that suit occupancy counting, judged by
        /// their Capability strings rather than SupportedApps. The peoplecount entry of
        /// SupportedCameraList must exist and must not be unchecked; otherwise the list is empty.
        /// </summary>
        private List<Domain.Request.Models.CameraSectionItem> CreateCameraSearchRequestOccupancy(string serverName)
        {
            if (this.CameraSearchModel == null || this.CameraSearchModel.Servers == null)
            {
                return new List<Domain.Request.Models.CameraSectionItem>();
            }

            var typePeopleCount = Constants.SystemType.PeopleCount.ToString().ToLower();
            var typePeopleAreaCount = Constants.SystemType.PeopleAreaCount.ToString().ToLower();
            var typeVehicleCount = Constants.SystemType.VehicleCount.ToString().ToLower();
            // Compared as a literal lowercase string, in the same way as the enum-derived names
            // above.
            var typePeopleCount360 = "360peoplecount";

            var sectionValue = CameraSearchModel.SupportedCameraList?.FirstOrDefault(a => a.SupportedValue.Equals(typePeopleCount));

            if (sectionValue == null || sectionValue.IsSupportedAppChecked.Equals(false))
            {
                return new List<Domain.Request.Models.CameraSectionItem>();

            }

            return CameraSearchModel.Servers.
                    Where(s => s.ServerName == serverName).
                    SelectMany(s => s.CameraInfo).
                    Where(cam =>
                    {
                        var isCameraChecked = cam.IsChecked.Value;
                        // Capabilities are lowercased into a set, so matching ignores case:
                        // "PeopleCount" and "peoplecount" are the same entry.
                        var capabilities = new HashSet<string>(cam.Capability.Select(c => c.ToLower()));
                        var isSupported = capabilities.Contains(typePeopleCount);
                        var isAreaSupported = capabilities.Contains(typePeopleAreaCount);
                        var isVehicleCount = capabilities.Contains(typeVehicleCount);
                        var isPeopleCount360 = capabilities.Contains(typePeopleCount360);
                        // Four capability combinations are accepted: people count with 360 and
                        // neither area nor vehicle count; people count, vehicle count and 360
                        // without area; people count, vehicle count and area without 360; or area
                        // count alone. For example, {PeopleCount, 360PeopleCount} passes by the
                        // first case, while PeopleCount alone, or all four together, matches no
                        // case and is dropped.
                        return isCameraChecked && ((isSupported && isPeopleCount360 && !(isAreaSupported || isVehicleCount)) ||
                                                   (isSupported && isVehicleCount && isPeopleCount360 && !isAreaSupported) ||
                                                   (isSupported && isVehicleCount && isAreaSupported && !isPeopleCount360) ||
                                                   (isAreaSupported && !(isSupported || isVehicleCount || isPeopleCount360)));
                    }).
                    Select(cam => new Domain.Request.Models.CameraSectionItem
                    {
                        CameraId = cam.CameraId,
                        ServerId = cam.ServerId
                    }).
                    ToList();

        }

        /// <summary>
        /// Marks the section as an occupancy alarm only when the occupancy filter is on; its
        /// cameras were already set by the caller.
        /// </summary>
        private void CreateOccupancySearchRequest(Cod.Request.SectionOccupancyAlarmRequest request)
        {
            if (OccupancyPastEventModel == null || !OccupancyPastEventModel.IsOnFilter)
            {
                return;
            }
            request.AlarmType = "occupancy";

        }

        /// <summary>
        /// Copies the free-text model's checked items into the request. A FreeText item sets
        /// AlarmType, and if several are checked the last one wins; ObjectType and SubObjectType
        /// items are gathered into lists. Each field is written only when something was found, so
        /// an empty selection leaves the request's existing values in place. Items of other alarm
        /// types are ignored, and exceptions are logged and swallowed.
        /// </summary>
        private void CreateFreeTextSearchRequest(SectionAIFreeTextAlarmRequest request)
        {
            try
            {
                if (FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter && FreeTextPastEventModel.AlarmEventList != null)
                {
                    var masterItem = string.Empty;
                    List<string> objectType = new List<string>();
                    List<string> subObjectType = new List<string>();
                    foreach (AlarmEventItem item in FreeTextPastEventModel.AlarmEventList)
                    {
                        if (item.IsCheckedEvent)
                        {
                            switch (item.AlarmType)
                            {
                                case Constants.SystemType.FreeText:
                                    masterItem = item.EventItemValue;
                                    break;
                                case Constants.SystemType.ObjectType:
                                    objectType.Add(item.EventItemValue);
                                    break;
                                case Constants.SystemType.SubObjectType:
                                    subObjectType.Add(item.EventItemValue);
                                    break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(masterItem))
                    {
                        request.AlarmType = masterItem;
                    }
                    if (objectType != null && objectType.Any())
                    {
                        request.ObjectType = objectType;
                    }

                    if (subObjectType != null && subObjectType.Any())
                    {
                        request.SubObjectType = subObjectType;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets AlarmType to "listed-alarm", then narrows the search by the face control's selected
        /// tab: tab 0 sends the watchlist's single MatchingListId, and tab 1 sends the values of
        /// the checked items as categories. Any other index, including -1 if
        /// GetFaceControlTabSelected leaves the start value unchanged, sends the alarm type with no
        /// list id and no categories.
        /// </summary>
        private void CreateFaceSearchRequest(SectionFaceAlarmRequest request)
        {
            try
            {
                if (FacePastEventModel == null || !FacePastEventModel.IsOnFilter)
                {
                    return;
                }

                request.AlarmType = "listed-alarm";

                int faceTabSelected = -1;
                this.GetFaceControlTabSelected(ref faceTabSelected);

                switch (faceTabSelected)
                {
                    case 0:
                        if (FacePastEventModel.WatchlistItem != null && !string.IsNullOrEmpty(FacePastEventModel.WatchlistItem.MatchingListId))
                        {
                            request.MatchingListID = FacePastEventModel.WatchlistItem.MatchingListId;
                        }
                        break;
                    case 1:
                        List<string> cats = new List<string>();
                        foreach (AlarmEventItem item in FacePastEventModel.AlarmEventList)
                        {
                            if (item.IsCheckedEvent)
                            {
                                cats.Add(item.EventItemValue);
                            }
                        }

                        if (cats != null && cats.Count > 0)
                        {
                            request.Categories = cats;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Does nothing when the people filter is off or its event list is null, so AlarmType is
        /// not set in either case. Otherwise the request becomes a "listed-alarm" search over the
        /// MatchingListId of every checked item; with none checked, MatchingListID keeps its
        /// previous value. Unlike the face request, this field takes a list of ids. Exceptions are
        /// logged and swallowed.
        /// </summary>
        private void CreatePeopleSearchRequest(SectionPeopleAlarmRequest request)
        {
            try
            {
                if (PeoplePastEventModel == null || !PeoplePastEventModel.IsOnFilter)
                {
                    return;
                }

                if (PeoplePastEventModel.AlarmEventList == null)
                {
                    return;
                }

                request.AlarmType = "listed-alarm";

                List<string> matchingListIds = new List<string>();
                foreach (AlarmEventItem item in PeoplePastEventModel.AlarmEventList)
                {
                    if (item.IsCheckedEvent)
                        matchingListIds.Add(item.MatchingListId);
                }
                if (matchingListIds != null && matchingListIds.Count > 0)
                {
                    request.MatchingListID = matchingListIds;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
