using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Hands the bound values on as one object[] in binding order, e.g. the [date, camera] Tag of
    /// a timeline cell that PastEventResultControl.OpenAlarmAtTimeline reads.
    /// </summary>
    public class ValuesToArrayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A copy, because WPF reuses the values array between conversions.
            return values?.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
