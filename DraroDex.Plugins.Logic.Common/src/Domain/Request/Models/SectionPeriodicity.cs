/*
 * Recurrence window made of a start and end time, a pattern string and a list of weekly
 * selections, all strings. It does not inherit SectionSearch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionPeriodicity
    {
        [JsonProperty(PropertyName = "time_from")]
        public string TimeFrom { get; set; }

        [JsonProperty(PropertyName = "time_to")]
        public string TimeTo { get; set; }

        [JsonProperty(PropertyName = "pattern")]
        public string Pattern { get; set; }

        [JsonProperty(PropertyName = "weekly_select")]
        public List<string> WeeklySelect { get; set; }
    }
}
