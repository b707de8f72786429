/*
 * Shapes the reply that lists LPR watchlist groups. The response creates its body, and the body
 * starts with an empty group list. Each group item carries its id, name and app type as strings
 * read from snake_case JSON keys.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    /// <summary>
    /// LPR 워치리스트 그룹 조회
    /// 
    /// </summary>
    public class LPRGroupGetResponse : DefaultResponse<LPRGroupGetResponseBody>
    {
        public LPRGroupGetResponse() 
        {
            ResultBody = new LPRGroupGetResponseBody();
        }

    }

    public class LPRGroupGetResponseBody
    {
        /// <summary>
        /// The JSON array "groups" fills LPRGroups. A reply without that key keeps the empty list
        /// created in the constructor.
        /// </summary>
        [JsonProperty(PropertyName = "groups")]
        public List<LPRGroupGetResponseItem> LPRGroups { get; set; }
        public LPRGroupGetResponseBody()
        {
            // Starting empty means callers can enumerate or add without a null check.
            LPRGroups = new List<LPRGroupGetResponseItem>();
        }

    }
    public class LPRGroupGetResponseItem
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }

        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }

        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }

      
    }
}
