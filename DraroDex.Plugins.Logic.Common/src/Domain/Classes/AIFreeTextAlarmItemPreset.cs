/*
 * Serializable preset for AI free-text alarms that adds a list of alarm type strings, created
 * empty so callers can add to it directly.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    [Serializable]
    public class AIFreeTextAlarmItemPreset : AlarmRequestPreset
    {
        public List<string> AlarmType { get; set; }

        public AIFreeTextAlarmItemPreset()
        {
            AlarmType = new List<string>();
        }
    }
}
