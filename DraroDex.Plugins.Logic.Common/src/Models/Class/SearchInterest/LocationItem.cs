/*
 * JSON shape with active_cells and horizontal_cells, both kept as strings by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class LocationItem
    {
        [JsonProperty(PropertyName = "active_cells")]
        public string ActiveCells { get; set; }

        [JsonProperty(PropertyName = "horizontal_cells")]
        public string HorizontalCells { get; set; }
    }
}
