/*
 * Asks for a page of thumbnail search results. The constructor presets from "1" and count "100",
 * and Json.NET keeps these values when incoming JSON omits the hyphenated keys.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class SearchThumbnailResultRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "result-from")]
        public string ResultFrom { get; set; }

        [JsonProperty(PropertyName = "result-count")]
        public string ResultCount { get; set; }

        public SearchThumbnailResultRequest()
        {
            ResultFrom = "1";
            ResultCount = "100";
        }
    }
}
