/*
 * Reply to an LPR watchlist group update. It carries only the group id, held in a body the
 * constructor creates.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    /// <summary>
    /// LPR 워치리스트 그룹 수정
    /// 
    /// </summary>
    public class LPRGroupSetResponse : DefaultResponse<LPRGroupSetResponseBody>
    {
        public LPRGroupSetResponse() 
        {
            ResultBody = new LPRGroupSetResponseBody();
        }

    }
    public class LPRGroupSetResponseBody
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }
        /// <summary>
        /// Nothing is initialised here, so GroupID stays null until the JSON or a caller sets it.
        /// </summary>
        public LPRGroupSetResponseBody()
        {
           
        }

    }
}
