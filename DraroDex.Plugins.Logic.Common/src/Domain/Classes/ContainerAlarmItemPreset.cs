/*
 * Container alarm preset that holds the selected matching list IDs, created empty so entries can
 * be added directly.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class ContainerAlarmItemPreset : AlarmRequestPreset
    {
        public List<string> MatchingListID { get; set; }

        public ContainerAlarmItemPreset()
        {
            MatchingListID = new List<string>();
        }
    }
}
