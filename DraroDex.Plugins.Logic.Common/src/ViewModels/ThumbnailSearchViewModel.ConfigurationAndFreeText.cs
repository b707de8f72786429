/*
 * Builds the thumbnail search screen's filter and sort state, and checks free-text queries before
 * a search runs. Filter, result and callback events are routed to search methods that clear old
 * results and call SearchRecordingData with different flags. The six re-search methods and the
 * sort and button-colour logic read the same set of per-type search models, each of which may be
 * null. Free-text queries go through a moderation service that is built on first use from config
 * files and a model. Permission and runtime checks can stop a search, and they show a dialog when
 * they do.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Application = System.Windows.Application;
using System.IO;
using TextModeration.TM;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using MessageBox = System.Windows.MessageBox;
using Font = System.Drawing.Font;
using Control = System.Windows.Controls.Control;
using PluginResultViewModel = DraroDex.Plugins.Logic.Common.ViewModels.PluginResultViewModel;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Render thumbnail search
    /// </summary>
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Detaches every handler this class attaches to the filter model, the result model, its
        /// own run-search event and the CallBack events. This stops those sources from calling back
        /// into this instance. Removing a handler that was never attached does nothing in C#, so
        /// this is harmless when called more than once.
        /// </summary>
        private void RemoveHandlerFilterSearch()
        {
            RemoveHandlerForFilterControl();
            if (FilterSearchModel != null)
            {
                FilterSearchModel.OnHandleRestorePresetItem -= RestorePresetByItem;
                FilterSearchModel.OnHandleGetStatusFilterControl -= GetStatusFilterControl;
                FilterSearchModel.OnHandleGetTooltipCameraPresetItem -= GetCameraTooltipOfPresetItem;
                FilterSearchModel.OnHandleSetPresetItem -= SetPresetForCurrentUser;
                FilterSearchModel.OnHandleSetPresetForResearch -= SetPresetForResearch;
            }
            if (ResultSearch != null)
            {
                ResultSearch.OnHandleSearchRecordingByLoadMoreButton -= SearchRecordingByLoadMoreButton;
                ResultSearch.OnHandleSearchRecordingByScrollChanged -= SearchRecordingByScrollChanged;
                ResultSearch.OnHandleSearchRecordingBySortItem -= SearchBySortItemSelected;
                ResultSearch.OnHandleSearchRecordingByModeDisplayItem -= this.SearchRecordingByDisplayMode;
            }
            OnHandleRunSearchRecording -= RunSearchRecording;
            CallBack.OnHandleChangeButtonSearchBackgroundEvent -= ChangeButtonSearchBackground;
            CallBack.OnHandleUpdateConfigurationEvent -= UpdateConfiguration;
        }

        /// <summary>
        /// Fills the caller's list through GetMultiAIServerBySystemType. The list is passed by ref,
        /// so the callee may also replace it with a new instance.
        /// </summary>
        private void GetAIServersBySystemType(ref List<string> servers, Constants.SystemType systemType)
        {
            GetMultiAIServerBySystemType(ref servers, systemType);
        }

        /// <summary>
        /// Re-runs the search when the sort choice changes. It returns early when a face search
        /// produced no relevance result or the sort did not actually change. The old results are
        /// cleared first, so the new sorted data does not merge with the old list.
        /// </summary>
        private async void SearchBySortItemSelected()
        {
            if (_IsNoFaceRelevanceResult) return;
            if (!IsChangeSort)
            {
                return;
            }
            ClearDataRecordingSearch();
            await SearchRecordingData(null, false, true, false);
        }
        /// <summary>
        /// Handler for OnHandleRunSearchRecording; it runs a fresh search that uses
        /// SearchRecordingData's default flags.
        /// </summary>
        private async void RunSearchRecording()
        {
            await SearchRecordingData(null);
        }

        /// <summary>
        /// Re-queries with the display-mode flag set, but only after the view has loaded. This
        /// stops a mode change during startup from starting a search.
        /// </summary>
        public async void SearchRecordingByDisplayMode()
        {
            if (IsLoaded == true)
                await SearchRecordingData(null, true, false, true);
        }

        /// <summary>
        /// Returns the names of servers that have at least one camera whose Capability contains the
        /// lowercase name of the Face system type. On any exception the list is cleared, so callers
        /// get an empty list and never a partial one.
        /// </summary>
        public List<string> GetMultiAIServerSupportFace()
        {
            List<string> results = new List<string>();
            try
            {
                List<ServerViewModel> servers = GetAllCameraItem();
                if (servers !=null)
                {
                    foreach(var item in servers)
                    {
                        bool isValid = item.CameraInfo.Any(a => a.Capability.Contains(Constants.SystemType.Face.ToString().ToLower()));
                        if (isValid)
                        {
                            results.Add(item.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                results.Clear();
            }
            return results;
        }

        /// <summary>
        /// Reads the current user's permissions first, so the watchlist setup dialog gets the
        /// current face, people, vehicle, LPR, OCR and container permission flags. The dialog is
        /// placed at the on-screen bounds of ResultContentLayout.
        /// </summary>
        private void OpenWatchlistSetUp(object param)
        {
            GetUserPermision();
            Rect rect = Utilities.GetAbsolutePlacement(ResultContentLayout, true);
            ServiceHub.OpenWatchlistSetUp(new WatchlistSetupViewModel(HasFacewatchlistPermission, HasPeoplewatchlistPermission, HasVehiclewatchlistPermission, HasLPRWatchlistPermission, HasOCRWatchlistPermission, HasContainerWatchlistPermission), rect, CameraSearchModel);
        }

        /// <summary>
        /// Turns the Relevance sort option on or off. Relevance is only possible when exactly one
        /// search type is active. It also needs that type to be able to produce a similarity score.
        /// If the sort list has no Relevance item, the method changes nothing.
        /// </summary>
        public void DisplaySortData()
        {
            try
            {
                bool isOnlyFaceFilter = ValidSearchOnlyFaceFilter();
                bool isOnlyFilter = ValidSearchOnlyFilter();
                SortItem relevanceItem = ResultSearch.ListSortItems.FirstOrDefault(x => Constants.SortType.Relevance.Equals(x.SortType));
                if (relevanceItem == null)
                {
                    return;
                }
                if (isOnlyFilter)
                {
                    // With face as the only filter, relevance stays enabled unless the selected
                    // tab has nothing to compare with. Example: the Watchlist tab is selected and
                    // the watchlist is empty, so the first condition is false and relevance is
                    // disabled.
                    if (isOnlyFaceFilter) // Search only Face
                    {
                        if ((!FaceSearchModel.IsWatchlistEmpty || FaceSearchModel.SelectedTab != FaceSearchControl.FaceSearchTabStatus.Watchlist) && (!FaceSearchModel.IsPhotoUploadEmpty || FaceSearchModel.SelectedTab != FaceSearchControl.FaceSearchTabStatus.PhotoUpload))
                            relevanceItem.IsEnabledSortItem = true;
                        else
                            relevanceItem.IsEnabledSortItem = false;
                    }
                    else
                    {
                        // LPR, OCR and container searches match codes and do not rank by
                        // similarity, so relevance is always disabled for them.
                        if ((LPRSearchModel != null && LPRSearchModel.IsOnFilterItem) || (OCRSearchModel != null && OCRSearchModel.IsOnFilterItem) || (ContainerSearchModel != null && ContainerSearchModel.IsOnFilterItem))
                        {
                            relevanceItem.IsEnabledSortItem = false;
                        }
                        else
                        {
                            // For a people search, relevance is allowed on the attribute tab, on
                            // the free-text tab, and on the photo tab only when a photo has been
                            // uploaded.
                            if (PeopleSearchModel != null && PeopleSearchModel.IsOnFilterItem )
                            {
                                bool peoplePhotoCondition = PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeoplePhoto && !PeopleSearchModel.IsPhotoUploadEmpty;
                                bool freeTextCondition = PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText;
                                relevanceItem.IsEnabledSortItem = PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeopleAttribute || peoplePhotoCondition || freeTextCondition;
                            }

                            // When neither people nor vehicle is the single active filter (for
                            // example, free text alone), relevance keeps its previous state.
                            if (VehicleSearchModel != null && VehicleSearchModel.IsOnFilterItem )
                            {
                                bool freeTextCondition = VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText;
                                relevanceItem.IsEnabledSortItem = VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.VehicleAttribute || freeTextCondition;
                            }
                        }
                    }
                }
                else
                {
                    // More than one active filter, or none, disables relevance.
                    if (ResultSearch != null)
                        relevanceItem.IsEnabledSortItem = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        //check condition if user search with only one search plugin
        private bool ValidSearchOnlyFilter()
        {
            // Counts the active filters over all seven search models, free text included. The
            // result is true only when exactly one is on. Two or more, or zero, return false.
            int count = 0;
            if (FaceSearchModel != null && FaceSearchModel.IsOnFilterItem) count++;
            if (PeopleSearchModel != null && PeopleSearchModel.IsOnFilterItem) count++;
            if (VehicleSearchModel != null && VehicleSearchModel.IsOnFilterItem) count++;
            if (LPRSearchModel != null && LPRSearchModel.IsOnFilterItem) count++;
            if (OCRSearchModel != null && OCRSearchModel.IsOnFilterItem) count++;
            if (ContainerSearchModel != null && ContainerSearchModel.IsOnFilterItem) count++;
            if (FreeTextSearchModel != null && FreeTextSearchModel.IsOnFilterItem) count++;
            return count == 1;
        }

        /// <summary>
        /// Starts a new OCR-only search from a clicked thumbnail. Every other search model is reset
        /// without being activated. OCR is reset and then turned on. The camera list is rebuilt for
        /// Genesis cameras before the filter panel is resized.
        /// </summary>
        public void ResearchOCR(ThumbnailResponse thumbnailResponse, string dayNight = "")
        {
            IsResearch = true;
            if (FaceSearchModel != null)
            {
                FaceSearchModel.ResetFaceFeatureValue();
            }
            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.ResetPeopleFeatureValue(false);
            }
            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.ResetVehicleValue(false);
            }
            if (ContainerSearchModel != null)
            {
                ContainerSearchModel.ResetValueToDefault(false);
            }
            if (LPRSearchModel != null)
            {
                LPRSearchModel.ResetValueToDefault(false);
            }
            if (OCRSearchModel != null)
            {
                // The plate number from the thumbnail becomes the OCR code only when it is
                // present. Otherwise the code keeps the value left by ResetDefaultConfig.
                OCRSearchModel.ResetDefaultConfig(true);
                if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                {
                    var detectInfo = thumbnailResponse.ResultBody;
                    if (detectInfo.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfo.LicensePlateNumber.PlateNumber))
                        OCRSearchModel.OCRCode = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                    // Colour-only is set only when dayNight exactly equals the name of the color
                    // enum member. The default empty string therefore turns it off.
                    OCRSearchModel.IsColorImageOnly = dayNight.Equals(Constants.ColorImageOnlyParameter.color.ToString());
                }
                OCRSearchModel.IsOnFilterItem = true;
            }
            if (CameraSearchModel != null)
            {
                CameraSearchModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.RecordingSearch, Constants.SystemType.Genesis, null);
            }
            ResizeItemSearch(true);
        }

        /// <summary>
        /// Does the same as ResearchOCR but for containers. The thumbnail's plate number is copied
        /// into ContainerCode, and the camera list is rebuilt for Container cameras.
        /// </summary>
        public void ResearchContainer(ThumbnailResponse thumbnailResponse)
        {
            IsResearch = true;
            if (FaceSearchModel != null)
            {
                FaceSearchModel.ResetFaceFeatureValue();
            }
            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.ResetPeopleFeatureValue(false);
            }
            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.ResetVehicleValue(false);
            }
            if (OCRSearchModel != null)
            {
                OCRSearchModel.ResetValueToDefault(false);
            }
            if (LPRSearchModel != null)
            {
                LPRSearchModel.ResetValueToDefault(false);
            }
            if (ContainerSearchModel != null)
            {
                // The container model is reset with true, while every other model is reset with
                // false before the filter is enabled.
                ContainerSearchModel.ResetValueToDefault(true);
                if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                {
                    var detectInfo = thumbnailResponse.ResultBody;
                    if (detectInfo.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfo.LicensePlateNumber.PlateNumber))
                        ContainerSearchModel.ContainerParam.ContainerCode = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                }
                ContainerSearchModel.IsOnFilterItem = true;
            }
            if (CameraSearchModel != null)
                CameraSearchModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.RecordingSearch, Constants.SystemType.Container, null);
            ResizeItemSearch(true);
        }
        /// <summary>
        /// Expand filter search
        /// </summary>
        /// <param name="param"></param>
        private void ExpandFilter(object param)
        {
            // Expects Controls[0] to be the open-filter button and Controls[1] the close-filter
            // button. After toggling, focus moves to the button matching the new state: the close
            // button when expanded, the open button when collapsed.
            var collection = param as ControlsObjectsParameter;
            IsExpandFilterSearch = !IsExpandFilterSearch;
            if (collection != null)
            {
                var openFilter = (Button)collection.Controls[0];
                var closeFilter = (Button)collection.Controls[1];
                if (IsExpandFilterSearch && closeFilter != null)
                {
                    closeFilter.Focus();
                }
                else if (!IsExpandFilterSearch && openFilter != null)
                {
                    openFilter.Focus();
                }
            }
        }
        /// <summary>
        /// Reloads the per-user thumbnail display choices. Each flag is true only for an exact,
        /// case-sensitive "PlateImage" value, so a null or any other value gives false.
        /// </summary>
        public void UpdateConfiguration()
        {
            _IsThumbnailDisplayOptionPlateImage = "PlateImage".Equals(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions);
            OCR_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.OCR_ThumbnailDisplayOptions);
            Container_ThumbnailDisplayOptions = "PlateImage".Equals(DraroDexFactory.CurrentUser.Container_ThumbnailDisplayOptions);
        }

        /// <summary>
        /// Shows one search-button brush when any face, people, vehicle, LPR, OCR or container
        /// filter is on, and the other brush otherwise. The free-text model is not part of this
        /// test.
        /// </summary>
        public void ChangeButtonSearchBackground()
        {
            //Change color of search button
            if ((FaceSearchModel != null && FaceSearchModel.IsOnFilterItem) || (PeopleSearchModel != null && PeopleSearchModel.IsOnFilterItem) || (VehicleSearchModel != null && VehicleSearchModel.IsOnFilterItem) || (LPRSearchModel != null && LPRSearchModel.IsOnFilterItem) || (OCRSearchModel != null && OCRSearchModel.IsOnFilterItem) || (ContainerSearchModel != null && ContainerSearchModel.IsOnFilterItem))
            {
                SearchButtonColor = (Brush)new BrushConverter().ConvertFrom("#6464E6");
            }
            else
            {
                SearchButtonColor = (Brush)new BrushConverter().ConvertFrom("#585780");
            }
        }
        /// <summary>
        /// Stores the message in a static member of AIPluginViewModel, so every instance that reads
        /// ApplyChangeConfigMessage sees the change.
        /// </summary>
        public void ChangeValueApplyConfigMessage(string message)
        {
            AIPluginViewModel.ApplyChangeConfigMessage = message;
        }
        /// <summary>
        /// Init Model Config CLIP FreeText Search
        /// </summary>
        private void InitModelConfigCLIPFreeTextSearch()
        {
            // Builds the text moderation service. If the plugin's data folder cannot be written,
            // the config file paths and baseDir are moved to a folder under LocalApplicationData,
            // which is created when missing. Otherwise the existing field values are used. Any
            // failure is logged and leaves _moderationService null.
            try
            {
                string sourceDataDir = Path.Combine(DraroDexFactory.PluginSettingPath, @"Common\Data");
                if (!Utilities.HasWritePermission(sourceDataDir))
                {
                    string appDataBaseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string appDataRoot = Path.Combine(appDataBaseDir, "DraroDexPlugin", @"Common\Data");
                    if (!Directory.Exists(appDataRoot))
                        Directory.CreateDirectory(appDataRoot);
                    whitelistPath = Path.Combine(appDataRoot, "config1.dll");
                    blacklistPath = Path.Combine(appDataRoot, "config2.dll");
                    configPath = Path.Combine(appDataRoot, "config3.dll");
                    baseDir = Path.Combine(appDataBaseDir, "DraroDexPlugin");
                }
                string dataDir = Path.Combine(baseDir, @"Common\Data");
                ConfigData.Init(dataDir, sourceDataDir);
                whitelist = EmbeddedDataManager.GetOrCreateWhitelist(whitelistPath);
                blacklist = EmbeddedDataManager.GetOrCreateBlacklist(blacklistPath);
                config = EmbeddedDataManager.GetOrCreateConfig(configPath);

                // The model and vocabulary paths in the loaded config are relative and are
                // resolved against baseDir. The whitelist and blacklist words are passed to the
                // service together with them.
                _moderationService = new ModerationService(new ModelConfig { ModelPath = Path.Combine(baseDir, config.ModelPath), VocabPath = Path.Combine(baseDir, config.VocabPath), MaxLength = config.MaxLength }, whitelist.Words, blacklist.Words);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// validate word and phrase
        /// </summary>
        public bool ValidWordAndPhrase(Constants.SystemType systemType)
        {
            // Runs moderation on the matching text and the exclude text of the chosen search type.
            // It returns false when either is flagged or when an exclude text is given without a
            // matching text. The service is built lazily on the first call. Any exception,
            // including one from a service that could not be created, is logged and returns false.
            try
            {
                if (_moderationService == null)
                    InitModelConfigCLIPFreeTextSearch();
                // Config Threshold is read as a percentage. Example: a value of 85 parses to 85
                // and sets the service threshold to 0.85. If parsing fails, the service keeps its
                // own threshold, because the 0.9 start value is only written back on success.
                float threshold = 0.9f;
                if (float.TryParse(EmbeddedDataManager.Config.Threshold.ToString(), out threshold))
                    _moderationService.Threshold = threshold / 100;
                if (systemType == Constants.SystemType.People)
                {
                    // Example: the matching text is empty and the exclude text is "hat". The
                    // matching text is marked invalid with the input-text message. The exclude
                    // text is still moderated, but the method returns false because the matching
                    // flag is set.
                    if (string.IsNullOrEmpty(PeopleSearchModel.FreeTextMatching) && !string.IsNullOrEmpty(PeopleSearchModel.FreeTextWithout))
                    {
                        PeopleSearchModel.IsInvalidFreeTextMatching = true;
                        PeopleSearchModel.InvalidFreeTextMatchingMessage = Resources.InputTextMessage;
                    }
                    if (!string.IsNullOrEmpty(PeopleSearchModel.FreeTextMatching))
                    {
                        var resultMatching = _moderationService.Moderate(PeopleSearchModel.FreeTextMatching);
                        WriteLogCLIPFreeTextSearch(resultMatching.Label, PeopleSearchModel.FreeTextMatching);
                        // Only the toxic and blacklisted labels fail, compared in lowercase.
                        // Whitelisted, non-toxic, any other label, or a null label leaves the text
                        // valid.
                        PeopleSearchModel.IsInvalidFreeTextMatching = new List<string>() { "toxic", "blacklisted" }.Contains(resultMatching.Label?.ToLower());
                        PeopleSearchModel.InvalidFreeTextMatchingMessage = Resources.FreeTextMatchingInvalidMessages;
                    }
                    if (!string.IsNullOrEmpty(PeopleSearchModel.FreeTextWithout))
                    {
                        var resultExclude = _moderationService.Moderate(PeopleSearchModel.FreeTextWithout);
                        WriteLogCLIPFreeTextSearch(resultExclude.Label, PeopleSearchModel.FreeTextWithout);
                        // IsValidFreeTextExclude is set to true when the exclude text is flagged,
                        // and it is then treated as a failure.
                        PeopleSearchModel.IsValidFreeTextExclude = new List<string>() { "toxic", "blacklisted" }.Contains(resultExclude.Label?.ToLower());
                    }
                    if (PeopleSearchModel.IsInvalidFreeTextMatching || PeopleSearchModel.IsValidFreeTextExclude) //match fail
                        return false;
                }
                else if (systemType == Constants.SystemType.Vehicle)
                {
                    // Vehicle branch: the same rules as the people branch, applied to the vehicle
                    // model's matching and exclude texts.
                    if (string.IsNullOrEmpty(VehicleSearchModel.FreeTextMatching) && !string.IsNullOrEmpty(VehicleSearchModel.FreeTextWithout))
                    {
                        VehicleSearchModel.IsInvalidFreeTextMatching = true;
                        VehicleSearchModel.InvalidFreeTextMatchingMessage = Resources.InputTextMessage;
                    }
                    if (!string.IsNullOrEmpty(VehicleSearchModel.FreeTextMatching))
                    {
                        var resultMatching = _moderationService.Moderate(VehicleSearchModel.FreeTextMatching);
                        WriteLogCLIPFreeTextSearch(resultMatching.Label, VehicleSearchModel.FreeTextMatching);
                        VehicleSearchModel.IsInvalidFreeTextMatching = new List<string>() { "toxic", "blacklisted" }.Contains(resultMatching.Label?.ToLower());
                        VehicleSearchModel.InvalidFreeTextMatchingMessage = Resources.FreeTextMatchingInvalidMessages;
                    }
                    if (!string.IsNullOrEmpty(VehicleSearchModel.FreeTextWithout))
                    {
                        var resultExclude = _moderationService.Moderate(VehicleSearchModel.FreeTextWithout);
                        WriteLogCLIPFreeTextSearch(resultExclude.Label, VehicleSearchModel.FreeTextWithout);
                        VehicleSearchModel.IsValidFreeTextExclude = new List<string>() { "toxic", "blacklisted" }.Contains(resultExclude.Label?.ToLower());
                    }
                    if (VehicleSearchModel.IsInvalidFreeTextMatching || VehicleSearchModel.IsValidFreeTextExclude) //match fail
                        return false;
                }
                else if (systemType == Constants.SystemType.FreeText)
                {
                    // Free-text branch: the same rules, applied to the standalone free-text model.
                    // Any other system type skips moderation and returns true.
                    if (string.IsNullOrEmpty(FreeTextSearchModel.FreeTextMatching) && !string.IsNullOrEmpty(FreeTextSearchModel.FreeTextWithout))
                    {
                        FreeTextSearchModel.IsInvalidFreeTextMatching = true;
                        FreeTextSearchModel.InvalidFreeTextMatchingMessage = Resources.InputTextMessage;
                    }
                    if (!string.IsNullOrEmpty(FreeTextSearchModel.FreeTextMatching))
                    {
                        var resultMatching = _moderationService.Moderate(FreeTextSearchModel.FreeTextMatching);
                        WriteLogCLIPFreeTextSearch(resultMatching.Label, FreeTextSearchModel.FreeTextMatching);
                        FreeTextSearchModel.IsInvalidFreeTextMatching = new List<string>() { "toxic", "blacklisted" }.Contains(resultMatching.Label?.ToLower());
                        FreeTextSearchModel.InvalidFreeTextMatchingMessage = Resources.FreeTextMatchingInvalidMessages;
                    }
                    if (!string.IsNullOrEmpty(FreeTextSearchModel.FreeTextWithout))
                    {
                        var resultExclude = _moderationService.Moderate(FreeTextSearchModel.FreeTextWithout);
                        WriteLogCLIPFreeTextSearch(resultExclude.Label, FreeTextSearchModel.FreeTextWithout);
                        FreeTextSearchModel.IsValidFreeTextExclude = new List<string>() { "toxic", "blacklisted" }.Contains(resultExclude.Label?.ToLower());
                    }
                    if (FreeTextSearchModel.IsInvalidFreeTextMatching || FreeTextSearchModel.IsValidFreeTextExclude) //match fail
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                return false;
            }
        }
        /// <summary>
        /// check valid search free text
        /// </summary>
        /// <param name="isSearchPeopleFreeText"></param>
        /// <param name="isSearchVehicleFreeText"></param>
        /// <param name="isSearchOtherFreeText"></param>
        /// <returns></returns>
        private bool ValidPremissionSearchFreeText(bool isSearchPeopleFreeText, bool isSearchVehicleFreeText, bool isSearchOtherFreeText)
        {
            // Checks people, then vehicle, then other free-text permission for the current user.
            // The first check that fails shows a single warning naming that category and returns
            // false. Later checks are skipped, so at most one dialog appears.
            string messageCheck = null;
            if (isSearchPeopleFreeText && !DraroDexFactory.CurrentUser.AllowPeopleFreeTextSearch)
            {
                messageCheck = string.Format(Resources.SearchFreeTextPermissionWarningMessage, Resources.People);
                MessageBoxHub.ShowDialog(messageCheck, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, true);
                return false;
            }
            if (isSearchVehicleFreeText && !DraroDexFactory.CurrentUser.AllowVehicleFreeTextSearch)
            {
                messageCheck = string.Format(Resources.SearchFreeTextPermissionWarningMessage, Resources.Vehicle);
                MessageBoxHub.ShowDialog(messageCheck, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, true);
                return false;
            }
            if (isSearchOtherFreeText && !DraroDexFactory.CurrentUser.AllowOtherFreeTextSearch)
            {
                messageCheck = string.Format(Resources.SearchFreeTextPermissionWarningMessage, Resources.Others);
                MessageBoxHub.ShowDialog(messageCheck, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// recheck search free text in long running
        /// </summary>
        /// <returns></returns>
        private async Task<bool> RecheckSearchFreeText()
        {
            // With no camera model there is nothing to check, and the search may go ahead.
            if (CameraSearchModel == null) return true;
            bool isValid = true;
            // Dispatcher.Invoke runs synchronously on the UI thread, so isValid is set before it
            // is read below. The dialog is also shown from the UI thread.
            Application.Current.Dispatcher.Invoke((() =>
            {
                // The free-text agreement is only checked when some camera on some server offers
                // free-text matching or free-text support.
                bool hasFreeText = CameraSearchModel.Servers
                                    .Any(a => a.CameraInfo.Any(x => x.HasFreeTextMatchingFunction || x.HasSupportedFreeText));
                if (hasFreeText)
                {
                    SearchHistoryService.Instance.ValidUserAgreeFreeTextSearchCB();
                    // The stored agreement result is read right after
                    // ValidUserAgreeFreeTextSearchCB, mirrored into the free-text model, and a
                    // refusal blocks the search with a warning.
                    bool isAllowSearchFreeText = DraroDexFactory.CurrentUser.AllowFreeTextSearch.Value;
                    if (FreeTextSearchModel != null)
                    {
                        FreeTextSearchModel.HasUserAgreeSearchFreeText = isAllowSearchFreeText;
                    }
                    if (!isAllowSearchFreeText)
                    {
                        MessageBoxHub.ShowDialog(Resources.FreeTextSearchWarningMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                        isValid = false;
                    }
                }
            }));
            if (!isValid) return false;
            bool isVCRedistInstalled = await EnsureVCRedistInstalled();
            if (!isVCRedistInstalled)
            {
                // If the runtime was installed in this session, EnsureVCRedistInstalled has
                // already shown the restart message. The generic warning is then skipped so the
                // user does not see a second dialog.
                if (!Utilities.IsVCRedistInstalledInCurrentSession)
                    Application.Current.Dispatcher.Invoke((() =>
                    {
                        MessageBoxHub.ShowDialog(Resources.FreeTextSearchWarningMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    }));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when no Visual C++ runtime is missing, or when nothing missing needs
        /// installing. Every other path returns false and blocks the search: a prior install in
        /// this session, a declined prompt, a failed installer, or a successful install that needs
        /// a restart.
        /// </summary>
        private async Task<bool> EnsureVCRedistInstalled()
        {
            // After an install in this session, the app must restart before the runtime can be
            // used, so the restart message is shown again and the search is refused.
            if (Utilities.IsVCRedistInstalledInCurrentSession)
            {
                MessageBoxHub.ShowDialog(Resources.ApplicationRestartRequiredMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                return false;
            }
            VCRedistInstallMode checkVCRedis = Utilities.CheckVCRedisMissing();
            if (checkVCRedis == VCRedistInstallMode.None) return true;
            bool needInstallX64 = checkVCRedis == VCRedistInstallMode.x64 || checkVCRedis == VCRedistInstallMode.Both;
            // The x86 package is only considered when the factory setting allows it. Example: the
            // check reports x86 as missing and ShouldInstallVCRedistX86 is false. Both need flags
            // are false, so the method returns true without asking.
            bool needInstallX86 = DraroDexFactory.ShouldInstallVCRedistX86 && (checkVCRedis == VCRedistInstallMode.x86 || checkVCRedis == VCRedistInstallMode.Both);
            if (!needInstallX64 && !needInstallX86) return true;
            bool isInstall = false;
            // A null result from the prompt counts as a refusal.
            isInstall = await MessageBoxHub.ShowAsync(Resources.UpdateVCRestributableMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, true) ?? false;
            if (isInstall)
            {
                if (Utilities.RunVCRedistInstaller(checkVCRedis, needInstallX64, needInstallX86))
                {
                    // The session flag records the install, so later calls stop at the first check
                    // instead of running the installer again.
                    Utilities.IsVCRedistInstalledInCurrentSession = true;
                    Application.Current.Dispatcher.Invoke((() =>
                    {
                        MessageBoxHub.ShowDialog(Resources.ApplicationRestartRequiredMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    }));
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Write log CLIP FreeText Search
        /// </summary>
        private void WriteLogCLIPFreeTextSearch(string lable, string inputText)
        {
            // Writes a debug entry describing which moderation stage passed or failed. Labels are
            // matched case-sensitively here, unlike the lowercase comparison in
            // ValidWordAndPhrase. Any label other than these four writes nothing.
            switch (lable)
            {
                case "whitelisted":
                    WriteLogFile.LogDebug($"Input text: {inputText}{Environment.NewLine}Whitelist: {"Pass"}{Environment.NewLine}===================");
                    break;
                case "blacklisted":
                    WriteLogFile.LogDebug($"Input text: {inputText}{Environment.NewLine}Blacklist: {"Fail"}{Environment.NewLine}===================");
                    break;
                case "toxic":
                    // A toxic label means the input passed the blacklist but the model rejected
                    // it, so both stages are logged.
                    WriteLogFile.LogDebug($"Input text: {inputText}{Environment.NewLine}Blacklist: {"Pass"}{Environment.NewLine}LLM: {"Fail"}{Environment.NewLine}===================");
                    break;
                case "non-toxic":
                    WriteLogFile.LogDebug($"Input text: {inputText}{Environment.NewLine}LLM: {"Pass"}{Environment.NewLine}===================");
                    break;
            }
        }
    }
}
