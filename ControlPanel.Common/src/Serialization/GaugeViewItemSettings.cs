/*
 * Gauge settings with a value range defaulting to 0 to 100, a fixed-range flag and color bands
 * that start empty.
 */
using System;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Serialization;

public class GaugeViewItemSettings : ViewItemCustomSettingsBase
{
    public override ViewItemType Type => ViewItemType.Gauge;

    public double Min { get; set; }

    public double Max { get; set; } = 100;

    public bool IsFixedRange { get; set; }

    public ColorRangeSettings[] ColorRanges { get; set; } = Array.Empty<ColorRangeSettings>();
}
