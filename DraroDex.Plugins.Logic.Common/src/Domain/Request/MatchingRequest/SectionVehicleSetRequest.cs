/*
 * Describes a vehicle matching list as JSON, adding cameras, a name, vehicle type and colour
 * filters, and directions and day/night to SectionSetRequest's shared fields. Besides a single
 * Image and ThumbnailKey, it can carry several images through image_id_list.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    public class SectionVehicleSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingListName { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }

        [JsonProperty(PropertyName = "vehicle_type")]
        public string VehicleType { get; set; }

        [JsonProperty(PropertyName = "vehicle_color")]
        public string VehicleColor { get; set; }

        /// <summary>
        /// This exclude flag pairs with VehicleColor in the same way the people request pairs its
        /// colour fields.
        /// </summary>
        [JsonProperty(PropertyName = "exclude_vehicle_color_select")]
        public string ExcludeVehicleColorSelect { get; set; }

        [JsonProperty(PropertyName = "direction")]
        public List<string> DirectionItems { get; set; }

        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }

        /// <summary>
        /// Each entry is a VehicleImageItem with its own image and region. It lives in the
        /// SetMatchingRequest namespace imported above.
        /// </summary>
        [JsonProperty(PropertyName = "image_id_list")]
        public List<VehicleImageItem> VehicleImage { get; set; }

    }
}
