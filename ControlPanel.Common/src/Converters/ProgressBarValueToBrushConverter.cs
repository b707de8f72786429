/*
 * Chooses a progress bar brush from a list of colour ranges (first value) and the current value
 * (second value). When either input is missing or unreadable, a fixed fallback brush is used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

using ControlPanel.Common.CustomData;

namespace ControlPanel.Common.Converters;

public class ProgressBarValueToBrushConverter : IMultiValueConverter
{
    private static readonly IBrush ProgressBarFallbackBrush = new SolidColorBrush(
        Color.FromArgb(255, 58, 140, 85),
        1.0);

    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Count < 2)
        {
            return ProgressBarFallbackBrush;
        }

        if (values[0] is not IEnumerable<ColorRange> ranges)
        {
            return ProgressBarFallbackBrush;
        }

        if (!TryGetDouble(values[1], out var value))
        {
            return ProgressBarFallbackBrush;
        }

        // Ranges are read in order, and the first whose MaxValue is at or above the value wins, so
        // they are expected in ascending order. For example, with ranges up to 30, 70 and 100,
        // both 50 and 70 take the second colour.
        foreach (var range in ranges)
        {
            if (value <= range.MaxValue)
            {
                if (!string.IsNullOrEmpty(range.Color) && Color.TryParse(range.Color, out var color))
                {
                    return new SolidColorBrush(color, 1.0);
                }

                // A matching range with an empty or unparseable colour gives the fallback brush;
                // later ranges are not tried.
                return ProgressBarFallbackBrush;
            }
        }

        // A value above every MaxValue, such as 120 with the ranges above, takes the last range's
        // colour.
        if (ranges.Any())
        {
            var lastRange = ranges.Last();
            if (!string.IsNullOrEmpty(lastRange.Color) && Color.TryParse(lastRange.Color, out var lastColor))
            {
                return new SolidColorBrush(lastColor, 1.0);
            }
        }

        return ProgressBarFallbackBrush;
    }

    /// <summary>
    /// Accepts double, float, int, long or an invariant-culture numeric string; any other type,
    /// such as decimal, is rejected.
    /// </summary>
    private static bool TryGetDouble(object? value, out double result)
    {
        switch (value)
        {
            case double d:
                result = d;
                return true;
            case float f:
                result = f;
                return true;
            case int i:
                result = i;
                return true;
            case long l:
                result = l;
                return true;
            case string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsedFromString):
                result = parsedFromString;
                return true;
            default:
                result = 0;
                return false;
        }
    }
}
