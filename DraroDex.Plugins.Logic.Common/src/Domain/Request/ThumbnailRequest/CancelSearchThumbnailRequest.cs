/*
 * Names the search session to cancel. There is no attribute, so the JSON key is the property name
 * search_session_id.
 */
namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class CancelSearchThumbnailRequest : BaseRequest
    {
        public string search_session_id { get; set; }
    }
}
