/*
 * Returns true when any bound value is boolean true, combining them with OR; non-boolean values
 * are skipped, so an empty list gives false.
 */
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class AnyBooleanToVisibilityConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        bool anyValue = false;
        foreach (var value in values)
            if (value is bool boolValue)
            {
                anyValue |= boolValue;
            }
        return anyValue;
    }
}
