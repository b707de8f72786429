/*
 * Request carrying an LPR section of country, brand, model and all_list strings. Both types
 * declare these as public fields, which Json.NET serializes the same way it does properties.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    /// <summary>
    /// Internal, so only this assembly builds the request, while the section type stays public.
    /// </summary>
    internal class AIAppRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "section_lpr")]
        public AIAppSectionLPR SectionLPR;
    }

    /// <summary>
    /// LPR section request for AI App
    /// </summary>
    public class AIAppSectionLPR
    {
        [JsonProperty(PropertyName = "country")]
        public string Country;

        [JsonProperty(PropertyName = "brand")]
        public string Brand;

        [JsonProperty(PropertyName = "model")]
        public string Model;

        [JsonProperty(PropertyName = "all_list")]
        public string AllList;
    }
}
