/*
 * Holds control data for a progress-bar tile, with Item reading ViewItem.Items[0] on each access
 * so it follows ViewItem when reassigned.
 */
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls;

public class ProgressBarTileViewControlData(TileViewItem viewItem) :
  TileViewControlData
{
  public TileViewItem ViewItem { get; set; } = viewItem;
  public Items.ControlPanelItemBase Item => ViewItem.Items[0];
}
