/*
 * Top-level body of a thumbnail search. It holds a date range, sort settings, one filter object
 * per detection section, and the periodicity and free-text sections, each under its own JSON key.
 */
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class ThumbnailSearchRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "date_from")]
        public string DateFrom { get; set; }
        [JsonProperty(PropertyName = "date_to")]
        public string DateTo { get; set; }
        [JsonProperty(PropertyName = "sort")]
        public SortData Sort { get; set; }
        [JsonProperty(PropertyName = "section_face")]
        public SectionFace SectionFace{ get; set; }
        [JsonProperty(PropertyName = "section_people")]
        public SectionPeople SectionPeople { get; set; }
        /// <summary>
        /// SectionLPR, SectionOCR and SectionContainer are public fields, not properties. Json.NET
        /// serializes them the same way through the attribute, but code that reflects only over
        /// properties will not see them.
        /// </summary>
        [JsonProperty(PropertyName = "section_lpr")]
        public SectionLPR SectionLPR;
        [JsonProperty(PropertyName = "section_genesis")]
        public SectionOCR SectionOCR;
        [JsonProperty(PropertyName = "section_vehicle")]
        public SectionVehicle SectionVehicle { get; set; }
        [JsonProperty(PropertyName = "section_container")]
        public SectionContainer SectionContainer;
        [JsonProperty(PropertyName = "periodicity")]
        public SectionPeriodicity SectionPeriodicity { get; set; }
        [JsonProperty(PropertyName = "section_freetext")]
        public SectionFreeText SectionFreeText { get; set; }
    }
}
