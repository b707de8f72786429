/*
 * Shows an element only when an alarm collection holds at least one AI-detected motion or vehicle
 * alarm, and collapses it otherwise; conversion runs one way only.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class AIVMDSupportLearningToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or any type other than an ObservableCollection of AlarmEventItem,
            // counts as empty and yields Collapsed.
            if (value is not ObservableCollection<AlarmEventItem> collection) return Visibility.Collapsed;
            return collection.Any(
                       x => (x.AlarmType == SystemType.MotionAIDetected || x.AlarmType == SystemType.VehicleAIDetected))
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
