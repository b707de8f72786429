/*
 * Base class for matching-list entries, shared by the face, LPR, OCR, people and vehicle items. It
 * holds the list id, expiry, delete type, status, remarks and similarity. All of them are strings
 * bound to snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionGetResponse
    {
        [JsonProperty(PropertyName = "matching_list_id")]
        public string matchingListId { get; set; }

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }

        [JsonProperty(PropertyName = "matching_status")]
        public string MatchingStatus { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }

        //아래는 response list
        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }

    }
}
