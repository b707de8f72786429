/*
 * Hosts the licence plate filter button and its popup, and keeps the popup placed beside the
 * button on the current screen. A button click toggles the popup. Before opening, it refreshes
 * event and attribute settings on an LPRSearchViewModel and then runs DrawingRectangleBorder to
 * compute the popup offsets. The _isPopupStaysOpen flag is shared by the click handler and the
 * Closed handler, so the next click always matches the popup's real state. Dispose releases the
 * view model only when DataContext is exactly an LPRSearchViewModel.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SearchLPRControl.xaml
    /// </summary>
    public partial class SearchLPRControl : System.Windows.Controls.UserControl, IDisposable
    {
        private bool _DisposedValue = false; // To detect redundant calls
        /// <summary>
        /// True while this control has the popup open; the click handler branches on it and
        /// LPRFilterPopup_Closed clears it.
        /// </summary>
        private bool _isPopupStaysOpen = false;

        public SearchLPRControl()
        {
            InitializeComponent();
        }

        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);

        /// <summary>
        /// Raised only from LPREventPopup_MouseLeave, with false and FilterSearchItemType.LPR;
        /// subscribers pick the border brush.
        /// </summary>
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;

        /// <summary>
        /// the 'LPRFilter_Click' Call Back method
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void LPRFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // When the popup is closed, the first branch opens it; otherwise the click closes it.
            if (!_isPopupStaysOpen)
            {
                // Check event setting
                if (DataContext != null && DataContext.GetType() == typeof(LPRSearchViewModel))
                {
                    var lpRSearchViewModel = (LPRSearchViewModel)DataContext;
                    // The settings are refreshed before DrawingRectangleBorder, which reads the
                    // LPRParam visibility and show flags.
                    lpRSearchViewModel?.CheckLPREventFilterStatus();
                    // Get LPR Attribute Setting infomation
                    if (lpRSearchViewModel?.LPRParam != null)
                        lpRSearchViewModel.LPRParam.GetLPRAttributeSetting();
                }
                // Offsets are set before IsOpen so the popup appears at the computed position.
                DrawingRectangleBorder();
                LPRFilterPopup.IsOpen = true;
                _isPopupStaysOpen = true;
                // Focus goes to the plate text box so the user can type at once.
                txtLicensePlate.Focus();
            }
            else
            {
                _isPopupStaysOpen = false;
                LPRFilterPopup.IsOpen = false;
            }
        }

        private void ColorImageOnly_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Assumes DataContext is an LPRSearchViewModel with a non-null LPRParam; each release
            // flips the colour-only flag.
            var lprSearch = (LPRSearchViewModel)DataContext;
            lprSearch.LPRParam.IsColorImageOnly = !lprSearch.LPRParam.IsColorImageOnly;
        }

        private void LPRFilterPopup_Closed(object sender, EventArgs e)
        {
            // Runs however the popup closes, so the next button click opens it again instead of
            // trying to close it.
            _isPopupStaysOpen = false;
            LPRFilterPopup.IsOpen = false;
        }

        public void DrawingRectangleBorder()
        {
            // Forces a layout pass so GetAbsolutePlacement reads the border's current bounds.
            LPRFilterBorder.InvalidateMeasure();
            LPRFilterBorder.InvalidateArrange();
            LPRFilterBorder.InvalidateVisual();
            LPRFilterBorder.UpdateLayout();
            double popupHeight = 620;
            var lprSearchViewModel = (LPRSearchViewModel)DataContext;
            // Gives 660 only when all five attributes are visible and both state and vehicle model
            // are shown; otherwise it stays 620.
            bool visisble = lprSearchViewModel.LPRParam != null && lprSearchViewModel.LPRParam.IsVisibleCountry && lprSearchViewModel.LPRParam.IsVisibleDirection && lprSearchViewModel.LPRParam.IsVisibleVehicleType && lprSearchViewModel.LPRParam.IsVisibleVehicleColor && lprSearchViewModel.LPRParam.IsVisibleBrand;
            if (lprSearchViewModel.LPRParam != null && visisble)
            {
                if (lprSearchViewModel.LPRParam.IsShowState && lprSearchViewModel.LPRParam.IsShowVehicleModel) popupHeight = 660;
            }

            var screenListData = new System.Collections.Generic.List<CustomScreen>();
            var currentScreen = Utilities.GetCurrenScreen(ref screenListData);

            var lprSearchControlBorderLocation = Utilities.GetAbsolutePlacement(LPRFilterBorder, true);

            // Centres the popup on the border, e.g. Top 900, MinHeight 40, Height 620: 900 + 40 -
            // 310 = 630.
            double popupOffset = lprSearchControlBorderLocation.Top + LPRFilterBorder.MinHeight - LPRFilterPopup.Height * 0.5;
            // A negative offset is clamped to 0 only when there is a single screen or the current
            // screen is primary.
            if (popupOffset < 0 && (screenListData.Count == 1 || currentScreen.Primary))
            {
                popupOffset = 0;
            }
            // Converts the physical height to device-independent units, e.g. 2160 / 2.0 = 1080.
            var currentScreenHeight = (currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY);
            // Keeps the bottom on screen: 630 + 620 = 1250 > 1080, so the offset becomes 1080 -
            // 620 = 460.
            if (currentScreenHeight < popupOffset + LPRFilterPopup.Height)
            {
                popupOffset = currentScreenHeight - LPRFilterPopup.Height;
            }

            // The 47 shift is applied after both clamps, so the clamps act on the unshifted value.
            LPRFilterPopup.VerticalOffset = popupOffset - 47;
            LPRFilterPopup.HorizontalOffset = lprSearchControlBorderLocation.Right - 1;
            int minusBorderMargin = 2;
            // Pushes BorderCommon down so it lines up with the button, e.g. 900 - 413 + 2 = 489.
            double borderMargin = lprSearchControlBorderLocation.Top - LPRFilterPopup.VerticalOffset + minusBorderMargin;
            BorderCommon.Margin = new Thickness(0, borderMargin, 0, 0);
        }

        /// <summary>
        /// Weights hidden attributes, with vehicle type counting 2, and subtracts 40 per weighted
        /// row from popupHeight. For example, country and vehicle type hidden gives 3; with both
        /// show flags this is 620 - 120 + 30 = 530.
        /// </summary>
        private double SetPopupHeightAttributeSettings(double popupHeight)
        {
            try
            {
                var lprSearchViewModel = (LPRSearchViewModel)DataContext;
                if (lprSearchViewModel != null)
                {
                    double rowHeight = 40d;
                    int attributeCount = 0;
                    if (!lprSearchViewModel.LPRParam.IsVisibleCountry) attributeCount++;
                    if (!lprSearchViewModel.LPRParam.IsVisibleDirection) attributeCount++;
                    if (!lprSearchViewModel.LPRParam.IsVisibleVehicleType) attributeCount+=2;
                    if (!lprSearchViewModel.LPRParam.IsVisibleVehicleColor) attributeCount++;
                    if (!lprSearchViewModel.LPRParam.IsVisibleSpeed) attributeCount++;
                    if (!lprSearchViewModel.LPRParam.IsVisibleBrand) attributeCount++;
                    // A single hidden attribute leaves the height unchanged.
                    if (attributeCount == 1)
                    {
                        return popupHeight;
                    }
                    if (attributeCount == 2)
                    {
                        attributeCount--;
                    }
                    if (lprSearchViewModel.LPRParam.IsShowState && lprSearchViewModel.LPRParam.IsShowVehicleModel)
                    {
                        return popupHeight - (rowHeight * attributeCount) + 30;
                    }
                    
                    // With one show flag the count drops by one; with none, example 3 gives 620 -
                    // 40 * 4 + 30 = 490.
                    if (lprSearchViewModel.LPRParam.IsShowState || lprSearchViewModel.LPRParam.IsShowVehicleModel)
                    {
                        attributeCount--;
                    }
                    // A count of 6 is raised to 7, so 620 - 320 + 30 = 330.
                    if (attributeCount == 6)
                    {
                        attributeCount++;
                    }
                    return popupHeight - (rowHeight * (attributeCount + 1)) + 30;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the unchanged height is returned.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return popupHeight;
        }

        private void LPREventPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            OnHandleLoadBorderBrush?.Invoke(false, FilterSearchItemType.LPR);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (DataContext != null && DataContext.GetType() == typeof(LPRSearchViewModel))
                    {
                        ((LPRSearchViewModel)DataContext).Dispose();
                        // Clearing DataContext drops bindings to the disposed view model.
                        DataContext = null;
                    }
                }

                _DisposedValue = true;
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
