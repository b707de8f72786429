/*
 * Names the two layout modes, list and tiles, for showing panel items.
 */
namespace ControlPanel.Common
{
    public enum ControlPanelModeType
    {
        ListMode,
        TilesMode
    }
}
