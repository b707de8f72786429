/*
 * Tile grid settings: grid size starting at 0 by 0, aspect ratio kept by default and no tiles
 * initially.
 */
using System;

namespace ControlPanel.Common.Serialization;

public class TilesModeControlPanelSettings
{
    public int GridWidth { get; set; }

    public int GridHeight { get; set; }

    public bool ShouldKeepAspectRatio { get; set; } = true;

    public TilesModeViewItemSettings[] TileViewItems { get; set; } = Array.Empty<TilesModeViewItemSettings>();
}
