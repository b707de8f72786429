/*
 * Describes the JSON body of a request that sends matching entries for one server, mapped to
 * snake_case keys with Json.NET attributes. SetMatchingRequests holds the server id and one object
 * per detection section, using the same section keys as the get request, including section_genesis
 * for OCR. The face section carries a person's name, age, gender and category, plus a list of
 * ImageIDListRequest items. Each item gives one image with its face box, feature and norm, all as
 * strings. The LPR section carries cameras, list metadata and vehicle attributes. Values are
 * strings or string lists, so their formatting is up to the caller.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    public class SetMatchingRequests : BaseRequest
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string SrvID { get; set; }

        [JsonProperty(PropertyName = "section_face")]
        public SectionFaceSetRequest SectionFace { get; set; }

        [JsonProperty(PropertyName = "section_people")]
        public SectionPeopleSetRequest SectionPeople { get; set; }

        [JsonProperty(PropertyName = "section_vehicle")]
        public SectionVehicleSetRequest SectionVehicle { get; set; }

        [JsonProperty(PropertyName = "section_lpr")]
        public SectionLPRSetRequest SectionLPR { get; set; }

        [JsonProperty(PropertyName = "section_genesis")]
        public SectionOCRSetRequest SectionOCR { get; set; }

        [JsonProperty(PropertyName = "section_container")]
        public SectionContainerSetRequest SectionContainer { get; set; }
    }

    /// <summary>
    /// One image entry in the face section. The coordinate, width, height, feature and L2_norm
    /// values are all kept as strings and are never parsed here.
    /// </summary>
    public class ImageIDListRequest
    {
        [JsonProperty(PropertyName = "image_id")]
        public string ImageId { get; set; }

        [JsonProperty(PropertyName = "image_representive")]
        public string ImageRepresentive { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "face_coordinate_x")]
        public string FaceCoordinateX { get; set; }

        [JsonProperty(PropertyName = "face_coordinate_y")]
        public string FaceCoordinateY { get; set; }

        [JsonProperty(PropertyName = "face_width")]
        public string FaceWidth { get; set; }

        [JsonProperty(PropertyName = "face_height")]
        public string FaceHeight { get; set; }

        [JsonProperty(PropertyName = "feature")]
        public string Feature { get; set; }

        [JsonProperty(PropertyName = "L2_norm")]
        public string L2_norm { get; set; }
    }

    public class SectionFaceSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "image_id_list")]
        public List<ImageIDListRequest> ImageIDList { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "age")]
        public string Age { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        /// <summary>
        /// The constructor creates the image list up front, so callers can Add entries without a
        /// null check. An empty face section therefore writes image_id_list as [] rather than null.
        /// </summary>
        public SectionFaceSetRequest()
        {
            ImageIDList = new List<ImageIDListRequest>();
        }
    }

    public class SectionLPRSetRequest
    {
        /// <summary>
        /// Unlike the face image list, Cameras and TargetGroupList are not created by a
        /// constructor, so they stay null until assigned.
        /// </summary>
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        /// <summary>
        /// The list name goes out under matching_list_name, even though the property is called
        /// MatchingName.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingName { get; set; }
        [JsonProperty(PropertyName = "matching_status")]
        public string MatchingStatus { get; set; }
        [JsonProperty(PropertyName = "matching_rule")]
        public string MatchingRule { get; set; }
        [JsonProperty(PropertyName = "country_code")]
        public string CountryCode { get; set; }
        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }
        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }
        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }
        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }
        [JsonProperty(PropertyName = "target_group_list")]
        public List<string> TargetGroupList { get; set; }
        [JsonProperty(PropertyName = "issuing_entity")]
        public string IssuingEntity { get; set; }
        [JsonProperty(PropertyName = "vehicle_type")]
        public string VehicleType { get; set; }
        [JsonProperty(PropertyName = "vehicle_color")]
        public string VehicleColor { get; set; }
        [JsonProperty(PropertyName = "vehicle_brand")]
        public string VehicleBrand { get; set; }
        [JsonProperty(PropertyName = "vehicle_model")]
        public string VehicleModel { get; set; }
        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }
        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }
    }
}
