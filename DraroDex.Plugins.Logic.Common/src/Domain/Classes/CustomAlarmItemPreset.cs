/*
 * Custom alarm preset that adds a list of alarm type names, created empty by the constructor.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class CustomAlarmItemPreset : AlarmRequestPreset
    {
        public List<string> AlarmType { get; set; }

        public CustomAlarmItemPreset()
        {
            AlarmType = new List<string>();
        }
    }
}
