/*
 * Code-behind for an LPR filter section: a button toggles a popup of LPR filter entries, places it
 * beside the section's bordered area, and reports popup state through
 * OnHandleUpdateBorderBrushColor. The _IsPreviousOpen flag records whether the last toggle opened
 * the popup, and the Closed handler clears it only after a short delay. Mouse-up anywhere on the
 * section raises a Click on LPRAlarmButtonPopup. Wheel events in the list are stopped from
 * scrolling outer containers and re-raised from this control.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionLPRAlarmControl.xaml
    /// </summary>
    public partial class SectionLPRAlarmControl : UserControl
    {

        /// <summary>
        /// False while the popup element is still null.
        /// </summary>
        public bool IsLPRDetectionPopupOpen => LPRDetectionPopup?.IsOpen ?? false;

        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        /// <summary>
        /// Set by the toggle when opening and cleared when closing, either by the toggle or 200 ms
        /// after the popup's Closed event.
        /// </summary>
        private bool _IsPreviousOpen = false;
        public SectionLPRAlarmControl()
        {
            InitializeComponent();
        }
        private void LPRDetectionButton_Click(object sender, RoutedEventArgs e)
        {
            // Exact type match, so a subclass of SectionLPRAlarmViewModel is ignored.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionLPRAlarmViewModel))
            {
                // Only switches the filter on; this handler never turns it off.
                if (!((SectionLPRAlarmViewModel)this.DataContext).IsOnFilter)
                {
                    ((SectionLPRAlarmViewModel)this.DataContext).IsOnFilter = true;
                }
            }
            // Offsets are computed before IsOpen changes, so an opening popup appears at the new
            // position.
            DrawingRectangleBorder();
            OnHandleUpdateBorderBrushColor?.Invoke(isOpenPopup: true, FilterSearchItemType.LPR);
            //do not refactor if else to ! statement - wrong with .05 seconds doubleclick delay
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                LPRDetectionPopup.IsOpen = false;
            }
            else
            {
                LPRDetectionPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }
            // Example: popup Height 500 gives the list a MaxHeight of 400, leaving 100 for the
            // rest of the popup.
            RegisteredLPR.MaxHeight = (LPRDetectionPopup.Height - 100);
            RegisteredLPR.Focus();
        }
        /// <summary>
        /// Refresh Border when filter tag is changed
        /// </summary>
        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }
        /// <summary>
        /// Drawing Border when set Filter
        /// </summary>
        private void DrawingRectangleBorder()
        {
            // Forces a layout pass so GetAbsolutePlacement reads the border's current size after
            // filter tags change.
            BorderVehicleDetectParent.InvalidateMeasure();
            BorderVehicleDetectParent.InvalidateArrange();
            BorderVehicleDetectParent.InvalidateVisual();
            BorderVehicleDetectParent.UpdateLayout();
            System.Collections.Generic.List<CustomScreen> allScreens = new System.Collections.Generic.List<CustomScreen>();
            CustomScreen currentScreen = Utilities.GetCurrenScreen(ref allScreens);
            System.Windows.Rect rectangle = Utilities.GetAbsolutePlacement(BorderVehicleDetectParent, true);
            const int borderThick = 2;
            // Aligns the popup's 60% point with the border's top plus MinHeight; e.g. Top 300,
            // MinHeight 40, popup Height 500 gives 340 - 300 = 40.
            double verticalOffset = (rectangle.Top + BorderVehicleDetectParent.MinHeight) - (LPRDetectionPopup.Height * 0.6);
            // A negative offset is kept on a non-primary screen of a multi-screen setup.
            if (verticalOffset < 0 && (allScreens.Count == 1 || currentScreen.Primary))
                verticalOffset = 0;
            // Screen height in device-independent units; e.g. 2160 pixels at DpiScaleY 2 gives
            // 1080.
            double collideLimit = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
            // Shifts the popup up so its bottom stays on screen; e.g. offset 700, Height 500,
            // limit 1080 gives 580.
            if (collideLimit < verticalOffset + LPRDetectionPopup.Height)
                verticalOffset = collideLimit - LPRDetectionPopup.Height;
            LPRDetectionPopup.VerticalOffset = verticalOffset;
            // One unit left of the border's right edge, so the popup overlaps it slightly.
            LPRDetectionPopup.HorizontalOffset = rectangle.Right - 1;
            // Places BorderCommon inside the popup level with the anchor's top, inset by the
            // border thickness; its height drops both edges and never goes below 0.
            double topMargin = rectangle.Top - LPRDetectionPopup.VerticalOffset + borderThick;
            BorderCommon.Margin = new Thickness(0, topMargin, 0, 0);
            BorderCommon.Height = Math.Max(0, rectangle.Height - (borderThick * 2));
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            LPRDetectionPopup.IsOpen = false;
            // Returns keyboard focus to the toggle button after closing.
            LPRAlarmButtonPopup.Focus();
        }

        private void LPRDetectionPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                LPRDetectionPopup.IsOpen = false;
                LPRAlarmButtonPopup.Focus();
            }
        }


        /// <summary>
        /// Removes the filter item bound to the clicked button; when no items remain, focus moves
        /// to the toggle button.
        /// </summary>
        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionLPRAlarmViewModel))
            {
                Button button = (Button)sender;
                if (button != null)
                {
                    FilterDataItem filterDataItem = (FilterDataItem)button.DataContext;
                    if (filterDataItem != null)
                    {
                        ((SectionLPRAlarmViewModel)this.DataContext).RemoveFilterDataItem(filterDataItem);
                        if (((SectionLPRAlarmViewModel)this.DataContext).FilterDataAlarmList == null || ((SectionLPRAlarmViewModel)this.DataContext).FilterDataAlarmList.Count == 0)
                        {
                            LPRAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }


        private void LPRDetectionPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reports the popup as closed with the LPREdit type whenever the mouse leaves the
            // popup.
            OnHandleUpdateBorderBrushColor?.Invoke(isOpenPopup: false, FilterSearchItemType.LPREdit);
        }

        private void LPRFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionLPRAlarmViewModel))
            {
                SectionLPRAlarmViewModel viewmodel = ((SectionLPRAlarmViewModel)this.DataContext);
                // Hover state is held on the view model.
                viewmodel.IsMouseEnter = true;
            }
        }

        private void LPRFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionLPRAlarmViewModel))
            {
                SectionLPRAlarmViewModel viewmodel = ((SectionLPRAlarmViewModel)this.DataContext);
                viewmodel.IsMouseEnter = false;
            }
        }

        private void SectionLPR_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Simulates a click on the toggle button so the whole section acts as that button.
            LPRAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LPRAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private async void LPRDetectionPopup_Closed(object sender, EventArgs e)
        {
            // The delay keeps _IsPreviousOpen set briefly after closing, so a click in that window
            // takes the close branch instead of reopening.
            await Task.Delay(200);
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
            }
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the original stops the enclosing scroll viewer from scrolling.
            e.Handled = true; //prevent outerscroll
            // A copy is raised from this control, so handlers above it still receive the wheel
            // event.
            MouseWheelEventArgs newEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
            this.RaiseEvent(newEventArgs);
        }
    }
}
