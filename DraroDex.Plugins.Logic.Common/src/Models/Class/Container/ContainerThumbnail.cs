/*
 * Fills a container thumbnail from one thumbnail search result and a base64 image, then has the
 * base class build the bitmap.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    public class ContainerThumbnail : BaseThumbnail
    {
        public ContainerThumbnail()
        {

        }

        public void ConvertObjectToModel(object obj, string base64Thumbnail)
        {
            // This is a direct cast, so obj must be a ThumbnailItemResult or an
            // InvalidCastException is thrown. A null obj passes the cast but fails on the next
            // line.
            Domain.Response.ThumbnailResponse.ThumbnailItemResult result = (Domain.Response.ThumbnailResponse.ThumbnailItemResult)obj;
            this.SystemType = result.SystemType;
            this.SourceType = result.SourceType;
            this.ThumbnailKey = result.ThumbnailKey;
            this.ThumbnailKeyPlate = result.ThumbnailKeyPlate;
            this.DegreeOfSimilarity = result.DegreeOfSimilarity;
            this.ThumbnailBase64 = base64Thumbnail;
            // The same base64 string fills both the whole-thumbnail image and the plate image.
            this.ThumbnailPlateBase64 = base64Thumbnail;
            this.Attributes = result.HighScoreAttribute;
            // Equals already yields a bool, which Convert returns unchanged. The plate image is
            // hidden only when the current user's option is exactly "WholeContainerCode", and the
            // comparison is case-sensitive.
            this.IsNotDisplayPlateImage = Convert.ToBoolean(DraroDexFactory.CurrentUser.ThumbnailDisplayOptions.Equals("WholeContainerCode"));
            base.ConvertBitmapImage();
        }
    }
}
