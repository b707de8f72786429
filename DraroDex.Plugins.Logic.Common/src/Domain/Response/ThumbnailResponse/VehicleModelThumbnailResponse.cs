/*
 * Holds one vehicle model candidate as a string with its likelihood as a double.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class VehicleModelThumbnailResponse
    {
        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
