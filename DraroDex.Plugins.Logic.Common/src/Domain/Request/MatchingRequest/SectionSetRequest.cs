/*
 * Holds the fields shared by the people, vehicle and group set requests: list id, expire date,
 * delete type, status, similarity and remarks. All are strings, so similarity is not range-checked
 * here.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    public class SectionSetRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListId { get; set; }

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }

        [JsonProperty(PropertyName = "matching_status")]
        public string MatchingStatus { get; set; }

        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }


    }
}
