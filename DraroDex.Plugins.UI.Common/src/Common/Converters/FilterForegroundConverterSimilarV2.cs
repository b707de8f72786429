/*
 * Single-value variant of the selection brush: the bound value is converted to bool, and true
 * gives black text while false gives light grey #e5e5e5. There is no hover state.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class FilterForegroundConverterSimilarV2 : IValueConverter
    {
        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            // The value goes straight to Convert.ToBoolean, so a string must read as "True" or
            // "False", or the call throws a FormatException.
            var selected = System.Convert.ToBoolean(values);

            if (selected)
            {
                return new BrushConverter().ConvertFrom("#000000");
            }
            else
                return new BrushConverter().ConvertFrom("#e5e5e5");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
