/*
 * Picks a panel height from an alarm collection: 430 when any item is a cross-camera alarm,
 * otherwise 230, including for null.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class AlarmTypeToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value must be an ObservableCollection of AlarmEventItem, because the
            // direct cast has no type check.
            return value != null && ((ObservableCollection<AlarmEventItem>)value).Any(
                x => x.AlarmType.Equals(SystemType.CrossCamera))
                ? 430
                : 230;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
