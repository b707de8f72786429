using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class CenterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var windowWidth = System.Convert.ToDouble(values[0]);
            var windowHeight = System.Convert.ToDouble(values[1]);
            var controlWidth = System.Convert.ToDouble(values[2]);
            var controlHeight = System.Convert.ToDouble(values[3]);
            // Example with an 800x600 window and a 200x100 control: top = (600-100)/2 = 250,
            // bottom = (600+100)/2 = 350, left = (800-200)/2 = 300, right = 500. Bottom and right
            // are the control's far edges, not margins.
            switch (System.Convert.ToString(parameter))
            {
                case "top":
                    return (windowHeight - controlHeight) / 2;                 
                case "bottom":
                    return (windowHeight + controlHeight) / 2;      
                case "left":
                    return (windowWidth - controlWidth) / 2;
                case "right":
                    return (windowWidth + controlWidth) / 2;
            }
            // An unknown or missing parameter gives 0.
            return 0d;
        }       

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
