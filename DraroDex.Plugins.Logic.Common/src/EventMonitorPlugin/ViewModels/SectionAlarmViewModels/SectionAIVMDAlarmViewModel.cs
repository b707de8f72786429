/*
 * Builds the checkbox list of AIVMD alarm filters for an event-monitor section, and turns the
 * user's picks into saved presets and tooltip text. CreateAIVMDAlarmEvent fills AlarmEventList
 * from detection-type strings. It then appends human, vehicle and bicycle object-type entries and
 * any other labels gathered from the supplied objects, and wires item handlers.
 * AddNewPresetAlarmAIVMDSearch writes the checked values into a preset, and
 * SetTooltipAlarmAIVMDPresetSetting maps a preset's stored values back to display names. Both
 * preset methods depend on AlarmEventList being built first; without it a preset gets an empty
 * list and the tooltip is empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;

public class SectionAIVMDAlarmViewModel : SectionAlarmEvent
{
    /// <summary>
    /// Set once by Dispose(bool) so that its body runs only on the first call.
    /// </summary>
    private bool _DisposedValue;

    public SectionAIVMDAlarmViewModel()
    {
        SectionEventType = Constants.SystemType.Aivmd;
    }

    public void CreateAIVMDAlarmEvent(List<string>? alarmEventTypes, List<AIVMDObject>? aivmdObjects)
    {
        // A null list returns at once, leaving any earlier AlarmEventList and its handlers as they
        // were; an empty list still goes on and replaces the collection.
        if (alarmEventTypes == null) return;
        // A new collection on each call means that calling again rebuilds the entries instead of
        // adding to them.
        AlarmEventList = new ObservableCollection<AlarmEventItem>();
        foreach (var item in alarmEventTypes)
        {
            AlarmEventItem? alarmItem = null;
            switch (item)
            {
                // Matching is exact and case-sensitive, so "Intruder Detection" falls through to
                // the default branch and shows its raw text.
                case "intruder detection":
                case "loitering detection":
                case "cross line detection":
                case "direction detection":
                    var title = string.Empty;
                    if (item.Equals("intruder detection"))
                        title = Resources.AIVMDIntruderDetectionTitle;
                    else if (item.Equals("loitering detection"))
                        title = Resources.AIVMDLoiteringDetectionTitle;
                    else if (item.Equals("cross line detection"))
                        title = Resources.AIVMDCrossLineDetecitonTitle;
                    else if (item.Equals("direction detection"))
                        title = Resources.AIVMDDirectionDectectionTitle;
                    // If the localized title resolves to empty, no entry is added for that
                    // detection type.
                    if (!string.IsNullOrEmpty(title))
                    {
                        alarmItem = new AlarmEventItem
                        {
                            AlarmType = Constants.SystemType.Aivmd,
                            IsCheckedEvent = false,
                            EventItemName = title,
                            EventItemValue = item
                        };
                    }

                    break;
                // Unrecognised types are kept, using the raw string as both display name and
                // stored value.
                default:
                    alarmItem = new AlarmEventItem
                    {
                        AlarmType = Constants.SystemType.Aivmd,
                        IsCheckedEvent = false,
                        EventItemName = item,
                        EventItemValue = item
                    };
                    break;
            }

            if (alarmItem != null) AlarmEventList.Add(alarmItem);
        }

        if (aivmdObjects != null)
        {
            var otherLabels = new List<string>();
            var objectTypeLabels = new List<string>();
            foreach (var newItem in aivmdObjects)
            {
                if (newItem.OtherLabels != null)
                {
                    var otherLabelNames =
                        newItem.OtherLabels.SelectMany(x => x.LabelNames).ToList();
                    otherLabels.AddRange(otherLabelNames);
                }

                if (newItem.ObjectTypes != null) objectTypeLabels.AddRange(newItem.ObjectTypes);
            }

            // Removes duplicates that differ only by case, keeping the first spelling seen, then
            // sorts; for example ["Human","vehicle","human"] becomes ["Human","vehicle"].
            objectTypeLabels = objectTypeLabels.GroupBy(x => x.ToLower()).Select(x => x.FirstOrDefault())
                .OrderBy(x => x).ToList();
            if (objectTypeLabels != null && objectTypeLabels.Any())
            {
                // Only these three object types become entries, added in a fixed order whatever
                // the sort gives, and each is stored under a lower-case value; any other object
                // type is dropped.
                if (objectTypeLabels.Any(x => "human".Equals(x.ToLower())))
                    AlarmEventList.Add(new AlarmEventItem
                    {
                        AlarmType = Constants.SystemType.ObjectType,
                        IsCheckedEvent = false,
                        EventItemName = Resources.AIVMDHumanDetectionTitle,
                        EventItemValue = "human"
                    });
                if (objectTypeLabels.Any(x => "vehicle".Equals(x.ToLower())))
                    AlarmEventList.Add(new AlarmEventItem
                    {
                        AlarmType = Constants.SystemType.ObjectType,
                        IsCheckedEvent = false,
                        EventItemName = Resources.AIVMDVehicleDetectionTitle,
                        EventItemValue = "vehicle"
                    });
                if (objectTypeLabels.Any(x => "bicycle".Equals(x.ToLower())))
                    AlarmEventList.Add(new AlarmEventItem
                    {
                        AlarmType = Constants.SystemType.ObjectType,
                        IsCheckedEvent = false,
                        EventItemName = Resources.AIVMDBicycleDetectionTitle,
                        EventItemValue = "bicycle"
                    });
            }

            // Other labels get the same case-insensitive de-duplication, and each one becomes its
            // own entry with its text as name and value.
            otherLabels = otherLabels.GroupBy(x => x.ToLower()).Select(x => x.FirstOrDefault()).OrderBy(x => x)
                .ToList();
            if (otherLabels != null && otherLabels.Any())
                foreach (var item in otherLabels)
                {
                    AlarmEventList.Add(new AlarmEventItem
                    {
                        AlarmType = Constants.SystemType.OtherLabel,
                        IsCheckedEvent = false,
                        EventItemName = item,
                        EventItemValue = item
                    });
                }
        }

        // Handlers are attached only after the whole list, including object types and labels, has
        // been built.
        AddHandlerForAlarmEventItem();
    }

    public void RemoveFilterDataItem(FilterDataItem filterDataItem)
    {
        ClearFilterDataItem(filterDataItem);
    }

    public override void ResetValueToDefault()
    {
        base.ResetValueToDefault();
    }

    /// <summary>
    /// Attaches handlers to the current list without rebuilding it.
    /// </summary>
    public void InitAIVMDAlarmEventPastEventTab()
    {
        AddHandlerForAlarmEventItem();
    }

    public void RestorePresetAIVMDSearch(AIVMDAlarmItemPreset aIVMDAlarmPreset)
    {
        // Restores checked state from the preset's stored values, which are EventItemValue
        // strings.
        PresetFilterItemSelectionChanged(aIVMDAlarmPreset.AlarmType);
    }

    public void AddNewPresetAlarmAIVMDSearch(AlarmPresetData alarmPresetData)
    {
        var alarmPresetDataItemList = new List<string>();
        if (AlarmEventList != null && AlarmEventList.Count > 0)
        {
            // Empties the preset's existing list object before it is replaced below, so any other
            // holder of that same list also sees it cleared.
            alarmPresetData.AIVMDAlarmPreset.AlarmType.Clear();
            // Keeps the values of the checked entries in list order, which is what
            // RestorePresetAIVMDSearch and the tooltip later match against.
            alarmPresetDataItemList.AddRange(AlarmEventList.Where(a => a.IsCheckedEvent).ToList()
                .Cast<AlarmEventItem>().Select(alarmItem => alarmItem.EventItemValue));
        }

        alarmPresetData.AIVMDAlarmPreset.AlarmType = alarmPresetDataItemList;
        
    }

    public string SetTooltipAlarmAIVMDPresetSetting(AIVMDAlarmItemPreset aivmdAlarmPreset)
    {
        var detectedTypeList = new List<string>();
        var aivmdObjectTypeList = new List<string>();
        if (AlarmEventList != null && AlarmEventList.Count > 0)
        {
            foreach (var alarmType in aivmdAlarmPreset.AlarmType)
            {
                foreach (var alarmItem in AlarmEventList)
                {
                    // Matching is by value across every entry kind, so a value present as both a
                    // detection entry and a label adds a name to both groups.
                    if (alarmItem.EventItemValue != alarmType) continue;
                    // ObjectType and OtherLabel entries both land in the object-type group; for
                    // example ["vehicle","intruder detection"] puts the intruder title under
                    // detected type and the vehicle title under object type.
                    if (alarmItem.AlarmType.Equals(Constants.SystemType.Aivmd))
                    {
                        detectedTypeList.Add(alarmItem.EventItemName);
                    }
                    else
                    {
                        aivmdObjectTypeList.Add(alarmItem.EventItemName);
                    }
                }
            }
        }
        
        var cusTooltip = new System.Text.StringBuilder();
        // AppendLine puts the object-type part on its own line, and leaves a trailing newline when
        // only detected types are present.
        if (detectedTypeList.Any())
            cusTooltip.AppendLine(Resources.DetectedType + ": " + string.Join(", ", detectedTypeList));
        if (aivmdObjectTypeList.Any())
            cusTooltip.Append(Resources.AIVMDObjectType + ": " + string.Join(", ", aivmdObjectTypeList));

        return cusTooltip.ToString();
    }
    /// <summary>
    /// Follows the dispose pattern, though no resources are released here; it only records that
    /// disposal happened.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_DisposedValue)
        {
            if (disposing)
            {
                
            }

            _DisposedValue = true;
        }
    }

    public void Dispose()
    {
        // Passes true so that the disposing branch is taken.
        Dispose(true);
    }
}
