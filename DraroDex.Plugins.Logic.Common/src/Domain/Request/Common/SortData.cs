/*
 * Sort item and direction, sent under the hyphenated keys sort-item and asc-desc rather than
 * snake_case.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    public class SortData
    {
        [JsonProperty(PropertyName = "sort-item")]
        public string SortItem { get; set; }

        [JsonProperty(PropertyName = "asc-desc")]
        public string SortType { get; set; }
    }
}
