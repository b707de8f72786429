/*
 * Face alarm filter with one alarm type, one matching list id and a list of categories, plus the
 * inherited cameras.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class SectionFaceAlarmRequest : SectionAlarmRequest
    {
        [JsonProperty(PropertyName = "alarm_type")]
        public string AlarmType { get; set; }

        /// <summary>
        /// This is a single id string, whereas the LPR, people and vehicle sections take a list.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListID { get; set; }

        [JsonProperty(PropertyName = "category")]
        public List<string> Categories { get; set; }
    }
}
