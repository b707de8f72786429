/*
 * Non-notifying copy of a drawn area's saved values: its index, integer rectangle and origin
 * sizes, without the WPF shape or the active-cell bits.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class DrawAreaPresetItem
    {
        public AreaIndex AreaIndex { get; set; }
        public System.Windows.Int32Rect RectArea { get; set; }
        public double OriginImageWidth { get; set; }
        public double OriginImageHeight { get; set; }
        public double OriginActualWidth { get; set; }
        public double OriginActualHeight { get; set; }
        public DrawAreaPresetItem()
        {
        }
    }
}
