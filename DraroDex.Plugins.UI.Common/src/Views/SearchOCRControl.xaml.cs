/*
 * Hosts the OCR filter button and its popup, and labels both from the current user's OCR display
 * names. It subscribes to a static CallBack event in the constructor so title changes reach the
 * view model. It unsubscribes on Unloaded so the static event stops referencing the control.
 * Opening the popup fills the label texts, runs DrawingRectangleBorder, raises
 * OnHandleLoadBorderBrush with true, and focuses the plate box. The _isPopupStaysOpen flag is
 * shared by the toggle handlers and the Closed handler.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.Models.Class;
using LogicResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SearchOCRControl.xaml
    /// </summary>
    public partial class SearchOCRControl : System.Windows.Controls.UserControl
    {
        private bool _DisposedValue = false; // To detect redundant calls
        /// <summary>
        /// True while this control has the popup open; both open handlers branch on it and
        /// OCRFilterPopup_Closed clears it.
        /// </summary>
        private bool _isPopupStaysOpen = false;
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPoup, FilterSearchItemType filterControl);

        /// <summary>
        /// Raised with true when the popup opens and with false on a key press in the popup; the
        /// second argument is always FilterSearchItemType.OCR.
        /// </summary>
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;

        public SearchOCRControl()
        {
            InitializeComponent();
            // CallBack holds this handler statically, so it must be removed on Unloaded or
            // Dispose.
            CallBack.OnHandleSupportedCameraTextChangeEvent += UpdateORCTitle;
            this.Unloaded += SearchOCRControl_Unloaded;
        }

        private void SearchOCRControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
            this.Unloaded -= SearchOCRControl_Unloaded;
            // Nulling the event drops every subscriber at once.
            OnHandleLoadBorderBrush = null;
        }

        /// <summary>
        /// Opens the ocr popup.
        /// </summary>
        private void OpenOCRPopup()
        {
            var ocrSearchViewModel = (OCRSearchViewModel)DataContext;
            // The code prompt and tip embed the user's OCR code name even when it is empty.
            ocrSearchViewModel.EnterOCRCode = string.Format(LogicResources.EnterOCRCode, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
            ocrSearchViewModel.OCRLicensePlateFilterTip = string.Format(LogicResources.OCRLicensePlateFilterTip, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
            // Both titles fall back to resource text when the user's name is null or empty.
            ocrSearchViewModel.OCRTitle = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRFilterDisplayName) ? LogicResources.OCRTitle : DraroDexFactory.CurrentUser.OCRFilterDisplayName;
            ocrSearchViewModel.OCRCodeTitle = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? LogicResources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
            // The popup is positioned before IsOpen, so it opens in place.
            DrawingRectangleBorder();

            OCRFilterPopup.IsOpen = true;
            txtLicensePlate.Focus();
            // Selecting the existing text makes new typing replace it.
            txtLicensePlate.SelectAll();
            _isPopupStaysOpen = true;
        }

        private void OCRFilterButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_isPopupStaysOpen)
            {
                OpenOCRPopup();
                OnHandleLoadBorderBrush?.Invoke(true, FilterSearchItemType.OCR);
            }
            else
            {
                OCRFilterPopup.IsOpen = false;
                _isPopupStaysOpen = false;
            }
        }

        private void ORCFilter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var ocrViewModel = (OCRSearchViewModel)DataContext;
            // Marks the filter item as active before the popup toggles, exactly as the button
            // click does.
            if (!ocrViewModel.IsOnFilterItem)
            {
                ocrViewModel.IsOnFilterItem = true;
            }
            if (!_isPopupStaysOpen)
            {
                OpenOCRPopup();
                OnHandleLoadBorderBrush?.Invoke(true, FilterSearchItemType.OCR);
            }
            else
            {
                OCRFilterPopup.IsOpen = false;
                _isPopupStaysOpen = false;
            }
        }

        /// <summary>
        /// oldName is not read; the title is taken from the current user with no resource fallback,
        /// and the next OpenOCRPopup applies the fallback again.
        /// </summary>
        public void UpdateORCTitle(string oldName)
        {
            if (DataContext != null)
            {
                var ocrViewModel = (OCRSearchViewModel)DataContext;
                ocrViewModel.OCRTitle = DraroDexFactory.CurrentUser.OCRFilterDisplayName;
            }
        }

        private void OCREventPopup_KeyDown(object sender, KeyEventArgs e)
        {
            OnHandleLoadBorderBrush?.Invoke(false, FilterSearchItemType.OCR);
        }

        private void ColorImageOnly_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var lprSearch = (OCRSearchViewModel)DataContext;
            lprSearch.IsColorImageOnly = !lprSearch.IsColorImageOnly;
        }

        private void OCRFilterPopup_Closed(object sender, EventArgs e)
        {
            OCRFilterPopup.IsOpen = false;
            _isPopupStaysOpen = false;
        }
        public void DrawingRectangleBorder()
        {
            OCRFilterBorder.InvalidateMeasure();
            OCRFilterBorder.InvalidateArrange();
            OCRFilterBorder.InvalidateVisual();
            OCRFilterBorder.UpdateLayout();

            // Also forces a popup layout pass so its Height is current before the offset maths.
            OCRFilterPopup.InvalidateMeasure();
            OCRFilterPopup.InvalidateArrange();
            OCRFilterPopup.InvalidateVisual();
            OCRFilterPopup.UpdateLayout();

            var screenListData = new List<CustomScreen>();
            var currentScreen = Utilities.GetCurrenScreen(ref screenListData);

            var lprSearchControlBorderLocation = Utilities.GetAbsolutePlacement(OCRFilterBorder, true);
            // Centres the popup on the border, e.g. Top 100, MinHeight 40, Height 620: 140 - 310 =
            // -170, clamped to 0 below on a single or primary screen.
            double popupOffset = lprSearchControlBorderLocation.Top + OCRFilterBorder.MinHeight - OCRFilterPopup.Height * 0.5;

            if (popupOffset < 0 && (screenListData.Count == 1 || currentScreen.Primary))
            {
                popupOffset = 0;
            }

            // Divides by DpiScaleY so the height is in the same units as the popup Height.
            var currentScreenHeight = (currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY);
            if (currentScreenHeight < popupOffset + OCRFilterPopup.Height)
            {
                popupOffset = currentScreenHeight - OCRFilterPopup.Height;
            }

            // With the offset at 0, the popup sits at -47 and borderMargin becomes 100 + 47 + 2 =
            // 149.
            OCRFilterPopup.VerticalOffset = popupOffset - 47;

            OCRFilterPopup.HorizontalOffset = lprSearchControlBorderLocation.Right - 1;
            int minusBorderMargin = 2;
            double borderMargin = lprSearchControlBorderLocation.Top - OCRFilterPopup.VerticalOffset + minusBorderMargin;
            BorderCommon.Margin = new Thickness(0, borderMargin, 0, 0);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // The callback is removed only when DataContext is exactly an
                    // OCRSearchViewModel.
                    if (DataContext != null && DataContext.GetType() == typeof(OCRSearchViewModel))
                    {
                        CallBack.OnHandleSupportedCameraTextChangeEvent -= UpdateORCTitle;
                        ((OCRSearchViewModel)DataContext).Dispose();
                        DataContext = null;
                    }
                }

                // After the first call, the flag makes later Dispose calls do nothing.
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
