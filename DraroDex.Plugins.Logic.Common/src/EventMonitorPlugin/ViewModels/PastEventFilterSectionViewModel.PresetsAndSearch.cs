/*
 * Builds and restores past-event search presets and runs the past-event alarm search for
 * PastEventFilterSectionViewModel. SetPresetByPresetName snapshots the date range, checked cameras
 * and each section's filter state into an AlarmPresetData, and the AlarmSearchViewModel reaches
 * this and the filter-status check through the handlers wired in SetAlarmSearchViewModelEvent. A
 * search goes from SearchPastEvent through SearchAlarmPastEventTab, which either cancels a running
 * load or starts a new one, then saves the latest condition in the background and shows a result
 * message. Load-more and scroll paging reuse the same cancellation token and are gated by
 * ValidSearchAlarmItem. Each search path ends by queuing ReduceMemoryFootprint, and a five-second
 * DispatcherTimer hides the workspace popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmSearch;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
       
            #region Private method


            /// <summary>
            /// Builds the tooltip listing preset cameras, written into strTooltip by ref. When the
            /// camera tree is loaded it lists only cameras found in no server's CameraInfo,
            /// matching on both CameraID and ServerID. Otherwise it lists every camera, grouped by
            /// server. The tooltip stays empty when there is nothing to list or when an exception
            /// is thrown before the final assignment, and callers such as IsConfigurationHasChanged
            /// read an empty tooltip as "all cameras present".
            /// </summary>
            private void GetCameraTooltipOfPresetItem(List<CameraAlarmItemSelectPreset> cameras, ref string strTooltip)
            {
                // Cleared first so a stale value from the caller never survives a failed or empty
                // run.
                strTooltip = string.Empty;
                try
                {
                    var strCameraNotFoundTooltip = Properties.Resources.TheseCameraAreNotFoundToolTipMessage + Environment.NewLine;
                    var strCameraName = string.Empty;
                    var strServerName = string.Empty;
                    var strCameraNames = new List<string>();
                    if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                    {
                        // Each preset camera is searched across all servers, and the inner loop
                        // breaks at the first match.
                        foreach (var cameraItemPreset in cameras)
                        {
                            var isCameraFound = false;
                            foreach (var serverVM in CameraSearchModel.Servers)
                            {
                                var cameraFound = serverVM.CameraInfo.FirstOrDefault(a =>
                                    a.CameraId.Equals(cameraItemPreset.CameraID) &&
                                    a.ServerId.Equals(cameraItemPreset.ServerID));
                                if (cameraFound != null)
                                {
                                    isCameraFound = true;
                                    break;
                                }
                            }

                            if (isCameraFound == false)
                            {
                                // Server name and camera name are added as two separate entries
                                // per missing camera, so two missing cameras on one server join
                                // into "S1 CamA S1 CamB".
                                strCameraNames.Add(cameraItemPreset.ServerName);
                                strCameraNames.Add(cameraItemPreset.CameraName);
                            }
                        }
                    }
                    else
                    {
                        // With no camera tree to check against, every camera counts as not found.
                        // The cameras are grouped by ServerID so that each server contributes one
                        // name entry and one space-joined camera list.
                        var groupByServerId = cameras.GroupBy(a => a.ServerID).ToList();
                        if (groupByServerId != null)
                        {
                            foreach (var item in groupByServerId)
                            {
                                // Reset per group so camera names from one server do not carry
                                // into the next.
                                strCameraName = string.Empty;
                                var listItemByServerId = item.AsEnumerable().ToList();
                                if (listItemByServerId != null)
                                {
                                    foreach (var cameraItemPreset in listItemByServerId)
                                    {
                                        // Names are space-separated. For cameras A and B on server
                                        // S1 the group yields "A B".
                                        strCameraName += string.IsNullOrEmpty(strCameraName)
                                            ? cameraItemPreset.CameraName
                                            : string.Format(" {0}", cameraItemPreset.CameraName);
                                        // Overwritten on every camera, so the group's last camera
                                        // supplies the server name. All cameras in a group share a
                                        // ServerID, and the newline places the camera list on the
                                        // next line.
                                        strServerName = cameraItemPreset.ServerName + Environment.NewLine;
                                    }
                                }

                                strCameraNames.Add(strServerName);
                                strCameraNames.Add(strCameraName);
                            }
                        }
                    }

                    if (strCameraNames.Count > 0)
                    {
                        // The resource text already ends in a newline and one more is added, which
                        // leaves a blank line before the names. For the S1 example the names part
                        // is "S1" + newline + " A B" + newline.
                        strTooltip = string.Format("{0}{1}", strCameraNotFoundTooltip + Environment.NewLine,
                            string.Join(" ", strCameraNames.ToList()) + Environment.NewLine);
                    }
                }
                catch (Exception e)
                {
                    Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                }
            }
            /// <summary>
            /// Shows or hides the workspace popup message and drives its auto-close timer. A normal
            /// call restarts a five-second countdown. A call with IsStopShowAlert and a live timer
            /// tears the timer down. If IsStopShowAlert is passed while no timer exists, the else
            /// branch starts a fresh timer.
            /// </summary>
            public void SettingAlertWorkspace(bool isAlertSuccess, bool isOpenAlert, string message, bool IsStopShowAlert = false)
            {
                TextMessage = message;
                IsShowPopupMessage = isOpenAlert;
                // Invoked on every call, including the hide call from the timer tick.
                CallBack.SetPopupMessageWitdhCB();
                IsAlertSuccessfully = isAlertSuccess;
                if (IsStopShowAlert && _AlertWorkspaceTimer != null)
                {
                    // Unsubscribing before nulling the field keeps the discarded timer from
                    // calling back into this view model.
                    _AlertWorkspaceTimer.Tick -= AlertWorkspaceTimer_Tick;
                    _AlertWorkspaceTimer.Stop();
                    _AlertWorkspaceTimer = null;
                }
                else
                {
                    StartAlertWorkspaceTimer();
                }



            }
            /// <summary>
            /// Replaces any running timer, so each new message gets a full five seconds instead of
            /// the remainder of an earlier countdown. The old handler is removed first so a
            /// replaced timer cannot fire a second hide.
            /// </summary>
            private void StartAlertWorkspaceTimer()
            {
                if (_AlertWorkspaceTimer != null)
                {
                    _AlertWorkspaceTimer.Tick -= AlertWorkspaceTimer_Tick;
                    _AlertWorkspaceTimer.Stop();
                }
                // The parameterless DispatcherTimer binds to the calling thread's dispatcher, so
                // this should be called from the UI thread for the tick to run there.
                _AlertWorkspaceTimer = new DispatcherTimer();
                _AlertWorkspaceTimer.Tick += AlertWorkspaceTimer_Tick;
                _AlertWorkspaceTimer.Interval = new TimeSpan(0, 0, 5);
                _AlertWorkspaceTimer.Start();
            }
            /// <summary>
            /// Fires once: the hide call passes the stop flag, which stops the timer and clears the
            /// field.
            /// </summary>
            private void AlertWorkspaceTimer_Tick(object sender, EventArgs e)
            {
                SettingAlertWorkspace(false, false, string.Empty, true);
            }
            /// <summary>
            /// Returns false only when the preset has a missing-camera tooltip. An empty or null
            /// tooltip yields true.
            /// </summary>
            protected bool IsConfigurationHasChanged(AlarmPresetItemViewModel presetItem)
            {
                var hasChanged = true;
                if (!string.IsNullOrEmpty(presetItem.CameraNotFoundTooltip))
                    hasChanged = false;
                return hasChanged;
            }
            /// <summary>
            /// Snapshots the current filter UI into a new preset with a fresh GUID, so calling it
            /// twice with the same name gives two distinct presets. When isLastestSearchCondition
            /// is true, the date range and cameras are always captured even if the user has not
            /// opted to include them.
            /// </summary>
            protected AlarmPresetData SetPresetByPresetName(string presetName,bool isLastestSearchCondition)
            {
                var alarmPresetData = new AlarmPresetData
                {
                    PresetID = Guid.NewGuid().ToString(),
                    PresetName = presetName,
                    LatestSearchCondition=isLastestSearchCondition
                };

                if (AlarmSearchViewModel.IsIncludeDateTime || isLastestSearchCondition)
                {
                    // Inclusion is recorded as the string "yes", not a bool; the loading side must
                    // compare the same literal.
                    alarmPresetData.IncludeDatetime = "yes";
                    alarmPresetData.DateTimeAlarmPreset.DateFrom = SearchTimePastEventModel.DateFrom;
                    alarmPresetData.DateTimeAlarmPreset.DateTo = SearchTimePastEventModel.DateTo;
                }

                if (AlarmSearchViewModel.IsIncludeCameras || isLastestSearchCondition)
                {
                    alarmPresetData.IncludeCamera = "yes";
                    if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                    {
                        foreach (var serverVMTemp in CameraSearchModel.Servers)
                        {
                            foreach (var cameraItemTemp in serverVMTemp.CameraInfo)
                            {
                                // Only checked cameras are stored. IsChecked is a nullable bool
                                // read through .Value, so every camera item must hold a value here
                                // or this throws.
                                if (cameraItemTemp.IsChecked.Value)
                                {
                                    var tempItem = new CameraAlarmItemSelectPreset();
                                    tempItem.CameraID = cameraItemTemp.CameraId;
                                    tempItem.ServerID = cameraItemTemp.ServerId;
                                    tempItem.CameraName = cameraItemTemp.CameraName;
                                    // The server name comes from the parent server view model, not
                                    // the camera item, so the tooltip code can show it later
                                    // without the tree.
                                    tempItem.ServerName = serverVMTemp.ServerName;
                                    alarmPresetData.CameraAlarmSelectPreset.Add(tempItem);
                                }
                            }
                        }
                    }
                }

                // Visible records whether the section exists for this system at all, while TurnOn
                // records the user's switch. Each section writes its own criteria into the preset
                // only when its filter is on.
                alarmPresetData.FaceAlarmPreset.IsFilterControlVisible = FacePastEventModel != null;
                if (FacePastEventModel != null)
                {
                    alarmPresetData.FaceAlarmPreset.IsFilterControlTurnOn = FacePastEventModel.IsOnFilter;
                    if(FacePastEventModel.IsOnFilter)
                        FacePastEventModel.AddNewPresetAlarmFaceSearch(alarmPresetData);
                }

                alarmPresetData.PeopleAlarmPreset.IsFilterControlVisible = PeoplePastEventModel != null;
                if (PeoplePastEventModel != null)
                {
                    alarmPresetData.PeopleAlarmPreset.IsFilterControlTurnOn = PeoplePastEventModel.IsOnFilter;
                    if(PeoplePastEventModel.IsOnFilter)
                        PeoplePastEventModel.AddNewPresetAlarmPeopleSearch(alarmPresetData);
                }

                alarmPresetData.VehicleAlarmPreset.IsFilterControlVisible = VehiclePastEventModel != null;
                if (VehiclePastEventModel != null)
                {
                    alarmPresetData.VehicleAlarmPreset.IsFilterControlTurnOn = VehiclePastEventModel.IsOnFilter;
                    if(VehiclePastEventModel.IsOnFilter)
                        VehiclePastEventModel.AddNewPresetRegisteredVehicleSearch(alarmPresetData);
                }

                alarmPresetData.AIVMDAlarmPreset.IsFilterControlVisible = AIVMDPastEventModel != null;
                if (AIVMDPastEventModel != null)
                {
                    alarmPresetData.AIVMDAlarmPreset.IsFilterControlTurnOn = AIVMDPastEventModel.IsOnFilter;
                    if(AIVMDPastEventModel.IsOnFilter)
                        AIVMDPastEventModel.AddNewPresetAlarmAIVMDSearch(alarmPresetData);
                }
                alarmPresetData.SoundAlarmPreset.IsFilterControlVisible = SoundPastEventModel != null;
                if (SoundPastEventModel != null)
                {
                    alarmPresetData.SoundAlarmPreset.IsFilterControlTurnOn = SoundPastEventModel.IsOnFilter;
                    if(SoundPastEventModel.IsOnFilter)
                        SoundPastEventModel.AddNewPresetAlarmSoundSearch(alarmPresetData);

                }
                alarmPresetData.LPRAlarmPreset.IsFilterControlVisible = LPRPastEventModel != null;
                if (LPRPastEventModel != null)
                {
                    // For LPR, and likewise OCR and Container below, TurnOn is assigned only
                    // inside the IsOnFilter branch, so when the filter is off the flag keeps
                    // whatever default AlarmPresetData gives it.
                    if (LPRPastEventModel.IsOnFilter)
                    {
                        alarmPresetData.LPRAlarmPreset.IsFilterControlTurnOn = LPRPastEventModel.IsOnFilter;
                        LPRPastEventModel.AddNewPresetRegisteredLPRSearch(alarmPresetData);
                    }
                }
                alarmPresetData.CustomAlarmPreset.IsFilterControlVisible = CustomPastEventModel != null;
                if (CustomPastEventModel != null)
                {
                    alarmPresetData.CustomAlarmPreset.IsFilterControlTurnOn = CustomPastEventModel.IsOnFilter;
                    if(CustomPastEventModel.IsOnFilter)
                        CustomPastEventModel.AddNewPresetRegisteredCustomSearch(alarmPresetData);
                }
                alarmPresetData.AnomalyAlarmPreset.IsFilterControlVisible = AnomalyPastEventModel != null;
                // Anomaly and Occupancy store only the visible and on/off flags. No section
                // criteria are added for them.
                if (AnomalyPastEventModel != null)
                    alarmPresetData.AnomalyAlarmPreset.IsFilterControlTurnOn =
                        AnomalyPastEventModel.IsOnFilter;
                alarmPresetData.OCRAlarmPreset.IsFilterControlVisible = OCRPastEventModel != null;
                if (OCRPastEventModel != null)
                {
                    if (OCRPastEventModel.IsOnFilter)
                    {
                        alarmPresetData.OCRAlarmPreset.IsFilterControlTurnOn = OCRPastEventModel.IsOnFilter;
                        OCRPastEventModel.AddNewPresetRegisteredOCRSearch(alarmPresetData);
                    }
                }
                alarmPresetData.ContainerAlarmPreset.IsFilterControlVisible = ContainerPastEventModel != null;
                if (ContainerPastEventModel != null)
                {
                    if (ContainerPastEventModel.IsOnFilter)
                    {
                        alarmPresetData.ContainerAlarmPreset.IsFilterControlTurnOn =
                        ContainerPastEventModel.IsOnFilter;
                        ContainerPastEventModel.AddNewPresetRegisteredContainerSearch(alarmPresetData);
                    }
                       
                }
                alarmPresetData.OccupancyAlarmPreset.IsFilterControlVisible = OccupancyPastEventModel != null;
                if (OccupancyPastEventModel != null)
                    alarmPresetData.OccupancyAlarmPreset.IsFilterControlTurnOn =
                        OccupancyPastEventModel.IsOnFilter;

                alarmPresetData.AIFreeTextAlarmPreset.IsFilterControlVisible = FreeTextPastEventModel != null;
                if (FreeTextPastEventModel != null)
                {
                    alarmPresetData.AIFreeTextAlarmPreset.IsFilterControlTurnOn = FreeTextPastEventModel.IsOnFilter;
                    if(FreeTextPastEventModel.IsOnFilter)
                        FreeTextPastEventModel.AddNewPresetAlarmAIFreeTextSearch(ref alarmPresetData);
                  
                }

                return alarmPresetData;
            }

            /// <summary>
            /// Lets the AlarmSearchViewModel query filter status, save a preset and restore one
            /// through this view model. Since += adds another handler on each call, it should run
            /// once per AlarmSearchViewModel instance or every event fires its handler repeatedly.
            /// </summary>
            protected virtual void SetAlarmSearchViewModelEvent()
            {
                AlarmSearchViewModel.OnHandleGetStatusFilter += CheckStatusSaveFilter;
                AlarmSearchViewModel.OnHandleSetPresetItem += SetPresetForCurrentUser;
                AlarmSearchViewModel.OnHandleRestorePresetItem += RestorePresetByItem;

            }
            /// <summary>
            /// True when at least one existing section has its filter switched on. Absent sections
            /// count as off, so with no sections created it returns false.
            /// </summary>
            protected bool CheckStatusSaveFilter()
            {
                if ((FacePastEventModel != null && FacePastEventModel.IsOnFilter)
                    || (PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter)
                    || (VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter)
                    || (SoundPastEventModel != null && SoundPastEventModel.IsOnFilter)
                    || (AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter)
                    || (LPRPastEventModel != null && LPRPastEventModel.IsOnFilter)
                    || (ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter)
                    || (OCRPastEventModel != null && OCRPastEventModel.IsOnFilter)
                    || (AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter)
                    || (CustomPastEventModel != null && CustomPastEventModel.IsOnFilter)
                    || (OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter) 
                    || (OtherPastEventModel != null && OtherPastEventModel.IsOnFilter))
                    return true;
                return false;
            }

            /// <summary>
            /// Create event, binding data for tab event
            /// </summary>
            private void InitializeControlEventTab(List<AlarmType> systemAlarmTypes)
            {
                try
                {
                    // The guard tests the AlarmTypes property, not the systemAlarmTypes argument.
                    if (AlarmTypes == null)
                        return;
                    foreach (var systemAlarmType in systemAlarmTypes)
                    {
                        // Section keys are matched in lower case, and keys with no case are
                        // ignored. A null Section throws here, is logged below, and stops the loop
                        // for the remaining types.
                        switch (systemAlarmType.Section.ToLower())
                        {
                            case "face":
                                // Each section model is created only once and reused on later
                                // calls, while its Create methods run again on every call with the
                                // current alarm types.
                                if (_FacePastEventModel == null)
                                {
                                    _FacePastEventModel = new SectionFaceAlarmViewModel();
                                }
                                _FacePastEventModel.CreateCategoryTypeFaceAlarmEvent(systemAlarmType.AlarmTypes);
                                _FacePastEventModel.CreateFaceImageAlarmEvent();
                                break;
                            case "people":
                                if (_PeoplePastEventModel == null)
                                {
                                    _PeoplePastEventModel = new SectionPeopleAlarmViewModel();
                                }

                                _PeoplePastEventModel.CreatePeopleAlarmEvent();
                                break;
                            case "vehicle":
                                if (_VehiclePastEventModel == null)
                                {
                                    _VehiclePastEventModel = new SectionVehicleAlarmViewModel();
                                }
                                _VehiclePastEventModel.CreateVehicleAlarmEvent();
                                break;
                            case "freetext":
                                if (_FreeTextPastEventModel == null)
                                {
                                    _FreeTextPastEventModel = new SectionAIFreeTextViewModel();
                                }

                                _FreeTextPastEventModel.CreateAIFreeTextAlarmEvent(systemAlarmType.AlarmTypes,
                                    FreeTextObjects);
                                break;
                            case "lpr":
                                // LPR is checked and assigned through the LPRPastEventModel
                                // property, unlike the other sections, which use their backing
                                // fields.
                                if (LPRPastEventModel == null)
                                {
                                    LPRPastEventModel = new SectionLPRAlarmViewModel();
                                }

                                LPRPastEventModel.CreateLPRAlarmEvent();
                                break;
                            case "aivmd":
                                if (_AIVMDPastEventModel == null)
                                {
                                    _AIVMDPastEventModel = new SectionAIVMDAlarmViewModel();
                                }
                                _AIVMDPastEventModel.CreateAIVMDAlarmEvent(systemAlarmType.AlarmTypes, AIVMDObjects);
                                break;
                            case "sound":
                                if (_SoundPastEventModel == null)
                                {
                                    _SoundPastEventModel = new SectionSoundAlarmViewModel();
                                }
                                _SoundPastEventModel.CreateSoundAlarmEvent(systemAlarmType.AlarmTypes);
                                break;
                            case "anomaly":
                                // Anomaly, and the two occupancy keys below, only create the model
                                // and call no event setup.
                                if (_AnomalyPastEventModel == null)
                                    _AnomalyPastEventModel = new SectionAnomalyAlarmViewModel();
                                break;
                            case "custom":
                                if (_CustomPastEventModel == null)
                                    _CustomPastEventModel = new SectionCustomAlarmViewModel();
                                _CustomPastEventModel.CreateCustomAlarmEvent();
                                break;
                            // The "genesis" key creates the OCR section model.
                            case "genesis":
                                if (_OCRPastEventModel == null)
                                {
                                    _OCRPastEventModel = new SectionOCRAlarmViewModel();
                                }

                                _OCRPastEventModel.CreateOCRAlarmEvent();
                                break;
                            case "container":
                                if (_ContainerPastEventModel == null)
                                    _ContainerPastEventModel = new SectionContainerAlarmViewModel();
                                _ContainerPastEventModel.CreateContainerAlarmEvent();
                                break;
                            // Both this key and the next create the same occupancy model, so
                            // whichever arrives first creates it and the other is a no-op.
                            case "peoplecount":
                                if (_OccupancyPastEventModel == null)
                                    _OccupancyPastEventModel = new SectionOccupancyAlarmViewModel();
                                break;
                            case "occcupancy":
                                if (_OccupancyPastEventModel == null)
                                    _OccupancyPastEventModel = new SectionOccupancyAlarmViewModel();
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                }
            }
            /// <summary>
            /// Entry point for the search command. It resets the result display, records that the
            /// search came from the button, then waits for the search before refreshing the filter
            /// status. Nothing happens while the result model is null.
            /// </summary>
            private async Task SearchPastEvent(object param)
        {
            if (PastEventResultModel != null)
            {
                PastEventResultModel.IsVisiblePlaybackPanel = false;
                PastEventResultModel.ModeDisplayIndex = 0;
                PastEventResultModel.IsEnabledDisplayMode = false;
                PastEventResultModel.IsVisibleTimeLabel = false;
                _IsSearchButtonClicked = true;
                await SearchAlarmPastEventTab();
                CallBack.RefreshFilterStatusControlCB();
            }
        }
            /// <summary>
            /// Works as a toggle. While a load is running, the call cancels it; otherwise it
            /// validates and starts a new search. ResetSearchState dereferences
            /// PastEventResultModel, so a null model throws and is only logged. Because the inner
            /// awaits use ConfigureAwait(false), FinalizeSearchState may run on a thread-pool
            /// thread rather than the UI thread.
            /// </summary>
            public async Task SearchAlarmPastEventTab()
            {

                try
                {
                    ResetSearchState();

                    if (IsLoadingDataPastEventTab)
                    {
                        await HandleCancelSearchAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        await HandleNewSearchAsync().ConfigureAwait(false);
                    }

                    FinalizeSearchState();
                }
                catch (Exception e)
                {
                    Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                }
                finally
                { 
                    // Runs on success, cancel and failure alike.
                    ReduceMemoryFootprint();
                }
            }
            private void ResetSearchState()
            {
                PastEventResultModel.IsVisiblePlaybackPanel = false;
                PastEventResultModel.AllowExport = false;
                PastEventResultModel.IsResultDataSuccess = false;
                PastEventResultModel.SelectedStatus = null;
            }
            /// <summary>
            /// Completes synchronously. It restores the search caption and cancels with true,
            /// unlike the false passed by PrepareForNewSearch.
            /// </summary>
            private Task HandleCancelSearchAsync()
            {
                SearchButtonName = Properties.Resources.DisplayTextSearchButton;
                CancelSearchAlarmRequest(true);
                return Task.CompletedTask;
            }
            private async Task HandleNewSearchAsync()
            {
                // An invalid request returns before any existing results are cleared.
                if (!ValidSectionSearchRequest()) return;

                // The order matters: the previous request is cancelled and old results are cleared
                // before a new token source replaces _CancelTokenPastEventTab, and the cancel flag
                // is reset so HasNoSearchResults can report an empty result.
                PrepareForNewSearch();
                _CancelTokenPastEventTab = new CancellationTokenSource();
                IsCancelRequestSearch = false;
                // Refreshes the time model before the query so the search uses the current time.
                SearchTimePastEventModel.UpdateCurrentTime();

                await InitializeSearchAlarmTask(_CancelTokenPastEventTab.Token, false).ConfigureAwait(false);
                // Started after the search task completes, and not awaited, so the result message
                // can appear before the preset is saved.
                SavePresetInBackground();
                await ShowSearchResultMessageAsync().ConfigureAwait(false);
            }
            private void PrepareForNewSearch()
            {
                OnHandleEventMonitorSizeChanged?.Invoke();
                // Passes false to the same cancel routine the toggle uses with true.
                CancelSearchAlarmRequest(false);
                ClearAlarmResultList();
                ClearDataTimeline();
                // Per-server paging state is cleared so the new query starts at the first page
                // rather than continuing an earlier one.
                _PageIndexByAIServer.Clear();
                CallBack.PastEventLayoutChange();
                CloseVideoPlayback();
            }
            /// <summary>
            /// Fire-and-forget on the thread pool. Exceptions thrown inside the task are logged
            /// rather than left unobserved.
            /// </summary>
            private void SavePresetInBackground()
            {
                Task.Run(() =>
                {
                    try
                    {
                        CreateExportFilterPastEvent();
                        // SaveLastestConditionSearch is async void and catches its own errors, so
                        // failures after its first await are logged there, not in this catch.
                        SaveLastestConditionSearch();
                    }
                    catch (Exception e)
                    {
                        Utilities.WriteLogException(e.Message, "SavePresetInBackground");
                    }
                });
            }
            private async Task ShowSearchResultMessageAsync()
            {
                // A connection error takes precedence over the no-results message. The flag is a
                // static on BaseClientApi, so it reflects the last request made through that
                // class.
                if (DraroDex.Plugins.Logic.Common.Domain.Request.Common.BaseClientApi.HasExceptionErrorRequest)
                {
                    await ShowMessageOnUIThreadAsync(Properties.Resources.ConnectToServerErrorMessage).ConfigureAwait(false);
                    return;
                }

                // No-result messages are skipped after a cancel, and the load-more button is
                // hidden because there is nothing to page.
                if (HasNoSearchResults())
                {
                    PastEventResultModel.IsDisplayLoadMoreButton = false;
                    await ShowMessageOnUIThreadAsync(Properties.Resources.NoResultMatchingSearchMessage, false).ConfigureAwait(false);
                }
            }
            private bool HasNoSearchResults()
            {
                // Null AlarmResults and an empty list are treated alike, while a missing result
                // model yields false.
                return !IsCancelRequestSearch &&
                       PastEventResultModel != null &&
                       (PastEventResultModel.AlarmResults == null || PastEventResultModel.AlarmResults.Count == 0);
            }
            /// <summary>
            /// Marshals the dialog onto the application's UI dispatcher, because this may be
            /// reached after ConfigureAwait(false) on a pool thread. It does nothing when there is
            /// no application or the dispatcher is shutting down.
            /// </summary>
            private static async Task ShowMessageOnUIThreadAsync(string message, bool showCloseButton = true)
            {
                var dispatcher = Application.Current?.Dispatcher;
                if (dispatcher == null || dispatcher.HasShutdownStarted)
                {
                    return;
                }

                await dispatcher.InvokeAsync(() =>
                {
                    MessageBoxHub.ShowBasicDialog(message, string.Empty, Constants.MessageLayoutType.OKLayout, null, showCloseButton, null, false);
                });
            }
            private void FinalizeSearchState()
            {
                DisplaySearchButtonCenterScreen(false);
                // Export is re-evaluated after every search, cancel or not, over the values
                // ResetSearchState set to false at the start.
                PastEventResultModel.AllowExport = IsExportAllowed();
                PastEventResultModel.IsLoaded = true;
            }
            /// <summary>
            /// Export is allowed only when the selected display mode equals the first mode in the
            /// list and there is at least one result. A missing result model, selection or list, or
            /// an empty list, returns false before the index 0 access.
            /// </summary>
            private bool IsExportAllowed()
            {
                if (!(PastEventResultModel?.ModeDisplayItemSelected != null &&
                      PastEventResultModel.ListModeDisplayItems != null) ||
                    PastEventResultModel.ListModeDisplayItems.Count == 0)
                {
                    return false;
                }

                return PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType ==
                       PastEventResultModel.ListModeDisplayItems[0].ModeDisplayType &&
                       PastEventResultModel.ResultCount > 0;
            }

            protected virtual async void SaveLastestConditionSearch()
        {
            try
            {
                if (AlarmSearchViewModel != null) await AlarmSearchViewModel.SaveLastestConditionSearch();
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, "SaveLastestConditionSearch");
            }
        }
            protected virtual void CloseVideoPlayback()
            {
                DraroDexFactory.ClosePlaybackCB();
            }
            /// <summary>
            /// Loads the next page into the grid. ValidSearchAlarmItem rejects overlapping or
            /// finished loads, and SearchAlarmExceedMaxConfigAsync can stop paging at the
            /// configured limit. The query runs on the thread pool with load-more set to true and
            /// the current token, so a later cancel also stops the page load.
            /// </summary>
            private async Task SearchAlarmByLoadMoreButton(object dataGrid)
            {
                try
                {
                    if (ValidSearchAlarmItem())
                    {
                        var isExceedMaxConfig = await SearchAlarmExceedMaxConfigAsync((DataGrid)dataGrid);
                        if (!isExceedMaxConfig)
                        {
                            PastEventResultModel.IsDisplayLoadMoreButton = false;
                            // The loading flag is set through the result model's back-reference
                            // before the task starts, so a second click during the load fails
                            // validation.
                            PastEventResultModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;
                            await Task.Run(() => InitializeSearchAlarmTask(_CancelTokenPastEventTab.Token, true))
                                .ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Utilities.WriteLogException(e.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                finally
                { 
                    ReduceMemoryFootprint();
                }
            }
            /// <summary>
            /// Scroll-driven version of the load-more path with the same validation and limit
            /// check. When _IsSearchScrollChanged is set, the button is still hidden and the
            /// loading flag still set to true, but no page is requested.
            /// </summary>
            public async Task SearchAlarmByScrollChanged(object dataGrid)
            {
                try
                {
                    if (ValidSearchAlarmItem())
                    {
                        var isExceedMaxConfig = await SearchAlarmExceedMaxConfigAsync((DataGrid)dataGrid);
                        if (!isExceedMaxConfig)
                        {
                            PastEventResultModel.IsDisplayLoadMoreButton = false;
                            PastEventResultModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;
                            if (!_IsSearchScrollChanged)
                                await Task.Run(() => InitializeSearchAlarmTask(_CancelTokenPastEventTab.Token, true))
                                    .ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Utilities.WriteLogException(e.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                finally
                { 
                    ReduceMemoryFootprint();
                }
            }

            /// <summary>
            /// Queued on the thread pool so collection and trimming never block the caller. It
            /// forces an optimized, non-blocking gen-2 collection, waits for finalizers, and then
            /// trims the working set only when it is over 512 MiB.
            /// </summary>
            private void ReduceMemoryFootprint()
            {
                Task.Run(() =>
                {
                    try
                    {
                        GC.Collect(2, GCCollectionMode.Optimized, false);
                        GC.WaitForPendingFinalizers();
                        if (IsMemoryPressureHigh())
                        {
                            // Passing -1 for both sizes to the Win32 call of this name asks the
                            // system to trim as much of the process working set as it can.
                            Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                        }
                    }
                    catch (Exception e)
                    {
                        Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                    }
                });
            }

            private static bool IsMemoryPressureHigh()
            {
                // The Process handle is disposed after reading. The limit 512L * 1024 * 1024 is
                // 536,870,912 bytes, and either the 64-bit or the 32-bit working-set reading can
                // trip it.
                using (var p = Process.GetCurrentProcess())
                {
                    return p.WorkingSet64 > 512L * 1024 * 1024 || p.WorkingSet > 512L * 1024 * 1024;
                }
            }

            /// <summary>
            /// check all conditions before request server to search alarm
            /// </summary>
            private bool ValidSearchAlarmItem()
            {
                try
                {
                    // Any of these blocks a page request: a load in progress, a cancel, all
                    // TotalResultCount items already loaded, an inverted range, or a range longer
                    // than 31 days. For example, a range of 31 days and 1 hour is rejected.
                    if (IsLoadingDataPastEventTab || IsCancelRequestSearch
                                                  || PastEventResultModel.AlarmResults.Count >=
                                                  PastEventResultModel.TotalResultCount
                                                  || SearchTimePastEventModel.DateFrom >
                                                  SearchTimePastEventModel.DateTo ||
                                                  (SearchTimePastEventModel.DateTo -
                                                   SearchTimePastEventModel.DateFrom).TotalDays > 31) return false;
                }
                catch (Exception e)
                {
                    // An exception here, such as a null AlarmResults, is logged and falls through
                    // to return true.
                    Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                }
                return true;
            }

            #endregion
        }
}
