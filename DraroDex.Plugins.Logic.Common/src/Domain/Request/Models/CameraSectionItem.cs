/*
 * Identifies one camera by server id and camera id, with optional location data. It is shared by
 * the alarm and search section requests.
 */
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using Newtonsoft.Json;
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    /// <summary>
    /// This attribute only opts into runtime serialization and has no effect on the Json.NET keys.
    /// </summary>
    [Serializable]
    public class CameraSectionItem
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string ServerId { get; set; }

        [JsonProperty(PropertyName = "camera_id")]
        public string CameraId { get; set; }

        [JsonProperty(PropertyName = "location_info")]
        public LocationItem LocationInfo { get; set; }
    }
}
