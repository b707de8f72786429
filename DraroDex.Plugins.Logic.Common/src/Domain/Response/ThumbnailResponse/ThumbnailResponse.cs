/*
 * Wraps thumbnail detection info in the shared DefaultResponse envelope, presetting ResultBody so
 * it starts non-null.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class ThumbnailResponse : DefaultResponse<DetectInfoThumbnailResponse>
    {
        public ThumbnailResponse()
        {
            ResultBody = new DetectInfoThumbnailResponse();
        }
    }
}
