/*
 * Group set request with the same shape as the other group requests: a group name and app type on
 * top of SectionSetRequest.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest
{
    public class OCRGroupSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
    }
}
