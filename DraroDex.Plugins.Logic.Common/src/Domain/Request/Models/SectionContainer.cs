/*
 * Container search section with cameras and code filters. Day/night and direction are inherited
 * from SectionSearch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionContainer : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        /// <summary>
        /// The container code is sent under license_plate, the same key that SectionLPR and
        /// SectionOCR use for plates.
        /// </summary>
        [JsonProperty(PropertyName = "license_plate")]
        public string ContainerCode { get; set; }

        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }

        [JsonProperty(PropertyName = "owner_country_code")]
        public string CountryCode { get; set; }

        /// <summary>
        /// CityCode goes out as owner_city and CompanyCode as owner_company.
        /// </summary>
        [JsonProperty(PropertyName = "owner_city")]
        public string CityCode { get; set; }

        [JsonProperty(PropertyName = "owner_company")]
        public string CompanyCode { get; set; }
    }
}
