/*
 * List mode view item; its Type value selects this class during deserialization.
 */
namespace ControlPanel.Common.Serialization;

public class ListModeViewItemSettings : ViewItemSettingsBase
{
    public override ControlPanelModeType Type => ControlPanelModeType.ListMode;
}
