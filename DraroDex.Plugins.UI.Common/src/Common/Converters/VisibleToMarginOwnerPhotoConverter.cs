/*
 * Turns a boolean into a margin. False gives a top margin of 110, while true or null gives 0, with
 * the same left and bottom in both cases. It works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class VisibleToMarginOwnerPhotoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value == null || System.Convert.ToBoolean(value)) ? new Thickness(20, 110, 0, 10) : new Thickness(20, 0, 0, 10);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
