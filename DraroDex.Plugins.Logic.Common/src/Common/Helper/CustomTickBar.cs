/*
 * Draws a localized text label (low, average, high) centred under each tick position of a slider's
 * tick bar, then lets the base class draw the ticks themselves.
 */
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class CustomTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            List<string> list = new List<string>
            {
                DraroDex.Plugins.Logic.Common.Properties.Resources.Low,
                DraroDex.Plugins.Logic.Common.Properties.Resources.Average,
                DraroDex.Plugins.Logic.Common.Properties.Resources.High
            };

            // Label i goes to the i-th tick counted from Minimum, so with three titles only the
            // first three ticks get text.
            var tickTitles = list.ToArray();

            FormattedText titleText;
            Size size = new Size(this.ActualWidth, this.ActualHeight);
            double time = this.Maximum - this.Minimum;
            double halfReservedSpace = this.ReservedSpace * 0.5;
            // ReservedSpace is the thumb's width; half of it is left free at each end, and ticks
            // are spread over what remains.
            size.Width = size.Width - this.ReservedSpace;
            // Example: ActualWidth 210, ReservedSpace 10, Minimum 0, Maximum 2, TickFrequency 1
            // gives width 200 and spacing 100, so labels centre at x 5, 105 and 205.
            double tickSpacing = size.Width * this.TickFrequency / (this.Maximum - this.Minimum);

            int i = 0;
            // The bound is inclusive, so a range of 2 with frequency 1 runs for values 0, 1 and 2,
            // which is three labels.
            for (double value = 0; value <= time; value += this.TickFrequency)
            {
                string title_name;
                // Any tick past the end of the titles gets an empty label, and the overflow is
                // logged.
                try
                {
                    title_name = tickTitles[i];
                }
                catch (IndexOutOfRangeException ex)
                {
                    title_name = string.Empty;
                    Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                titleText = new FormattedText(title_name, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    System.Windows.FlowDirection.LeftToRight, new Typeface("Roboto"), 12, (Brush)new BrushConverter().ConvertFromString("#8F9196"),
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);

                // The label's left edge is moved back by half its width to centre it on the tick;
                // the vertical position is a fixed 45.
                dc.DrawText(titleText, new Point(tickSpacing * i + halfReservedSpace - titleText.Width / 2, 45));
                i += 1;
            }
            base.OnRender(dc);
        }
    }
}
