/*
 * Adds a group name and app type to SectionSetRequest's shared matching fields.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest
{
    public class LPRGroupSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
        
    }
}
