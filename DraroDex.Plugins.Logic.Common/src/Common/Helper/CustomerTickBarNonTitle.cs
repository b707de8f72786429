/*
 * Draws an empty Verdana label at the first tick after the minimum, then lets the base TickBar
 * draw the ticks.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class CustomerTickBarNonTitle : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            Size size = new Size(this.ActualWidth, this.ActualHeight);
            double min = this.Minimum;
            double max = this.Maximum;
            double halfReservedSpace = ReservedSpace * 0.5;
            size.Width -= ReservedSpace;
            // Pixel distance of one tick step: the usable width (ActualWidth minus ReservedSpace)
            // times TickFrequency over the value range. Example: width 210, ReservedSpace 10,
            // frequency 10, range 0–100 gives 200 × 10 / 100 = 20.
            double tickFrequencySize = size.Width * this.TickFrequency / (Maximum - Minimum);
            string strTitle = string.Empty;
            FormattedText ft = new FormattedText(
                strTitle,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                8,
                Brushes.White,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            // Moves right by half the reserved space because ticks start after it, and centers the
            // text on the tick. The string is empty, so ft.Width is zero.
            dc.DrawText(ft, new Point(tickFrequencySize + halfReservedSpace - ft.Width / 2, 10));
            base.OnRender(dc);
        }
    }
}
