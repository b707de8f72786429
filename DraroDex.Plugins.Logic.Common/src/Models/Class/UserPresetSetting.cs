/*
 * Groups one user name with its preset data. The constructor makes PresetData an empty list
 * instead of null.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class UserPresetSetting
    {
        public string Username { get; set; }
        public List<UserPresetData> PresetData { get; set; }

        public UserPresetSetting()
        {
            PresetData = new List<UserPresetData>();
        }
    }
}
