/*
 * Request body that sends an image and its box geometry. RequestType goes under type and
 * Base64Image under image. Width, height and coordinates are all strings.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class ThumbnailAttributeRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "type")]
        public string RequestType { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Base64Image { get; set; }

        [JsonProperty(PropertyName = "width")]
        public string Width { get; set; }

        [JsonProperty(PropertyName = "height")]
        public string Height { get; set; }

        [JsonProperty(PropertyName = "coordinate_x")]
        public string CoordinateX { get; set; }

        [JsonProperty(PropertyName = "coordinate_y")]
        public string CoordinateY { get; set; }

        /// <summary>
        /// The Upperbody1 properties map to upperbody_* keys that lack the 1, so the JSON holds one
        /// upper-body box next to the main coordinate_x/coordinate_y box.
        /// </summary>
        [JsonProperty(PropertyName = "upperbody_coordinate_x")]
        public string Upperbody1CoordinateX { get; set; }

        [JsonProperty(PropertyName = "upperbody_coordinate_y")]
        public string Upperbody1CoordinateY { get; set; }

        [JsonProperty(PropertyName = "upperbody_width")]
        public string Upperbody1Width { get; set; }

        [JsonProperty(PropertyName = "upperbody_height")]
        public string Upperbody1Height { get; set; }
    }
}
