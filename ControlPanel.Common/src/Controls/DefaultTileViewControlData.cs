/*
 * Wraps a tile view item as a default tile's data; Item reads the first entry of ViewItem.Items on
 * every access, so it follows later changes to ViewItem.
 */
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls
{
    public class DefaultTileViewControlData : TileViewControlData
    {
        public DefaultTileViewControlData(TileViewItem viewItem)
        {
            ViewItem = viewItem;
        }

        public TileViewItem ViewItem { get; set; }
        public ControlPanelItemBase Item => ViewItem.Items[0];
    }
}
