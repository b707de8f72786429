/*
 * Root settings object holding the view mode plus list and tile settings, each required in JSON
 * and read from the ItemsViewSettings and TilesViewSettings names.
 */
using Newtonsoft.Json;

namespace ControlPanel.Common.Serialization;


public class ControlPanelSettings
{
    [JsonRequired]
    public ControlPanelModeType ViewMode { get; set; }

    [JsonRequired]
    [JsonProperty("ItemsViewSettings")]
    public ListModeControlPanelSettings ListModeSettings { get; set; } = new();

    [JsonRequired]
    [JsonProperty("TilesViewSettings")]
    public TilesModeControlPanelSettings TilesModeSettings { get; set; } = new();
}
