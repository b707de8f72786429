using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace ControlPanel.Common.Converters;

public class ItemIsOnStateToBrushConverter : IValueConverter
{
    /// <summary>
    /// Colour of the state indicator of an item that is on (the default colour-range green).
    /// </summary>
    private static readonly IBrush OnStateBrush = new SolidColorBrush(Color.FromRgb(58, 140, 85));

    /// <summary>
    /// Colour of the indicator of an item that is off.
    /// </summary>
    private static readonly IBrush OffStateBrush = new SolidColorBrush(Color.FromRgb(197, 67, 45));

    /// <summary>
    /// True gives the on-state brush; false and anything that is not a bool give the off-state one.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? OnStateBrush : OffStateBrush;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
