/*
 * Attached flag that scrolls a ScrollViewer to its top when set to true, then resets itself to
 * false. A property callback runs only when the value changes, so the reset is what lets a later
 * true fire again. On any element that isn't a ScrollViewer it does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class ScrollViewerBehavior
    {
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop", typeof(bool), typeof(ScrollViewerBehavior),
            new PropertyMetadata(false, (o, e) =>
            {
                var sv = o as ScrollViewer;

                if (sv == null)
                    return;

                if ((bool)e.NewValue)
                {
                    sv.ScrollToTop();
                    // The reset runs this callback again with false, which does nothing.
                    ScrollViewerBehavior.SetAutoScrollToTop(o, false);
                }
            }));

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }
    }
}
