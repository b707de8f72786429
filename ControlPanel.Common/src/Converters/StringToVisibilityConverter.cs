using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class StringToVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Shows the target only for a non-empty string; null, empty and non-string values hide it.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is string text && !string.IsNullOrEmpty(text);
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
