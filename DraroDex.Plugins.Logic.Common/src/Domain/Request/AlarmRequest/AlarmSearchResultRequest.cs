/*
 * Paging request for alarm search results that defaults to result_from 1 and result_count 100,
 * both sent as strings.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class AlarmSearchResultRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "result_from")]
        public string ResultFrom { get; set; }

        [JsonProperty(PropertyName = "result_count")]
        public string ResultCount { get; set; }

        public AlarmSearchResultRequest()
        {
            // Json.NET runs this constructor before it fills properties, so a body missing either
            // key keeps its default.
            this.ResultFrom = "1";
            this.ResultCount = "100";
        }
    }
}
