/*
 * Picks a filter item's text brush from a selected flag in values[0] and a hover flag in
 * values[1]. An unselected item shows #7e7e7e on hover and #e5e5e5 otherwise. A selected item is
 * always black, whatever the hover state. ConvertBack returns an empty array.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class FilterForegroundSimilarConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var selected = false;

            // Selection is read only when values[0] is exactly a bool; a bool string or a number
            // leaves it false. The hover flag differs, since it accepts any IConvertible.
            if (values[0].GetType() == typeof(bool))
            {
                selected = System.Convert.ToBoolean(values[0]);
            }

            var isHover = values[1] is IConvertible && System.Convert.ToBoolean(values[1]);

            if (isHover && !selected)
            {
                return new BrushConverter().ConvertFrom("#7e7e7e");
            }
            else if (!isHover && !selected)
            {
                return new BrushConverter().ConvertFrom("#e5e5e5");
            }
            else
            {
                return new BrushConverter().ConvertFrom("#000000");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[0];
        }
    }
}
