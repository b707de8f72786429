/*
 * Holds the reply for OCR matching entries. The response creates its body, and the body starts
 * with an empty MatchingList. Each entry extends SectionGetResponse with cameras, name, type,
 * target groups, rule, country code, issuing entity, direction and vehicle details. These fields
 * match the LPR entry one for one.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionOCRGetResponse : DefaultResponse<SectionOCRGetResponseBody>
    {
        public SectionOCRGetResponse()
        {
            ResultBody = new SectionOCRGetResponseBody();
        }
    }


    [System.Serializable]
    public class SectionOCRGetResponseBody
    {
        /// <summary>
        /// result_count is an int, so Newtonsoft must convert it. A non-numeric value makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "result_count")]
        public int ResultCount { get; set; }

        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }

        [JsonProperty(PropertyName = "matching_list")]
        public List<SectionOCRGetResponseItem> MatchingList { get; set; }

        public SectionOCRGetResponseBody()
        {
            // Starting with an empty list means a reply without "matching_list" still gives a list
            // that can be enumerated.
            MatchingList = new List<SectionOCRGetResponseItem>();
        }
    }

    [System.Serializable]
    public class SectionOCRGetResponseItem : SectionGetResponse
    {
        /// <summary>
        /// Cameras and TargetGroups have no initialiser, so they are null whenever the JSON omits
        /// them.
        /// </summary>
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }


        /// <summary>
        /// The key "matching_list_name" binds to MatchingName here, not to MatchingListName as in
        /// the container, people and vehicle entries.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingName { get; set; }

        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }

        [JsonProperty(PropertyName = "target_group_list")]
        public List<string> TargetGroups { get; set; }

        [JsonProperty(PropertyName = "matching_rule")]
        public string MatchingRule { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public string CountryCode { get; set; }

        [JsonProperty(PropertyName = "issuing_entity")]
        public string IssuingEntity { get; set; }

        /// <summary>
        /// Direction is one string here, while the people and vehicle entries read "direction" as a
        /// list.
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }

        [JsonProperty(PropertyName = "vehicle_type")]
        public string VehicleType { get; set; }

        [JsonProperty(PropertyName = "vehicle_color")]
        public string VehicleColor { get; set; }

        [JsonProperty(PropertyName = "vehicle_brand")]
        public string VehicleBrand { get; set; }

        [JsonProperty(PropertyName = "vehicle_model")]
        public string VehicleModel { get; set; }

        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }

        /// <summary>
        /// Speed is kept as a string. Convert it before comparing values or doing arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "speed")]
        public string Speed { get; set; }

    }
}
