using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Visible for a true flag (bool, or int other than 0), otherwise Collapsed.
    /// </summary>
    public class IntBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsTrue(value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// A flag given as bool, or as an int where any non-zero value means true.
        /// </summary>
        internal static bool IsTrue(object value)
        {
            switch (value)
            {
                case bool flag:
                    return flag;
                case int number:
                    return number != 0;
                default:
                    return false;
            }
        }
    }
}
