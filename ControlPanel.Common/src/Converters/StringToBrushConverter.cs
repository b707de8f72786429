using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ControlPanel.Common.Converters;

public class StringToBrushConverter : IValueConverter
{
    /// <summary>
    /// Turns a colour string such as "#3A8C55" into a solid brush; unreadable or non-string input
    /// gives a transparent brush, as StringToColorConverter does.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string colorString && Color.TryParse(colorString, out var color))
        {
            return new SolidColorBrush(color);
        }

        return Brushes.Transparent;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
