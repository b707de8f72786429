/*
 * Describes one image entry of an ID list reply: its id, the image_representive and thumbnail_key
 * values, a face rectangle, a feature and an L2_norm, all held as strings.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class ImageIDListResponse
    {
        [JsonProperty(PropertyName = "image_id")]
        public string ImageID { get; set; }
        [JsonProperty(PropertyName = "image_representive")]
        public string ImageRepresentive { get; set; }
        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }
        /// <summary>
        /// The face rectangle arrives as four strings that callers must parse; a JSON number such
        /// as 120 is read as the text "120".
        /// </summary>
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
        public string L2Norm { get; set; }
    }
}
