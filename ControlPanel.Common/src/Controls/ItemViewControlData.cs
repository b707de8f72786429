/*
 * Empty base type shared by the default, empty and gauge control data.
 */
namespace ControlPanel.Common.Controls
{
    public class ItemViewControlData
    {
        public ItemViewControlData()
        {
        }
    }
}
