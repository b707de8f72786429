/*
 * One image entry in a vehicle matching request: an id, the image text, and a region given by x,
 * y, width and height. The region values are strings, so callers format the numbers themselves.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest
{
    public class VehicleImageItem
    {
        [JsonProperty(PropertyName = "image_id")]
        public string ImageId { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "coordinate_x")]
        public string CoordinateX { get; set; }

        [JsonProperty(PropertyName = "coordinate_y")]
        public string CoordinateY { get; set; }

        [JsonProperty(PropertyName = "width")]
        public string Width { get; set; }

        [JsonProperty(PropertyName = "height")]
        public string Height { get; set; }
    }
}
