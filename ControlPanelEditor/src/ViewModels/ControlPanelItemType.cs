/*
 * Names three item kinds: a text item, a button and a switch.
 */
namespace ControlPanelEditor.ViewModels
{
    public enum ControlPanelItemType
    {
        TextItem,
        Button,
        Switch
    }
}
