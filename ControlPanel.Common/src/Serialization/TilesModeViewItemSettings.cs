/*
 * Tile view item that adds grid position and tile size to the shared view item settings.
 */
namespace ControlPanel.Common.Serialization;

public class TilesModeViewItemSettings : ViewItemSettingsBase
{
    public override ControlPanelModeType Type => ControlPanelModeType.TilesMode;

    public int X { get; set; }

    public int Y { get; set; }

    public int TileWidth { get; set; }

    public int TileHeight { get; set; }
}
