/*
 * Fills a thumbnail model from a search result item and an already-encoded image string, then has
 * the base class build the bitmap. Disposal is left entirely to the base.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class FreeTextThumbnail : BaseThumbnail, IThumbnail
    {
        public FreeTextThumbnail() {}

        public void ConvertObjectToModel(object obj, string base64Thumbnail)
        {
            // The cast throws InvalidCastException when obj is some other type.
            ThumbnailItemResult model = (ThumbnailItemResult)obj;
            SystemType = model.SystemType;
            SourceType = model.SourceType;
            ThumbnailKey = model.ThumbnailKey;
            DegreeOfSimilarity = model.DegreeOfSimilarity;
            ThumbnailBase64 = base64Thumbnail;
            base.ConvertBitmapImage();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
