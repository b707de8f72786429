/*
 * Carries the country, brand and model string lists read from the db_data object of an AI app data
 * reply; each list stays null when its key is missing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class AIAppDataResponseItem
    {
        [JsonProperty(PropertyName = "country")]
        public List<string> Countries { get; set; }
        [JsonProperty(PropertyName = "brand")]
        public List<string> Brands { get; set; }
        [JsonProperty(PropertyName = "model")]
        public List<string> Models { get; set; }
    }
}
