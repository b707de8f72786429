/*
 * Drives the people-detection filter section: clicking the section or its button toggles a popup
 * of selected filter items, placed beside the section border and kept within the current screen.
 * Filter and hover state go to the bound SectionPeopleAlarmViewModel, which also removes items.
 * _IsPreviousOpen, flipped by each toggle and cleared 200 ms after the popup closes, decides
 * whether the next toggle opens or closes the popup. Mouse-wheel input over the grid goes to the
 * host through OnScrollFilterLiveEvent rather than being raised again as a routed event.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionPeopleAlarmControl.xaml
    /// </summary>
    public partial class SectionPeopleAlarmControl : UserControl
    {
        #region Event
        /// <summary>
        /// Raised with true on each button toggle and with false when the mouse leaves the popup,
        /// both times with the people-detection type; the section mouse-up path toggles without
        /// raising it.
        /// </summary>
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        /// <summary>
        /// Receives wheel input forwarded from the grid; with no subscriber the wheel is consumed
        /// and nothing scrolls.
        /// </summary>
        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        #endregion Event
        /// <summary>
        /// Reports false instead of throwing when the popup part does not exist yet.
        /// </summary>
        public bool IsPeopleDetectionPopupOpen
        {
            get => PeopleDetectionPopup?.IsOpen ?? false;
        }

        /// <summary>
        /// True when the last toggle opened the popup; toggles flip it and the Closed handler
        /// clears it.
        /// </summary>
        private bool _IsPreviousOpen = false;
        public SectionPeopleAlarmControl()
        {
            InitializeComponent();
        }

        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        private void DrawingRectangleBorder()
        {
            // Forces a synchronous layout pass so the placement read below reflects the border's
            // current size and position.
            this.BorderPeopleDetectParent.InvalidateMeasure();
            this.BorderPeopleDetectParent.InvalidateArrange();
            this.BorderPeopleDetectParent.InvalidateVisual();
            this.BorderPeopleDetectParent.UpdateLayout();

            var screens = new System.Collections.Generic.List<CustomScreen>();
            var currenScreen = Common.Utility.Utilities.GetCurrenScreen(ref screens);
            var relativePosition = Common.Utility.Utilities.GetAbsolutePlacement(this.BorderPeopleDetectParent);
            // Starts the popup 60% of its height above the bottom of the border's minimum height:
            // Top 100, MinHeight 40 and Height 500 give -160, which becomes 0 with a single screen
            // or on the primary screen.
            var verticalOffset = relativePosition.Top + this.BorderPeopleDetectParent.MinHeight - (this.PeopleDetectionPopup.Height * 0.6);
            if (verticalOffset < 0 && (screens.Count == 1 || currenScreen.Primary)) verticalOffset = 0;
            // Screen height in device-independent units: 2160 pixels at DpiScaleY 1.5 gives 1440,
            // so an offset of 1000 with a 500-high popup moves up to 940.
            var screenHeight = currenScreen.RealResolution.Height / currenScreen.DpiScale.DpiScaleY;
            if (screenHeight < verticalOffset + this.PeopleDetectionPopup.Height) verticalOffset = (screenHeight - this.PeopleDetectionPopup.Height);
            this.PeopleDetectionPopup.VerticalOffset = verticalOffset;
            // One pixel left of the border's right edge, so the popup overlaps the border.
            this.PeopleDetectionPopup.HorizontalOffset = relativePosition.Right - 1;

            // Aligns BorderCommon with the section border, inset by 2: Top 100 and offset 0 give
            // margin 102, and a 40-high section gives height 36, never below 0.
            var border = 2;
            var commonBorderMargin = (relativePosition.Top - this.PeopleDetectionPopup.VerticalOffset + border);
            BorderCommon.Margin = new Thickness(0, commonBorderMargin, 0, 0);
            BorderCommon.Height = Math.Max(0, relativePosition.Height - (border * 2));
        }

        #region Control

        /// <summary>
        /// Escape closes the popup and returns focus to the section button.
        /// </summary>
        private void PeopleDetectionPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                PeopleDetectionPopup.IsOpen = false;
                this.PeopleAlarmButtonPopup.Focus();
            }
        }

        /// <summary>
        /// Removes the filter item bound to the clicked button through the view model; once the
        /// list is null or empty, focus goes back to the section button.
        /// </summary>
        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SectionPeopleAlarmViewModel obj)
            {
                Button button = (Button)sender;
                if (button != null)
                {
                    FilterDataItem item = (FilterDataItem)button.DataContext;
                    if (item != null)
                    {
                        obj.RemoveFilterDataItem(item);

                        if (obj.FilterDataAlarmList == null || obj.FilterDataAlarmList.Count == 0)
                        {
                            this.PeopleAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            PeopleDetectionPopup.IsOpen = false;
            this.PeopleAlarmButtonPopup.Focus();
        }

        /// <summary>
        /// Sets IsOnFilter without checking it first, then positions the popup and notifies the
        /// host; the list is capped 100 below the popup height, for example 400 for 500, before the
        /// toggle.
        /// </summary>
        private void PeopleDetectionButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SectionPeopleAlarmViewModel sec)
            {
                sec.IsOnFilter = true;
            }

            DrawingRectangleBorder();

            // Update border
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.PeopleDetection);

            this.ltbPeople.MaxHeight = PeopleDetectionPopup.Height - 100;
            this.ltbPeople.Focus();
            
            
            if (this._IsPreviousOpen)
            {
                this._IsPreviousOpen = false;
                PeopleDetectionPopup.IsOpen = false;
            }
            else
            {
                PeopleDetectionPopup.IsOpen = true;
                this._IsPreviousOpen = true;
            }
        }

        private void PeopleDetectionPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.PeopleDetection);
        }

        private void PeopleFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DataContext is SectionPeopleAlarmViewModel section)
            {
                section.IsMouseEnter = true;
            }
        }

        private void PeopleFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext is SectionPeopleAlarmViewModel section)
            {
                section.IsMouseEnter = false;
            }
        }

        /// <summary>
        /// The same toggle as the button click, minus the border notification, so clicking anywhere
        /// on the section opens or closes the popup.
        /// </summary>
        private void SectionPeople_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is SectionPeopleAlarmViewModel section)
            {
                section.IsOnFilter = true;
            }

            this.DrawingRectangleBorder();

            this.ltbPeople.MaxHeight = PeopleDetectionPopup.Height - 100;
            this.ltbPeople.Focus();

            if (this._IsPreviousOpen)
            {
                this._IsPreviousOpen = false;
                PeopleDetectionPopup.IsOpen = false;
            }
            else
            {
                PeopleDetectionPopup.IsOpen = true;
                this._IsPreviousOpen = true;
            }
        }

        /// <summary>
        /// After 200 ms it clears the flag and sets IsOpen false again; a toggle inside that window
        /// still sees true, so it closes instead of reopening.
        /// </summary>
        private async void PeopleDetectionPopup_Closed(object sender, EventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(200);
            this._IsPreviousOpen = false;
            PeopleDetectionPopup.IsOpen = false;
        }

        #endregion control

        #region Scroll
        /// <summary>
        /// Marks the wheel as handled so the grid's contents do not scroll, then passes a copy with
        /// the grid as Source to the host through OnScrollFilterLiveEvent.
        /// </summary>
        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            OnScrollFilterLiveEvent?.Invoke(eventArg);
        }
        #endregion

    }
}
