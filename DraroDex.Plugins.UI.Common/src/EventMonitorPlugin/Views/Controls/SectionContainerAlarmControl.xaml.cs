/*
 * Code-behind for a user control that shows a container filter popup beside an anchor border and
 * keeps its position, toggle state and focus in step with clicks and keys. Preview mouse-ups on
 * the section or grid are forwarded as a Click on the toggle button. The detection button handler
 * marks the view model as filtering, repositions the popup through DrawingRectangleBorder, raises
 * OnHandleUpdateBorderBrushColor and flips the popup using _IsPreviousOpen. The Closed handler
 * clears that flag after a 200 ms delay, while Escape and the close button hide the popup and
 * return focus to the toggle button. Most handlers act only when DataContext is exactly a
 * SectionContainerAlarmViewModel.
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
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionContainerAlarmControl.xaml
    /// </summary>
    public partial class SectionContainerAlarmControl : UserControl, IDisposable
    {

        /// <summary>
        /// False when the popup element is null, otherwise its current IsOpen.
        /// </summary>
        public bool IsContainerDetectionPopupOpen => ContainerDetectionPopup?.IsOpen ?? false;


        /// <summary>
        /// Subscribers receive whether the popup is being opened (true) or left (false), along with
        /// the filter kind, which is always ContainerFilter in this control.
        /// </summary>
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;

        /// <summary>
        /// Set once Dispose(bool) has run, so later calls skip the view-model cleanup.
        /// </summary>
        private bool _Dispsoed = false;

        /// <summary>
        /// Track if current popup is opened before closing it
        /// </summary>
        private bool _IsPreviousOpen = false;
        public SectionContainerAlarmControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Refresh border popup
        /// </summary>
        public void RefreshFilterBorder()
        {
            DrawingRectangleBorder();
        }

        /// <summary>
        /// Places the popup beside BorderContainerParent and sizes BorderCommon so it lines up with
        /// the anchor inside the popup. Example: anchor Top 300, MinHeight 40 and popup Height 500
        /// give tempTop 300 + 40 - 300 = 40. On a 1080-high screen, 40 + 500 fits, so
        /// VerticalOffset is 40 and BorderCommon's top margin is 300 - 40 + 2 = 262.
        /// </summary>
        private void DrawingRectangleBorder()
        {
            // Forces a synchronous layout pass so the absolute placement read below reflects
            // current bounds rather than the previous layout.
            BorderContainerParent.InvalidateMeasure();
            BorderContainerParent.InvalidateArrange();
            BorderContainerParent.InvalidateVisual();
            BorderContainerParent.UpdateLayout();

            List<CustomScreen> totalScreens = new List<CustomScreen>();
            CustomScreen currentScreen = Utilities.GetCurrenScreen(ref totalScreens);
            Rect presentationTopCom = Utilities.GetAbsolutePlacement(this.BorderContainerParent, true);

            var tempTop = presentationTopCom.Top + this.BorderContainerParent.MinHeight - this.ContainerDetectionPopup.Height * 0.6;
            // A negative top is clamped to 0 only on a single screen or on the primary screen; on
            // other screens of a multi-screen setup it is kept.
            if (tempTop < 0 && (totalScreens.Count == 1 || currentScreen.Primary))
            {
                tempTop = 0;
            }

            // Screen height in device-independent units, so it is comparable to the popup's
            // Height. Example: anchor Top 900 gives tempTop 640, and 640 + 500 exceeds 1080, so
            // tempTop becomes 580 and the popup's bottom meets the screen edge.
            var screenSourceHeight = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
            if (screenSourceHeight < tempTop + this.ContainerDetectionPopup.Height)
            {
                tempTop = screenSourceHeight - this.ContainerDetectionPopup.Height;
            }
            this.ContainerDetectionPopup.VerticalOffset = tempTop;
            // Right - 1 makes the popup overlap the anchor's right edge by one unit.
            this.ContainerDetectionPopup.HorizontalOffset = presentationTopCom.Right - 1;

            int margin = 2;
            // Converts the anchor's top into the popup's coordinates so BorderCommon sits level
            // with the anchor, inset by 2 on top and bottom; the height is floored at 0 for
            // anchors shorter than 4.
            double Margintop = (presentationTopCom.Top - this.ContainerDetectionPopup.VerticalOffset) + margin;
            BorderCommon.Margin = new Thickness(0, Margintop, 0, 0);
            BorderCommon.Height = Math.Max(0, presentationTopCom.Height - (margin * 2));
        }

        /// <summary>
        /// Toggle the container detection popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContainerDetectionButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // Exact type comparison: a subclass of the view model does not match, so the
                // filter flag is left alone for it.
                if (this.DataContext.GetType() == typeof(SectionContainerAlarmViewModel))
                {
                    if (!((SectionAlarmEvent)((SectionContainerAlarmViewModel)this.DataContext)).IsOnFilter)
                    {
                        ((SectionAlarmEvent)((SectionContainerAlarmViewModel)this.DataContext)).IsOnFilter = true;
                    }
                }
            }
            DrawingRectangleBorder();
            // Raised with true on every click, including the click that closes the popup.
            OnHandleUpdateBorderBrushColor?.Invoke(true, FilterSearchItemType.ContainerFilter);
            // _IsPreviousOpen, not IsOpen, decides the toggle; the Closed handler clears it only
            // after a delay.
            if (_IsPreviousOpen)
            {
                _IsPreviousOpen = false;
                ContainerDetectionPopup.IsOpen = false;
            }
            else
            {
                ContainerDetectionPopup.IsOpen = true;
                _IsPreviousOpen = true;
            }

            // Example: a popup Height of 500 gives the list a MaxHeight of 400.
            RegisteredContainer.MaxHeight = this.ContainerDetectionPopup.Height - 100;
            // Set focus if user performs key esc
            this.RegisteredContainer.Focus();
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            this.ContainerDetectionPopup.IsOpen = false;
            this.ContainerAlarmButtonPopup.Focus();
        }

        private void ContainerDetectionPopup_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.ContainerDetectionPopup.IsOpen = false;
                this.ContainerAlarmButtonPopup.Focus();
            }
        }

        private void CloseItemSelectButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext.GetType() == typeof(SectionContainerAlarmViewModel))
                {
                    if (sender is Button btn)
                    {
                        if (btn.DataContext is FilterDataItem filterItem)
                        {
                            ((SectionContainerAlarmViewModel)this.DataContext).RemoveFilterDataItem(filterItem);
                            // Focus goes back to the toggle button once the filter list is null or
                            // empty after the removal.
                            if (((SectionAlarmEvent)((SectionContainerAlarmViewModel)this.DataContext)).FilterDataAlarmList == null || ((SectionAlarmEvent)((SectionContainerAlarmViewModel)this.DataContext)).FilterDataAlarmList.Count == 0)
                            {
                                this.ContainerAlarmButtonPopup.Focus();
                            }
                        }
                    }
                }
            }
        }

        private void ContainerDetectionPopup_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnHandleUpdateBorderBrushColor?.Invoke(false, FilterSearchItemType.ContainerFilter);
        }

        private void ContainerFilter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext.GetType() == typeof(SectionContainerAlarmViewModel))
                {
                    var vm = (SectionContainerAlarmViewModel)this.DataContext;
                    ((SectionAlarmEvent)vm).IsMouseEnter = true;
                }
            }
        }
        private void ContainerFilter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext.GetType() == typeof(SectionContainerAlarmViewModel))
                {
                    var vm = (SectionContainerAlarmViewModel)this.DataContext;
                    ((SectionAlarmEvent)vm).IsMouseEnter = false;
                }
            }
        }

        private void SectionContainer_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Raises a Click on the toggle button, so releasing the mouse on the section runs that
            // button's Click handlers.
            this.ContainerAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ContainerAlarmButtonPopup.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The 200 ms delay keeps _IsPreviousOpen true briefly after the popup closes. A toggle
        /// click in that window therefore takes the closing branch and leaves the popup shut
        /// instead of reopening it.
        /// </summary>
        private async void ContainerDetectionPopup_Closed(object sender, EventArgs e)
        {
            await Task.Delay(200);

            if (_IsPreviousOpen == true)
            {
                _IsPreviousOpen = false;
            }

        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Marking the preview event handled stops the list from scrolling. The copy raised on
            // this control then bubbles to the control's ancestors, which scroll instead.
            e.Handled = true;

            MouseWheelEventArgs mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mwe.RoutedEvent = MouseWheelEvent;
            mwe.Source = sender;
            this.RaiseEvent(mwe);
        }

        #region IDisposable

        /// <summary>
        /// Runs the cleanup only once. When DataContext is exactly SectionContainerAlarmViewModel,
        /// it is disposed and DataContext is set to null so bindings detach from it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._Dispsoed)
            {
                if (disposing)
                {
                    if (this.DataContext != null)
                    {
                        if (this.DataContext.GetType() == typeof(SectionContainerAlarmViewModel))
                        {
                            var vm = (SectionContainerAlarmViewModel)this.DataContext;
                            ((SectionAlarmEvent)vm).Dispose();
                            this.DataContext = null;
                        }
                    }
                }
            }

            this._Dispsoed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern; tells the runtime not to finalize this object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
