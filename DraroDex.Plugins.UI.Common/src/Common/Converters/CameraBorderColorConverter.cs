/*
 * Picks a border brush for a camera view from two bound values: values[1] is a highlight flag and
 * values[0] is the plugin workspace type. The flag is checked first and wins over the type.
 * Otherwise the five listed workspace types get a dark grey border, and everything else gets the
 * string "Transparent".
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class CameraBorderColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                // Any IConvertible value that converts to true, such as a bool true or the string
                // "True", selects the highlight colour before the workspace type is checked.
                if (values[1] is IConvertible && System.Convert.ToBoolean(values[1]))
                {
                    return new BrushConverter().ConvertFrom("#6464E6");
                }
                if (values[0] is PluginWorkspaceType)
                {
                    var type = (PluginWorkspaceType)values[0];
                    switch (type)
                    {
                        case PluginWorkspaceType.FaceMulti:
                        case PluginWorkspaceType.Multi:
                        case PluginWorkspaceType.FaceTile:
                        case PluginWorkspaceType.Tile:
                        case PluginWorkspaceType.TileData:
                            {
                                return new BrushConverter().ConvertFrom("#373737");
                            }
                    }
                }
            }
            // Also reached when values is null or the workspace type is not one of the listed
            // cases.
            return "Transparent";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
