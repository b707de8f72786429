/*
 * Request body for checking an alarm, serialized by Json.NET with snake_case keys. The date-time
 * and camera id are plain strings, so no format is enforced here.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class AlarmCheckRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "alarm_date_time")]
        public string AlarmDateTime { get; set; }

        [JsonProperty(PropertyName = "camera_id")]
        public string CameraId { get; set; }

        [JsonProperty(PropertyName = "command")]
        public string Command { get; set; }

        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
    }
}
