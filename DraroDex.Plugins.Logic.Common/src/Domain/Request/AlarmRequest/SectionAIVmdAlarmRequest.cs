/*
 * AI VMD alarm filters added to the inherited camera list. The alarm types, object types and other
 * labels are all lists, and each stays null until a caller sets it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class SectionAIVmdAlarmRequest : SectionAlarmRequest
    {
        [JsonProperty(PropertyName = "alarm_type")]
        public List<string> AlarmType { get; set; }

        [JsonProperty(PropertyName = "object_type")]
        public List<string> ObjectType { get; set; }

        /// <summary>
        /// The property OtherLabels is sent under the key others_label.
        /// </summary>
        [JsonProperty(PropertyName = "others_label")]
        public List<string> OtherLabels { get; set; }
    }
}
