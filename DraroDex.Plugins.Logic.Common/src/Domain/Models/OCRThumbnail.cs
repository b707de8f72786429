/*
 * Casts a thumbnail search result into the plate-related fields inherited from BaseThumbnail, then
 * calls base.ConvertBitmapImage. It uses the user's separate OCR display option.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class OCRThumbnail : BaseThumbnail, IThumbnail
    {
        public OCRThumbnail() : base()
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
            // The null-conditional call yields a bool?. A null option therefore reaches
            // Convert.ToBoolean as a null object and gives false instead of throwing; only an
            // exact "WholeImage" gives true.
            IsNotDisplayPlateImage = Convert.ToBoolean(DraroDexFactory.CurrentUser.OCR_ThumbnailDisplayOptions?.Equals("WholeImage"));

            base.ConvertBitmapImage();
        }
    }
}
