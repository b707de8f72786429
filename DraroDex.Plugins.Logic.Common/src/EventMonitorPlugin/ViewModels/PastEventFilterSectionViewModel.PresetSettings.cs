/*
 * Builds the summary shown for a saved filter preset: a time-range string, a camera count, and,
 * for each alarm kind, a show flag plus a list of display rows. SetTooltipForPresetItem reads the
 * item's PresetData section by section. For each alarm section whose filter control is visible, it
 * copies the turn-on state into an IsShow flag and rebuilds the row list through one of the
 * private SetAlarm...PresetSetting helpers. The shown helpers each return a new list, with a row
 * only when the preset holds selections and the matching past-event model on this view model is
 * set. The LPR, vehicle and people helpers also pass a bool by ref into their model, so the caller
 * can store the model's result back on the preset item.
 */
#region Assemblies
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using System.Windows;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using static DraroDex.Plugins.Logic.Common.Constants;
using System.Windows.Threading;
#endregion Assemblies

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region Customize configuration setting

        /// <summary>
        /// Fills the display properties of one preset item in place from its PresetData; a null
        /// item is ignored. Sections are handled independently, and an alarm section whose preset
        /// is null or whose filter control is hidden is not touched, so it keeps whatever flag and
        /// list the item already had.
        /// </summary>
        protected void SetTooltipForPresetItem(AlarmPresetItemViewModel presetItem)
        {
            if (presetItem != null)
            {
                //Time range
                if ("yes".Equals(presetItem.PresetData.IncludeDatetime))
                {
                    // The pattern joins the current culture's short date pattern and long time
                    // pattern with a space, so the range follows the user's locale; it is rebuilt
                    // on every call, and interning only shares the resulting string instance.
                    var format = string.Intern(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
                    // Both ends use the same pattern; the text starts with a space and separates
                    // the ends with " - ". The check above is an exact, case-sensitive match on
                    // "yes", so any other value, including "Yes" or null, clears this text
                    // instead.
                    presetItem.DateTimeAlarmSettingPresetItem = string.Format(" {0} - {1}",
                        presetItem.PresetData.DateTimeAlarmPreset.DateFrom.ToString(format),
                        presetItem.PresetData.DateTimeAlarmPreset.DateTo.ToString(format));
                }
                else
                    presetItem.DateTimeAlarmSettingPresetItem = string.Empty;

                //camera
                if ("yes".Equals(presetItem.PresetData.IncludeCamera))
                {
                    // Starts empty so the item gets a defined value from whatever
                    // GetCameraTooltipOfPresetItem leaves in the ref string.
                    string cameraNotFoundTooltip = string.Empty;

                    GetCameraTooltipOfPresetItem(presetItem.PresetData.CameraAlarmSelectPreset, ref cameraNotFoundTooltip);

                    presetItem.CameraNotFoundTooltip = cameraNotFoundTooltip;
                    // Shows the number of selected cameras followed by the localized Cameras
                    // resource; for example, three selections give " 3 " and then that resource
                    // text. CameraAlarmSelectPreset must be non-null when cameras are included.
                    presetItem.CameraAlarmSettingPresetItem = string.Format(" {0} {1}", presetItem.PresetData.CameraAlarmSelectPreset.Count, Resources.Cameras);
                }

                else
                    presetItem.CameraAlarmSettingPresetItem = string.Empty;

                //For Face Alarm
                if (presetItem.PresetData.FaceAlarmPreset != null && presetItem.PresetData.FaceAlarmPreset.IsFilterControlVisible)
                {
                    // The show flag mirrors the preset's IsFilterControlTurnOn, but the row list
                    // below is rebuilt even when that flag is false.
                    presetItem.IsShowFaceAlarmPresetSetting = presetItem.PresetData.FaceAlarmPreset.IsFilterControlTurnOn;

                    // The existing collection is emptied first, so anything still bound to that
                    // instance sees no old rows, and then the property is pointed at a fresh
                    // collection below.
                    if (presetItem.FaceAlarmPresetSettingList == null)
                        presetItem.FaceAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.FaceAlarmPresetSettingList.Clear();

                    // Yields at most two rows, the watchlist image first and the categories
                    // second. The helper reads the preset without a null check, which the outer
                    // condition guarantees.
                    List<SettingAlarmPresetItem> faceAlarmList = SetAlarmFacePresetSetting(presetItem.PresetData.FaceAlarmPreset);

                    // The shown helpers never return null, so in practice the property is always
                    // replaced by a new collection, even when the list is empty.
                    if (faceAlarmList != null)
                        presetItem.FaceAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(faceAlarmList);
                }

                //For People Alarm
                if (presetItem.PresetData.PeopleAlarmPreset != null && presetItem.PresetData.PeopleAlarmPreset.IsFilterControlVisible)
                {
                    // Same pattern as the face section, except that the people show flag can be
                    // overwritten by the model call below.
                    presetItem.IsShowPeopleAlarmPresetSetting = presetItem.PresetData.PeopleAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.PeopleAlarmPresetSettingList == null)
                        presetItem.PeopleAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.PeopleAlarmPresetSettingList.Clear();

                    // The ref flag is seeded with the show state just set. If the helper never
                    // reaches the people model, because there are no matching list IDs or
                    // PeoplePastEventModel is null, the flag comes back unchanged and the
                    // section's visibility stays equal to IsFilterControlTurnOn.
                    bool peopleAlarmConfigurationHasChanged = presetItem.IsShowPeopleAlarmPresetSetting;

                    // Gives one row whose text comes from the people model, which may also change
                    // the ref flag.
                    List<SettingAlarmPresetItem> peopleAlarmList = SetAlarmPeoplePresetSetting(presetItem.PresetData.PeopleAlarmPreset, ref peopleAlarmConfigurationHasChanged);

                    // Whatever the people model left in the flag becomes the show flag. For
                    // example, if the filter is turned on but the model sets the flag to false,
                    // the people section is hidden.
                    presetItem.IsShowPeopleAlarmPresetSetting = peopleAlarmConfigurationHasChanged;

                    if (peopleAlarmList != null)
                        presetItem.PeopleAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(peopleAlarmList);
                }

                //For Vehicle Alarm
                if (presetItem.PresetData.VehicleAlarmPreset != null && presetItem.PresetData.VehicleAlarmPreset.IsFilterControlVisible)
                {
                    // The vehicle show flag is set only from IsFilterControlTurnOn; the model call
                    // below does not touch it.
                    presetItem.IsShowVehicleAlarmPresetSetting = presetItem.PresetData.VehicleAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.VehicleAlarmPresetSettingList == null)
                        presetItem.VehicleAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.VehicleAlarmPresetSettingList.Clear();

                    // The vehicle ref flag round-trips through the item's
                    // VehicleAlarmConfigurationHasChanged property rather than the show flag. It
                    // keeps its previous value when the helper skips the model call.
                    bool vehicleAlarmConfigurationHasChanged = presetItem.VehicleAlarmConfigurationHasChanged;

                    List<SettingAlarmPresetItem> vehicleAlarmList = SetAlarmVehiclePresetSetting(presetItem.PresetData.VehicleAlarmPreset, ref vehicleAlarmConfigurationHasChanged);

                    // Stores the model's result so other code reading
                    // VehicleAlarmConfigurationHasChanged sees the latest tooltip pass.
                    presetItem.VehicleAlarmConfigurationHasChanged = vehicleAlarmConfigurationHasChanged;

                    if (vehicleAlarmList != null)
                        presetItem.VehicleAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(vehicleAlarmList);
                }

                //For Sound Alarm
                if (presetItem.PresetData.SoundAlarmPreset != null && presetItem.PresetData.SoundAlarmPreset.IsFilterControlVisible)
                {
                    // Sound, AIVMD and custom sections use no ref flag; their rows depend only on
                    // the preset's alarm types and whether the model exists.
                    presetItem.IsShowSoundAlarmPresetSetting = presetItem.PresetData.SoundAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.SoundAlarmPresetSettingList == null)
                        presetItem.SoundAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.SoundAlarmPresetSettingList.Clear();

                    // Gives a single text row from the sound model when the preset lists at least
                    // one alarm type, otherwise an empty list.
                    List<SettingAlarmPresetItem> soundAlarmList = SetAlarmSoundPresetSetting(presetItem.PresetData.SoundAlarmPreset);

                    if (soundAlarmList != null)
                        presetItem.SoundAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(soundAlarmList);
                }

                //For AIVMD Alarm
                if (presetItem.PresetData.AIVMDAlarmPreset != null && presetItem.PresetData.AIVMDAlarmPreset.IsFilterControlVisible)
                {
                    // Same rebuild sequence as the sound section, driven by AIVMDPastEventModel.
                    presetItem.IsShowAIVMDAlarmPresetSetting = presetItem.PresetData.AIVMDAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.AIVMDAlarmPresetSettingList == null)
                        presetItem.AIVMDAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.AIVMDAlarmPresetSettingList.Clear();

                    List<SettingAlarmPresetItem> aIVMDAlarmList = SetAlarmAIVMDPresetSetting(presetItem.PresetData.AIVMDAlarmPreset);

                    if (aIVMDAlarmList != null)
                        presetItem.AIVMDAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(aIVMDAlarmList);
                }

                //For LPR Alarm
                if (presetItem.PresetData.LPRAlarmPreset != null && presetItem.PresetData.LPRAlarmPreset.IsFilterControlVisible)
                {
                    // LPR follows the vehicle pattern: the show flag comes from the turn-on state,
                    // and the change flag round-trips separately.
                    presetItem.IsShowLPRAlarmPresetSetting = presetItem.PresetData.LPRAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.LPRAlarmPresetSettingList == null)
                        presetItem.LPRAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.LPRAlarmPresetSettingList.Clear();

                    // Seeded from LPRAlarmConfigurationHasChanged, so the stored value survives
                    // when the LPR model is not called.
                    bool lprAlarmConfigurationHasChanged = presetItem.LPRAlarmConfigurationHasChanged;

                    List<SettingAlarmPresetItem> lprAlarmList = SetAlarmLPRPresetSetting(presetItem.PresetData.LPRAlarmPreset, ref lprAlarmConfigurationHasChanged);

                    presetItem.LPRAlarmConfigurationHasChanged = lprAlarmConfigurationHasChanged;

                    if (lprAlarmList != null)
                        presetItem.LPRAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(lprAlarmList);
                }

                //For Custom Alarm
                if (presetItem.PresetData.CustomAlarmPreset != null && presetItem.PresetData.CustomAlarmPreset.IsFilterControlVisible)
                {
                    // Custom alarms are gated on the preset's alarm types, like sound and AIVMD.
                    presetItem.IsShowCustomAlarmPresetSetting = presetItem.PresetData.CustomAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.CustomAlarmPresetSettingList == null)
                        presetItem.CustomAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.CustomAlarmPresetSettingList.Clear();

                    List<SettingAlarmPresetItem> customAlarmList = SetAlarmCustomPresetSetting(presetItem.PresetData.CustomAlarmPreset);

                    if (customAlarmList != null)
                        presetItem.CustomAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(customAlarmList);
                }

                //For Anomaly Alarm
                if (presetItem.PresetData.AnomalyAlarmPreset != null && presetItem.PresetData.AnomalyAlarmPreset.IsFilterControlVisible)
                {
                    // Anomaly presets only drive the show flag; this code builds no row list for
                    // them.
                    presetItem.IsShowAnomalyAlarmPresetSetting = presetItem.PresetData.AnomalyAlarmPreset.IsFilterControlTurnOn;
                }

                //For OCR Alarm
                if (presetItem.PresetData.OCRAlarmPreset != null && presetItem.PresetData.OCRAlarmPreset.IsFilterControlVisible)
                {
                    // OCR rows are gated on matching list IDs instead of alarm types.
                    presetItem.IsShowOCRAlarmPresetSetting = presetItem.PresetData.OCRAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.OCRAlarmPresetSettingList == null)
                        presetItem.OCRAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.OCRAlarmPresetSettingList.Clear();

                    // Any list-change result the OCR model reports is discarded inside the helper,
                    // so nothing is written back to the item.
                    List<SettingAlarmPresetItem> ocrAlarmList = SetAlarmOCRPresetSetting(presetItem.PresetData.OCRAlarmPreset);

                    if (ocrAlarmList != null)
                        presetItem.OCRAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(ocrAlarmList);
                }

                //For Container Alarm
                if (presetItem.PresetData.ContainerAlarmPreset != null && presetItem.PresetData.ContainerAlarmPreset.IsFilterControlVisible)
                {
                    // Container follows the OCR pattern, with matching list IDs as the gate and no
                    // change flag kept.
                    presetItem.IsShowContainerAlarmPresetSetting = presetItem.PresetData.ContainerAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.ContainerAlarmPresetSettingList == null)
                        presetItem.ContainerAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.ContainerAlarmPresetSettingList.Clear();

                    List<SettingAlarmPresetItem> containerAlarmList = SetAlarmContainerPresetSetting(presetItem.PresetData.ContainerAlarmPreset);

                    if (containerAlarmList != null)
                        presetItem.ContainerAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(containerAlarmList);
                }

                //For Occupancy Alarm
                if (presetItem.PresetData.OccupancyAlarmPreset != null && presetItem.PresetData.OccupancyAlarmPreset.IsFilterControlVisible)
                {
                    // Occupancy, like anomaly, sets only the show flag.
                    presetItem.IsShowOccupancyAlarmPresetSetting = presetItem.PresetData.OccupancyAlarmPreset.IsFilterControlTurnOn;
                }

                //For AIFreeText Alarm
                if (presetItem.PresetData.AIFreeTextAlarmPreset != null && presetItem.PresetData.AIFreeTextAlarmPreset.IsFilterControlVisible)
                {
                    // The last section follows the same clear, rebuild and replace sequence as the
                    // others.
                    presetItem.IsShowAIFreeTextAlarmPresetSetting = presetItem.PresetData.AIFreeTextAlarmPreset.IsFilterControlTurnOn;

                    if (presetItem.AIFreeTextAlarmPresetSettingList == null)
                        presetItem.AIFreeTextAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
                    else
                        presetItem.AIFreeTextAlarmPresetSettingList.Clear();

                    // The rows come from SetAlarmAIFreeTextPresetSetting and are wrapped in a new
                    // collection when non-null.
                    List<SettingAlarmPresetItem> aIFreeTextAlarmList = SetAlarmAIFreeTextPresetSetting(presetItem.PresetData.AIFreeTextAlarmPreset);

                    if (aIFreeTextAlarmList != null)
                        presetItem.AIFreeTextAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>(aIFreeTextAlarmList);
                }
            }
        }

        #region Configuration for Alarm Press
        /// <summary>
        /// Returns a new list holding one content-only row (empty title, no image) when the preset
        /// has at least one alarm type and SoundPastEventModel is set, otherwise an empty list.
        /// soundAlarmPreset itself must not be null.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmSoundPresetSetting(SoundAlarmItemPreset soundAlarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            // Both the alarm-type check and the model check guard the tooltip call; if either
            // fails, no row is added.
            if (soundAlarmPreset.AlarmType != null && soundAlarmPreset.AlarmType.Count > 0 && SoundPastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = SoundPastEventModel.SetTooltipAlarmSoundPresetSetting(soundAlarmPreset),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            // The list is returned even when empty, which lets the caller build an empty
            // collection.
            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Same shape as the sound helper: at most one text row, produced by AIVMDPastEventModel
        /// when the preset lists alarm types.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmAIVMDPresetSetting(AIVMDAlarmItemPreset aIVMDAlarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (aIVMDAlarmPreset.AlarmType != null && aIVMDAlarmPreset.AlarmType.Count > 0 && AIVMDPastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = AIVMDPastEventModel.SetTooltipAlarmAIVMDPresetSetting(aIVMDAlarmPreset),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Gives at most one row, added only when the preset has any matching list ID and
        /// OCRPastEventModel is set.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmOCRPresetSetting(OCRAlarmItemPreset ocrarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (ocrarmPreset.MatchingListID != null && ocrarmPreset.MatchingListID.Any() && OCRPastEventModel != null)
            {
                // This flag is local and is dropped after the call, so whatever the OCR model
                // reports through it has no effect outside this method.
                bool listChange = false;
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = OCRPastEventModel.SetTooltipAlarmOCRPresetSetting(ocrarmPreset, ref listChange),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// At most one row, built from CustomPastEventModel when the preset lists alarm types.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmCustomPresetSetting(CustomAlarmItemPreset customAlarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (customAlarmPreset.AlarmType != null && customAlarmPreset.AlarmType.Count > 0 && CustomPastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = CustomPastEventModel.SetTooltipAlarmCustomPresetSetting(customAlarmPreset),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Mirrors the OCR helper for containers: gated on matching list IDs, with a throwaway
        /// change flag.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmContainerPresetSetting(ContainerAlarmItemPreset containerAlarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (containerAlarmPreset.MatchingListID != null && containerAlarmPreset.MatchingListID.Any() && ContainerPastEventModel != null)
            {
                // Like the OCR case, this flag is discarded after the call.
                bool listChange = false;
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = ContainerPastEventModel.SetTooltipAlarmContainerPresetSetting(containerAlarmPreset, ref listChange),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Passes the caller's flag straight to the LPR model, so the flag changes only when the
        /// guard passes and the model is actually called.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmLPRPresetSetting(LPRAlarmItemPreset lprAlarmPreset, ref bool lprAlarmConfigurationHasChanged)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (lprAlarmPreset.MatchingListID != null && lprAlarmPreset.MatchingListID.Any() && LPRPastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = LPRPastEventModel.SetTooltipAlarmLPRPresetSetting(lprAlarmPreset, ref lprAlarmConfigurationHasChanged),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Same as the LPR helper but for vehicles, with the guard using Count on MatchingListID.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmVehiclePresetSetting(VehicleAlarmItemPreset vehicleAlarmPreset, ref bool vehicleAlarmConfigurationHasChanged)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (vehicleAlarmPreset.MatchingListID != null && vehicleAlarmPreset.MatchingListID.Count > 0 && VehiclePastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = VehiclePastEventModel.SetTooltipAlarmVehiclePresetSetting(vehicleAlarmPreset, ref vehicleAlarmConfigurationHasChanged),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Feeds the people flag through to PeoplePastEventModel; when the guard fails, the flag
        /// and the list stay untouched and empty respectively.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmPeoplePresetSetting(PeopleAlarmItemPreset peopleAlarmPreset, ref bool peopleAlarmConfigurationHasChanged)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            if (peopleAlarmPreset.MatchingListID != null && peopleAlarmPreset.MatchingListID.Count > 0 && PeoplePastEventModel != null)
            {
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = null,
                    ContentText = PeoplePastEventModel.SetTooltipAlarmPeoplePresetSetting(peopleAlarmPreset, ref peopleAlarmConfigurationHasChanged),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }

            return lstSettingAlarmPresetItem;
        }

        /// <summary>
        /// Builds up to two rows in a fixed order: the watchlist image, then the category text. It
        /// uses no past-event model, so face rows can appear even when no model is set.
        /// </summary>
        private List<SettingAlarmPresetItem> SetAlarmFacePresetSetting(FaceAlarmItemPreset faceAlarmPreset)
        {
            List<SettingAlarmPresetItem> lstSettingAlarmPresetItem = new List<SettingAlarmPresetItem>();

            //watchlist image
            if (faceAlarmPreset.Base64Watchlist != null && !string.IsNullOrEmpty(faceAlarmPreset.Base64Watchlist))
            {
                // An image-only row decoded from the Base64 watchlist by
                // BaseViewModel.Base64ToImage, with empty title and text.
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = string.Empty,
                    ImageThumbnail = BaseViewModel.Base64ToImage(faceAlarmPreset.Base64Watchlist),
                    ContentText = string.Empty,
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);
            }
            //categories
            if (faceAlarmPreset.Categories != null && faceAlarmPreset.Categories.Count > 0)
            {
                // Categories are joined with ", " under the title "Categories : "; for example,
                // Staff and Visitor give "Staff, Visitor".
                SettingAlarmPresetItem settingAlarmPresetItem = new SettingAlarmPresetItem
                {
                    Title = "Categories : ",
                    ImageThumbnail = null,
                    ContentText = string.Join(", ", faceAlarmPreset.Categories),
                    HasContent = true,
                };
                lstSettingAlarmPresetItem.Add(settingAlarmPresetItem);

            }
            // The result is empty when there is neither a watchlist image nor any category, which
            // leaves the caller's face collection empty.
            return lstSettingAlarmPresetItem;
        }
        #endregion //Configuration for Alarm Press

        #endregion //Customize configuration setting


    }

}
