/*
 * Top-level holder of the per-user preset settings for event monitoring; its list is created empty
 * at construction.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class EventMonitorSettingPreset
    {
        public List<AlarmPresetSetting> EventMonitorAlarmList { get; set; }

        public EventMonitorSettingPreset()
        {
            EventMonitorAlarmList = new List<AlarmPresetSetting>();
        }
    }
}
