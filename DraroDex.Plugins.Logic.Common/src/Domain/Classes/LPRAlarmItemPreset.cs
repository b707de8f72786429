/*
 * License plate alarm preset that holds the selected matching list IDs, created empty by the
 * constructor.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class LPRAlarmItemPreset : AlarmRequestPreset
    {
       public List<string> MatchingListID { get; set; }

        public LPRAlarmItemPreset()
        {
            MatchingListID = new List<string>();
        }
    }
}
