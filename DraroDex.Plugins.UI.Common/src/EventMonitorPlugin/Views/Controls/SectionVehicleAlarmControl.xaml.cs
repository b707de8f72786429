/*
 * A WPF code-behind for a vehicle alarm filter section: clicking the section or its button shows
 * or hides a popup placed next to the section, and selected filter items are removed through the
 * bound SectionVehicleAlarmViewModel. Whether the popup counts as open is kept in _IsPreviousOpen,
 * flipped by each button click and cleared by the popup's Closed handler after 200 ms. Subscribers
 * hear through OnHandleUpdateBorderBrushColor when the popup opens (true) or the pointer leaves it
 * (false), and wheel input over the grid is handed to them through OnScrollFilterLiveEvent.
 * Pointer entry and exit over the filter area are copied into the view model's IsMouseEnter.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionVehicleAlarmControl.xaml
    /// </summary>
    public partial class SectionVehicleAlarmControl : UserControl
    {
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        /// <summary>
        /// Records whether the click handler considers the popup open, which decides the direction
        /// of the next toggle.
        /// </summary>
        private bool _IsPreviousOpen = false;
        /// <summary>
        /// Returns false if the popup field has not been assigned yet.
        /// </summary>
        public bool IsVehicleDetectionPopupOpen => VehicleDetectionPopup?.IsOpen ?? false;

        public SectionVehicleAlarmControl()
        {
            InitializeComponent();
        }

        private void VehicleDetectionButton_Click(object sender, RoutedEventArgs e)
        {
            // Only an exact SectionVehicleAlarmViewModel passes this check; with any other
            // DataContext the popup is still toggled, but the filter flag is not set.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionVehicleAlarmViewModel))
            {
                var viewModel = (SectionVehicleAlarmViewModel)this.DataContext;
                if (!viewModel.IsOnFilter)
                {
                    viewModel.IsOnFilter = true;
                }
            }
            // Offsets are refreshed on every click, so the popup lines up with where the section
            // is now.
            DrawingRectangleBorder();

            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.Vehicle);

            // For 200 ms after the popup closes, the Closed handler leaves this flag true; a click
            // arriving then takes this branch and keeps the popup closed rather than reopening it
            // straight away.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                VehicleDetectionPopup.IsOpen = false;
            }
            else
            {
                _IsPreviousOpen = true;
                VehicleDetectionPopup.IsOpen = true;
            }

            // Leaves 100 units of the popup height for content outside the list: a 500-high popup
            // gives the list a maximum of 400.
            ltbVehicle.MaxHeight = VehicleDetectionPopup.Height - 100;
            ltbVehicle.Focus();
        }

        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        /// <summary>
        /// Runs a layout pass first so GetAbsolutePlacement returns the section's up-to-date
        /// bounds, then positions the popup and places BorderCommon inside it level with the
        /// section.
        /// </summary>
        private void DrawingRectangleBorder()
        {
            BorderVehicleDetectParent.InvalidateMeasure();
            BorderVehicleDetectParent.InvalidateArrange();
            BorderVehicleDetectParent.InvalidateVisual();
            BorderVehicleDetectParent.UpdateLayout();

            List<CustomScreen> screens = new List<CustomScreen>();
            var curScreen = Common.Utility.Utilities.GetCurrenScreen(ref screens);
            var bordeRect = BorderVehicleDetectParent.GetAbsolutePlacement(true);
            // Places 60% of the popup above the point MinHeight below the section's top: top 300,
            // MinHeight 40 and popup height 500 give 340 - 300 = 40.
            double vOffsset = bordeRect.Top + BorderVehicleDetectParent.MinHeight - VehicleDetectionPopup.Height * 0.6;
            // The offset may stay negative only on a non-primary screen when more than one screen
            // is present.
            if (vOffsset < 0 && (screens.Count == 1 || curScreen.Primary))
                vOffsset = 0;

            // Converts the physical screen height to device-independent units: 1440 pixels at
            // DpiScaleY 2 gives 720, so a 500-high popup at offset 300 is moved up to 220.
            double maxView = curScreen.RealResolution.Height / curScreen.DpiScale.DpiScaleY;
            if (maxView < (vOffsset + VehicleDetectionPopup.Height))
            {
                vOffsset = maxView - VehicleDetectionPopup.Height;
            }
            VehicleDetectionPopup.VerticalOffset = vOffsset;
            // Subtracting 1 makes the popup overlap the section's right edge by one unit.
            VehicleDetectionPopup.HorizontalOffset = bordeRect.Right - 1;

            int space = 2;
            // Gives the section's top relative to the popup, moved down by 2: section top 300 and
            // popup offset 40 give a top margin of 262, and a 40-high section gives a height of
            // 36.
            double vOffsetBorder = bordeRect.Top - VehicleDetectionPopup.VerticalOffset + space;
            BorderCommon.Margin = new Thickness(0, vOffsetBorder, 0, 0);
            // The floor of 0 avoids a negative height when the section is under 4 units tall.
            BorderCommon.Height = Math.Max(0, bordeRect.Height - space * 2);
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            VehicleDetectionPopup.IsOpen = false;
            VehicleAlarmButtonPopup.Focus();
        }

        private void VehicleDetectionPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                VehicleDetectionPopup.IsOpen = false;
                VehicleAlarmButtonPopup.Focus();
            }
        }

        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionVehicleAlarmViewModel))
            {
                // Both casts are direct, so a sender of another type or an item that is not a
                // FilterDataItem throws rather than producing null.
                Button button = (Button)sender;
                if (button != null)
                {
                    var filterItem = (FilterDataItem)button.DataContext;
                    if (filterItem != null)
                    {
                        var viewModel = (SectionVehicleAlarmViewModel)this.DataContext;
                        viewModel.RemoveFilterDataItem(filterItem);

                        // When no filter items remain, keyboard focus is put back on the popup
                        // button.
                        if (viewModel.FilterDataAlarmList == null || viewModel.FilterDataAlarmList.Count == 0)
                        {
                            VehicleAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }

        private void VehicleDetectionPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.Vehicle);
        }

        /// <summary>
        /// Mirrors the pointer being over the filter area into the view model; like the other
        /// handlers, it does nothing unless the DataContext is exactly
        /// SectionVehicleAlarmViewModel.
        /// </summary>
        private void VehicleFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionVehicleAlarmViewModel))
            {
                var viewModel = (SectionVehicleAlarmViewModel)this.DataContext;
                viewModel.IsMouseEnter = true;
            }
        }

        private void VehicleFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionVehicleAlarmViewModel))
            {
                var viewModel = (SectionVehicleAlarmViewModel)this.DataContext;
                viewModel.IsMouseEnter = false;
            }
        }

        private void SectionVehicle_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raising Click on the button reuses its handler, so a mouse release anywhere on the
            // section toggles the popup.
            VehicleAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
         
        private async  void VehicleDetectionPopup_Closed(object sender, EventArgs e)
        {
            // Once the delay has passed the flag is reset, so the following click opens the popup.
            await Task.Delay(200);
            if(_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
            }
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VehicleAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the wheel event here keeps controls under the grid from scrolling;
            // subscribers get a fresh MouseWheelEvent with the original device, timestamp and
            // delta and the grid as its source.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            OnScrollFilterLiveEvent?.Invoke(eventArg);
        }
    }
}
