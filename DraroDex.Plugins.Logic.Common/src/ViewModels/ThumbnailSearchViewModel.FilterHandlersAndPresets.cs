/*
 * Runs the filter panel of the thumbnail search view model. It decides which filter sections
 * appear, routes preset callbacks from the filter-search view model back into this class, and
 * restores and saves presets. It also resizes thumbnails to the zoom level, decides whether search
 * and load-more are allowed, and shows a timed alert. AddHandlerFilterSearch must run before any
 * preset work, because it creates _FilterSearchModel and subscribes RestorePresetByItem,
 * SetPresetForCurrentUser and SetPresetForResearch to its events. SettingAlertWorkspace and
 * StartAlertWorkspaceTimer share _AlertWorkspaceTimer: each alert shown restarts a two-second
 * timer, and its tick calls SettingAlertWorkspace again to hide the message and drop the timer.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    #region " ThumbnailSearchViewModel "

    /// <summary>
    /// ThumbnailSearchViewModel.
    /// </summary>
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        #region " Function "

        /// <summary>
        /// Acts only once IsInitializeModel is true, so changes made while the model is still being
        /// set up do not mark the filters dirty. Otherwise it flags the change, refreshes the sort
        /// display and lets the interest area model update camera visibility.
        /// </summary>
        public void FilterItemDataChanged()
        {
            if (IsInitializeModel)
            {
                IsFilterDataChanged = true;
                DisplaySortData();

                if (InterestAreaSearchModel != null)
                {
                    InterestAreaSearchModel.CameraVisibleChange();
                }
            }
        }

        /// <summary>
        /// change sort by selected photo
        /// </summary>
        private void ChangeSortBySelectedPhoto()
        {
            var filterData = GetStatusFilterControls();

            // Counts the entries from GetStatusFilterControls whose Value is true, that is, how
            // many filter controls are currently selected.
            var numberOfSearchControl = filterData.Where(x => x.Value).ToList().Count; // kiem tra co bao nhieu filter duoc chon

            // Relevance sort applies when people or vehicle search is on with its FreeText tab
            // selected, or when free text search is on; each model is null-checked first.
            var enableSortBySelectePhoto = (
                (PeopleSearchModel != null
                && PeopleSearchModel.IsOnFilterItem
                && PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText)
                || (VehicleSearchModel != null
                && VehicleSearchModel.IsOnFilterItem
                && VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText)
                || (FreeTextSearchModel != null
                && FreeTextSearchModel.IsOnFilterItem));
            //kiem tra co bao nhieu filter control duoc chon va co enable "People" hoac "vehcile" hoac "freetext" khong

            if (numberOfSearchControl == 1 && enableSortBySelectePhoto)
            {
                // IsChangeSort stays false only while the selection below is switched, then it is
                // set back to true.
                IsChangeSort = false;

                var sortItem = ResultSearch.ListSortItems.Where(x => x.SortType == SortType.Relevance).FirstOrDefault();

                // Assigning only when the item differs means the SortItemSelected setter runs only
                // on a real change of selection.
                if (ResultSearch.SortItemSelected != sortItem)
                {
                    ResultSearch.SortItemSelected = sortItem;
                }

                IsChangeSort = true;
            }
        }

        /// <summary>
        /// display alert
        /// </summary>
        /// <param name="isSuccessfully"></param>
        /// <param name="message"></param>
        private void DisplayAlertWorkspace(bool isSuccessfully, string message)
        {
            // Passes isOpenAlert as true, so the popup opens and the two-second hide timer starts.
            SettingAlertWorkspace(isSuccessfully, true, message); // hiển thị thông báo
        }

        public void AddHandlerFilterSearch()
        {
            // In local mode every search section is shown, whatever BestShotTypes holds.
            if (DraroDexFactory.IsLocalMode)
            {
                IsShowFaceSearch = true;
                IsShowPeopleSearch = true;
                IsShowVehicleSearch = true;
                IsShowLPRSearch = true;
                IsShowOCRSearch = true;
                IsShowContainerSearch = true;
                IsShowFreeTextSearch = true;
            }
            else
            {
                // Outside local mode, visibility follows the sections listed in BestShotTypes,
                // compared case-insensitively through ToLower. Flags are only ever set to true
                // here, so a section already shown stays shown, and unknown section names are
                // ignored. Example: the sections "face" and "LPR" turn on face search, the
                // interest area and LPR search.
                if (BestShotTypes != null)
                {
                    foreach (var bestshot in BestShotTypes)
                    {
                        if (bestshot.Section.ToLower() == "Face".ToLower())
                        {
                            IsShowFaceSearch = true;
                            IsShowInterestArea = true;
                        }
                        else if (bestshot.Section.ToLower() == "People".ToLower())
                        {
                            IsShowPeopleSearch = true;
                            IsShowInterestArea = true;
                        }
                        else if (bestshot.Section.ToLower() == "Vehicle".ToLower())
                        {
                            IsShowVehicleSearch = true;
                            IsShowInterestArea = true;
                        }
                        else if (bestshot.Section.ToLower() == "LPR".ToLower())
                        {
                            IsShowLPRSearch = true;
                        }
                        else if (bestshot.Section.ToLower() == "Genesis".ToLower())
                        {
                            // A "Genesis" section shows the OCR search section.
                            IsShowOCRSearch = true;
                        }
                        else if (bestshot.Section.ToLower() == "Container".ToLower())
                        {
                            IsShowContainerSearch = true;
                        }
                        else if (bestshot.Section.ToLower() == "FreeText".ToLower())
                        {
                            // Free text also turns on the people and vehicle sections, whose
                            // FreeText tabs are what ChangeSortBySelectedPhoto checks.
                            IsShowFreeTextSearch = true;
                            IsShowPeopleSearch = true;
                            IsShowVehicleSearch = true;
                        }
                        else if (bestshot.Section.ToLower() == "Aivmd".ToLower())
                        {
                            // An "Aivmd" section shows the same three sections as "FreeText".
                            IsShowFreeTextSearch = true;
                            IsShowPeopleSearch = true;
                            IsShowVehicleSearch = true;
                        }
                    }
                }
            }

            // A new filter-search view model is created on each call, and the handlers below
            // attach to that instance.
            _FilterSearchModel = new FilterSearchViewModel();

            // These five callbacks let the filter-search view model ask this class to restore a
            // preset, report filter status, build camera tooltips, save or delete presets, and
            // build a throwaway preset for research.
            _FilterSearchModel.OnHandleRestorePresetItem += RestorePresetByItem;
            _FilterSearchModel.OnHandleGetStatusFilterControl += GetStatusFilterControl;
            _FilterSearchModel.OnHandleGetTooltipCameraPresetItem += GetCameraTooltipOfPresetItem;
            _FilterSearchModel.OnHandleSetPresetItem += SetPresetForCurrentUser;
            _FilterSearchModel.OnHandleSetPresetForResearch += SetPresetForResearch;

        }


        /// <summary>
        /// Sizes every thumbnail in the result list to the current zoom. The base height is 100 and
        /// the width keeps the image's aspect ratio.
        /// </summary>
        public void AutoResponsiveListView()
        {
            if (ResultSearch != null && ResultSearch.ListThumbnailResult != null)
            {
                foreach (var item in ResultSearch.ListThumbnailResult)
                {
                    // ZoomValue is divided by 10 to get ZoomImage. For example, 5 becomes 0.5 and
                    // 10 becomes 1.0.
                    ResultSearch.ZoomImage = (double)ResultSearch.ZoomValue / 10;
                    var zoomValue = ResultSearch.ZoomImage;
                    foreach (var info in item.ListThumbnail)
                    {
                        var heightThumbnail = 100;
                        var actualWidth = info.ActualWidth;
                        var actualHeight = info.ActualHeight;
                        double widthThumbnail;

                        // Sizes scale by zoomValue / 0.5, so 0.5 is the unscaled baseline, and
                        // zero falls back to that baseline instead of shrinking to nothing.
                        // Example: a 1600x800 image at zoom 1.0 gives 100*1600/800*2 = 400 wide
                        // and 200 high; at 0.5 it gives 200 by 100.
                        if (zoomValue != 0 && zoomValue != 0.5)
                        {
                            widthThumbnail = heightThumbnail * actualWidth / actualHeight * (zoomValue / 0.5);
                            var heightNew = heightThumbnail * (zoomValue / 0.5);
                            info.Width = widthThumbnail;
                            info.Height = heightNew;

                        }
                        else if (zoomValue == 0 || zoomValue == 0.5)
                        {
                            widthThumbnail = heightThumbnail * actualWidth / actualHeight;
                            info.Width = widthThumbnail;
                            info.Height = heightThumbnail;
                        }

                        // LPR items, matched case-insensitively against SystemType.LPR, also get
                        // their plate image sized by the same rule from the plate's own actual
                        // size.
                        if (info.SourceType != null)
                        {
                            if (info.SourceType.ToLower() == SystemType.LPR.ToString().ToLower())
                            {
                                var actualWidthPlate = info.ActualWidthPlate;
                                var actualHeightPlate = info.ActualHeightPlate;
                                double widthPlate;

                                if (zoomValue != 0 && zoomValue != 0.5)
                                {
                                    widthPlate =  (heightThumbnail * actualWidthPlate / actualHeightPlate) * (zoomValue / 0.5);

                                    var heightPlateNew = heightThumbnail * (zoomValue / 0.5);
                                    info.WidthPlate = widthPlate;
                                    info.HeightPlate = heightPlateNew;
                                }
                                else if (zoomValue == 0 || zoomValue == 0.5)
                                {
                                    widthPlate = heightThumbnail * actualWidthPlate / actualHeightPlate;
                                    info.WidthPlate = widthPlate;
                                    info.HeightPlate = heightThumbnail;
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Is enable search button.
        /// </summary>
        public void IsCheckEnableSearchButton()
        {
            // In local mode the search button is always enabled. Otherwise it is disabled for a
            // user without AllowPlugin, and enabled only when at least one server lists at least
            // one camera. On an exception the error is logged and IsEnableSearchButton keeps its
            // earlier value.
            try
            {
                if (DraroDexFactory.IsLocalMode)
                {
                    IsEnableSearchButton = true;
                }
                else
                {
                    if (!DraroDexFactory.CurrentUser.AllowPlugin)
                    {
                        // chặn đối với trường hợp user có role licenses "Allow to use plugin = false;"
                        IsEnableSearchButton = false;
                    }
                    else
                    {
                        var isEnable = false;
                        if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                        {
                            // Stops at the first server that has cameras, since one is enough to
                            // allow a search.
                            foreach (var server in CameraSearchModel.Servers)
                            {
                                if (server.CameraInfo.Count > 0)
                                {
                                    isEnable = true;
                                    break;
                                }
                            }
                        }

                        IsEnableSearchButton = isEnable;
                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Resize Item Search.
        /// </summary>
        public void ResizeItemSearch(bool isAutomaticSearch = false)
        {
            // Raises the size-changed callback, refreshes the save button state, and runs the
            // search recording callback only when isAutomaticSearch is true. Each callback is
            // null-checked before it is invoked.
            if (OnHandleFilterItemSizeChanged != null)
            {
                OnHandleFilterItemSizeChanged();
            }

            if (FilterSearchModel != null)
            {
                FilterSearchModel.ChangeStatusSaveButton();
            }

            if (isAutomaticSearch)
            {
                if (OnHandleRunSearchRecording != null)
                {
                    OnHandleRunSearchRecording();
                }
            }
        }

        /// <summary>
        /// valid can Load more thumbnail
        /// </summary>
        /// <returns></returns>
        public bool ValidLoadMoreThumbnailItem()
        {
            try
            {
                // Load-more is refused while data is loading, after a cancel request, once every
                // result is loaded (for example, 200 of 200), when the start date is after the end
                // date, or when the range spans more than 31 days. The 31-day limit matches the
                // preset date check in SetPresetForCurrentUser.
                if (ResultSearch.IsLoadingSearchData // đang load data
                   || IsCancelSearchRequest
                   || ResultSearch.ResultCount >= ResultSearch.TotalDataResult
                   || DateSearch.DateFrom > DateSearch.DateTo
                   || (DateSearch.DateTo - DateSearch.DateFrom).TotalDays > 31)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return true;
        }


        /// <summary>
        /// Applies a stored preset to every filter section. It clears the filters first, then
        /// restores date, cameras, interest area and each search section, and finally refreshes the
        /// layout and shows a success alert.
        /// </summary>
        private void RestorePresetByItem(UserPresetData presetData)
        {
            try
            {
                if (presetData != null)
                {
                    // Clearing first means sections the preset does not set start from their
                    // cleared state.
                    ClearFilter();

                    #region " Date Search"

                    // The date part applies only when IncludeDatetime is exactly "yes",
                    // case-sensitive; any other value, including null, leaves the date filter as
                    // cleared.
                    if ("yes".Equals(presetData.IncludeDatetime))
                    {
                        DateSearch.IsCheckedTimeSlot = presetData.TimeSlotPreset;
                        DateSearch.DateFrom = presetData.DatetimePreset.DateFrom;
                        DateSearch.DateTo = presetData.DatetimePreset.DateTo;
                        // The time slot flag and both dates are set before ApplyFilterSearch, so
                        // the filter is applied with the preset's values.
                        DateSearch.ApplyFilterSearch();
                    }
                    #endregion

                    #region " Camera Search"
                    if ("yes".Equals(presetData.IncludeCamera))
                    {
                        #region UnChecked All

                        // Every camera is unchecked first, so that afterwards only the preset's
                        // cameras are checked.
                        if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                        {
                            foreach (var server in CameraSearchModel.Servers)
                            {
                                foreach (var cameraItem in server.CameraInfo)
                                {
                                    cameraItem.IsChecked = false;
                                }
                            }
                        }
                        #endregion

                        // A preset camera is matched on server name, camera id and server id
                        // together. Preset cameras that no longer exist among the servers simply
                        // match nothing.
                        foreach (var cameraItemPreset in presetData.CameraSelectPreset)
                        {
                            if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                                foreach (var cameraItem in CameraSearchModel.Servers.Where(serverItem => serverItem.ServerName.Equals(cameraItemPreset.ServerName)).SelectMany(serverItem => serverItem.CameraInfo.Where(cameraItem => cameraItem.CameraId.Equals(cameraItemPreset.CameraID) && cameraItem.ServerId.Equals(cameraItemPreset.ServerID))))
                                {
                                    cameraItem.IsChecked = true;
                                }
                        }
                    }
                    #endregion

                    #region Interest Aera
                    if (InterestAreaSearchModel != null)
                    {
                        // The interest area is also given IncludeCamera, so it can decide whether
                        // the preset's camera-related area data applies.
                        InterestAreaSearchModel.RestoreInterestAreaSearch(presetData.InterestAreaSearchPreset, presetData.IncludeCamera);

                    }
                    #endregion

                    #region " Face Search"
                    // Section visibility comes from the preset, and a null IsFilterControlVisible
                    // hides the section. When shown, the section is reset, its on/off state is
                    // set, and its preset values are restored, in that order. Face and people
                    // receive the whole preset; the other sections receive their own part of it.
                    IsShowFaceSearch = presetData.FacePreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowFaceSearch)
                    {
                        if (FaceSearchModel != null)
                        {
                            if (presetData.FacePreset.IsFilterControlVisible.HasValue)
                            {
                                FaceSearchModel.ResetFaceFeatureValue();
                                FaceSearchModel.IsOnFilterItem = presetData.FacePreset.IsFilterControlTurnOn;
                                FaceSearchModel.RestorePresetFaceSearch(presetData);
                            }
                        }
                    }
                    #endregion

                    #region " People Search "
                    // Same reset, switch and restore order as face search, applied to the people
                    // section.
                    IsShowPeopleSearch = presetData.PeoplePreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowPeopleSearch)
                    {
                        if (PeopleSearchModel != null)
                        {
                            if (presetData.PeoplePreset.IsFilterControlVisible.HasValue)
                            {
                                PeopleSearchModel.ResetPeopleFeatureValue(false);
                                PeopleSearchModel.IsOnFilterItem =presetData.PeoplePreset.IsFilterControlTurnOn;
                                PeopleSearchModel.RestorePresetPeopleSearch(presetData);
                            }
                        }
                    }
                    #endregion

                    #region " Vehicle Search"
                    // Vehicle, LPR, OCR, container and free text follow the same pattern, each
                    // given only its own preset part.
                    IsShowVehicleSearch = presetData.VehiclePreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowVehicleSearch)
                    {
                        if (VehicleSearchModel != null)
                        {
                            if (presetData.VehiclePreset.IsFilterControlVisible.HasValue)
                            {
                                VehicleSearchModel.ResetVehicleValue(false);
                                VehicleSearchModel.IsOnFilterItem = presetData.VehiclePreset.IsFilterControlTurnOn;
                                VehicleSearchModel.RestorePresetVehicleSearch(presetData.VehiclePreset);
                            }
                        }
                    }
                    #endregion

                    #region " LPR Search"
                    IsShowLPRSearch = presetData.LPRPreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowLPRSearch)
                    {
                        if (LPRSearchModel != null)
                        {
                            if (presetData.LPRPreset.IsFilterControlVisible.HasValue)
                            {
                                LPRSearchModel.ResetValueToDefault(false);
                                LPRSearchModel.IsOnFilterItem = presetData.LPRPreset.IsFilterControlTurnOn;
                                LPRSearchModel.RestorePresetLPRSearch(presetData.LPRPreset);
                            }
                        }
                    }
                    #endregion

                    #region " OCR Search"
                    IsShowOCRSearch = presetData.OCRPreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowOCRSearch)
                    {
                        if (OCRSearchModel != null)
                        {
                            if (presetData.OCRPreset.IsFilterControlVisible.HasValue)
                            {
                                OCRSearchModel.ResetValueToDefault(false);
                                OCRSearchModel.IsOnFilterItem = presetData.OCRPreset.IsFilterControlTurnOn;
                                OCRSearchModel.RestorePresetOCRSearch(presetData.OCRPreset);
                            }
                        }
                    }
                    #endregion

                    #region " Container Search"
                    IsShowContainerSearch = presetData.ContainerPreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowContainerSearch)
                    {
                        if (ContainerSearchModel != null)
                        {
                            if (presetData.ContainerPreset.IsFilterControlVisible.HasValue)
                            {
                                ContainerSearchModel.ResetValueToDefault(false);
                                ContainerSearchModel.IsOnFilterItem = presetData.ContainerPreset.IsFilterControlTurnOn;
                                ContainerSearchModel.RestorePresetContainerSearch(presetData.ContainerPreset);
                            }
                        }
                    }
                    #endregion

                    #region "Free Text Search"
                    IsShowFreeTextSearch = presetData.FreeTextPreset.IsFilterControlVisible.GetValueOrDefault();
                    if (IsShowFreeTextSearch)
                    {
                        if (FreeTextSearchModel != null)
                        {
                            if (presetData.FreeTextPreset.IsFilterControlVisible.HasValue)
                            {
                                FreeTextSearchModel.ResetValueToDefault(false);
                                FreeTextSearchModel.IsOnFilterItem = presetData.FreeTextPreset.IsFilterControlTurnOn;
                                FreeTextSearchModel.RestorePresetFreeTextSearch(presetData.FreeTextPreset);
                            }
                        }
                    }
                    #endregion
                }

                // Runs without automatic search, so the layout and save button update but no new
                // search starts.
                ResizeItemSearch(false);

                SettingAlertWorkspace(true, true, Properties.Resources.ApplyFilterSuccess);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The popup fields are set through the application dispatcher so the UI-bound properties
        /// change on the UI thread. Because the method is async void, callers do not wait for this
        /// update.
        /// </summary>
        public async void SettingAlertWorkspace(bool isAlertSuccess, bool isOpenAlert, string message, bool IsStopShowAlert = false)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                TextMessage = message;
                IsShowPopupMessage = isOpenAlert;
                CallBack.SetPopupMessageWitdhCB();
                IsAlertSuccessfully = isAlertSuccess;
            });

            // A true IsStopShowAlert tears the timer down completely. Any other call restarts the
            // two-second timer, so a new alert always gets a full two seconds.
            if (IsStopShowAlert && _AlertWorkspaceTimer != null)
            {
                _AlertWorkspaceTimer.Tick -= AlertWorkspaceTimer_Tick;
                _AlertWorkspaceTimer.Stop();
                _AlertWorkspaceTimer = null;
            }
            else
            {
                StartAlertWorkspaceTimer();
            }
        }

        private void StartAlertWorkspaceTimer()
        {
            // The previous timer is unhooked and stopped before being replaced, so only one timer
            // can fire the hide tick.
            if (_AlertWorkspaceTimer != null)
            {
                _AlertWorkspaceTimer.Tick -= AlertWorkspaceTimer_Tick;
                _AlertWorkspaceTimer.Stop();
            }

            _AlertWorkspaceTimer = new DispatcherTimer();
            _AlertWorkspaceTimer.Tick += AlertWorkspaceTimer_Tick;

            _AlertWorkspaceTimer.Interval = new TimeSpan(0, 0, 2);
            _AlertWorkspaceTimer.Start();
        }

        private void AlertWorkspaceTimer_Tick(object sender, EventArgs e)
        {
            // The tick hides the popup: isOpenAlert false, an empty message, and the stop flag set
            // so the timer is disposed of instead of restarted.
            SettingAlertWorkspace(false, false, string.Empty, true);
        }

        /// <summary>
        /// Set Preset For Research On New Model
        /// </summary>
        /// <param name="presetItemViewModel"></param>
        /// <returns></returns>
        private void SetPresetForResearch(ref PresetItemViewModel presetItemViewModel)
        {
            // Builds a new unnamed preset from the current filters with a fresh GUID and returns
            // it through the ref parameter; it is not added to PresetList. On an exception the
            // result is set to null so the caller can tell the build failed.
            try
            {
                presetItemViewModel = new PresetItemViewModel()
                {
                    PresetId = Guid.NewGuid().ToString(),
                    PresetData = SetPresetByPresetName(string.Empty, false),
                    IsLatestSearchCondition = false
                };
                FilterSearchModel.SetTooltipForPresetItem(presetItemViewModel);
                presetItemViewModel.IsEnablePresetSettingItem = IsConfigurationHasChanged(presetItemViewModel);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                presetItemViewModel = null;
            }
        }

        /// <summary>
        /// Saves the current filters as a named preset, or as the latest search condition, into
        /// FilterSearchModel.PresetList. It then rebuilds userPresetSetting.PresetData from that
        /// list. A null userPresetSetting on return means validation or saving failed.
        /// </summary>
        public void SetPresetForCurrentUser(ref UserPresetSetting userPresetSetting, string presetName, bool isDeletePreset, bool isLastestConditionSearch)
        {
            try
            {
                if (!isDeletePreset)
                {
                    PresetItemViewModel presetItemViewModel = null;
                    if (!string.IsNullOrEmpty(presetName))
                    {
                        // The name lookup trims and lowercases both sides, so "Night " matches an
                        // existing "night" and overwrites it. An empty name skips the lookup and
                        // always creates a new item.
                        presetItemViewModel = FilterSearchModel.PresetList.FirstOrDefault(a => a.PresetName.Trim().ToLower().Equals(presetName.Trim().ToLower()));
                    }

                    #region " Validate input date preset "
                    // Date checks run only when the preset includes date and time. Each failure
                    // shows a message box, sets userPresetSetting to null and returns before
                    // PresetList is touched.
                    if (FilterSearchModel.IsIncludeDateTime)
                    {
                        if (FilterSearchModel != null && FilterSearchModel.IsIncludeDateTime)
                        {
                            var fromTime = new TimeSpan(DateSearch.DateFrom.Hour, DateSearch.DateFrom.Minute, DateSearch.DateFrom.Second);
                            var toTime = new TimeSpan(DateSearch.DateTo.Hour, DateSearch.DateTo.Minute, DateSearch.DateTo.Second);
                            // Compares only the time of day. With the time slot checked, a from
                            // and to time both at 08:00:00 leave an empty slot and are rejected.
                            var isDateSearchSliceTime = Utilities.CompareTimeSpan(fromTime, toTime) == 0;

                            if (DateSearch.IsCheckedTimeSlot && isDateSearchSliceTime)
                            {
                                MessageBoxHub.Show(Properties.Resources.TimeSlotSameTimeMessage, string.Empty, MessageLayoutType.OKLayout, null, true, null, false);
                                userPresetSetting = null;
                                return;
                            }

                            if ((DateSearch.DateTo - DateSearch.DateFrom).TotalDays > 31d)
                            {
                                MessageBoxHub.Show(Properties.Resources.InvalidTimeRange, string.Empty, MessageLayoutType.OKLayout, null, true, null, false);
                                userPresetSetting = null;
                                return;
                            }

                            if (DateSearch.DateFrom > DateSearch.DateTo)
                            {
                                MessageBoxHub.Show(Properties.Resources.StartTimeLessThanEndTimeMessage, string.Empty, MessageLayoutType.OKLayout, null, true, null, false);
                                userPresetSetting = null;
                                return;
                            }
                        }
                    }
                    #endregion

                    // With no matching name, a new item is built. Otherwise the existing item
                    // keeps its id and name and only its data, tooltip and enable state are
                    // refreshed.
                    if (presetItemViewModel == null)
                    {
                        presetItemViewModel = new PresetItemViewModel()
                        {
                            PresetId = Guid.NewGuid().ToString(),
                            PresetName = presetName,
                            PresetData = SetPresetByPresetName(presetName, isLastestConditionSearch),
                            IsLatestSearchCondition = isLastestConditionSearch
                        };

                        FilterSearchModel.SetTooltipForPresetItem(presetItemViewModel);
                        presetItemViewModel.IsEnablePresetSettingItem = IsConfigurationHasChanged(presetItemViewModel);
                        // Latest-condition presets are inserted at index 0, and named presets are
                        // appended to the end.
                        if (isLastestConditionSearch)
                        {
                            FilterSearchModel.PresetList.Insert(0, presetItemViewModel);
                        }
                        else
                        {
                            FilterSearchModel.PresetList.Add(presetItemViewModel);
                        }
                    }
                    else
                    {

                        presetItemViewModel.PresetData = SetPresetByPresetName(presetName, isLastestConditionSearch);
                        FilterSearchModel.SetTooltipForPresetItem(presetItemViewModel);
                        presetItemViewModel.IsEnablePresetSettingItem = IsConfigurationHasChanged(presetItemViewModel);
                    }
                }

                // Rebuilds the user's stored preset data from PresetList in list order. When
                // isDeletePreset is true, PresetList is not changed here; this copy is just
                // rebuilt from it.
                userPresetSetting.PresetData?.Clear();
                foreach (var presetItem in FilterSearchModel.PresetList)
                {
                    userPresetSetting.PresetData.Add(presetItem.PresetData);
                }

                // The saved alert is shown only for explicit saves, not when the latest search
                // condition is recorded.
                if (!isLastestConditionSearch)
                {
                    SettingAlertWorkspace(true, true, Properties.Resources.DisplayTextSuccessfullySaveFilters);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                // A null setting tells the caller the save failed after the exception was logged.
                userPresetSetting = null;
            }

        }
        #endregion
    }
    #endregion
}
