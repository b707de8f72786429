/*
 * Hosts the AI free-text alarm filter. A toggle button, or a click anywhere on the section, opens
 * a popup, puts SectionAIFreeTextViewModel into filter mode, and reports the open or closed state
 * to the parent page through OnHandleUpdateBorderBrushColor so the page can recolour borders. Each
 * time the popup opens, DrawingRectangleBorder places it to the right of the section and lines up
 * its inner border with the section. The _IsPreviousOpen flag, which is cleared shortly after
 * closing, decides whether a click opens or closes the popup. Wheel input is passed out through
 * OnScrollFilterLiveEvent, and Dispose detaches the popup handlers and disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    public partial class SectionAIFreeTextControl : UserControl,
        IDisposable
    {
        private bool _disposed;
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public delegate void OnScrollFilterLiveEventEventHandler(MouseWheelEventArgs eventArg);
        public event OnScrollFilterLiveEventEventHandler OnScrollFilterLiveEvent;

        /// <summary>
        /// Records whether the last toggle opened the popup; the click handler flips it, and the
        /// delayed AIFreeTextPopup_Closed clears it.
        /// </summary>
        private bool _IsPreviousOpen = false;

        public SectionAIFreeTextControl()
        {
            InitializeComponent();
            // Opening triggers positioning plus an open notice, and closing sends the matching
            // closed notice.
            AIFreeTextPopup.Opened += OnPopupOpened;
            AIFreeTextPopup.Closed += OnPopupClosed;
        }

        private void AIFreeTextButton_Click(object sender, RoutedEventArgs e)
        {
            var dc = this.DataContext as SectionAIFreeTextViewModel;
            if (dc != null && !dc.IsOnFilter)
            {
                // This handler only ever sets filter mode on; it never switches it off.
                dc.IsOnFilter = true;
            }

            if (dc != null && (dc.AlarmEventList == null || dc.AlarmEventList.Count == 0))
            {
            }

            // The open notice is sent even when this click closes the popup; OnPopupClosed then
            // follows with the closed notice.
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.AIFreeTextAlarmEvent);
            // The toggle reads the flag rather than IsOpen. If this same click already closed the
            // popup, the flag is still true for 200 ms, so the click leaves the popup closed
            // instead of reopening it.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                AIFreeTextPopup.IsOpen = false;
            }
            else
            {
                AIFreeTextPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }
        }

        private void AIFreeText_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raising Click on the button makes a click anywhere on the section run the same
            // toggle as the button itself.
            if (AIFreeTextButtonPopup != null)
                AIFreeTextButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Gọi khi Popup mở ra
        /// </summary>
        private void OnPopupOpened(object sender, EventArgs e)
        {
            DrawingRectangleBorder();
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.AIFreeTextAlarmEvent);
        }

        /// <summary>
        /// Gọi khi Popup đóng
        /// Logic reset border màu lại do Parent Page xử lý; ở đây chỉ báo event nếu cần
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.AIFreeTextAlarmEvent);
        }

        private void AIFreeTextPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e != null && e.Key == Key.Escape)
            {
                // Đóng popup
                AIFreeTextPopup.IsOpen = false;
                if (AIFreeTextButtonPopup != null)
                    AIFreeTextButtonPopup.Focus();
            }
        }

        private void AIFreeTextPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Báo event, rồi logic ở trang ngoài sẽ reset brush.
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.AIFreeTextAlarmEvent);
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            // Đóng popup
            AIFreeTextPopup.IsOpen = false;
            if (AIFreeTextButtonPopup != null)
                AIFreeTextButtonPopup.Focus();
        }

        /// <summary>
        /// Lets the parent page re-place the popup after the layout around this section changes,
        /// without toggling it.
        /// </summary>
        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as SectionAIFreeTextViewModel;
            if (vm == null) return;

            // "Xóa filter" trên từng FilterDataItem
            var btn = sender as Button;
            // The close button sits inside an item template, so its DataContext is the
            // FilterDataItem to remove; if the view model or the item is missing, the list is left
            // unchanged.
            var item = btn?.DataContext as FilterDataItem;
            if (item == null) return;

            vm.RemoveFilterDataItem(item);
        }

        /// <summary>
        /// Tính toán vị trí hiển thị Popup
        /// </summary>
        private void DrawingRectangleBorder()
        {
            // Positioning needs both named parts; without either there is nothing to measure or
            // move.
            if (BorderAIFreeTextParent == null || AIFreeTextPopup == null)
                return;

            // Forcing layout first makes the absolute placement and height read below match the
            // current layout rather than a stale pass.
            BorderAIFreeTextParent.InvalidateMeasure();
            BorderAIFreeTextParent.InvalidateArrange();
            BorderAIFreeTextParent.UpdateLayout();

            var screens = new List<CustomScreen>();
            var currentScreen = Utilities.GetCurrenScreen(ref screens);

            // Vị trí absolute của BorderAIFreeTextParent
            Rect absPos = Utilities.GetAbsolutePlacement(BorderAIFreeTextParent, true);

            // Tính Y
            double popupHeight = (AIFreeTextPopup.Height > 0) ? AIFreeTextPopup.Height : 320;
            // Starts the popup above the section by 60% of its height. Example: Top 500, MinHeight
            // 40, height unset so 320, gives 500 + 40 - 192 = 348.
            double offsetY = absPos.Top + BorderAIFreeTextParent.MinHeight - popupHeight * 0.6;

            // A negative offset is clamped to 0 only on a single screen or the primary one; on
            // other screens it is kept, since secondary monitors can sit at negative coordinates.
            if (offsetY < 0 && (screens.Count == 1 || currentScreen.Primary == true))
            {
                offsetY = 0;
            }

            // Nếu vượt quá chiều cao màn hình → set sát đáy
            double resolutionHeight = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
            // Physical height divided by the DPI scale gives device-independent units, e.g. 2160 /
            // 2.0 = 1080. With Top 1000 the offset is 848, and 848 + 320 = 1168 exceeds 1080, so
            // the popup is pinned at 1080 - 320 = 760, floored at 0.
            if (resolutionHeight < offsetY + popupHeight)
            {
                offsetY = Math.Max(0, resolutionHeight - popupHeight);
            }

            AIFreeTextPopup.VerticalOffset = offsetY;
            // The popup's left edge starts at the section's right edge.
            AIFreeTextPopup.HorizontalOffset = absPos.Right;

            // Điều chỉnh viền border bên trong Popup (BorderCommon)
            var childContent = AIFreeTextPopup.Child as FrameworkElement;
            Border borderCommon = null;

            if (childContent != null)
                borderCommon = childContent.FindName("BorderCommon") as Border;

            if (borderCommon == null)
                return;

            int splitY = 2;
            // BorderCommon is moved down inside the popup to sit level with the section, inset 2
            // units at the top and bottom. Example: Top 500 with offset 348 gives a margin of 154,
            // and a section 40 high gives a height of 36.
            double offsetTop = absPos.Top - AIFreeTextPopup.VerticalOffset + splitY;
            borderCommon.Margin = new Thickness(0, offsetTop, 0, 0);
            borderCommon.Height = Math.Max(0, absPos.Height - (splitY * 2));
        }

        /// <summary>
        /// Clears the flag after a short delay instead of at once, so a click that both closed the
        /// popup and reached the button still counts as closing.
        /// </summary>
        private async void AIFreeTextPopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);
            if (_IsPreviousOpen) _IsPreviousOpen = false;
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops the content under the pointer from scrolling;
            // a fresh MouseWheelEvent copy, with this grid as its source, goes to subscribers
            // instead.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            OnScrollFilterLiveEvent?.Invoke(eventArg);
        }

        /// <summary>
        /// Dispose logic
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated calls do nothing, and the managed cleanup runs
            // only when called through Dispose().
            if (!_disposed)
            {
                if (disposing)
                {
                    // Gỡ event (nếu cần)
                    try
                    {
                        AIFreeTextPopup.Opened -= OnPopupOpened;
                        AIFreeTextPopup.Closed -= OnPopupClosed;
                    }
                    catch { }

                    // Dispose the DataContext if it is disposable
                    var vm = this.DataContext as SectionAIFreeTextViewModel;
                    if (vm != null)
                    {
                        // The view model is disposed here, so this control acts as its owner and
                        // the view model must not be reused afterwards.
                        vm.Dispose();
                    }

                    // Clear the DataContext
                    this.DataContext = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
