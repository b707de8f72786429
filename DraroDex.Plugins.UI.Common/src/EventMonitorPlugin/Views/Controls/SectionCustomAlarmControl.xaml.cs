/*
 * Code-behind for a user control that shows a custom alarm filter popup next to an anchor border.
 * A preview mouse-up on the custom detection area repositions the popup through
 * DrawingRectangleBorder, marks a SectionCustomAlarmViewModel as filtering, and toggles the popup
 * using _IsPreviousOpen. The close button, Escape and the delayed Closed handler all clear that
 * flag. OnHandleUpdateBorderBrushColor reports highlight changes, either on mouse leave or when
 * outside code calls UpdateBorderBrushColor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using System.Windows.Threading;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionCustomAlarmControl.xaml
    /// </summary>
    public partial class SectionCustomAlarmControl : UserControl
    {
        /// <summary>
        /// Arguments are whether the popup border should be highlighted and which filter kind it
        /// belongs to.
        /// </summary>
        public delegate void HandleUpdateBorderBrushColor(bool IsOpenPopup, FilterSearchItemType filterControl);

        public event HandleUpdateBorderBrushColor OnHandleUpdateBorderBrushColor;

        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;

        /// <summary>
        /// False while the popup element is null.
        /// </summary>
        public bool IsCustomDetectionPopupOpen => CustomDetectionPopup?.IsOpen ?? false;


        /// <summary>
        /// Track if current popup is opened before closing it
        /// </summary>
        private bool _IsPreviousOpen = false;
        public SectionCustomAlarmControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Positions the popup with half its height above the anchor's MinHeight line, then clamps
        /// it to the screen. Example: anchor Top 300, MinHeight 40 and popup Height 500 give
        /// tempTop 300 + 40 - 250 = 90, and BorderCommon's top margin becomes 300 - 90 + 2 = 212.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            // Synchronous layout pass so GetAbsolutePlacement reads up-to-date bounds.
            BorderCustomDetectParent.InvalidateMeasure();
            BorderCustomDetectParent.InvalidateArrange();
            BorderCustomDetectParent.InvalidateVisual();
            BorderCustomDetectParent.UpdateLayout();

            List<CustomScreen> totalScreens = new List<CustomScreen>();
            CustomScreen currentScreen = Utilities.GetCurrenScreen(ref totalScreens);
            Rect presentationTopCom = Utilities.GetAbsolutePlacement(this.BorderCustomDetectParent, true);

            var tempTop = presentationTopCom.Top + this.BorderCustomDetectParent.MinHeight - this.CustomDetectionPopup.Height * 0.5;
            // Clamped to 0 only on a single screen or on the primary screen.
            if (tempTop < 0 && (totalScreens.Count == 1 || currentScreen.Primary)) tempTop = 0;

            var screenSourceHeight = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
            // Screen height in device-independent units; if the popup would run past it, the popup
            // moves up so its bottom meets the screen edge.
            if (screenSourceHeight < tempTop + this.CustomDetectionPopup.Height) tempTop = screenSourceHeight - this.CustomDetectionPopup.Height;
            this.CustomDetectionPopup.VerticalOffset = tempTop;
            // Overlaps the anchor's right edge by one unit.
            this.CustomDetectionPopup.HorizontalOffset = presentationTopCom.Right - 1;

            int margin = 2;
            // Aligns BorderCommon with the anchor inside the popup, inset by 2 top and bottom,
            // with its height floored at 0.
            double Margintop = (presentationTopCom.Top - this.CustomDetectionPopup.VerticalOffset) + margin;
            BorderCommon.Margin = new Thickness(0, Margintop, 0, 0);
            BorderCommon.Height = Math.Max(0, presentationTopCom.Height - (margin * 2));
        }

        /// <summary>
        /// Notify that the popup border should no longer be highlighted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomDetectionPopup_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.CustomAlarmFilter);
        }

        private void ClosePopupButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears the toggle flag first so the next click on the detection area opens the popup
            // again.
            _IsPreviousOpen = false;
            CustomDetectionPopup.IsOpen = false;
            this.CustomAlarmButtonPopup.Focus();
        }

        private void CustomDetectionPopup_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _IsPreviousOpen = false;
                CustomDetectionPopup.IsOpen = false;
                this.CustomAlarmButtonPopup.Focus();
            }
        }

        /// <summary>
        /// Lets a parent raise the highlight event through this control.
        /// </summary>
        public void UpdateBorderBrushColor(bool isOpenPopup, FilterSearchItemType filterControl)
        {
            this.OnHandleUpdateBorderBrushColor?.Invoke(isOpenPopup, filterControl);
        }
        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        #region Custom Detection

        private void CustomDetection_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DrawingRectangleBorder();
            // The as-cast also accepts subclasses. With any other DataContext, the filter flag is
            // skipped but the popup still toggles.
            SectionCustomAlarmViewModel viewModel = this.DataContext as SectionCustomAlarmViewModel;
            if (viewModel != null)
            {
                if (!((SectionAlarmEvent)viewModel).IsOnFilter)
                    ((SectionAlarmEvent)viewModel).IsOnFilter = true;
            }
            // The toggle follows _IsPreviousOpen rather than IsOpen.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                CustomDetectionPopup.IsOpen = false;
            }
            else
            {
                _IsPreviousOpen = true;
                CustomDetectionPopup.IsOpen = true;
            }

            // Example: a popup Height of 500 gives the list a MaxHeight of 400.
            ltbCustom.MaxHeight = CustomDetectionPopup.Height - 100;
            // Set focus if user performs key esc
            this.ltbCustom.Focus();
        }

        /// <summary>
        /// After 200 ms, a flag that is still set is cleared and the popup is closed. A click on
        /// the detection area within that window sees the flag and closes the popup instead of
        /// reopening it.
        /// </summary>
        private async void CustomDetectionPopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);

            if (this._IsPreviousOpen == true)
            {
                this._IsPreviousOpen = false;
                this.CustomDetectionPopup.IsOpen = false;
            }
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Marks the list's wheel event handled and raises a copy on this control so it bubbles
            // to the ancestors.
            e.Handled = true;

            MouseWheelEventArgs mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mwe.RoutedEvent = MouseWheelEvent;
            mwe.Source = sender;
            this.RaiseEvent(mwe);
        }
        #endregion
    }
}
