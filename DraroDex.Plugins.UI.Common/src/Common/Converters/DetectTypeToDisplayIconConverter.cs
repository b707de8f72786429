/*
 * Picks a path-data string for an icon from a SystemType value. ACCESS gets one geometry string.
 * Null, a value whose text is empty, and every other SystemType fall through to a second string.
 * The binding runs one way only: ConvertBack leaves the source untouched.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class DetectTypeToDisplayIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and empty-text values skip the cast below and reach the fallback string. A
            // non-null value must be a boxed SystemType, because the cast that follows is
            // unchecked.
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                // Equals on the boxed enum compares the underlying values, so only ACCESS takes
                // this branch.
                if (((SystemType)value).Equals(SystemType.ACCESS))
                    return "M6.61 11.11C6.61 9.03 7.59 7.19 9.1 6H2L3.5 1.5H14.5L15.72 5.16C16.56 5.53 17.3 6.07 17.91 6.74L15.92 1C15.72 0.42 15.16 0 14.5 0H3.5C2.84 0 2.28 0.42 2.08 1L0 7V15C0 15.55 0.45 16 1 16H2C2.55 16 3 15.55 3 15V14H7.29C6.86 13.13 6.61 12.15 6.61 11.11ZM3.5 11C2.67 11 2 10.33 2 9.5C2 8.67 2.67 8 3.5 8C4.33 8 5 8.67 5 9.5C5 10.33 4.33 11 3.5 11ZM13.11 6.61C15.61 6.61 17.61 8.61 17.61 11.11C17.61 12 17.36 12.82 16.92 13.5L20 16.61L18.61 18L15.5 14.93C14.8 15.36 14 15.61 13.11 15.61C10.61 15.61 8.61 13.61 8.61 11.11C8.61 8.61 10.61 6.61 13.11 6.61ZM13.11 8.61C12.6155 8.61 12.1322 8.75662 11.7211 9.03133C11.31 9.30603 10.9895 9.69648 10.8003 10.1533C10.6111 10.6101 10.5616 11.1128 10.658 11.5977C10.7545 12.0827 10.9926 12.5281 11.3422 12.8778C11.6919 13.2274 12.1373 13.4655 12.6223 13.562C13.1072 13.6584 13.6099 13.6089 14.0667 13.4197C14.5235 13.2305 14.914 12.91 15.1887 12.4989C15.4634 12.0878 15.61 11.6045 15.61 11.11C15.61 9.72 14.5 8.61 13.11 8.61Z";
            }

            // This is the fallback string, shared by null, empty-text and non-ACCESS inputs.
            return "M10 8C10.4596 8 10.9148 7.90947 11.3394 7.73358C11.764 7.55769 12.1499 7.29988 12.4749 6.97487C12.7999 6.64987 13.0577 6.26403 13.2336 5.83939C13.4095 5.41475 13.5 4.95963 13.5 4.5C13.5 4.04037 13.4095 3.58525 13.2336 3.16061C13.0577 2.73597 12.7999 2.35013 12.4749 2.02513C12.1499 1.70012 11.764 1.44231 11.3394 1.26642C10.9148 1.09053 10.4596 1 10 1C9.07174 1 8.1815 1.36875 7.52513 2.02513C6.86875 2.6815 6.5 3.57174 6.5 4.5C6.5 5.42826 6.86875 6.3185 7.52513 6.97487C8.1815 7.63125 9.07174 8 10 8ZM1 18.4V19H19V18.4C19 16.16 19 15.04 18.564 14.184C18.1805 13.4314 17.5686 12.8195 16.816 12.436C15.96 12 14.84 12 12.6 12H7.4C5.16 12 4.04 12 3.184 12.436C2.43139 12.8195 1.81949 13.4314 1.436 14.184C1 15.04 1 16.16 1 18.4Z";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells WPF not to write anything back to the source, so edits on
            // the target side are dropped.
            return Binding.DoNothing;
        }
    }
}
