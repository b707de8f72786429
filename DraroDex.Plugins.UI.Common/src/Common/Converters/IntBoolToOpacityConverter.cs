using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Full opacity for a true flag (bool, or int other than 0), half opacity for a disabled look otherwise.
    /// </summary>
    public class IntBoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IntBoolToVisibilityConverter.IsTrue(value) ? 1d : 0.5d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
