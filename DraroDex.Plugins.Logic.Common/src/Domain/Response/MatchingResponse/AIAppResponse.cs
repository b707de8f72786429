/*
 * Wraps AIAppDataResponse in DefaultResponse and sets ResultBody to an empty body in the
 * constructor, so it is non-null before any data is filled in.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class AIAppResponse : DefaultResponse<AIAppDataResponse>
    {
        public AIAppResponse()
        {
            ResultBody = new AIAppDataResponse();
        }
    }
}
