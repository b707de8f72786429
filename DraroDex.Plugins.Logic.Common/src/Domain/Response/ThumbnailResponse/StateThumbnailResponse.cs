/*
 * Holds one issuing state candidate with its likelihood as a double.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class StateThumbnailResponse
    {
        /// <summary>
        /// The JSON key Issuing_entity starts with a capital letter and is mapped to State.
        /// </summary>
        [JsonProperty(PropertyName = "Issuing_entity")]
        public string State { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
