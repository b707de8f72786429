/*
 * Free-text alarm filters added to the inherited camera list: one alarm type plus lists of object
 * and sub-object types.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class SectionAIFreeTextAlarmRequest : SectionAlarmRequest
    {
        /// <summary>
        /// This is a single string, unlike the list that SectionAIVmdAlarmRequest uses.
        /// </summary>
        [JsonProperty(PropertyName = "alarm_type")]
        public string AlarmType { get; set; }

        [JsonProperty(PropertyName = "object_type")]
        public List<string> ObjectType { get; set; }

        [JsonProperty(PropertyName = "sub_object_type")]
        public List<string> SubObjectType { get; set; }
    }
}
