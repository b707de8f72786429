namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính khuôn mặt
    /// </summary>
    public class FaceItemPreset : FeaturePreset
    {
        /// <summary>
        /// Face search data, with the face box given in whole-number coordinates and size.
        /// </summary>
        public string MatchingListId { get; set; }
        public string SearchThumbnail { get; set; }

        public int FaceCoordinateX { get; set; }
        public int FaceCoordinateY { get; set; }
        public int FaceWidth { get; set; }
        public int FaceHeight { get; set; }
        public int FaceSearchFilterTab { get; set; }
    }
}
