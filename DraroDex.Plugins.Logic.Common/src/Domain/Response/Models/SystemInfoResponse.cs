/*
 * Models the system info reply. DefaultResponse wraps AISystemVersion, which carries the software,
 * web API and web tool versions. It also holds the searchable bestshot items and alarm types for
 * each section, the AI VMD and free text object types with per-camera labels or texts, and the OS
 * time zone and DST settings. DetectionCondition, a text condition with an invert value, is not
 * referenced by the other types here.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Models
{
    /// <summary>
    /// Declares no members and no constructor, so this class gives ResultBody no starting value.
    /// </summary>
    public class SystemInfoResponse : DefaultResponse<AISystemVersion>
    {
    }

    public class AISystemVersion
    {
        [JsonProperty(PropertyName = "multi_ai_soft_version")]
        public string MultiAISoftVersion { get; set; }
        /// <summary>
        /// webapi_version is a list of strings, while the other two version fields are single
        /// strings.
        /// </summary>
        [JsonProperty(PropertyName = "webapi_version")]
        public List<string> WebAPIVersion { get; set; }
        [JsonProperty(PropertyName = "webtool_version")]
        public string WebToolVersion { get; set; }
        [JsonProperty(PropertyName = "bestshot_type_list")]
        public List<BestShotType> BestshotTypes { get; set; }
        [JsonProperty(PropertyName = "alarm_type_list")]
        public List<AlarmType> AlarmTypes { get; set; }
        /// <summary>
        /// Despite the _list suffix in their keys, aivmd_object_list and freetext_object_list each
        /// map to one object, which in turn holds the type lists.
        /// </summary>
        [JsonProperty(PropertyName = "aivmd_object_list")]
        public AIVMDObject AIVMDObject { get; set; }
        [JsonProperty(PropertyName = "os_info")]
        public OSInfo OSInfo { get; set; }
        [JsonProperty(PropertyName = "freetext_object_list")]
        public AIFreeTextObject AIFreeTextObject { get; set; }
    }

    public class BestShotType
    {
        [JsonProperty(PropertyName = "section")]
        public string Section { get; set; }
        [JsonProperty(PropertyName = "server_type")]
        public string ServerType { get; set; }
        [JsonProperty(PropertyName = "search_item")]
        public List<string> SearchItem { get; set; }
    }

    public class AlarmType
    {
        [JsonProperty(PropertyName = "section")]
        public string Section { get; set; }
        [JsonProperty(PropertyName = "alarm_type")]
        public List<string> AlarmTypes { get; set; }
    }

    public class OSInfo
    {
        [JsonProperty(PropertyName = "timezone")]
        public string TimeZone { get; set; }
        [JsonProperty(PropertyName = "dst")]
        public string DayLightSavingTime { get; set; }
    }

    public class AIVMDObject
    {
        [JsonProperty(PropertyName = "object_type")]
        public List<string> ObjectTypes { get; set; }
        /// <summary>
        /// Each OtherLabel pairs a camera_id with that entry's list of label names.
        /// </summary>
        [JsonProperty(PropertyName = "others_label")]
        public List<OtherLabel> OtherLabels { get; set; }
    }

    public class OtherLabel
    {
        [JsonProperty(PropertyName = "camera_id")]
        public string CameraID { get; set; }
        [JsonProperty(PropertyName = "label_name")]
        public List<string> LabelNames { get; set; }
    }

    public class AIFreeTextObject
    {
        [JsonProperty(PropertyName = "object_type")]
        public List<string> ObjectTypes { get; set; }
        [JsonProperty(PropertyName = "sub_object_type")]
        public List<AIFreeTextSubObject> SubObjectType { get; set; }
    }

    public class AIFreeTextSubObject
    {
        [JsonProperty(PropertyName = "camera_id")]
        public string CameraID { get; set; }
        [JsonProperty(PropertyName = "text")]
        public List<string> Text { get; set; }
    }

    public class DetectionCondition
    {
        [JsonProperty(PropertyName = "text")]
        public string TextCondition { get; set; }
        /// <summary>
        /// invert is read as a string, so callers compare its text rather than test a bool.
        /// </summary>
        [JsonProperty(PropertyName = "invert")]
        public string InvertText { get; set; }
    }
}
