/*
 * Casts a thumbnail search result into the fields inherited from BaseThumbnail, then calls
 * base.ConvertBitmapImage once every field is assigned. A different object type throws
 * InvalidCastException.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    internal class ContainnerThumbnail : BaseThumbnail, IThumbnail
    {
        public ContainnerThumbnail()
        {
        }
        public void ConvertObjectToModel(object obj, string base64Thumbnail)
        {
            var item = (Domain.Response.ThumbnailResponse.ThumbnailItemResult)obj;
            SystemType = item.SystemType;
            SourceType = item.SourceType;
            ThumbnailKey = item.ThumbnailKey;
            ThumbnailKeyPlate = item.ThumbnailKeyPlate;
            DegreeOfSimilarity = item.DegreeOfSimilarity;
            ThumbnailBase64 = base64Thumbnail;
            ThumbnailPlateBase64 = base64Thumbnail;
            Attributes = item.HighScoreAttribute;
            // True only when the user's ThumbnailDisplayOptions equals "WholeImage" exactly; a
            // null option throws NullReferenceException.
            IsNotDisplayPlateImage = Convert.ToBoolean(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions.Equals("WholeImage"));
            base.ConvertBitmapImage();
        }
    }
}
