/*
 * Starts a thumbnail search reply with an empty SearchSession body, so search_session_id can be
 * read from ResultBody once it is filled.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class ThumbnailSearchResponse : DefaultResponse<SearchSession>
    {
        public ThumbnailSearchResponse()
        {
            ResultBody = new SearchSession();
        }
    }
}
