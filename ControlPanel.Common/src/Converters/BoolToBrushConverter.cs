/*
 * Picks between two colour strings by a flag. With exactly three values (a bool, then the colour
 * text for true, then the colour text for false), it parses the chosen text into a brush. Any
 * other shape of input gives UnsetValue, so the binding uses its fallback.
 */
using System.Collections.Generic;
using System.Globalization;

using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ControlPanel.Common.Converters;

public class BoolToBrushConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Count == 3 && values[0] is bool boolVal && values[1] is string trueColor && values[2] is string falseColor)
        {
            return Brush.Parse(boolVal ? trueColor : falseColor);
        }

        return AvaloniaProperty.UnsetValue;
    }

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
