/*
 * Hosts the AI VMD alarm filter. A button click, or a click on the section or grid, puts
 * SectionAIVMDAlarmViewModel into filter mode, places the popup beside the section, toggles it and
 * moves focus into the alarm list. Whether a click opens or closes is decided by _IsPreviousOpen,
 * which the popup's delayed Closed handler clears. The parent page learns of the popup opening,
 * and of the pointer leaving it, through OnHandleUpdateBorderBrushColor. Wheel input over the grid
 * goes to OnScrollFilterLiveEvent subscribers, wheel input over the border is sent into the
 * popup's scroll viewer, and that viewer returns to the top on each open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.UI.Common.Common.Utility;
using Button = System.Windows.Controls.Button;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    public partial class SectionAIVMDAlarmControl : UserControl
    {
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);

        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        /// <summary>
        /// Reports false when the popup part is absent, so callers need no null check.
        /// </summary>
        public bool IsAIVMDAlaramEventPopupOpen => AIVMDAlaramEventPopup?.IsOpen ?? false;

        private bool _IsPreviousOpen = false;

        public SectionAIVMDAlarmControl()
        {
            InitializeComponent();
        }

        private void AIVMDPopupButton_Click(object sender, RoutedEventArgs e)
        {
            // Nếu cần set SectionAIVMD IsOnFilter=true...
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionAIVMDAlarmViewModel))
            {
                // The exact type test means a derived view model is ignored here and in
                // CloseItemSelectButton_Click.
                if (!((SectionAIVMDAlarmViewModel)this.DataContext).IsOnFilter)
                {
                    ((SectionAIVMDAlarmViewModel)this.DataContext).IsOnFilter = true;
                }
            }

            // Positioning runs on every click, before the toggle, so the popup is already in place
            // when it appears.
            DrawingRectangleBorder();
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.AIVMDAlarmEvent);
            // If the popup was closed by this same click, the flag stays true for 200 ms after
            // Closed, so the click keeps it closed.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                AIVMDAlaramEventPopup.IsOpen = false;
            }
            else
            {
                AIVMDAlaramEventPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }

            // Focus moves to the list on every click, whether the popup opened or closed.
            ltbAIVMDAlarm.Focus();
        }

        /// <summary>
        /// Update border
        /// </summary>
        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        private void DrawingRectangleBorder()
        {
            // Phải UpdateLayout TRƯỚC khi đo
            BorderAIVMDAlarmEventParent.InvalidateMeasure();
            BorderAIVMDAlarmEventParent.InvalidateArrange();
            BorderAIVMDAlarmEventParent.InvalidateVisual();
            BorderAIVMDAlarmEventParent.UpdateLayout();

            // Sau khi layout xong mới lấy vị trí & chiều cao chính xác
            var screens = new System.Collections.Generic.List<CustomScreen>();
            var currenScreen = Common.Utility.Utilities.GetCurrenScreen(ref screens);

            // Vị trí tuyệt đối của control cha
            System.Windows.Rect absPos = Common.Utility.Utilities.GetAbsolutePlacement(BorderAIVMDAlarmEventParent, true);

            // Tính toán Y
            var offsetY = (absPos.Top + BorderAIVMDAlarmEventParent.MinHeight - AIVMDAlaramEventPopup.Height * 0.6);
            // Example: Top 900, MinHeight 40 and Height 400 give 900 + 40 - 240 = 700. A negative
            // result is zeroed only on a single screen or the primary one.
            if (offsetY < 0 && (screens.Count == 1 || currenScreen.Primary))
            {
                offsetY = 0;
            }

            var resolutionHeight = (currenScreen.RealResolution.Height / currenScreen.DpiScale.DpiScaleY);
            // On a 1080-unit-high screen, 700 + 400 = 1100 overflows, so the offset becomes 1080 -
            // 400 = 680 and the popup's bottom meets the screen's bottom.
            if (resolutionHeight < offsetY + AIVMDAlaramEventPopup.Height)
            {
                offsetY = resolutionHeight - AIVMDAlaramEventPopup.Height;
            }

            AIVMDAlaramEventPopup.VerticalOffset = offsetY;
            AIVMDAlaramEventPopup.HorizontalOffset = absPos.Right;

            int splitY = 2;
            // Keeps BorderCommon level with the section inside the popup: Top 900 with offset 680
            // gives a top margin of 222.
            double offsetTop = absPos.Top - AIVMDAlaramEventPopup.VerticalOffset + splitY;
            BorderCommon.Margin = new Thickness(0, offsetTop, 0, 0);
            // This height is kept at 0 when the section is shorter than 4 units.
            BorderCommon.Height = Math.Max(0, absPos.Height - (splitY * 2));
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            AIVMDAlaramEventPopup.IsOpen = false;
            // Returning focus to the button keeps keyboard focus out of the closed popup.
            AIVMDAlarmButtonPopup.Focus();
        }


        private void AIVMDPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Hide the popup
                AIVMDAlaramEventPopup.IsOpen = false;
                AIVMDAlarmButtonPopup.Focus();
            }
        }

        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionAIVMDAlarmViewModel))
            {
                Button btn = (Button)sender;
                if (btn != null)
                {
                    // Each close button's DataContext is the FilterDataItem it removes.
                    Logic.Common.Models.FilterDataItem filterDataItem = (Logic.Common.Models.FilterDataItem)btn.DataContext;
                    if (filterDataItem != null)
                    {
                        ((SectionAIVMDAlarmViewModel)this.DataContext).RemoveFilterDataItem(filterDataItem);
                        // The cast requires the view model to also be a SectionAlarmEvent; once
                        // its FilterDataAlarmList is null or empty, focus moves to the popup
                        // button.
                        if (((Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels.SectionAlarmEvent)this.DataContext).FilterDataAlarmList == null || ((Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels.SectionAlarmEvent)this.DataContext).FilterDataAlarmList.Count == 0)
                        {
                            AIVMDAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }

        private void AIVMDPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.AIVMDAlarmEvent);
        }

        private void SectionVMD_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This handler and the grid handler both raise Click on the button, so a click on
            // either runs the same toggle.
            AIVMDAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AIVMDAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        
        private async void AIVMDAlaramEventPopup_Closed(object sender, EventArgs e)
        {
            // The delay keeps the flag true briefly after closing, so a click that closed the
            // popup is not read as a request to reopen it.
            await System.Threading.Tasks.Task.Delay(200);
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
            }
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event stops here, and a copy sourced from the grid goes to subscribers,
            // which can then scroll an outer view.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;

            if (OnScrollFilterLiveEvent != null)
            {
                OnScrollFilterLiveEvent(eventArg);
            }
        }

        private void Border_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input over the border is sent to Scroll_AIVMD_Detected, so that viewer scrolls
            // even when the pointer is over the border.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            Scroll_AIVMD_Detected.RaiseEvent(eventArg);
        }

        private void AIVMDAlaramEventPopup_Opened(object sender, EventArgs e)
        {
            // Each opening starts the alarm list at its top.
            Scroll_AIVMD_Detected.ScrollToTop();
        }
    }
}
