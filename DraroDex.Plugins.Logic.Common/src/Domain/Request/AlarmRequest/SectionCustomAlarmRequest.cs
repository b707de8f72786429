using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    /// <summary>
    /// Custom alarm filter: a list of alarm types alongside the inherited camera list.
    /// </summary>
    public class SectionCustomAlarmRequest : SectionAlarmRequest
    {
        [JsonProperty(PropertyName = "alarm_type")]
        public List<string> AlarmType { get; set; }
    }
}
