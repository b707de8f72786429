/*
 * Holds one recognized plate_number string with its likelihood as a double.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class LicensePlateNumberThumbnailResponse
    {
        [JsonProperty(PropertyName = "plate_number")]
        public string PlateNumber { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
