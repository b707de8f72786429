/*
 * Chooses a panel background brush from the workspace mode, and for other modes also from whether
 * the config report panel is shown. A new brush is parsed from a hex colour string on each call,
 * and converting back is not supported.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class BackgroundPanelCameraConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or empty array, or a first value that is not a workspace mode, gives the
            // default brush.
            if (values != null && values.Any() && values[0] is PluginWorkspaceType mode)
            {
                switch (mode)
                {
                    case PluginWorkspaceType.VDA:
                    case PluginWorkspaceType.Zoom:
                    case PluginWorkspaceType.ZoomCameraInfo:
                        {
                            return new BrushConverter().ConvertFrom("#353740");
                        }
                    default:
                        {
                            // values[1] is read only here and parsed from its ToString text, so
                            // both a bool and a string such as "True" work; text that does not
                            // parse falls back to the default brush.
                            if (bool.TryParse(values[1].ToString(), out var isConfigReportPanelShow) && isConfigReportPanelShow)
                            {
                                return new BrushConverter().ConvertFrom("#353540");
                            }
                            else
                            {
                                return new BrushConverter().ConvertFrom("#2a2b36");
                            }
                        }
                }
            }

            return new BrushConverter().ConvertFrom("#2a2b36");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
