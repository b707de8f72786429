/*
 * Serialized color band that pairs an upper value with a color string.
 */
using ControlPanel.Common.CustomData;

namespace ControlPanel.Common.Serialization;

public class ColorRangeSettings
{
    public double MaxValue { get; set; }

    public string Color { get; set; } = string.Empty;

    /// <summary>
    /// Returns a new three-band array on each call, with MaxValue 30, 70 and 100 in ascending
    /// order.
    /// </summary>
    public static ColorRangeSettings[] CreateDefaultPercentColorRanges()
    {
        return new ColorRangeSettings[]
        {
            new() { MaxValue = 30, Color = ColorRange.DefaultColorRangeColor },
            new() { MaxValue = 70, Color = "#FFFF00" },
            new() { MaxValue = 100, Color = "#C5432D" },
        };
    }
}
