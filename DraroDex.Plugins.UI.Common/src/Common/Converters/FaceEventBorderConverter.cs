/*
 * Gives a 1-unit border on the right edge when the bound value's text equals one of six localized
 * titles from the logic project's Resources, and no border otherwise.
 */
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class FaceEventBorderConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each comparison converts the value to a string and compares it ordinally with ==, so
            // the text must match the resource string exactly, including case. A null value skips
            // all the comparisons and yields Thickness(0).
            if (value != null && (
                System.Convert.ToString(value) == Resources.DisplayTextWatchlistFaceAlarmEvent
                || System.Convert.ToString(value) == Resources.PeopleWatchlistsTabTitle
                || System.Convert.ToString(value) == Resources.FaceWatchlistsTabTitle
                || System.Convert.ToString(value) == Resources.VehicleWatchlistsTabTitle
                || System.Convert.ToString(value) == Resources.LPRTitle
                || System.Convert.ToString(value) == Resources.OCRTitle
                ))
                {
                // Thickness order is left, top, right, bottom, so only the right edge is drawn.
                return new Thickness(0, 0, 1, 0);
            }
            else
                return new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
