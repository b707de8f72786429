using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class BoolToObjectConverter : IValueConverter
{
    /// <summary>
    /// Gives the converter parameter while the bound value is true and null otherwise, e.g. a
    /// tooltip that shows only for an invalid entry.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? parameter : null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
