using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ControlPanel.Common.Converters;

public class HexColorToRgbStringConverter : IValueConverter
{
    /// <summary>
    /// Shows a hex colour as its decimal channels, e.g. "#3A8C55" gives "RGB(58, 140, 85)"; input
    /// that is no readable colour gives an empty string.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string colorString && Color.TryParse(colorString, out var color))
        {
            return $"RGB({color.R}, {color.G}, {color.B})";
        }

        return string.Empty;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
