/*
 * FeaturePreset extended with vehicle search fields: a thumbnail, a region, a search type and
 * three free-text fields.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class VehicleItemPreset : FeaturePreset
    {
        public string SearchThumbnail { get; set; }
        /// <summary>
        /// The region coordinates and size are stored as strings, so callers must parse them before
        /// doing any arithmetic.
        /// </summary>
        public string CoordinateX { get; set; }
        public string CoordinateY { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        /// <summary>
        /// A new preset starts on the VehicleAttribute search type.
        /// </summary>
        public SelectedTabVehicleSearch SearchType { get; set; } = SelectedTabVehicleSearch.VehicleAttribute;
        public string FreeTextMatching { get; set; }
        public string FreeTextWithout { get; set; }
        public string FreeTextSimilarity { get; set; }
        public VehicleItemPreset()
        {
        }
    }
}
