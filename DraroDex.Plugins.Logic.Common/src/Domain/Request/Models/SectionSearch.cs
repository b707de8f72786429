/*
 * Base for the search sections that adds a day/night string and a list of directions to each
 * subclass's JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionSearch
    {
        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }

        [JsonProperty(PropertyName = "direction")]
        public List<string> Direction { get; set; }
    }
}
