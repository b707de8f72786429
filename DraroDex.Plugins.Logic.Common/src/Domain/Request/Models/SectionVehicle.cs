/*
 * Vehicle search section with cameras and vehicle type and colour lists, each list with its own
 * similarity string. It also holds a first-vehicle box, an overall similarity and free-text
 * entries, and inherits day/night and direction from SectionSearch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionVehicle : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "vehicle_type")]
        public List<string> VehicleType { get; set; }

        [JsonProperty(PropertyName = "vehicle_color")]
        public List<string> VehicleColor { get; set; }

        /// <summary>
        /// Per-attribute similarity strings for type and colour, separate from the overall
        /// Similarity below.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle_type_similarity")]
        public string VehicleTypeSimilarity { get; set; }

        [JsonProperty(PropertyName = "vehicle_color_similarity")]
        public string VehicleColorSimilarity { get; set; }

        //Vehicle thumbnail coordinates
        [JsonProperty(PropertyName = "vehicle1_coordinate_x")]
        public string Vehicle1CoordinateX { get; set; }

        /// <summary>
        /// Together with the x field above, these give the first vehicle's box as strings.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle1_coordinate_y")]
        public string Vehicle1CoordinateY { get; set; }

        [JsonProperty(PropertyName = "vehicle1_width")]
        public string Vehicle1Width { get; set; }

        [JsonProperty(PropertyName = "vehicle1_height")]
        public string Vehicle1Height { get; set; }

        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }

        /// <summary>
        /// Free-text entries under the key vlm, as in SectionPeople.
        /// </summary>
        [JsonProperty(PropertyName = "vlm")]
        public List<FreeTextSectionItem> FreeTextMatching { get; set; }
    }
}
