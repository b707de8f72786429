/*
 * License plate search section. It combines vehicle type and colour lists with plate, country,
 * issuing entity, brand, model and all_list strings, and inherits day/night and direction from
 * SectionSearch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionLPR : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "vehicle_type")]
        public List<string> VehicleType { get; set; }

        [JsonProperty(PropertyName = "vehicle_color")]
        public List<string> VehicleColor { get; set; }

        /// <summary>
        /// The plate is one string, while vehicle type and colour are lists that allow several
        /// selections.
        /// </summary>
        [JsonProperty(PropertyName = "license_plate")]
        public string LicensePlate { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public string Country { get; set; }

        /// <summary>
        /// State goes out as issuing_entity, VehicleBrand as brand and VehicleModel as model, so
        /// the keys differ from the property names.
        /// </summary>
        [JsonProperty(PropertyName = "issuing_entity")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "brand")]
        public string VehicleBrand { get; set; }

        [JsonProperty(PropertyName = "model")]
        public string VehicleModel { get; set; }

        /// <summary>
        /// Sent as a string, as in AIAppSectionLPR.
        /// </summary>
        [JsonProperty(PropertyName = "all_list")]
        public string AllList { get; set; }
    }
}
