/*
 * A delete matching reply that adds nothing to BaseResponse.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class DeleteMatchingResponse : BaseResponse
    {
    }
}
