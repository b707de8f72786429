/*
 * Plain data holder for one face thumbnail: source type, base64 image, nullable integer upper-body
 * box and face box values kept as strings.
 */
namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class DetectFaceThumbnailItem
    {
        public Constants.SystemType SourceType { get; set; }
        public string Base64Thumbnail { get; set; }
        /// <summary>
        /// Nullable, so an upper-body value stays null until one is assigned.
        /// </summary>
        public int? UpperBodyCoordinateX { get; set; }
        public int? UpperBodyCoordinateY { get; set; }
        public int? UpperBodyWidth { get; set; }
        public int? UpperBodyHeight { get; set; }

        public string FaceCoordinateXStr { get; set; }
        public string FaceCoordinateYStr { get; set; }
        public string FaceWidthStr { get; set; }
        public string FaceHeightStr { get; set; }
    }
}
