/*
 * Wraps one person-attribute item in the shared DefaultResponse envelope, with ResultBody preset
 * to an empty item instead of null.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class PeopleAttributeFromResponse : DefaultResponse<PeopleAttributeResponseItem>
    {
        public PeopleAttributeFromResponse()
        {
            ResultBody = new PeopleAttributeResponseItem();
        }
    }
}
