/*
 * Group set request that adds a group name and app type to the fields of SectionSetRequest.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest
{
    public class ContainerGroupSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
        
    }
}
