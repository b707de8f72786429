/*
 * Holds one vehicle brand candidate as a string with its likelihood as a double.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class VehicleBrandThumbnailResponse
    {
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
