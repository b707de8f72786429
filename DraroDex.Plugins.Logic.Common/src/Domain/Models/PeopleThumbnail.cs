/*
 * Fills a person thumbnail model from a search result item. It copies the shared thumbnail fields
 * and decides whether both an upper-body box and a face box are present. It then stores the box
 * numbers and, as its last step, calls the base class to build the bitmap. IsUpperBody raises
 * PropertyChanged, so bound views can react to it.
 */
using System;
using DraroDex.Plugins.Logic.Common.Domain.Models.Interface;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class PeopleThumbnail : BaseThumbnail, IThumbnail
    {
        private bool _IsUpperBody;

        public bool IsUpperBody
        {
            get
            {
                return _IsUpperBody;
            }
            set
            {
                _IsUpperBody = value;
                OnPropertyChanged("IsUpperBody");
            }
        }

        public int UpperbodyCoordinateX { get; set; }

        public int UpperbodyCoordinateY { get; set; }

        public int UpperbodyHeight { get; set; }

        public int UpperbodyWidth { get; set; }

        public string ObjectID { get; set; }

        public PeopleThumbnail()
        {

        }

        public void ConvertObjectToModel(object obj, string base64Thumbnail)
        {
            // A direct cast, so any object that is not a ThumbnailItemResult throws
            // InvalidCastException.
            ThumbnailItemResult item = (ThumbnailItemResult)obj;
            SystemType = item.SystemType;
            SourceType = item.SourceType;
            ThumbnailKey = item.ThumbnailKey;
            DegreeOfSimilarity = item.DegreeOfSimilarity;
            IsUpperBody = false;
            // True only when all four sizes are present and above zero. The empty checks come
            // first, so Convert.ToInt32 never sees an empty string, though non-numeric text still
            // throws FormatException. Example: an upper-body width 120 and height 300 with a face
            // width 40 and height 0 gives false, because the face height is 0.
            if (!string.IsNullOrEmpty(item.UpperBodyWidth)
                && !string.IsNullOrEmpty(item.UpperBodyHeight)
                && Convert.ToInt32(item.UpperBodyWidth) > 0
                && Convert.ToInt32(item.UpperBodyHeight) > 0
                && !string.IsNullOrEmpty(item.FaceWidth)
                && !string.IsNullOrEmpty(item.FaceHeight)
                && Convert.ToInt32(item.FaceWidth) > 0
                && Convert.ToInt32(item.FaceHeight) > 0)
            {
                IsUpperBody = true;
            }
            ThumbnailBase64 = base64Thumbnail;
            // The upper-body numbers go through Utilities.ConvertToInt, while the face box is kept
            // as the raw strings.
            UpperbodyCoordinateX = Utilities.ConvertToInt(item.UpperBodyCoordinateX);
            UpperbodyCoordinateY = Utilities.ConvertToInt(item.UpperBodyCoordinateY);
            UpperbodyWidth = Utilities.ConvertToInt(item.UpperBodyWidth);
            UpperbodyHeight = Utilities.ConvertToInt(item.UpperBodyHeight);
            FaceCoordinateXStr = item.FaceCoordinateX;
            FaceCoordinateYStr = item.FaceCoordinateY;
            FaceWidthStr = item.FaceWidth;
            FaceHeightStr = item.FaceHeight;
            Attributes = item.HighScoreAttribute;
            ObjectID = item.ObjectID;
            // Called last, once ThumbnailBase64 and every other field has been set.
            base.ConvertBitmapImage();
        }

    }
}
