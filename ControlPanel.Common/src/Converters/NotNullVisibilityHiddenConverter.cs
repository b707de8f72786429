using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class NotNullVisibilityHiddenConverter : IValueConverter
{
    /// <summary>
    /// The opposite of NullVisibilityHiddenConverter: shows the target only while the bound value
    /// is null, e.g. a text that stands in for a missing icon.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value == null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
