using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Colours a value by where it falls between a minimum and a maximum. Expects bindings in the
    /// order value, min, max, and any extra values are ignored.
    /// </summary>
    public class ValueToBrushConverter : IMultiValueConverter
    {
        private static readonly Color MinColor = (Color)ColorConverter.ConvertFromString("#3C465F");
        private static readonly Color MaxColor = (Color)ColorConverter.ConvertFromString("#6266E6");

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 3)
                return Brushes.Transparent;

            // Safe parse with default values
            double val = 0, min = 0, max = 0;

            // Try to parse the values, and handle null or invalid cases
            if (!double.TryParse(values[0]?.ToString(), out val) ||
                !double.TryParse(values[1]?.ToString(), out min) ||
                !double.TryParse(values[2]?.ToString(), out max))
            {
                // Return Transparent if any value cannot be parsed (null or invalid)
                return Brushes.Transparent;
            }

            // If max == min, return the "low color"
            if (Math.Abs(max - min) < 0.001)
                return new SolidColorBrush(MinColor);

            // Clamp val between min and max
            val = Math.Max(min, Math.Min(max, val));

            // Normalize value and apply gamma-like curve
            double normalized = (val - min) / (max - min);
            // The square root lifts low values toward the high colour. For example, a value a
            // quarter of the way up gets 0.5 of the colour span, and one at 0.04 gets 0.2.
            double adjusted = Math.Pow(normalized, 0.5); // Gamma-like curve (0.5 is mid)

            // Each channel is interpolated separately. The cast truncates, and because adjusted
            // stays in 0..1 the result stays within the two colours' channel range.
            byte r = (byte)(MinColor.R + (MaxColor.R - MinColor.R) * adjusted);
            byte g = (byte)(MinColor.G + (MaxColor.G - MinColor.G) * adjusted);
            byte b = (byte)(MinColor.B + (MaxColor.B - MinColor.B) * adjusted);

            return new SolidColorBrush(Color.FromRgb(r, g, b));
        }

        /// <summary>
        /// The conversion is one-way only. A brush cannot be turned back into value, min and max.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
