/*
 * Describes an OCR matching list as JSON: target cameras, list id and name, expiry, delete type,
 * status, matching type, target groups and rule. Unlike the other section requests, it does not
 * derive from SectionSetRequest, so it declares the shared fields itself and has no similarity
 * field.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    public class SectionOCRSetRequest
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListId { get; set; }

        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingListName { get; set; }

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }

        [JsonProperty(PropertyName = "matching_status")]
        public string MatchingStatus { get; set; }

        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }

        /// <summary>
        /// The group names are sent as a JSON array, and no duplicates are removed here.
        /// </summary>
        [JsonProperty(PropertyName = "target_group_list")]
        public List<string> TargetGroupList { get; set; }

        [JsonProperty(PropertyName = "matching_rule")]
        public string MatchingRule { get; set; }

    }
}
