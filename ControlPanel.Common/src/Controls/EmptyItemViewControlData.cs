/*
 * Holds a list view item as control data, with no derived item or extra state beyond it.
 */
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls
{
    public class EmptyItemViewControlData : ItemViewControlData
    {
        public ListViewItem ViewItem { get; set; }

        public EmptyItemViewControlData(ListViewItem viewItem)
        {
            ViewItem = viewItem;
        }
    }
}
