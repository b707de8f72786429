/*
 * People alarm preset that holds the selected matching list IDs, created empty by the constructor
 * so entries can be added.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class PeopleAlarmItemPreset : AlarmRequestPreset
    {
        public List<string> MatchingListID { get; set; }

        public PeopleAlarmItemPreset()
        {
            MatchingListID = new List<string>();
        }
    }
}
