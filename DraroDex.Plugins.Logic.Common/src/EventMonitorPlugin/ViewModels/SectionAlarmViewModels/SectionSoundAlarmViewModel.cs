/*
 * Builds and manages the sound section's list of alarm event choices on top of the shared
 * SectionAlarmEvent base. CreateSoundAlarmEvent turns a list of event type strings into unchecked
 * AlarmEventItem entries. It gives five known types a localized label and keeps any other string
 * as its own label. Presets link to the list through item values. AddNewPresetAlarmSoundSearch
 * writes the checked values into a preset, RestorePresetSoundSearch hands a preset's values back
 * to the base selection logic, and SetTooltipAlarmSoundPresetSetting turns a preset's values into
 * a list of names. All of these read AlarmEventList, so a preset saved or described before the
 * list is built comes out empty.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionSoundAlarmViewModel : SectionAlarmEvent
    {
        private ConcurrentDictionary<string, List<AlarmEventItem>> _VehicleAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();

        public SectionSoundAlarmViewModel()
        {
            // Marks this section as the sound type for the base class.
            SectionEventType = Constants.SystemType.Sound;
        }

        public void CreateSoundAlarmEvent(List<string> alarmEventTypes)
        {
            // The list is created only once and then cleared on each rebuild, so the same
            // collection instance is kept across calls. A duplicate string in alarmEventTypes
            // yields a duplicate item.
            if (AlarmEventList == null)
                AlarmEventList = new System.Collections.ObjectModel.ObservableCollection<AlarmEventItem>();
            AlarmEventList.Clear();
            foreach (var eventType in alarmEventTypes)
            {
                AlarmEventItem eventItem = null;

                switch (eventType)
                {
                    case "gunshot":
                    case "glass break":
                    case "vehicle horn":
                    case "yell":
                    case "audio detection":
                        // The label starts empty. For a known type whose resource text is empty,
                        // no item is built and that type is dropped from the list.
                        var eventLabel = string.Empty;
                        if ("gunshot".Equals(eventType))
                        {
                            eventLabel = Resources.SoundGunShotTitle;
                        }
                        else if ("glass break".Equals(eventType))
                        {
                            eventLabel = Resources.SoundGlassBreakTitle;
                        }
                        else if ("vehicle horn".Equals(eventType))
                        {
                            eventLabel = Resources.SoundVehicleHornTitle;
                        }
                        else if ("yell".Equals(eventType))
                        {
                            eventLabel = Resources.SoundYellTitle;
                        }
                        else if ("audio detection".Equals(eventType))
                        {
                            eventLabel = Resources.SoundAudioDetectionTitle;
                        }

                        if (!string.IsNullOrEmpty(eventLabel))
                        {
                            eventItem = new AlarmEventItem()
                            {
                                AlarmType = Constants.SystemType.Sound,
                                IsCheckedEvent = false,
                                EventItemName = eventLabel,
                                EventItemValue = eventType
                            };
                        }
                        break;
                    // An unknown type keeps its raw string as both name and value. For example,
                    // "siren" shows as "siren".
                    default:
                        {
                            eventItem = new AlarmEventItem()
                            {
                                AlarmType = Constants.SystemType.Sound,
                                IsCheckedEvent = false,
                                EventItemName = eventType,
                                EventItemValue = eventType
                            };
                            break;
                        }
                }

                if (eventItem != null)
                    AlarmEventList.Add(eventItem);
            }

            // Runs after the list is filled, so it sees the new items.
            AddHandlerForAlarmEventItem();
        }

        #region Common methods

        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        /// <summary>
        /// Adds nothing to the base reset.
        /// </summary>
        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }

        #endregion

        #region Sound alarm

        //Init SectionSoundAlarmViewModel 
        public void InitSoundAlarmEventPastEventTab()
        {
            AddHandlerForAlarmEventItem();
        }

        /// <summary>
        /// Restore preset sound search
        /// </summary>
        /// <param name="soundAlarmPreset"></param>
        public void RestorePresetSoundSearch(SoundAlarmItemPreset soundAlarmPreset)
        {
            // Passes the preset's stored event values to the base selection logic, which matches
            // them against EventItemValue.
            PresetFilterItemSelectionChanged(soundAlarmPreset.AlarmType);
        }


        /// <summary>
        /// AddNewPresetAlarmSoundSearch
        /// </summary>
        /// <param name="alarmPresetData"></param>
        public void AddNewPresetAlarmSoundSearch(AlarmPresetData alarmPresetData)
        {
            List<string> newSoundAlarmType = new List<string>();
            // When the list is empty or null, the preset's AlarmType is still replaced, with an
            // empty list. Otherwise the old list is cleared first, which also empties it for any
            // other holder of that reference.
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.SoundAlarmPreset.AlarmType.Clear();
                // Only checked items count, and their order follows AlarmEventList. For example,
                // gunshot checked and yell unchecked gives ["gunshot"].
                var alarmEventItemList = AlarmEventList.Where(a => a.IsCheckedEvent).ToList();
                foreach (var item in alarmEventItemList)
                {
                    newSoundAlarmType.Add(item.EventItemValue);
                }
            }
            alarmPresetData.SoundAlarmPreset.AlarmType = newSoundAlarmType;
        }

        /// <summary>
        /// Set tooltip AlarmSoundPreset Setting
        /// </summary>
        /// <param name="soundAlarmPreset"></param>
        /// <returns></returns>
        public string SetTooltipAlarmSoundPresetSetting(SoundAlarmItemPreset soundAlarmPreset)
        {
            List<string> presetSound = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                // Names follow the preset's order, not the list's. A value with no matching item
                // is skipped, and an empty list gives "". For example, ["yell","gunshot"] gives
                // the yell title, then the gunshot title, joined by ", ".
                foreach (var item in soundAlarmPreset.AlarmType)
                {
                    foreach (var eventItem in AlarmEventList)
                    {
                        if (item == eventItem.EventItemValue)
                        {
                            presetSound.Add(eventItem.EventItemName);
                        }
                    }

                }
            }
            return string.Join(", ", presetSound);
        }
        #endregion
    }
}
