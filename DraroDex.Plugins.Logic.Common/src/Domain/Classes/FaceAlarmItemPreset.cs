/*
 * Face alarm preset with one matching list ID, a watchlist string and a list of categories. Of
 * these, only the categories list starts non-null.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class FaceAlarmItemPreset : AlarmRequestPreset
    {
        public string MatchingListID { get; set; }
        public string Base64Watchlist { get; set; }
        public List<string> Categories { get; set; }

        public FaceAlarmItemPreset()
        {
            Categories = new List<string>();
        }
    }
}
