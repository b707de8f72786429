/*
 * Turns a boolean into one of two path-geometry markup strings for a toggle icon; converting back
 * is ignored.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class BooleanToDisplayArrowIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true selects the first geometry; false, null and non-bool values all
            // get the second.
            if (value is bool && (bool)value)
            {
                // Both strings use path markup syntax, so changing either one means editing
                // coordinates within the same move, curve, line and close commands.
                return "M9.79466 3.64671C9.88841 3.55308 10.0155 3.50049 10.148 3.50049C10.2805 3.50049 10.4076 3.55308 10.5013 3.64671V12.3534C10.4076 12.447 10.2805 12.4996 10.148 12.4996C10.0155 12.4996 9.88841 12.447 9.79466 12.3534L5.79466 8.35338C5.70103 8.25963 5.64844 8.13255 5.64844 8.00005C5.64844 7.86755 5.70103 7.74046 5.79466 7.64671L9.79466 3.64671Z";
            }
            return "M6.3551 3.64662C6.26135 3.55299 6.13427 3.50039 6.00177 3.50039C5.86927 3.50039 5.74219 3.55299 5.64844 3.64662L5.64844 12.3533C5.74219 12.4469 5.86927 12.4995 6.00177 12.4995C6.13427 12.4995 6.26135 12.4469 6.3551 12.3533L10.3551 8.35329C10.4487 8.25953 10.5013 8.13245 10.5013 7.99995C10.5013 7.86745 10.4487 7.74037 10.3551 7.64662L6.3551 3.64662Z";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
