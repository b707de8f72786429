/*
 * Holds vehicle attributes read from separate keys: a type string, one color string under
 * vehicle_color and a list of colors under vehicle_color_multi.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class VehicleAttributeResponseItem
    {
        [JsonProperty(PropertyName = "vehicle_type")]
        public string VehicleType { get; set; }
        [JsonProperty(PropertyName = "vehicle_color")]
        public string VehicleColor { get; set; }
        [JsonProperty(PropertyName = "vehicle_color_multi")]
        public List<string> VehicleColors { get; set; }
    }
}
