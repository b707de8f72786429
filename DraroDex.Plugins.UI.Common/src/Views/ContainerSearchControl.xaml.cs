/*
 * Code-behind for a search panel. A filter button toggles a popup that opens beside a bordered
 * field. A private flag mirrors whether that toggle has the popup open. The filter button, close
 * button, Escape key and the popup's Closed event all write the flag, so the button's next click
 * does the expected thing. On opening, DrawingRectangleBorder refreshes layout, then places the
 * popup from the field's screen position and the current screen's height. Dispose runs once and
 * detaches the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.UI.Common.Common.Utility;



namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ContainerSearchControl.xaml
    /// </summary>
    public partial class ContainerSearchControl : UserControl

    {
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPoup, FilterSearchItemType filterControl);
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;

        private bool _DisposedValue;
        public ContainerSearchControl()
        {
            InitializeComponent();
        }


        #region Method
        /// <summary>
        /// True after the filter button opens the popup. Every close path resets it, so the
        /// following click opens instead of closing.
        /// </summary>
        private bool _isPopupStaysOpen = false;

        private void PopupSearchContainer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _isPopupStaysOpen = false;
                this.PopupSearchContainer.IsOpen = false;
                this.PopupSearchContainer.Focus();
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            _isPopupStaysOpen = false;
            this.PopupSearchContainer.IsOpen = false;
        }

        /// <summary>
        /// Forces a layout pass on both the border and the popup first, so the size and screen
        /// position read below are current when the offsets are computed.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            this.BorderSearchContainer.InvalidateMeasure();
            this.BorderSearchContainer.InvalidateArrange();
            this.BorderSearchContainer.InvalidateVisual();
            this.BorderSearchContainer.UpdateLayout();

            this.PopupSearchContainer.InvalidateMeasure();
            this.PopupSearchContainer.InvalidateArrange();
            this.PopupSearchContainer.InvalidateVisual();
            this.PopupSearchContainer.UpdateLayout();

            //Popup appears accurate to topleft of parent
            //screenRes represent all screen rectangele
            List<CustomScreen> screenRes = new List<CustomScreen>();
            CustomScreen currentScreen = Utilities.GetCurrenScreen(ref screenRes);
            //taking top layout
            Rect parentOffset = Utilities.GetAbsolutePlacement(this.BorderSearchContainer, true);
            // Centres the popup's height on the field's lower edge. With Top 500, MinHeight 40 and
            // Height 600, this gives 500 + 40 - 300 = 240. A negative result is raised to 0 only
            // when there is one screen or the current screen is primary.
            double verticalOffset = parentOffset.Top + this.BorderSearchContainer.MinHeight - this.PopupSearchContainer.Height * 0.5;
            if (verticalOffset < 0 && (screenRes.Count == 1 || currentScreen.Primary))
                verticalOffset = 0;
            // Screen height in device-independent units, for example 1080 / 1.0. A popup that
            // would end past it is moved up to end at that edge.
            double parentBottom = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
            if (parentBottom < (verticalOffset + this.PopupSearchContainer.Height))
                verticalOffset = parentBottom - this.PopupSearchContainer.Height;
            // The fixed 47 is subtracted after both clamps, so the applied offset can leave their
            // range. The 240 from above becomes 193.
            this.PopupSearchContainer.VerticalOffset = verticalOffset - 47;
            this.PopupSearchContainer.HorizontalOffset = parentOffset.Right - 1;
            int borderOffset = 2;
            // Aligns the inner border with the field's top as seen inside the popup, plus 2. For
            // example, 500 - 193 + 2 = 309.
            double borderTop = parentOffset.Top - this.PopupSearchContainer.VerticalOffset + borderOffset;
            this.BorderCommon.Margin = new Thickness(0, borderTop, 0, 0);
        }

        #endregion

        #region Event

        private void ContainerFilterButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_isPopupStaysOpen)
            {
                this.PopupSearchContainer.IsOpen = true;
                _isPopupStaysOpen = true;
                DrawingRectangleBorder();
                txtContainerCode.Focus();
            }
            else
            {
                this.PopupSearchContainer.IsOpen = false;
                _isPopupStaysOpen = false;
            }
        }

        #region IsColorImageOnly
        private void bd_ColorImageOnly_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A null data context is skipped; otherwise each click flips the colour-image-only
            // flag in the view model's search parameters.
            ContainerSearchViewModel viewModel = (ContainerSearchViewModel)DataContext;
            if (viewModel != null)
            {
                viewModel.ContainerParam.IsColorImageOnly = !viewModel.ContainerParam.IsColorImageOnly;
            }
        }
        #endregion
        #endregion

        private void PopupSearchContainer_Closed(object sender, EventArgs e)
        {
            // Keeps the flag from staying true when the popup closes by a route the other handlers
            // do not handle.
            _isPopupStaysOpen = false;
            this.PopupSearchContainer.IsOpen = false;
        }
        #region Dispose
        /// <summary>
        /// The body runs once; later calls do nothing. Only a data context of exactly
        /// ContainerSearchViewModel, not a subclass, is disposed and then cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerSearchViewModel))
                    {
                        ((ContainerSearchViewModel)this.DataContext).Dispose();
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
