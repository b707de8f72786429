/*
 * Wraps a list of AlarmPresetSetting entries; the constructor creates it empty, so UserList starts
 * non-null.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class EventPresetSetting
    {
        public List<AlarmPresetSetting> UserList { get; set; }

        public EventPresetSetting()
        {
            this.UserList = new List<AlarmPresetSetting>();
        }
    }
}
