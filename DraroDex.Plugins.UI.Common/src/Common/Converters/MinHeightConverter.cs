/*
 * Derives a minimum height from the workspace type and a bound height by subtracting a fixed
 * amount for each workspace type, with 190 as the fallback.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class MinHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 1 && values[0] is PluginWorkspaceType)
            {
                switch ((PluginWorkspaceType)values[0])
                {
                    case PluginWorkspaceType.Widgets:
                        // Example: a bound height of 300 gives 291 for Widgets and 281 for Window.
                        return System.Convert.ToDouble(values[1]) - 9;
                    case PluginWorkspaceType.Window:
                        return System.Convert.ToDouble(values[1]) - 19;
                }
            }

            // This fallback also applies to any other workspace type, to fewer than two values,
            // and to a first value that is not a PluginWorkspaceType.
            return 190d;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
