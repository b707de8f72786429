/*
 * Face search section holding a similarity value, cameras, up to two base64 search thumbnails each
 * with a face position and size, and a matching list id. Unlike SectionPeople and SectionVehicle
 * it does not inherit SectionSearch, so it sends no day/night or direction keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionFace
    {
        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }

        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        /// <summary>
        /// Base64 image for the first face. The four face1_ fields that follow give its face
        /// position and size as strings.
        /// </summary>
        [JsonProperty(PropertyName = "search_thumbnail_1")]
        public string SearchThumbnail1 { get; set; }

        [JsonProperty(PropertyName = "face1_coordinate_x")]
        public string Face1CoordinateX { get; set; }

        [JsonProperty(PropertyName = "face1_coordinate_y")]
        public string Face1CoordinateY { get; set; }

        [JsonProperty(PropertyName = "face1_width")]
        public string Face1Width { get; set; }

        [JsonProperty(PropertyName = "face1_height")]
        public string Face1Height { get; set; }

        /// <summary>
        /// The second thumbnail has the same layout and is paired with the face2_ fields.
        /// </summary>
        [JsonProperty(PropertyName = "search_thumbnail_2")]
        public string SearchThumbnail2 { get; set; }

        [JsonProperty(PropertyName = "face2_coordinate_x")]
        public string Face2CoordinateX { get; set; }

        [JsonProperty(PropertyName = "face2_coordinate_y")]
        public string Face2CoordinateY { get; set; }

        [JsonProperty(PropertyName = "face2_width")]
        public string Face2Width { get; set; }

        [JsonProperty(PropertyName = "face2_height")]
        public string Face2Height { get; set; }

        /// <summary>
        /// A single id string, as in SectionFaceAlarmRequest.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListId { get; set; }
    }
}
