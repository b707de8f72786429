/*
 * Decides whether a TextBlock's text is cut off. It measures the full string with the block's own
 * font settings and compares that width with the width the block actually has. The element is
 * shown (Visible) only when the text is wider.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class IsTextTrimmedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing or unset input, empty text or a non-positive width all count as not trimmed
            // and hide the element.
            if (values == null || values.Length < 2) return Visibility.Collapsed;

            // DependencyProperty.UnsetValue checks
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue) return Visibility.Collapsed;

            var textBlock = values[0] as TextBlock;
            if (textBlock == null || string.IsNullOrEmpty(textBlock.Text)) return Visibility.Collapsed;

            // This unboxing cast throws if the second value is not a double. The value only gates
            // the check below; the comparison itself uses the TextBlock's ActualWidth.
            double originalWidth = (double)values[1];

            if (originalWidth <= 0)
            {
                return Visibility.Collapsed;
            }

            // Create Typeface and FormattedText to measure the full text width
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(
                textBlock.Text,
                CultureInfo.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground);

            // Example: text measuring 120 units in a block laid out 100 wide gives Visible. At 90
            // units it gives Collapsed, and so does an exact fit.
            if (formattedText.Width > textBlock.ActualWidth)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
