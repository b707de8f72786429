/*
 * Casts a thumbnail search result into the plate-related fields inherited from BaseThumbnail, then
 * calls base.ConvertBitmapImage once every field is set. A different object type throws
 * InvalidCastException.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class LPRThumbnail : BaseThumbnail, IThumbnail
    {
        public LPRThumbnail() : base()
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
            // True only for an exact "WholeImage" option; because Equals is called directly, a
            // null option throws NullReferenceException.
            IsNotDisplayPlateImage = Convert.ToBoolean(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions.Equals("WholeImage"));

            base.ConvertBitmapImage();
        }

    }
}
