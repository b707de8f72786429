/*
 * Shapes the reply that lists OCR watchlist groups. It follows the same layout as the LPR group
 * reply: the response creates its body, the body starts with an empty group list, and each item
 * holds an id, a name and an app type as strings.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    /// <summary>
    /// OCR 워치리스트 그룹 조회
    /// 
    /// </summary>
    public class OCRGroupGetResponse : DefaultResponse<OCRGroupGetResponseBody>
    {
        public OCRGroupGetResponse() 
        {
            ResultBody = new OCRGroupGetResponseBody();
        }

    }

    public class OCRGroupGetResponseBody
    {
        /// <summary>
        /// The JSON array "groups" fills OCRGroups. If the key is absent, the list created in the
        /// constructor stays empty.
        /// </summary>
        [JsonProperty(PropertyName = "groups")]
        public List<OCRGroupGetResponseItem> OCRGroups { get; set; }
        public OCRGroupGetResponseBody()
        {
            // An empty list lets callers loop or add without first checking for null.
            OCRGroups = new List<OCRGroupGetResponseItem>();
        }

    }
    public class OCRGroupGetResponseItem
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }

        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }

        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }

      
    }
}
