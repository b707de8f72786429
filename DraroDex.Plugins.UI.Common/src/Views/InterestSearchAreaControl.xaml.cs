/*
 * Code-behind for an interest-area search panel. A filter button toggles a popup, and a canvas
 * passes its mouse input to the selected camera. Opening, closing and the popup's Closed event go
 * through the view model's InterestAreaFilter or ClosePopup, each given the panel's frame control,
 * while a private flag tracks whether the toggle has the popup open. ReOpenPopup takes the popup
 * height from the view model, places the popup with DrawingRectangleBorder and then notifies
 * subscribers. Placement errors are logged rather than thrown. Dispose disposes the view model
 * once and detaches it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for InterestSearchAreaControl.xaml
    /// </summary>


    public partial class InterestSearchAreaControl : UserControl
    {
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        /// <summary>
        /// Raised with (false, InterestArea) when the pointer leaves the popup, and with (true,
        /// None) after ReOpenPopup has placed it.
        /// </summary>
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;
        public delegate void OnHandleStopParentScrollForMapListEventHandler(bool stopParentScroll);
        public event OnHandleStopParentScrollForMapListEventHandler OnHandleStopParentScrollForMapList;
        public delegate void OnHandleStopParentScrollForCameraEventHandler(bool stopParentScroll);
        public event OnHandleStopParentScrollForCameraEventHandler OnHandleStopParentScrollForCamera;
        /// <summary>
        /// True after the filter button opens the popup. The close button, a second button click
        /// and the Closed handler reset it.
        /// </summary>
        private bool _IsPopupStaysOpen = false;
       

        #region Variables

        private bool _DisposedValue;
        /// <summary>
        /// While true, the popup's Closed handler returns without calling the view model, both
        /// before and after its delay.
        /// </summary>
        private bool _IsReleasing = false;

        #endregion

       

        #region Constructor
        public InterestSearchAreaControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Method
        private void InterestAreaPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleLoadBorderBrush?.Invoke(false, FilterSearchItemType.InterestArea);
        }
        /// <summary>
        /// Does nothing unless the data context is exactly InterestAreaSearchViewModel. Any
        /// exception is logged with the method name and stack trace and then swallowed.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(InterestAreaSearchViewModel))
                {
                    //validate to make sure all the change to layout will be added before setting margin
                    this.BorderInterestAreaParent.InvalidateMeasure();
                    this.BorderInterestAreaParent.InvalidateArrange();
                    this.BorderInterestAreaParent.InvalidateVisual();
                    this.BorderInterestAreaParent.UpdateLayout();
                    //Popup appears accurate to topleft of parent
                    //screenRes represent all screen rectangele
                    List<CustomScreen> screenRes = new List<CustomScreen>();
                    CustomScreen currentScreen = Utilities.GetCurrenScreen(ref screenRes);
                    //taking top layout
                    Rect parentOffset = Utilities.GetAbsolutePlacement(this.BorderInterestAreaParent, true);
                    // Uses the same placement as the container panel with an extra 80 upward. The
                    // clamped value is applied below.
                    double verticalOffset = parentOffset.Top + this.BorderInterestAreaParent.MinHeight - this.InterestAreaPopup.Height * 0.5 - 80;
                    if (verticalOffset < 0 && (screenRes.Count == 1 || currentScreen.Primary))
                        verticalOffset = 0;
                    // Bottom clamp: on a screen 1080 units high, a 600-high popup starting at 600
                    // would end at 1200, so it moves to 1080 - 600 = 480.
                    double parentBottom = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
                    if (parentBottom < (verticalOffset + this.InterestAreaPopup.Height))
                        verticalOffset = parentBottom - this.InterestAreaPopup.Height;
                    // The vertical offset is the value from the screen calculation above.
                    this.InterestAreaPopup.VerticalOffset = verticalOffset;
                    this.InterestAreaPopup.HorizontalOffset = parentOffset.Right - 2;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// The height is copied from the view model before placement because the offsets are
        /// computed from the popup's Height. Subscribers are notified only after the popup has been
        /// placed.
        /// </summary>
        public void ReOpenPopup()
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(InterestAreaSearchViewModel))
                {
                    this.InterestAreaPopup.Height = ((InterestAreaSearchViewModel)this.DataContext).InterestAreaPopupHeight;
                    DrawingRectangleBorder();
                    OnHandleLoadBorderBrush?.Invoke(true, FilterSearchItemType.None);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        #endregion

        #region Event
        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            InterestAreaSearchViewModel viewModel = (InterestAreaSearchViewModel)this.DataContext;
            // The view model closes first. The flag and popup are then reset so the next filter
            // click opens again.
            viewModel.ClosePopup(this.frmSearchInterestAreaControl);
            _IsPopupStaysOpen = false;
            this.InterestAreaPopup.IsOpen = false;
        }

        private void InterestAreaFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Opening runs the view model's interest-area filter with the frame control before the
            // popup is shown.
            if (!_IsPopupStaysOpen)
            {
                var viewModel = (InterestAreaSearchViewModel)this.DataContext;
                viewModel.InterestAreaFilter(this.frmSearchInterestAreaControl);
                _IsPopupStaysOpen = true;
                this.InterestAreaPopup.IsOpen = true;
            }
            else
            {
                _IsPopupStaysOpen = false;
                this.InterestAreaPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Raising Click makes a release over the region area behave like a filter-button click,
        /// including the open/close toggle.
        /// </summary>
        private void RegionInterestFilter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //Click to Button
            InterestAreaFilterButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void CanvasImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RunOnSelectedCamera(camera => camera.CanvasMouseDownCommand);
        }

        private void CanvasImage_MouseMove(object sender, MouseEventArgs e)
        {
            RunOnSelectedCamera(camera => camera.CanvasMouseMoveCommand);
        }

        private void CanvasImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RunOnSelectedCamera(camera => camera.CanvasMouseUpCommand);
        }

        /// <summary>
        /// The canvas hands its mouse to the selected camera, which draws the area from the
        /// pointer position; the control is passed so the camera can reach the canvas.
        /// </summary>
        private void RunOnSelectedCamera(Func<InterestAreaCamera, ICommand> command)
        {
            // With no camera selected, or a data context that is not an
            // InterestAreaSearchViewModel, the mouse event is ignored.
            if (this.DataContext is InterestAreaSearchViewModel viewModel && viewModel.CameraItemSelected != null)
            {
                command(viewModel.CameraItemSelected).Execute(this.frmSearchInterestAreaControl);
            }
        }

        /// <summary>
        /// As async void, the handler yields at the await and resumes after 200 ms. The release
        /// flag and the data context are checked again after the wait because either may change
        /// meanwhile. This type test also accepts subclasses, unlike the exact-type checks
        /// elsewhere.
        /// </summary>
        private async void InterestAreaPopup_Closed(object sender, EventArgs e)
        {
            if (_IsReleasing)
            {
                return;
            }
            await Task.Delay(200);
            if (_IsReleasing || !(this.DataContext is InterestAreaSearchViewModel viewModel))
            {              
                return;
            }
            // Calls the same view-model filter used when opening, then resets the flag so the next
            // button click opens the popup.
            viewModel.InterestAreaFilter(this.frmSearchInterestAreaControl);
            _IsPopupStaysOpen = false;
            this.InterestAreaPopup.IsOpen = false;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The body runs once; later calls do nothing. Only a data context of exactly
        /// InterestAreaSearchViewModel is disposed and then cleared from the control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (this.DataContext != null && this.DataContext.GetType() == typeof(InterestAreaSearchViewModel))
                    {
                        ((InterestAreaSearchViewModel)this.DataContext).Dispose();
                        this.DataContext = null;
                    }
                }
                _DisposedValue = true;


            }
        }

        public void Dispose()
        {

            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion


    }
}
