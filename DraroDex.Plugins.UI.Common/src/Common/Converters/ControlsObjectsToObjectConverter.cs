using DraroDex.Plugins.Logic.Common.Models.Parameter;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Packs the bound elements into one ControlsObjectsParameter, the command parameter the view
    /// models read: each Control goes to Controls and anything else (panels, popups, values) to
    /// Objects, both in binding order.
    /// </summary>
    public class ControlsObjectsToObjectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new ControlsObjectsParameter();
            if (values == null)
            {
                return result;
            }

            foreach (var value in values)
            {
                if (value is Control control)
                {
                    result.Controls.Add(control);
                }
                else
                {
                    result.Objects.Add(value);
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
