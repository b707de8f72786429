using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class NullVisibilityHiddenConverter : IValueConverter
{
    /// <summary>
    /// Hides the target while the bound value is null: null gives false, anything else true.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value != null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
