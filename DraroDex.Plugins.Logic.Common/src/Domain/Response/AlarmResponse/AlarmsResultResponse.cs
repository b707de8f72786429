/*
 * Models the JSON of an alarm search result and of a search session reply. Both are wrapped in
 * DefaultResponse, so each carries status_body plus result_body. AlarmsResultResponse holds an
 * AlarmResultBody with the session id, a result count and a list of AlarmItemResult. Each alarm
 * has common fields plus nested objects for occupancy, sound, aivmd, anomaly, custom, lpr, people
 * and freetext, and these stay null when their key is absent. Json.NET fills the whole graph on
 * deserialization. The constructors create only the result body, not the list inside it.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse
{
    /// <summary>
    /// Free-text detection detail. Unlike the AIVMD and custom items, both likelihoods here are
    /// strings.
    /// </summary>
    public class FreeTextItemResult
    {
        [JsonProperty(PropertyName = "detected_object")]
        public string DetectObject { get; set; }
        [JsonProperty(PropertyName = "sub_object_type")]
        public string SubObjectType { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public string Likelihood { get; set; }
        [JsonProperty(PropertyName = "sublikelihood")]
        public string Sublikelihood { get; set; }
    }

    /// <summary>
    /// Likelihood is a double. A missing key leaves it at 0, while an explicit JSON null makes
    /// Json.NET fail to deserialize the whole response; the same holds for CustomItemResult.
    /// </summary>
    public class AIVMDItemResult
    {
        [JsonProperty(PropertyName = "detect_object")]
        public string DetectObject { get; set; }
        [JsonProperty(PropertyName = "others_label")]
        public string OtherLabel { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }

    public class AlarmItemResult
    {
        [JsonProperty(PropertyName = "alarm_date_time")]
        public string AlarmDatetime { get; set; }
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }
        [JsonProperty(PropertyName = "srv_id")]
        public string ServerId { get; set; }
        [JsonProperty(PropertyName = "camera_id")]
        public string CameraId { get; set; }
        [JsonProperty(PropertyName = "alarm_type")]
        public string AlarmType { get; set; }
        [JsonProperty(PropertyName = "alarm_name")]
        public string AlarmName { get; set; }
        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListId { get; set; }
        [JsonProperty(PropertyName = "degree_of_similarity")]
        public string DegreeOfSimilarity { get; set; }
        [JsonProperty(PropertyName = "detected_thumbnail")]
        public string DetectedThumbnail { get; set; }
        [JsonProperty(PropertyName = "coordinate_x")]
        public string CoordinateX { get; set; }
        [JsonProperty(PropertyName = "coordinate_y")]
        public string CoordinateY { get; set; }
        [JsonProperty(PropertyName = "registered_thumbnail")]
        public string RegisteredThumbnail { get; set; }
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }
        [JsonProperty(PropertyName = "area_id")]
        public string AreaID { get; set; }
        [JsonProperty(PropertyName = "area_name")]
        public string AreaName { get; set; }
        /// <summary>
        /// Occupancy is a public field, not a property. Json.NET still reads it through the
        /// attribute, but property-only reflection skips it.
        /// </summary>
        [JsonProperty(PropertyName = "occupancy")]
        public OccupancytItemResult Occupancy;
        /// <summary>
        /// The audio-detection object arrives under the sound key.
        /// </summary>
        [JsonProperty(PropertyName = "sound")]
        public AudioDetectItemResult AudioDetect { get; set; }
        [JsonProperty(PropertyName = "aivmd")]
        public AIVMDItemResult AIVMD { get; set; }
        [JsonProperty(PropertyName = "anomaly")]
        public AnomalyItemResult Anomaly { get; set; }
        [JsonProperty(PropertyName = "notification_confirmed_flag")]
        public string NotificationConfirmedFlag { get; set; }
        [JsonProperty(PropertyName = "custom")]
        public CustomItemResult Custom { get; set; }
        [JsonProperty(PropertyName = "lpr")]
        public LPRItemResult LPR { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        /// <summary>
        /// These four properties have no JsonProperty attribute. Json.NET reads and writes them
        /// under their C# names, matched case-insensitively on read, so the snake_case alarm keys
        /// never fill them.
        /// </summary>
        public string AccessControlDoor { get; set; }
        public string AccessControlDetail { get; set; }
        public string MultiAIServerIp { get; set; }
        public string MultiAIServerName { get; set; }
        [JsonProperty(PropertyName = "people")]
        public PeopleItemResult People { get; set; }
        [JsonProperty(PropertyName = "freetext")]
        public FreeTextItemResult FreeTextResult { get; set; }
    }

    public class PeopleItemResult
    {
        [JsonProperty(PropertyName = "object_id")]
        public string ObjectID { get; set; }
    }

    public class AlarmResultBody
    {
        [JsonProperty(PropertyName = "search_session_id")]
        public string SessionID { get; set; }
        [JsonProperty(PropertyName = "result_count")]
        public string ResultCount { get; set; }
        /// <summary>
        /// No constructor creates this list, so a reply without search_result leaves it null; check
        /// it before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "search_result")]
        public List<AlarmItemResult> SearchResult { get; set; }
    }

    public class AlarmsResultResponse : DefaultResponse<AlarmResultBody>
    {
        /// <summary>
        /// Creates an empty body, so ResultBody is not null on a freshly built response, though the
        /// body's own fields stay null.
        /// </summary>
        public AlarmsResultResponse()
        {
            ResultBody = new AlarmResultBody();
        }
    }
    public class AnomalyItemResult
    {
        [JsonProperty(PropertyName = "alarm_area_ratio")]
        public string AlarmAreaRatio { get; set; }
    }

    public class AudioDetectItemResult
    {
        [JsonProperty(PropertyName = "level")]
        public string Level { get; set; }
        [JsonProperty(PropertyName = "threshold")]
        public string Threshold { get; set; }
    }

    public class CustomItemResult
    {
        [JsonProperty(PropertyName = "event_detail")]
        public string EventDetail { get; set; }
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }

    public class LPRItemResult
    {
        [JsonProperty(PropertyName = "plate_list_id")]
        public string PlateListID { get; set; }
    }

    public class OccupancytItemResult
    {
        [JsonProperty(PropertyName = "count")]
        public string Count { get; set; }
        [JsonProperty(PropertyName = "threshold")]
        public string Threshold { get; set; }
    }

    /// <summary>
    /// Follows the same pattern for a search session reply: the body object exists from
    /// construction.
    /// </summary>
    public class SearchSessionResponse : DefaultResponse<Models.SearchSession>
    {
        public SearchSessionResponse()
        {
            ResultBody = new Models.SearchSession();
        }
    }
}
