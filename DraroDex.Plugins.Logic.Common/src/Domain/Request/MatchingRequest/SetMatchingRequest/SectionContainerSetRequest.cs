/*
 * Describes a container matching list as JSON: cameras, name, status, remarks, expiry, delete
 * type, matching type, target groups and rule. It adds container size and owner country, city and
 * company. It derives from no base type and declares no matching_list_id.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest
{
    public class SectionContainerSetRequest
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        /// <summary>
        /// The property is MatchingName, while the key is matching_list_name, the same key the
        /// other section requests use.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingName { get; set; }

        [JsonProperty(PropertyName = "matching_status")]
        public string MatchingStatus { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }

        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }

        /// <summary>
        /// Target group names are sent as a JSON array of strings.
        /// </summary>
        [JsonProperty(PropertyName = "target_group_list")]
        public List<string> TargetGroupList { get; set; }

        [JsonProperty(PropertyName = "matching_rule")]
        public string MatchingRule { get; set; }

        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }

        [JsonProperty(PropertyName = "owner_country_code")]
        public string OwnerCountryCode { get; set; }

        [JsonProperty(PropertyName = "owner_city")]
        public string OwnerCity { get; set; }

        [JsonProperty(PropertyName = "owner_company")]
        public string OwnerCompany { get; set; }
    }
}
