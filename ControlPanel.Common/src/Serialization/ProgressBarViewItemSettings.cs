/*
 * Progress bar settings shaped like the gauge settings: a range of 0 to 100 by default, a
 * fixed-range flag and empty color bands.
 */
using System;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Serialization;

public class ProgressBarViewItemSettings : ViewItemCustomSettingsBase
{
    public override ViewItemType Type => ViewItemType.ProgressBar;

    public double Min { get; set; }

    public double Max { get; set; } = 100;

    public bool IsFixedRange { get; set; }

    public ColorRangeSettings[] ColorRanges { get; set; } = Array.Empty<ColorRangeSettings>();
}
