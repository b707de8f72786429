/*
 * Fills a vehicle thumbnail model from a search result item, copying only the shared fields and
 * the attributes, with no face or body boxes.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class VehicleThumbnail : BaseThumbnail, IThumbnail
    {
        public VehicleThumbnail()
        {

        }

        public void ConvertObjectToModel(object obj,string base64Thumbnail)
        {
            // Throws InvalidCastException when obj is not a ThumbnailItemResult.
            ThumbnailItemResult item = (ThumbnailItemResult)obj;
            SystemType = item.SystemType;
            SourceType = item.SourceType;
            ThumbnailKey = item.ThumbnailKey;
            DegreeOfSimilarity = item.DegreeOfSimilarity;
            ThumbnailBase64 = base64Thumbnail;
            Attributes = item.HighScoreAttribute;
            // Runs as the last step, after ThumbnailBase64 and the other fields are set.
            base.ConvertBitmapImage();
        }

    }
}
