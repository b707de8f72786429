/*
 * Maps an alarm status text to the pack URI of its status icon, falling back to the new-status
 * icon for null or unrecognised text; conversion runs one way only.
 */
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class AlarmStatusIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            const string alarmIconPath = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/ic_status_new.png";
            if (value == null) return alarmIconPath;

            // Matching is an exact, case-sensitive comparison with the resource strings, so the
            // bound text must come from the same resources and culture as these lookups.
            if (value.ToString() == Resources.AlarmStatusNew)
                return "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/ic_status_new.png";

            if (value.ToString() == Resources.Viewed)
                return "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/ic_status_viewed.png";

            if (value.ToString() == Resources.Dismissed)
                return "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/ic_status_dismissed.png";

            return alarmIconPath;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
