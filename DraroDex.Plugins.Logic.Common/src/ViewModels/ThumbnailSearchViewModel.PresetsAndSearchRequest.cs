/*
 * Turns the view model's current filter state into two outputs: a UserPresetData snapshot that can
 * be stored as a named or latest-search preset, and a ThumbnailSearchRequest filled with a UTC
 * date range, an optional daily time slot, sort settings and one sub-request per detection type.
 * LoadPreset reads saved presets back from PresetSetting.xml, keeps only the logged-in user's
 * entries and adds them to FilterSearchModel.PresetList. For each loaded item,
 * IsConfigurationHasChanged decides whether its setting UI is enabled. The Is...Search visibility
 * flags and each search model's IsOnFilterItem drive all three paths, so a preset saved with a
 * filter that is now hidden loads disabled.
 */
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Builds a preset from the current UI state. When isLastestSearchCondition is true, the
        /// date and camera sections are written even if the user did not tick their include
        /// options, so the latest search always carries them.
        /// </summary>
        private UserPresetData SetPresetByPresetName(string presetName, bool isLastestSearchCondition)
        {
            // A new GUID is made on every call, so saving under the same name twice yields two
            // distinct PresetIDs.
            var preset = new UserPresetData
            {
                PresetID = Guid.NewGuid().ToString(),
                PresetName = presetName,
                LatestSearchCondition = isLastestSearchCondition
            };

            //Include date time preset.
            if (FilterSearchModel.IsIncludeDateTime || isLastestSearchCondition)
            {
                // The "yes" string marks the section as present. Only DateFrom, DateTo and the
                // time-slot flag are copied, not the quick-range selection.
                preset.IncludeDatetime = "yes";
                preset.DatetimePreset.DateFrom = DateSearch.DateFrom;
                preset.DatetimePreset.DateTo = DateSearch.DateTo;
                preset.TimeSlotPreset = DateSearch.IsCheckedTimeSlot;
            }

            //Include cameras preset.
            if (FilterSearchModel.IsIncludeCameras || isLastestSearchCondition)
            {
                preset.IncludeCamera = "yes";
                if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                {
                    foreach (var mServer in CameraSearchModel.Servers)
                    {
                        foreach (var cameraItem in mServer.CameraInfo)
                        {
                            // Only ticked cameras are stored. Unticked cameras leave no trace in
                            // the preset.
                            if (cameraItem.IsChecked.Value)
                            {
                                var cameraPreset = new CameraItemSelectPreset
                                {
                                    CameraID = cameraItem.CameraId,
                                    ServerID = cameraItem.ServerId,
                                    CameraName = cameraItem.CameraName,
                                    ServerName = mServer.ServerName
                                };
                                if (InterestAreaSearchModel != null)
                                {
                                    var interestAreaCamera = InterestAreaSearchModel.Cameras.FirstOrDefault(x => x.CameraID == cameraItem.CameraId);
                                    // Interest-area cells are copied only when the camera has at
                                    // least one area. Otherwise ActiveCells and HorizontalCells
                                    // keep the defaults of a new CameraItemSelectPreset.
                                    if (interestAreaCamera != null && interestAreaCamera.Areas != null && interestAreaCamera.Areas.Count > 0)
                                    {
                                        cameraPreset.ActiveCells = interestAreaCamera.DragAreaActiveCell;
                                        cameraPreset.HorizontalCells = interestAreaCamera.RatiosType;
                                    }
                                }

                                preset.CameraSelectPreset.Add(cameraPreset);
                            }
                        }
                    }
                }
            }
            //Add free text preset.
            preset.FreeTextPreset.IsFilterControlVisible = IsShowFreeTextSearch;
            if (FreeTextSearchModel != null)
            {
                preset.FreeTextPreset.IsFilterControlTurnOn = FreeTextSearchModel.IsOnFilterItem;
                // This call runs whenever the free-text model exists, regardless of
                // IsShowFreeTextSearch or its on/off state.
                FreeTextSearchModel.AddPresetFreeTextSearch(ref preset);
            }

            //Add face preset.
            preset.FacePreset.IsFilterControlVisible = IsShowFaceSearch;
            // Each detection section records visibility first. Its model then adds its own fields
            // only when the filter is shown and the model exists, so a hidden filter leaves just
            // IsFilterControlVisible = false.
            if (IsShowFaceSearch && FaceSearchModel != null)
            {
                preset.FacePreset.IsFilterControlTurnOn = FaceSearchModel.IsOnFilterItem;
                FaceSearchModel.AddNewPresetFaceSearch(ref preset);
            }

            //Add person preset.
            preset.PeoplePreset.IsFilterControlVisible = IsShowPeopleSearch;
            if (IsShowPeopleSearch && PeopleSearchModel != null)
            {
                PeopleSearchModel.AddNewPresetPeopleSearch(ref preset);
                preset.PeoplePreset.IsFilterControlTurnOn = PeopleSearchModel.IsOnFilterItem;
            }

            //Add vehicle preset.
            preset.VehiclePreset.IsFilterControlVisible = IsShowVehicleSearch;
            if (IsShowVehicleSearch && VehicleSearchModel != null)
            {
                VehicleSearchModel.AddNewPresetVehicleSearch(ref preset);
                preset.VehiclePreset.IsFilterControlTurnOn = VehicleSearchModel.IsOnFilterItem;
            }

            //Add RegionOfInterest
            if (InterestAreaSearchModel != null && InterestAreaSearchModel.Cameras != null)
            {
                // The region-of-interest model receives the preset object and the camera-include
                // flag, and it decides itself how much area data to add.
                InterestAreaSearchModel.AddNewPresetRegionOfInterest(preset, FilterSearchModel.IsIncludeCameras);
            }

            // Free text Search
            preset.FreeTextPreset.IsFilterControlVisible = IsShowFreeTextSearch;
            // The free-text section is filled again here, this time only when the filter is shown
            // and switched on.
            if (IsShowFreeTextSearch && FreeTextSearchModel != null)
            {
                preset.FreeTextPreset.IsFilterControlTurnOn = FreeTextSearchModel.IsOnFilterItem;
                if (FreeTextSearchModel.IsOnFilterItem)
                    FreeTextSearchModel.AddPresetFreeTextSearch(ref preset);
            }

            //Add license plate preset.
            preset.LPRPreset.IsFilterControlVisible = IsShowLPRSearch;
            if (IsShowLPRSearch && LPRSearchModel != null)
            {
                LPRSearchModel.AddNewPresetLPRSearch(ref preset);
                preset.LPRPreset.IsFilterControlTurnOn = LPRSearchModel.IsOnFilterItem;
            }

            //Add OCR preset.
            preset.OCRPreset.IsFilterControlVisible = IsShowOCRSearch;
            if (IsShowOCRSearch && OCRSearchModel != null)
            {
                OCRSearchModel.AddNewPresetOCRSearch(ref preset);
                preset.OCRPreset.IsFilterControlTurnOn = OCRSearchModel.IsOnFilterItem;
            }

            //Add container preset.
            preset.ContainerPreset.IsFilterControlVisible = IsShowContainerSearch;
            if (IsShowContainerSearch && ContainerSearchModel != null)
            {
                ContainerSearchModel.AddNewPresetContainerSearch(ref preset);
                preset.ContainerPreset.IsFilterControlTurnOn = ContainerSearchModel.IsOnFilterItem;
            }

            // The caller decides where the returned preset is stored. This method does not persist
            // anything.
            return preset;
        }

        /// <summary>
        /// Setup Preset
        /// </summary>
        public virtual void LoadPreset()
        {
            try
            {
                // Presets live in a single XML file in the temporary-file directory. The file
                // holds a list of PluginInfo entries.
                var xmlPath = Utilities.GetTemproraryFileDirectory() + "\\PresetSetting.xml";
                List<PluginInfo> listPluginPreset;
                // A missing file is not an error: the list stays null and nothing is loaded.
                if (!File.Exists(xmlPath))
                    listPluginPreset = null;
                else
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<PluginInfo>));
                    using (FileStream fs = File.OpenRead(xmlPath))
                    {
                        listPluginPreset = (List<PluginInfo>)(xmlSerializer.Deserialize(fs));
                        fs.Close();
                    }
                }

                // Loading needs a logged-in user, because entries are matched by user name.
                if (listPluginPreset != null && listPluginPreset.Count > 0 && DraroDexFactory.GetCurrentUser() != null)
                {
                    //Get all prest was saved in file PresetSetting.xml by username login.
                    foreach (var item in listPluginPreset)
                    {
                        // Each PluginInfo carries a JSON-serialized PresetSetting in CharData,
                        // which holds presets for several users.
                        var presetSettingPlugin = JsonConvert.DeserializeObject<PresetSetting>(item.CharData);
                        // string.Equals here is ordinal and case-sensitive, so "Admin" and "admin"
                        // are different users.
                        var userPreset = presetSettingPlugin.UserList.FirstOrDefault(x =>
                            !string.IsNullOrEmpty(x.Username) && x.Username.Equals(DraroDexFactory.GetCurrentUser().UserName));
                        // A plugin entry with no presets for this user is skipped, and the next
                        // entry is read.
                        if (userPreset == null) continue;

                        //Add preset item data to view hub.
                        foreach (var presetData in userPreset.PresetData)
                        {
                            // This check runs before each add, which caps non-latest presets at
                            // twelve. For example, with 11 present the check passes and a 12th is
                            // added. On the next item the count is 12, which is greater than 11,
                            // so loading stops for this user, latest-search entries included.
                            if (FilterSearchModel.PresetList.Count(a => a.IsLatestSearchCondition == false) > 11)
                                break;

                            // An empty name ends this user's loop with break, so any later presets
                            // in the same list are not loaded either.
                            if (string.IsNullOrEmpty(presetData.PresetName)) break;

                            //User can't have two presets with the same name.
                            if (FilterSearchModel.PresetList.Any(a => a.PresetName.Trim().ToLower() == presetData.PresetName.Trim().ToLower()))
                                continue;

                            //Create preset item for list display.
                            var presetItem = new PresetItemViewModel
                            {
                                PresetName = presetData.LatestSearchCondition ? Resources.LatestSearchCondition : presetData.PresetName,
                                PresetId = presetData.PresetID,
                                PresetData = presetData,
                                IsLatestSearchCondition = presetData.LatestSearchCondition
                            };

                            // The tooltip must be set before the enable check, because
                            // IsConfigurationHasChanged reads CameraNotFoundTooltip.
                            FilterSearchModel.SetTooltipForPresetItem(presetItem);
                            //UI of setting preset will be enabled if configuration of camera is not found or search content has changed.
                            presetItem.IsEnablePresetSettingItem = IsConfigurationHasChanged(presetItem);
                            // The duplicate test above compares against PresetName as shown in the
                            // list. Latest-search items are shown under the localized resource
                            // text, not their saved name.
                            FilterSearchModel.PresetList.Add(presetItem);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, whether file I/O, XML or JSON, is logged and ends loading. Items
                // already added stay in PresetList.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Check if configuration was changed or not - is to enable/disable UI of Preset.
        /// </summary>
        /// <param name="presetItem">Searching condition was saved in the file preset.</param>
        /// <returns></returns>
        public bool IsConfigurationHasChanged(PresetItemViewModel presetItem)
        {
            // True means the preset's setting UI stays enabled, and false disables it. Both
            // conditions below can only switch it off.
            var isSearchContentChanged = true;

            //Check if configuration of camera was deleted.
            if (!string.IsNullOrEmpty(presetItem.CameraNotFoundTooltip))
            {
                // A non-empty CameraNotFoundTooltip means a saved camera no longer exists, so the
                // filter-visibility checks are skipped.
                isSearchContentChanged = false;
            }
            else
            {
                //Check the configuration plugin was changed.
                if ((((((((presetItem.PresetData.PeoplePreset.IsFilterControlVisible == true) && (IsShowPeopleSearch == false)) ||
                         ((presetItem.PresetData.VehiclePreset.IsFilterControlVisible == true) && (IsShowVehicleSearch == false))) ||
                        ((presetItem.PresetData.FacePreset.IsFilterControlVisible == true) && (IsShowFaceSearch == false))) ||
                       ((presetItem.PresetData.LPRPreset.IsFilterControlVisible == true) && (IsShowLPRSearch == false))) ||
                      ((presetItem.PresetData.OCRPreset.IsFilterControlVisible == true) && (IsShowOCRSearch == false))) ||
                     ((presetItem.PresetData.ContainerPreset.IsFilterControlVisible == true) && (IsShowContainerSearch == false))) ||
                    ((presetItem.PresetData.FreeTextPreset.IsFilterControlVisible == true) && (IsShowFreeTextSearch == false)))
                {
                    // A preset saved with a filter visible is disabled when that filter is now
                    // hidden. For example, PeoplePreset.IsFilterControlVisible true with
                    // IsShowPeopleSearch false gives false. The reverse case does not disable:
                    // hidden when saved and shown now.
                    isSearchContentChanged = false;
                }
            }

            // PresetList items get this value through IsEnablePresetSettingItem during LoadPreset.
            return isSearchContentChanged;
        }

        /// <summary>
        /// Create a Thumbnail search request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="isChangeSortSearch"></param>
        /// <param name="isChangeDisplayModeSearch"></param>
        public void CreateThumbnailSearchRequest(ref ThumbnailSearchRequest request, string serverName, bool isChangeSortSearch = false,
            bool isChangeDisplayModeSearch = false)
        {
            // Dates are sent as UTC strings in the invariant "yyyy-MM-dd HH:mm:ss" format, so
            // local culture and time zone never change the request text.
            if (!IsQuickSearchDate)
            {
                // In manual mode the date pickers' range is used as is.
                request.DateFrom = DateSearch.DateFrom.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                request.DateTo = DateSearch.DateTo.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                // In quick mode the start comes from SelectedTimeRange, and the end is the current
                // moment, converted to UTC at call time.
                request.DateFrom = Utilities.GetStartDateByTimeRange(SelectedTimeRange).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                //Using time to day
                request.DateTo = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            //If isn't using time slot, don't pass two params into this type.
            if (DateSearch.IsCheckedTimeSlot)
            {
                // The time slot always reads DateSearch, even in quick-date mode. Only the UTC
                // hour and minute are kept, as two-digit "HHmm". For example, a local 08:05 at
                // UTC+2 becomes "0605".
                request.SectionPeriodicity = new SectionPeriodicity();
                request.SectionPeriodicity.TimeFrom = string.Format("{0}{1}", DateSearch.DateFrom.ToUniversalTime().Hour.ToString("D2"), DateSearch.DateFrom.ToUniversalTime().Minute.ToString("D2"));
                request.SectionPeriodicity.TimeTo = string.Format("{0}{1}", DateSearch.DateTo.ToUniversalTime().Hour.ToString("D2"), DateSearch.DateTo.ToUniversalTime().Minute.ToString("D2"));
                request.SectionPeriodicity.Pattern = PeriodicityType.daily.ToString();
            }

            // Sort and display-mode settings are written before the detection sub-requests.
            CreateSortItemSearchRequest(ref request, isChangeSortSearch, isChangeDisplayModeSearch);

            // The flag is true when at least one shown filter is switched on. A hidden filter does
            // not count, even if its model is on.
            var flagSearchWithOnlyCamera = (IsShowFaceSearch && FaceSearchModel.IsOnFilterItem) || (IsShowPeopleSearch && PeopleSearchModel.IsOnFilterItem) ||
                                           (IsShowVehicleSearch && VehicleSearchModel.IsOnFilterItem) || (IsShowLPRSearch && LPRSearchModel.IsOnFilterItem) ||
                                           (IsShowOCRSearch && OCRSearchModel.IsOnFilterItem) ||
                                           (IsShowContainerSearch && ContainerSearchModel.IsOnFilterItem) ||
                                           (IsShowFreeTextSearch && FreeTextSearchModel.IsOnFilterItem) ;

            //Create a face search request.
            if ((FaceSearchModel != null && FaceSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                // Each sub-request is built when its own filter is on, or when no shown filter is
                // on at all. For example, with only the vehicle filter on, the flag is true, so
                // only models that are on are built. With none on, the flag is false and all seven
                // Create... calls run, giving a search over every type for the chosen cameras.
                CreateFaceSearchRequest(ref request, serverName);
            }

            //Create a person search request.
            if ((PeopleSearchModel != null && PeopleSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                CreatePeopleSearchRequest(ref request, serverName);
            }

            //Create a vehicle search request.
            if ((VehicleSearchModel != null && VehicleSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                CreateVehicleSearchRequest(ref request, serverName);
            }

            //Create a free text search request.
            if ((FreeTextSearchModel != null && FreeTextSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                CreateFreeTextSearchRequest(ref request, serverName);
            }

            //Create a license plate search request.
            if ((LPRSearchModel != null && LPRSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                CreateLPRDetectionSearchRequest(ref request, serverName);
            }

            //Create an OCR search request.
            if ((OCRSearchModel != null && OCRSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                CreateOCRDetectionSearchRequest(ref request, serverName);
            }

            //Create a container search request.
            if ((ContainerSearchModel != null && ContainerSearchModel.IsOnFilterItem) || !flagSearchWithOnlyCamera)
            {
                // The seven sub-requests are written into the same request in a fixed order, face
                // first and container last. None of them is skipped for being hidden once the flag
                // is false.
                CreateContainerDetectionSearchRequest(ref request, serverName);
            }            
        }
    }
}
