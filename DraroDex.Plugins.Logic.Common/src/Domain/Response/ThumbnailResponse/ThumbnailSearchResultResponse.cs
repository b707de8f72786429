/*
 * Models the results of a thumbnail search: DefaultResponse wraps a body with the session id, a
 * result count and the list of hits. Each hit carries a shot time; point, camera, system and
 * server ids; source type; similarity; object id; thumbnail keys; upper body, face and plain
 * coordinates; and a list of high score item and value pairs. Some hit properties are not mapped
 * to JSON keys and must be set by other code.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class ThumbnailSearchResultResponse : DefaultResponse<ThumbnailResultResponse>
    {
        public ThumbnailSearchResultResponse()
        {
            // Only the body is created here; its SearchResult list is not, so a reply without
            // search_result leaves that list null.
            ResultBody = new ThumbnailResultResponse();
        }
    }
    public class ThumbnailResultResponse
    {
        [JsonProperty(PropertyName = "search_session_id")]
        public string SessionId { get; set; }
        /// <summary>
        /// result_count is a string held apart from the list, and nothing here checks that it
        /// matches SearchResult.Count.
        /// </summary>
        [JsonProperty(PropertyName = "result_count")]
        public string ResultCount { get; set; }
        [JsonProperty(PropertyName = "search_result")]
        public List<ThumbnailItemResult> SearchResult { get; set; }
    }

    public class ThumbnailItemResult
    {
        [JsonProperty(PropertyName = "shot_date_time")]
        public string ShotDatetime { get; set; }
        [JsonProperty(PropertyName = "point_id")]
        public string PointId { get; set; }
        [JsonProperty(PropertyName = "camera_id")]
        public string CameraId { get; set; }
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }
        [JsonProperty(PropertyName = "srv_id")]
        public string ServerId { get; set; }
        [JsonProperty(PropertyName = "source_type")]
        public string SourceType { get; set; }
        /// <summary>
        /// Similarity and all coordinate and size values are strings, so a JSON number such as 0.87
        /// is read as the text "0.87".
        /// </summary>
        [JsonProperty(PropertyName = "degree_of_similarity")]
        public string DegreeOfSimilarity { get; set; }
        [JsonProperty(PropertyName = "object_id")]
        public string ObjectID { get; set; }
        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }
        [JsonProperty(PropertyName = "upperbody_coordinate_x")]
        public string UpperBodyCoordinateX { get; set; }
        [JsonProperty(PropertyName = "upperbody_coordinate_y")]
        public string UpperBodyCoordinateY { get; set; }
        [JsonProperty(PropertyName = "upperbody_width")]
        public string UpperBodyWidth { get; set; }
        [JsonProperty(PropertyName = "upperbody_height")]
        public string UpperBodyHeight { get; set; }
        [JsonProperty(PropertyName = "face_coordinate_x")]
        public string FaceCoordinateX { get; set; }
        [JsonProperty(PropertyName = "face_coordinate_y")]
        public string FaceCoordinateY { get; set; }
        [JsonProperty(PropertyName = "face_width")]
        public string FaceWidth { get; set; }
        [JsonProperty(PropertyName = "face_height")]
        public string FaceHeight { get; set; }
        [JsonProperty(PropertyName = "coordinate_x")]
        public string CoordinateX { get; set; }
        [JsonProperty(PropertyName = "coordinate_y")]
        public string CoordinateY { get; set; }
        [JsonProperty(PropertyName = "high_score_attribute")]
        public List<HighScoreAttribute> HighScoreAttribute { get; set; }
        [JsonProperty(PropertyName = "thumbnail_key_plate")]
        public string ThumbnailKeyPlate { get; set; }
        /// <summary>
        /// ServerIp and MultiAIServerName have no JsonProperty attribute, so they use their C#
        /// names as JSON keys.
        /// </summary>
        public string ServerIp { get; set; }
        public string MultiAIServerName { get; set; }
        /// <summary>
        /// JsonIgnore keeps this property and the two demo file names out of both reading and
        /// writing JSON, so code must set them after parsing.
        /// </summary>
        [JsonIgnore]
        public string PlaybackStartFrom { get; set; }
        [JsonIgnore]
        public string DemoVideoFileName { get; set; }
        [JsonIgnore]
        public string DemoThumbFileName { get; set; }
    }

    public class HighScoreAttribute
    {
        [JsonProperty(PropertyName = "item")]
        public string AttributeItem { get; set; }
        [JsonProperty(PropertyName = "value")]
        public string AttributeValue { get; set; }
    }
}
