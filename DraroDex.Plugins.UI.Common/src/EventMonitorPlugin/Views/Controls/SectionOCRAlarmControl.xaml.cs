/*
 * Drives the OCR filter section of an event monitor: a button toggles a popup of selected filter
 * items, placed beside the section border and kept within the current screen. Filter and hover
 * state go to the bound SectionOCRAlarmViewModel, which also removes items. _IsPreviousOpen,
 * flipped by each click and cleared 200 ms after the popup closes, decides whether the next click
 * opens or closes the popup. While loaded, the control listens to a static CallBack event to
 * refresh the OCR filter name, and Dispose detaches that handler and disposes the view model.
 */
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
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
    /// Interaction logic for SectionOCRAlarmControl.xaml
    /// </summary>
    public partial class SectionOCRAlarmControl : UserControl, IDisposable
    {
        #region Event
        /// <summary>
        /// Raised with true on every button click, whether it opens or closes the popup, and with
        /// false when the mouse leaves the popup, so a host can recolor the section border.
        /// </summary>
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public event EventHandler<MouseWheelEventArgs> OnScrollFilterLiveEvent;
        #endregion Event
        /// <summary>
        /// Reports false instead of throwing when the popup part does not exist yet.
        /// </summary>
        public bool IsOCRDetectionPopupOpen
        {
            get => OCRDetectionPopup?.IsOpen ?? false;
        }

        /// <summary>
        /// True when the last click opened the popup; the button click flips it and the Closed
        /// handler clears it after a delay.
        /// </summary>
        private bool _IsPreviousOpen = false;
        public SectionOCRAlarmControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the current user's OCR filter display name into the view model; the DataContext
        /// must be a SectionOCRAlarmViewModel, or the direct cast or the assignment throws.
        /// </summary>
        public void UpdateORCTitle(string oldName)
        {
            var sectionAlarm = (SectionOCRAlarmViewModel)this.DataContext;
            sectionAlarm.OCRNameFilter = DraroDexFactory.CurrentUser.OCRFilterDisplayName;
        }

        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        private void DrawingRectangleBorder()
        {
            // Forces a synchronous layout pass so the placement read below reflects the border's
            // current size and position.
            BorderOCRParent.InvalidateMeasure();
            BorderOCRParent.InvalidateArrange();
            BorderOCRParent.InvalidateVisual();
            BorderOCRParent.UpdateLayout();
            // The list is filled by GetCurrenScreen through ref; its count decides below whether a
            // negative offset is clamped.
            var screens = new System.Collections.Generic.List<CustomScreen>();
            var currenScreen = Utilities.GetCurrenScreen(ref screens);
            var relativePosition = Utilities.GetAbsolutePlacement(BorderOCRParent);
            // Starts the popup 60% of its height above the bottom of the border's minimum height:
            // Top 100, MinHeight 40 and popup Height 500 give 100 + 40 - 300 = -160.
            var verticalOffset = relativePosition.Top + BorderOCRParent.MinHeight - (OCRDetectionPopup.Height * 0.6);
            // A negative offset is raised to 0 only with a single screen or on the primary screen,
            // so -160 becomes 0 there.
            if (verticalOffset < 0 && (screens.Count == 1 || currenScreen.Primary))
                verticalOffset = 0;
            // Screen height in device-independent units: 2160 pixels at DpiScaleY 1.5 gives 1440,
            // so an offset of 1000 with a 500-high popup is pulled up to 940 to keep the popup's
            // bottom on screen.
            var screenHeight = currenScreen.RealResolution.Height / currenScreen.DpiScale.DpiScaleY;
            if (screenHeight < verticalOffset + OCRDetectionPopup.Height) verticalOffset = (screenHeight - OCRDetectionPopup.Height);
            this.OCRDetectionPopup.VerticalOffset = verticalOffset;
            // One pixel left of the border's right edge, so the popup overlaps the border.
            this.OCRDetectionPopup.HorizontalOffset = relativePosition.Right - 1;

            // BorderCommon lines up with the section border inside the popup, inset by 2: with Top
            // 100 and offset 0 the margin is 102, and a 40-high section gives height 36, never
            // below 0.
            var border = 2;
            var commonBorderMargin = (relativePosition.Top - this.OCRDetectionPopup.VerticalOffset + border);
            BorderCommon.Margin = new Thickness(0, commonBorderMargin, 0, 0);
            BorderCommon.Height = Math.Max(0, relativePosition.Height - (border * 2));
        }

        #region control
        /// <summary>
        /// Detaching before attaching keeps a single subscription even if Loaded fires more than
        /// once; the event is static, so it holds this control until Unloaded or Dispose removes
        /// the handler.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
            CallBack.OnHandleSupportedCameraTextChangeEvent += UpdateORCTitle;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
        }

        /// <summary>
        /// Turns filtering on, positions the popup and notifies the host before toggling; the
        /// toggle follows _IsPreviousOpen, not IsOpen.
        /// </summary>
        private void OCRDetectionButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SectionOCRAlarmViewModel sectionVeh)
            {
                if (!sectionVeh.IsOnFilter)
                {
                    sectionVeh.IsOnFilter = true;
                }
            }
            this.DrawingRectangleBorder();
            // Update border
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.OCR);
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                OCRDetectionPopup.IsOpen = false;
            }
            else
            {
                OCRDetectionPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }

            // Caps the list 100 below the popup height, for example 400 for a 500-high popup, and
            // focuses it for keyboard input.
            RegisteredOCR.MaxHeight = OCRDetectionPopup.Height - 100;
            RegisteredOCR.Focus();
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            OCRDetectionPopup.IsOpen = false;
            this.OCRAlarmButtonPopup.Focus();
        }

        /// <summary>
        /// Escape closes the popup and returns focus to the section button, as the close button
        /// does.
        /// </summary>
        private void OCRDetectionPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OCRDetectionPopup.IsOpen = false;
                this.OCRAlarmButtonPopup.Focus();
            }
        }

        /// <summary>
        /// Removes the filter item bound to the clicked button through the view model; once the
        /// list is null or empty, focus goes back to the section button.
        /// </summary>
        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SectionOCRAlarmViewModel obj)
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
                            this.OCRAlarmButtonPopup.Focus();
                        }
                    }
                }
            }
        }

        private void OCRDetectionPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.VehicleDetection);
        }

        private void OCRFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DataContext is SectionOCRAlarmViewModel section)
            {
                section.IsMouseEnter = true;
            }
        }

        private void OCRFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext is SectionOCRAlarmViewModel section)
            {
                section.IsMouseEnter = false;
            }
        }

        /// <summary>
        /// A mouse-up on the section raises Click on OCRAlarmButtonPopup, so its click handling
        /// runs as if the button itself were pressed.
        /// </summary>
        private void SectionOCR_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OCRAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OCRAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Waiting 200 ms before clearing the flag means a click arriving just after the popup
        /// closes still sees true, and closes instead of reopening.
        /// </summary>
        private async void OCRDetectionPopup_Closed(object sender, EventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(200);
            if (_IsPreviousOpen)
            {
                this._IsPreviousOpen = false;
            }
        }

        #region Scroll
        /// <summary>
        /// Consumes the wheel on the list and raises a new MouseWheel event from this control, with
        /// the list as Source, so it bubbles to outer containers instead of scrolling the list.
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            RaiseEvent(eventArg);
        }
        #endregion
        #endregion

        #region DISPOSE
        private bool _Dispsoed;

        /// <summary>
        /// _Dispsoed makes repeated calls do nothing; explicit disposal detaches the static
        /// callback, disposes the view model and clears DataContext so bindings drop it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Dispsoed)
            {
                if (disposing)
                {
                    CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
                    if (this.DataContext is SectionOCRAlarmViewModel section)
                    {
                        section.Dispose();
                        this.DataContext = null;
                    }
                }
                _Dispsoed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
