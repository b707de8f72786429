/*
 * Computes a horizontal offset for a ListViewItem that reaches from the item's left edge back to
 * 10 units left of its owning ListView's left edge.
 */
using DraroDex.Plugins.Logic.Common;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class MainDetailPositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A value that is not a ListViewItem, or an owner that is not a ListView, makes a
                // cast throw. The exception is logged and null is returned.
                ListViewItem item = (ListViewItem)value;

                if (item != null)
                {
                    ListView myListView = (ListView)ItemsControl.ItemsControlFromItemContainer(item);

                    if (myListView != null)
                    {
                        // Get the position of item relative to the ListView container
                        var position = item.TranslatePoint(new Point(0, 0), myListView);
                        // Example: an item whose left edge sits 40 units into the ListView yields
                        // -50.
                        return 0 - position.X - 10;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
