/*
 * Polymorphic custom settings: JsonSubtypes reads the Type property and builds the matching class,
 * so the Generic, ProgressBar and Gauge values each map to one concrete subclass.
 */
using JsonSubTypes;
using ControlPanel.Common.ViewItems;
using Newtonsoft.Json;

namespace ControlPanel.Common.Serialization;

[JsonConverter(typeof(JsonSubtypes), "Type")]
[JsonSubtypes.KnownSubType(typeof(GenericViewItemSettings), ViewItemType.Generic)]
[JsonSubtypes.KnownSubType(typeof(ProgressBarViewItemSettings), ViewItemType.ProgressBar)]
[JsonSubtypes.KnownSubType(typeof(GaugeViewItemSettings), ViewItemType.Gauge)]
public abstract class ViewItemCustomSettingsBase
{
    public abstract ViewItemType Type { get; }
}
