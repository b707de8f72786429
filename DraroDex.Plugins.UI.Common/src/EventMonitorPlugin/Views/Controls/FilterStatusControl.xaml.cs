/*
 * Code-behind for a status filter button that creates its own FilterStatusViewModel and makes it
 * the DataContext. Clicking the open button positions the filter popup below the button and opens
 * it. Clicking a filter item raises OnFilterAlarmByStatus without arguments for the host to
 * handle.
 */
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;

using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for FilterStatusControl.xaml
    /// </summary>
    public partial class FilterStatusControl : UserControl
    {
        private FilterStatusViewModel _ViewModel;
        public delegate void OnFilterAlarmByStatusEventHandler();
        public event OnFilterAlarmByStatusEventHandler OnFilterAlarmByStatus;

        public FilterStatusControl()
        {
            InitializeComponent();
            _ViewModel = new FilterStatusViewModel();
            DataContext = _ViewModel;
        }

        private void FilterItem_Click(object sender, RoutedEventArgs e)
        {
            OnFilterAlarmByStatus?.Invoke();
        }

        private void OpenFilter_Click(object sender, RoutedEventArgs e)
        {
            // Placement runs before IsOpen is set so that the popup opens at the computed offsets.
            DrawingRectangleBorder();
            FilterPopup.IsOpen = true;
        }

        /// <summary>
        /// Caculate layout and align popup
        /// </summary>
        public void DrawingRectangleBorder()
        {
            // Forces a layout pass so that the border placement read below is current.
            FilterButtonBorder.InvalidateMeasure();
            FilterButtonBorder.InvalidateArrange();
            FilterButtonBorder.InvalidateVisual();
            FilterButtonBorder.UpdateLayout();

            var rect = Utilities.GetAbsolutePlacement(FilterButtonBorder, true);
            double popupTop = rect.Top + 30 + FilterButtonBorder.MinHeight;
            var activeScreen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            var screenHeightActive = activeScreen.Bounds.Height;
            var offsetVertical = screenHeightActive - popupTop - FilterPopup.ActualHeight;
            // When the popup would run past the bottom of the screen, the offset becomes screen
            // height minus ActualHeight: a screen 1080 high, popupTop 900 and a popup 300 high
            // give 780, so its bottom meets the screen edge.
            FilterPopup.VerticalOffset = (popupTop + FilterPopup.Height > screenHeightActive) ? (popupTop + offsetVertical) : popupTop;
            FilterPopup.HorizontalOffset = rect.Right - rect.Width;
            var borderThickness = 2d;
            var offsetX = 0;
            // For a rectangle, Right minus Width is its left edge, so this margin is normally the
            // 2-unit border thickness and the width is the button's width minus 4, lining the
            // inner border up with the button.
            var widthBorderAlarmFilterCommon_Checkbox = (int)(FilterPopup.HorizontalOffset - rect.Left + borderThickness);
            var marginBorderAlarmCommon = new Thickness(widthBorderAlarmFilterCommon_Checkbox, offsetX, 0, 0);
            BorderFilterCommon.Margin = marginBorderAlarmCommon;
            BorderFilterCommon.Width = rect.Width - (borderThickness * 2);
        }
    }
}
