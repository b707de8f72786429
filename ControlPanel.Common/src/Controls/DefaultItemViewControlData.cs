/*
 * Wraps a list view item as control data, surfacing its first entry.
 */
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls
{
    public class DefaultItemViewControlData : ItemViewControlData
    {
        public ListViewItem ViewItem { get; set; }

        /// <summary>
        /// Evaluated on every read, so it follows any later ViewItem assignment.
        /// </summary>
        public ControlPanelItemBase Item => ViewItem.Items[0];

        public DefaultItemViewControlData(ListViewItem viewItem)
        {
            ViewItem = viewItem;
        }
    }
}
