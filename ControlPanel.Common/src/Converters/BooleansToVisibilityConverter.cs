/*
 * Combines bound values with AND: any boolean false makes the result false, non-boolean values are
 * skipped, and an empty list gives true.
 */
using System.Collections.Generic;
using System.Globalization;

using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class BooleansToVisibilityConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        bool allTrue = true;

        foreach (var value in values)
            if (value is bool boolValue)
            {
                allTrue &= boolValue;
            }

        return allTrue;
    }
}
