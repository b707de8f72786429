/*
 * Chooses a filter panel's corner radius from the workspace type in values[0] and an optional flag
 * in values[1]. Multi, FaceMulti, Tile and FaceTile always get a uniform radius of 6. For any
 * other workspace type, a true flag rounds only the left side. Every remaining case, including
 * null or empty input, falls back to 6.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class CornerRadiusFilterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0)
            {
                if (values[0] is PluginWorkspaceType)
                {
                    var type = (PluginWorkspaceType)values[0];
                    switch (type)
                    {
                        case PluginWorkspaceType.Multi:
                        case PluginWorkspaceType.FaceMulti:
                        case PluginWorkspaceType.Tile:
                        case PluginWorkspaceType.FaceTile:
                            {
                                return new CornerRadius(6);
                            }
                    }

                    // Only a real bool true counts here, and the Length check means a binding can
                    // supply just one value. TileData is not in the list above, so it reaches this
                    // check. (8, 0, 0, 8) rounds top-left and bottom-left and leaves the right
                    // side square.
                    if (values.Length > 1 && values[1] is bool showExpandButton && showExpandButton)
                    {
                        return new CornerRadius(8, 0, 0, 8);
                    }
                }
            }
            return new CornerRadius(6);
        }

        /// <summary>
        /// Returns a one-element array holding Binding.DoNothing, so no source is updated.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => new object[] { Binding.DoNothing };
    }
}
