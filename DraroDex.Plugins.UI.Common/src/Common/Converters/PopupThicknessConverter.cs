/*
 * Chooses a border Thickness for a popup from a PluginWorkspaceType. The five listed workspaces
 * get a 1-unit border on every side. Any other workspace, and any value that is not a
 * PluginWorkspaceType, including null, get a bottom-only line.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class PopupThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test lets null and unrelated values reach the default instead of failing
            // the cast.
            if (value is PluginWorkspaceType)
            {
                switch ((PluginWorkspaceType)value)
                {
                    case PluginWorkspaceType.DOCUMENTATION:
                    case PluginWorkspaceType.EXPORTS:
                    case PluginWorkspaceType.ADMINTOOLS:
                    case PluginWorkspaceType.SYSTEMCONFIG:
                    case PluginWorkspaceType.USERMANAGEMENT:
                        return new Thickness(1);
                    default:
                        break;
                }
            }

            // Thickness(0,0,0,1) sets left, top, right and bottom in that order, so only the
            // bottom edge is drawn.
            return new Thickness(0,0,0,1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
