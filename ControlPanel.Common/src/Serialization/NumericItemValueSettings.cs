/*
 * Numeric value display options: backlight flag, a range defaulting to 0 to 100, a fixed-range
 * flag and color bands.
 */
using System;

namespace ControlPanel.Common.Serialization;

public class NumericItemValueSettings
{
    public bool IsBacklightEnabled { get; set; }

    public double Min { get; set; }

    public double Max { get; set; } = 100;

    public bool IsFixedRange { get; set; }

    public ColorRangeSettings[] ColorRanges { get; set; } = Array.Empty<ColorRangeSettings>();
}
