/*
 * Produces a tab Margin-style Thickness from two bound values: an int index at values[0] and a
 * string tag at values[1]. Index 0 paired with two specific tags adds 4 units on the right. Index
 * 1 paired with two other tags adds 4 units on the left. Any other combination gives zero.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class TabItemSelectedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values in the wrong order or of the wrong type, such as an unset binding value, skip
            // the switch and give zero thickness.
            if(values != null 
                && values.Count() > 1 
                && values[0] is int
                && values[1] is string)
            {
                switch ((int)values[0])
                {
                    // For example, values {0, "ConnectionTabTag"} return Thickness(0,0,4,0).
                    // Values {0, "PastEventTabTag"} break out of the switch and return zero.
                    case 0:
                        if(values[1].ToString().Equals("LiveEventTabTag") || values[1].ToString().Equals("ConnectionTabTag"))
                        {
                            return new Thickness(0, 0, 4, 0);
                        }
                        break;
                    case 1:
                        if(values[1].ToString().Equals("PastEventTabTag") || values[1].ToString().Equals("UserManagementTabTag"))
                        {
                            return new Thickness(4, 0, 0, 0);
                        }
                        break;
                    default:
                        break;
                }
            }
                
            // new Thickness() has all four sides set to 0.
            return new Thickness();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
