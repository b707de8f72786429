/*
 * Data for an empty tile, which carries only its tile view item and, unlike the default tile data,
 * exposes no item.
 */
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls
{
    public class EmptyTileViewControlData : TileViewControlData
    {
        public EmptyTileViewControlData(TileViewItem viewItem)
        {
            ViewItem = viewItem;
        }

        public TileViewItem ViewItem { get; set; }
    }
}
