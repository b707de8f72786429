/*
 * Groups one user's saved presets under a username. The list starts empty so presets can be added
 * right away.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AlarmPresetSetting
    {
        public string Username { get; set; }
        public List<AlarmPresetData> PresetData { get; set; }

        public AlarmPresetSetting()
        {
            PresetData = new List<AlarmPresetData>();
        }
    }
}
