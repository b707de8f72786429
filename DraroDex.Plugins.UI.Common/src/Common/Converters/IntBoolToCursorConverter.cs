using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// A hand cursor over an element that can be clicked (a true flag, bool or int), the arrow otherwise.
    /// </summary>
    public class IntBoolToCursorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IntBoolToVisibilityConverter.IsTrue(value) ? Cursors.Hand : Cursors.Arrow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
