/*
 * Vehicle alarm filter with one alarm type string and a list of matching list ids, plus the
 * inherited cameras.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class SectionVehicleAlarmRequest : SectionAlarmRequest
    {
        [JsonProperty(PropertyName = "alarm_type")]
        public string AlarmType { get; set; }

        [JsonProperty(PropertyName = "matching_list_id")]
        public List<string> MatchingListID { get; set; }
    }
}
