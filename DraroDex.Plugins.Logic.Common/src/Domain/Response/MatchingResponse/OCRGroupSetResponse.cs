/*
 * Reply to an OCR watchlist group update. It holds only the group id in a body the constructor
 * creates.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    /// <summary>
    /// OCR 워치리스트 그룹 수정
    /// 
    /// </summary>
    public class OCRGroupSetResponse : DefaultResponse<OCRGroupSetResponseBody>
    {
        public OCRGroupSetResponse()
        {
            ResultBody = new OCRGroupSetResponseBody();
        }

    }
    public class OCRGroupSetResponseBody
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }
        /// <summary>
        /// The empty constructor leaves GroupID null until it is deserialized or assigned.
        /// </summary>
        public OCRGroupSetResponseBody()
        {

        }

    }
}
