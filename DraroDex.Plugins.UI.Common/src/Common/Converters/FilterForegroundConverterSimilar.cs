/*
 * Picks a filter item's text brush from two bound flags: values[0] means selected and values[1]
 * means hover. Only hovering over an unselected item gives the mid grey #7e7e7e. Selected items
 * and idle unselected items both use the light #e5e5e5.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class FilterForegroundConverterSimilar : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not IConvertible, such as null, counts as false instead of being
            // converted.
            var selected = values[0] is IConvertible && System.Convert.ToBoolean(values[0]);
            var isHover = values[1] is IConvertible && System.Convert.ToBoolean(values[1]);

            if (isHover && !selected)
                return new BrushConverter().ConvertFrom("#7e7e7e");

            if (!isHover && !selected)
                return new BrushConverter().ConvertFrom("#e5e5e5");

            if (selected)
                return new BrushConverter().ConvertFrom("#e5e5e5");

            return new BrushConverter().ConvertFrom("#7e7e7e");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
