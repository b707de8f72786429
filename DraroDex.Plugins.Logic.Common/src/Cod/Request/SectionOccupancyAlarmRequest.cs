/*
 * Adds an alarm_type field to the section alarm request for JSON output, set to "occupancy" unless
 * changed.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Cod.Request
{
    public class SectionOccupancyAlarmRequest: SectionAlarmRequest
    {
        [JsonProperty(PropertyName ="alarm_type")]
        public string AlarmType { get; set; } = "occupancy";
    }
}
