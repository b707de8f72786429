/*
 * Holds the reply for vehicle matching entries. The response creates its body, and the body starts
 * with an empty MatchingList of SectionVehicleGetResponseItem. Each entry extends
 * SectionGetResponse with cameras, name, thumbnail key, type, colour and an exclude flag. It also
 * carries a direction list, day or night, and a list of VehicleImageResponseItem entries with
 * per-image boxes.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionVehicleGetReponseItem : SectionGetResponse
    {
        public List<CameraSectionItem> cameras { get; set; }

        public string thumbnail_key { get; set; }

        public List<string> vehicle_type { get; set; }
        public List<string> vehicle_color { get; set; }
        public string exculde_vehicle_color_select { get; set; }

        public string day_night { get; set; }

    }

    public class SectionVehicleGetResponse : DefaultResponse<SectionVehicleGetResponseBody>
    {
        public SectionVehicleGetResponse()
        {
            // Creating the body up front lets callers read or add to MatchingList before any
            // deserialization.
            ResultBody = new SectionVehicleGetResponseBody();
        }
    }

    public class SectionVehicleGetResponseBody
    {
        /// <summary>
        /// result_count is an int, so Newtonsoft must convert it, and a non-numeric value fails
        /// deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "result_count")]
        public int ResultCount { get; set; }
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }

        [JsonProperty(PropertyName = "matching_list")]
        public List<SectionVehicleGetResponseItem> MatchingList { get; set; }

        public SectionVehicleGetResponseBody()
        {
            // The empty list means a reply without "matching_list" still yields a list that can be
            // enumerated.
            MatchingList = new List<SectionVehicleGetResponseItem>();
        }
    }

    /// <summary>
    /// These are the entries the body's MatchingList holds. Their attributes bind snake_case keys
    /// to PascalCase properties.
    /// </summary>
    [System.Serializable]
    public class SectionVehicleGetResponseItem : SectionGetResponse
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingListName { get; set; }


        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }


        /// <summary>
        /// In this class vehicle_type and vehicle_color are single strings. Direction is a list,
        /// unlike the LPR and OCR entries.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle_type")]
        public string VehicleType { get; set; }

        [JsonProperty(PropertyName = "vehicle_color")]
        public string VehicleColor { get; set; }

        /// <summary>
        /// The exclude flag is a string, not a bool, so compare it by its text.
        /// </summary>
        [JsonProperty(PropertyName = "exclude_vehicle_color_select")]
        public string ExcludeVehicleColorSelect { get; set; }

        [JsonProperty(PropertyName = "direction")]
        public List<string> DirectionItems { get; set; }


        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }

        /// <summary>
        /// The key "image_id_list" binds to VehicleImageList. Keep the attribute when renaming.
        /// </summary>
        [JsonProperty(PropertyName = "image_id_list")]
        public List<VehicleImageResponseItem> VehicleImageList { get; set; }



    }

    /// <summary>
    /// Holds one image reference for a vehicle entry: its id, thumbnail key and bounding box.
    /// </summary>
    [System.Serializable]
    public class VehicleImageResponseItem
    {
        [JsonProperty(PropertyName = "image_id")]
        public string ImageId { get; set; }

        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }

        /// <summary>
        /// Position and size are kept as strings. Parse them before drawing or doing arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle_coordinate_x")]
        public string VehicleCoordinateX { get; set; }

        [JsonProperty(PropertyName = "vehicle_coordinate_y")]
        public string VehicleCoordinateY { get; set; }

        [JsonProperty(PropertyName = "vehicle_width")]
        public string VehicleWidth { get; set; }

        [JsonProperty(PropertyName = "vehicle_height")]
        public string VehicleHeight { get; set; }
    }

}
