/*
 * Keeps a WPF window from being larger than the work area of the screen it is on. Setting the
 * attached flag to true hooks the window's Loaded and DpiChanged events. Each of those events, and
 * turning the flag on for a window that is already loaded, queues AdjustWindow at idle priority.
 * AdjustWindow works out the screen's work area in device-independent units and caps the window's
 * height and width to it, moving the window onto the area's edge when it shrinks. Turning the flag
 * off unhooks both events and removes the caps.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Interop;

namespace DraroDex.Plugins.UI.Common.Behaviors
{
    public static class WindowSizingBehavior
    {
        /// <summary>
        /// Attached flag, false by default. Its change callback does all the wiring, so it only
        /// takes effect on a Window.
        /// </summary>
        public static readonly DependencyProperty ShrinkToWorkAreaProperty =
        DependencyProperty.RegisterAttached(
       "ShrinkToWorkArea",
       typeof(bool),
        typeof(WindowSizingBehavior),
        new PropertyMetadata(false, OnShrinkToWorkAreaChanged));

        public static void SetShrinkToWorkArea(DependencyObject element, bool value)
        {
            element.SetValue(ShrinkToWorkAreaProperty, value);
        }

        public static bool GetShrinkToWorkArea(DependencyObject element)
        {
            return (bool)element.GetValue(ShrinkToWorkAreaProperty);
        }

        private static void OnShrinkToWorkAreaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Window window))
                return;

            // Both handlers are removed before anything else, so setting true twice does not
            // subscribe twice.
            window.Loaded -= OnWindowLoaded;
            window.DpiChanged -= OnWindowDpiChanged;

            // When turned off, the MaxHeight and MaxWidth set by AdjustWindow are cleared so the
            // window can grow again.
            if (!(bool)e.NewValue)
            {
                // 關閉功能時，重設窗體最大尺寸
                window.ClearValue(FrameworkElement.MaxHeightProperty);
                window.ClearValue(FrameworkElement.MaxWidthProperty);
                return;
            }

            window.Loaded += OnWindowLoaded;
            window.DpiChanged += OnWindowDpiChanged;

            // A window that is already loaded will not raise Loaded again, so the adjustment is
            // queued here instead.
            if (window.IsLoaded)
            {
                ScheduleAdjustWindow(window);
            }
        }

        private static void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is Window window)
            {
                ScheduleAdjustWindow(window);
            }
        }

        private static void OnWindowDpiChanged(object sender, System.Windows.DpiChangedEventArgs e)
        {
            if (sender is Window window)
            {
                ScheduleAdjustWindow(window);
            }
        }

        private static void ScheduleAdjustWindow(Window window)
        {
            // ApplicationIdle lets pending layout and DPI work finish before the window's size and
            // position are read.
            window.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() => AdjustWindow(window)));
        }

        private static void AdjustWindow(Window window)
        {
            // Maximized and minimized windows are left alone; only a normal window's own Width and
            // Height are compared.
            if (window.WindowState != WindowState.Normal)
                return;

            var originalHeight = window.Height;
            // Height is NaN when the window sizes to its content, so there is no height to compare
            // against.
            var hasOriginalHeight = !double.IsNaN(originalHeight) && originalHeight > 0;

            var originalWidth = window.Width;
            var hasOriginalWidth = !double.IsNaN(originalWidth) && originalWidth > 0;

            if (!hasOriginalHeight && !hasOriginalWidth)
                return;

            // 尋找視窗目前所屬螢幕
            var handle = new WindowInteropHelper(window).Handle;
            // The screen is taken from the native handle if one exists, then from the window's
            // Left and Top, and otherwise the primary screen is used.
            Screen screen;
            if (handle != IntPtr.Zero)
            {
                screen = Screen.FromHandle(handle);
            }
            else if (!double.IsNaN(window.Left) && !double.IsNaN(window.Top))
            {
                // 依視窗位置座標尋找目標螢幕
                screen = Screen.FromPoint(new System.Drawing.Point(
                    (int)window.Left,
                    (int)window.Top));
            }
            else
            {
                screen = Screen.PrimaryScreen;
            }

            // WorkingArea is in physical pixels, so each edge is divided by this window's DPI
            // scale to get WPF units.
            var dpiScale = VisualTreeHelper.GetDpi(window);

            // 取得螢幕實體像素座標，並轉換為 WPF DIP
            var screenLeft = screen.WorkingArea.Left / dpiScale.DpiScaleX;
            var screenRight = screen.WorkingArea.Right / dpiScale.DpiScaleX;
            var screenWidth = screen.WorkingArea.Width / dpiScale.DpiScaleX;

            var screenTop = screen.WorkingArea.Top / dpiScale.DpiScaleY;
            var screenBottom = screen.WorkingArea.Bottom / dpiScale.DpiScaleY;
            var screenHeight = screen.WorkingArea.Height / dpiScale.DpiScaleY;

            // 高度處理
            if (hasOriginalHeight)
            {
                // Example: a 1080 px high work area at scale 1.5 gives 720. A window 800 high gets
                // MaxHeight and Height of 720 and is moved to the top of the area. On a later run
                // its height is 720, which fits, so the cap is cleared.
                if (screenHeight >= originalHeight)
                {
                    window.ClearValue(FrameworkElement.MaxHeightProperty);
                }
                else
                {
                    window.MaxHeight = screenHeight;
                    window.Height = screenHeight;

                    // 配合目標螢幕 Top 對齊
                    window.Top = screenTop;

                    // 如果因為 DPI 計算導致超出最底
                    if (window.Top + screenHeight > screenBottom)
                    {
                        window.Top = screenBottom - screenHeight;
                    }
                }
            }

            // 寬度處理
            if (hasOriginalWidth)
            {
                // Width follows the same rules as height, using the left and right edges of the
                // work area.
                if (screenWidth >= originalWidth)
                {
                    window.ClearValue(FrameworkElement.MaxWidthProperty);
                }
                else
                {
                    window.MaxWidth = screenWidth;
                    window.Width = screenWidth;

                    // 配合目標螢幕 Left 對齊
                    window.Left = screenLeft;

                    // 如果因為 DPI 計算導致超出最右側
                    if (window.Left + screenWidth > screenRight)
                    {
                        window.Left = screenRight - screenWidth;
                    }
                }
            }
        }
    }
}
