/*
 * Converts between colour text and Avalonia Color. Text the parser rejects, or a value that is not
 * a string, becomes Transparent.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ControlPanel.Common.Converters;

public class StringToColorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string colorString && Color.TryParse(colorString, out var color))
        {
            return color;
        }

        return Colors.Transparent; // Default fallback
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is Color color)
        {
            // Alpha is dropped, so a half-transparent red comes back as "#FF0000".
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}"; // Convert back to hex string
        }

        // Any value that is not a Color gives UnsetValue.
        return AvaloniaProperty.UnsetValue;
    }
}
