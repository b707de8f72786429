/*
 * Reply to a set-matching call. It returns the matching list id inside a body the constructor
 * creates.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SetMatchingResponse : DefaultResponse<SetMatchingResponseBody>
    {
        public SetMatchingResponse()
        {
            ResultBody = new SetMatchingResponseBody();
        }
    }
    public class SetMatchingResponseBody
    {
        /// <summary>
        /// This is the key SectionGetResponse binds to matchingListId. Here the property is named
        /// MatchingListID.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list_id")]
        public string MatchingListID { get; set; }
    }
}
