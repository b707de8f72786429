/*
 * Button-type control panel item: the constructor fixes ItemType to Button, and ExecuteCommand
 * holds an optional command that may stay null.
 */
using System.Windows.Input;

namespace ControlPanel.Common.Items;

public class ControlPanelButtonItem : ControlPanelItemBase
{
    public ControlPanelButtonItem(int resourceId, int id, string itemId, ControlPanels.Managed.ItemValueClass itemValueClass) :
        base(resourceId, id, itemId, ControlPanels.Managed.ItemType.Button, itemValueClass)
    {
    }

    public ICommand? ExecuteCommand { get; set; }
}
