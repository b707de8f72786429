/*
 * Holds one license plate country candidate: a country_code string with its likelihood as a
 * double.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class LicensePlateCountryThumbnailResponse
    {
        [JsonProperty(PropertyName = "country_code")]
        public string CountryCode { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
