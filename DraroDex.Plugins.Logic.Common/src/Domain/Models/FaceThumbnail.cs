/*
 * Casts a thumbnail search result into the face fields inherited from BaseThumbnail, then calls
 * base.ConvertBitmapImage once they are assigned. It keeps each face dimension both as a double
 * and as the original string. Plate keys, attributes and the plate image are not touched.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Domain.Response;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class FaceThumbnail : BaseThumbnail, IThumbnail
    {
        public FaceThumbnail()
        {
        }

        
        public void ConvertObjectToModel(object obj, string base64Thumbnail)
        {
            var item = (Domain.Response.ThumbnailResponse.ThumbnailItemResult)obj;
            SystemType = item.SystemType;
            SourceType = item.SourceType;
            ThumbnailKey = item.ThumbnailKey;
            DegreeOfSimilarity = item.DegreeOfSimilarity;
            // Width and Height change only when the string is non-empty; otherwise they keep their
            // previous values. CoordinateX and CoordinateY below are converted unconditionally.
            if (!string.IsNullOrEmpty(item.FaceWidth))
            {
                Width = Utilities.ConvertToDouble(item.FaceWidth);
            }

            if (!string.IsNullOrEmpty(item.FaceHeight))
            {
                Height = Utilities.ConvertToDouble(item.FaceHeight);
            }
            CoordinateX = Utilities.ConvertToDouble(item.CoordinateX);
            CoordinateY = Utilities.ConvertToDouble(item.CoordinateY);
            FaceWidthStr = item.FaceWidth;
            FaceHeightStr = item.FaceHeight;
            FaceCoordinateXStr = item.FaceCoordinateX;
            FaceCoordinateYStr = item.FaceCoordinateY;
            ThumbnailBase64 = base64Thumbnail;
            base.ConvertBitmapImage();
        }
    }
}
