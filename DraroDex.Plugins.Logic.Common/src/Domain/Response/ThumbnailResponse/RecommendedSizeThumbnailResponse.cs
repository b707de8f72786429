/*
 * Holds a recommended size reply for an object: the recommended value, the detected pixel width
 * and height, and the object_id, all kept as strings.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class RecommendedSizeThumbnailResponse
    {
        [JsonProperty(PropertyName = "recommended")]
        public string Recommended { get; set; }
        [JsonProperty(PropertyName = "detect_pixel_width")]
        public string DetectPixelWidth { get; set; }
        [JsonProperty(PropertyName = "detect_pixel_height")]
        public string DetectPixelHeight { get; set; }
        [JsonProperty(PropertyName = "object_id")]
        public string GraphicsObjectID { get; set; }
    }
}
