/*
 * Per-item view settings shared by both panel modes. JsonSubtypes picks the list or tile subclass
 * from the Type value, and CustomSettings nests a second polymorphic object that it resolves the
 * same way.
 */
using System;
using JsonSubTypes;
using ControlPanel.Common.ViewItems;
using Newtonsoft.Json;

namespace ControlPanel.Common.Serialization;

[JsonConverter(typeof(JsonSubtypes), "Type")]
[JsonSubtypes.KnownSubType(typeof(ListModeViewItemSettings), ControlPanelModeType.ListMode)]
[JsonSubtypes.KnownSubType(typeof(TilesModeViewItemSettings), ControlPanelModeType.TilesMode)]
public abstract class ViewItemSettingsBase
{
    public abstract ControlPanelModeType Type { get; }

    public MeasurementUnitType MeasurementUnit { get; set; }

    public string Title { get; set; } = string.Empty;

    public string[] Items { get; set; } = Array.Empty<string>();

    public string Icon { get; set; } = string.Empty;

    /// <summary>
    /// Starts as a fresh generic settings object for each instance until JSON or a caller replaces
    /// it.
    /// </summary>
    public ViewItemCustomSettingsBase CustomSettings { get; set; } = new GenericViewItemSettings();
}
