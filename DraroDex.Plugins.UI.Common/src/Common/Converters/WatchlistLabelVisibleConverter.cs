/*
 * Returns Visible only when the first value's text equals the converter parameter ignoring case
 * and the second value converts to true. Otherwise it returns Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class WatchlistLabelVisibleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length <= 1)
            {
                return Visibility.Collapsed;
            }

            // A null first value or an unset second value, such as a binding that has not resolved
            // yet, gives Collapsed.
            if (values[0] == null || values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            string hasPermission = values[0].ToString();
            string targetRole = parameter.ToString();
            bool isWatchlisted = System.Convert.ToBoolean(values[1]);

            if (hasPermission.ToLower().Equals(targetRole.ToLower()) && isWatchlisted)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
