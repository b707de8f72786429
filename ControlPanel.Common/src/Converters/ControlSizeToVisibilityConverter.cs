/*
 * Returns false when the bound width (first value) or height (second value) is below a minimum
 * taken from the converter parameter, and true otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class ControlSizeToVisibilityConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        double minWidth = 0;
        double minHeight = 0;

        // The parameter is "width,height" in invariant culture. With "200,150", a width of 180
        // gives false, while "200" alone sets only the width limit. Values that are missing or not
        // doubles pass the check.
        if (parameter is string minSizeString)
        {
            var sizes = minSizeString.Split(',');
            if (sizes.Length >= 1)
            {
                minWidth = double.Parse(sizes[0], CultureInfo.InvariantCulture);
            }

            if (sizes.Length >= 2)
            {
                minHeight = double.Parse(sizes[1], CultureInfo.InvariantCulture);
            }
        }

        if (values.Count > 0 && values[0] is double width && width < minWidth)
        {
            return false;
        }

        if (values.Count > 1 && values[1] is double height && height < minHeight)
        {
            return false;
        }

        return true;
    }
}
