/*
 * Holds the reply for container matching entries. The response creates its body, and the body
 * starts with an empty MatchingList. Each entry carries cameras, target groups, rule, size code
 * and owner fields. Unlike the face, LPR, OCR, people and vehicle entries, this item does not
 * derive from SectionGetResponse. It declares the shared keys such as matching_list_id,
 * expire_date and remarks itself, so changes to the base class do not reach it.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionContainerGetResponse : DefaultResponse<SectionContainerGetResponseBody>
    {
        public SectionContainerGetResponse()
        {
            // Creating the body up front lets callers add to MatchingList or read it before any
            // deserialization.
            ResultBody = new SectionContainerGetResponseBody();
        }
    }

    [System.Serializable]
    public class SectionContainerGetResponseBody
    {
        /// <summary>
        /// Here result_count is a string, while the LPR, OCR, people and vehicle bodies declare it
        /// as int. Parse it before comparing it with MatchingList.Count.
        /// </summary>
        [JsonProperty(PropertyName = "result_count")]
        public string ResultCount { get; set; }

        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }

        [JsonProperty(PropertyName = "matching_list")]
        public List<SectionContainerResponseItem> MatchingList { get; set; }

        public SectionContainerGetResponseBody()
        {
            // MatchingList starts empty, so a reply without "matching_list" still gives a list
            // that can be enumerated.
            MatchingList = new List<SectionContainerResponseItem>();
        }
    }

    [System.Serializable]
    public class SectionContainerResponseItem
    {
        /// <summary>
        /// Cameras and TargetGroups are never initialised, so they are null when the JSON omits
        /// them.
        /// </summary>
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }


        /// <summary>
        /// This is the same key that SectionGetResponse binds to matchingListId. Here the property
        /// is named MatchingListId.
        /// </summary>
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

        [JsonProperty(PropertyName = "target_group_list")]
        public List<string> TargetGroups { get; set; }

        [JsonProperty(PropertyName = "matching_rule")]
        public string MatchingRule { get; set; }

        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }

        [JsonProperty(PropertyName = "owner_country_code")]
        public string OwnerCountryCode { get; set; }

        [JsonProperty(PropertyName = "owner_city")]
        public string OwnerCity { get; set; }

        /// <summary>
        /// OwnerCompany binds to "company_code", not to an owner-prefixed key. Keep the attribute
        /// when renaming the property.
        /// </summary>
        [JsonProperty(PropertyName = "company_code")]
        public string OwnerCompany { get; set; }

    }
}
