/*
 * Request body sent over the detector pipe, each property mapped to a lowercase JSON key; detect
 * requests carry the image path in file.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common
{
    public class CODThumbnailSearchRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "application")]
        public string Application { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "request")]
        public string Request { get; set; }

        [JsonProperty(PropertyName = "file")]
        public string File { get; set; }
    }
}
