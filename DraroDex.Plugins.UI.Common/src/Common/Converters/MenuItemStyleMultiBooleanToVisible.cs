/*
 * Turns two or three bound flags into a Visibility. A false third flag hides the item; otherwise
 * the first two flags decide.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class MenuItemStyleMultiBooleanToVisible : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any binding is still unset, the target keeps its current value.
            if (values.Any(x => ReferenceEquals(x, DependencyProperty.UnsetValue))) return Binding.DoNothing;
            if (values != null && values.Length > 1)
            {
                if (values.Length > 2)
                {
                    if (!System.Convert.ToBoolean(values[2])) return Visibility.Collapsed;
                }
                // Flag pairs: true/true and false/false give Collapsed, true/false gives Visible,
                // and false/true falls through to Visible at the end, as does a single value.
                if (System.Convert.ToBoolean(values[0]) && System.Convert.ToBoolean(values[1]))
                    return Visibility.Collapsed;
                else if (System.Convert.ToBoolean(values[0]) && !System.Convert.ToBoolean(values[1]))
                    return Visibility.Visible;
                else if (!System.Convert.ToBoolean(values[0]) && !System.Convert.ToBoolean(values[1]))
                    return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
