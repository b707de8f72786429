/*
 * Preset for AI VMD alarms that adds a list of alarm type strings, created empty by the
 * constructor.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AIVMDAlarmItemPreset : AlarmRequestPreset
    {
        public List<string> AlarmType { get; set; }

        public AIVMDAlarmItemPreset()
        {
            AlarmType = new List<string>();
        }
    }
}
