/*
 * Requests a thumbnail by key, sent under the hyphenated thumbnail-key, plus a string under info.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class GetThumbnailRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "thumbnail-key")]
        public string ThumbnailKey { get; set; }

        [JsonProperty(PropertyName = "info")]
        public string ThumbnailInfo { get; set; }
    }
}
