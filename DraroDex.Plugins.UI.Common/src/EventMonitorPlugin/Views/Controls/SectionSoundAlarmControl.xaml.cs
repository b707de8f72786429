/*
 * A WPF code-behind for a sound alarm filter section: clicking the section or its button opens or
 * closes a popup placed beside the section, and chosen filter items are removed through the bound
 * SectionSoundAlarmViewModel. The popup's open state is tracked in _IsPreviousOpen, which the
 * button click flips and the popup's Closed handler clears after a 200 ms delay. Listeners learn
 * through OnHandleUpdateBorderBrushColor when the popup is opened (true) or the pointer leaves it
 * (false), and wheel input over the grid is passed on through OnScrollFilterLiveEvent.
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
    /// Interaction logic for SectionSoundAlarmControl.xaml
    /// </summary>
    public partial class SectionSoundAlarmControl : UserControl
    {
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public event Action<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        /// <summary>
        /// True while the click handler treats the popup as open; it decides whether the next click
        /// closes or opens it.
        /// </summary>
        private bool _IsPreviousOpen = false;
        /// <summary>
        /// Reads false while the popup field is still null, such as before InitializeComponent has
        /// run.
        /// </summary>
        public bool IsSoundAlarmEventPopupOpen => SoundAlarmEventPopup?.IsOpen ?? false;

        public SectionSoundAlarmControl()
        {
            InitializeComponent();
        }

        private void SoundPopupButton_Click(object sender, RoutedEventArgs e)
        {
            // The exact type comparison does not match a subclass of the view model; the popup
            // still toggles then, but IsOnFilter is left as it was.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionSoundAlarmViewModel))
            {
                var viewModel = (SectionSoundAlarmViewModel)this.DataContext;
                if (!viewModel.IsOnFilter)
                {
                    viewModel.IsOnFilter = true;
                }
            }
            // Placement is recomputed before every toggle, so the popup follows the section if it
            // has moved.
            DrawingRectangleBorder();

            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.Sound);

            // The Closed handler keeps this flag true for 200 ms after the popup closes, so a
            // click in that window takes this branch and leaves the popup closed instead of
            // reopening it.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                SoundAlarmEventPopup.IsOpen = false;
            }
            else
            {
                _IsPreviousOpen = true;
                SoundAlarmEventPopup.IsOpen = true;
            }

            ltbSound.Focus();
        }

        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        /// <summary>
        /// Forces a layout pass so GetAbsolutePlacement reads the section's current bounds, then
        /// sets the popup offsets and aligns BorderCommon inside the popup with the section.
        /// </summary>
        private void DrawingRectangleBorder()
        {
            BorderSoundAlarmEventParent.InvalidateMeasure();
            BorderSoundAlarmEventParent.InvalidateArrange();
            BorderSoundAlarmEventParent.InvalidateVisual();
            BorderSoundAlarmEventParent.UpdateLayout();

            List<CustomScreen> screens = new List<CustomScreen>();
            var curScreen = Common.Utility.Utilities.GetCurrenScreen(ref screens);
            var bordeRect = BorderSoundAlarmEventParent.GetAbsolutePlacement(true);
            // Centres the popup on the point MinHeight below the section's top: top 300, MinHeight
            // 40 and popup height 400 give 300 + 40 - 200 = 140.
            double vOffsset = bordeRect.Top + BorderSoundAlarmEventParent.MinHeight - SoundAlarmEventPopup.Height / 2;
            // A negative offset is kept only when there are several screens and the current one is
            // not primary.
            if (vOffsset < 0 && (screens.Count == 1 || curScreen.Primary))
                vOffsset = 0;

            // Screen height in device-independent units: 1080 pixels at DpiScaleY 1.5 gives 720,
            // so a 400-high popup at offset 500 is pulled up to 320.
            double maxView = curScreen.RealResolution.Height / curScreen.DpiScale.DpiScaleY;
            if (maxView < (vOffsset + SoundAlarmEventPopup.Height))
            {
                vOffsset = maxView - SoundAlarmEventPopup.Height;
            }
            SoundAlarmEventPopup.VerticalOffset = vOffsset;
            // Minus 1 so the popup overlaps the section's right edge by one unit.
            SoundAlarmEventPopup.HorizontalOffset = bordeRect.Right - 1;

            int space = 2;
            // Maps the section's top into popup coordinates with a 2-unit inset: section top 300
            // and popup offset 140 give a top margin of 162, and a 30-high section gives a height
            // of 26.
            double vOffsetBorder = bordeRect.Top - SoundAlarmEventPopup.VerticalOffset + space;
            BorderCommon.Margin = new Thickness(0, vOffsetBorder, 0, 0);
            // Clamped at 0 so a section shorter than 4 units cannot produce a negative height.
            BorderCommon.Height = Math.Max(0, bordeRect.Height - space * 2);
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            SoundAlarmEventPopup.IsOpen = false;
            SoundAlarmButtonPopup.Focus();
        }

        private void SoundPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SoundAlarmEventPopup.IsOpen = false;
                SoundAlarmButtonPopup.Focus();
            }
        }

        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SectionSoundAlarmViewModel))
            {
                // These are direct casts, so a sender that is not a Button or an item that is not
                // a FilterDataItem throws; the null checks only catch null values.
                Button button = (Button)sender;
                if (button != null)
                {
                    var filterItem = (FilterDataItem)button.DataContext;
                    if (filterItem != null)
                    {
                        var viewModel = (SectionSoundAlarmViewModel)this.DataContext;
                        viewModel.RemoveFilterDataItem(filterItem);

                        // Once the list is null or empty, focus goes back to the popup button.
                        if (viewModel.FilterDataAlarmList == null || viewModel.FilterDataAlarmList.Count == 0)
                        {
                            SoundAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }

        private void SoundPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.Sound);
        }

        private void SectionSound_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raising Click runs the same handler as pressing the button, so releasing the mouse
            // anywhere on the section toggles the popup.
            SoundAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SoundAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private async void SoundAlarmEventPopup_Closed(object sender, EventArgs e)
        {
            // After the delay the flag is cleared, so the next click opens the popup again.
            await Task.Delay(200);
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
            }
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops anything under this grid from scrolling; a new
            // MouseWheelEvent carrying the same device, timestamp and delta goes to subscribers so
            // they can apply the scroll themselves.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            OnScrollFilterLiveEvent?.Invoke(eventArg);
        }
    }
}
