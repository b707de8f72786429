/*
 * Request for LPR groups that adds only an app_type string to BaseRequest.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.LPRGroupRequest
{
    public class GetLPRGroupRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
    }
}
