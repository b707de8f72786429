/*
 * Request for OCR groups that adds only an app_type string to BaseRequest.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.LPRGroupRequest
{
    public class GetOCRGroupRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
    }
}
