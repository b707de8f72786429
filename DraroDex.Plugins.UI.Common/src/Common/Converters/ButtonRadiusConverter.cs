/*
 * Maps a button's identifying string to a CornerRadius, so each named button gets only the corners
 * its layout calls for rounded. Convert holds all the logic and reads only the bound value; the
 * parameter, target type and culture are ignored. ConvertBack never writes anything back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class ButtonRadiusConverter : IValueConverter
    {

        /// <summary>
        /// The bound value must itself be a string; any other type, including null, skips the
        /// switch and ends with square corners. CornerRadius arguments run top-left, top-right,
        /// bottom-right, bottom-left.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string typeString)
            {
                // Matching is exact and case-sensitive, so a name that differs in case or spacing
                // falls through to the square default.
                switch (typeString)
                {

                    // Rounds both bottom corners at 5 and leaves the top corners square.
                    case "OKButtonMessageBox":
                    case "ExportButton":
                        {                           
                            return new CornerRadius(0, 0, 5, 5);
                        }
                    // Rounds only the bottom-left corner; the 8-unit case that follows does the
                    // same with a larger radius.
                    case "YesButtonMessageBox":
                    case "CancelButtonPreferenceWindow":
                        {
                            return new CornerRadius(0, 0, 0, 5);
                        }
                    case "ClearButtonLiveEventTab":
                    case "ClearButtonPastEventTab":
                        {
                            return new CornerRadius(0, 0, 0, 8);
                        }
                    // Mirror of the bottom-left case: only the bottom-right corner is rounded at
                    // 5.
                    case "NoButtonMessageBox":
                    case "SaveButtonPreferenceWindow":
                        {                          
                            return new CornerRadius(0, 0, 5, 0);
                        }
                    // All four corners are rounded equally at 5.
                    case "CancelButtonPeopleWatchlist":
                    case "CancelButtonVehicleWatchlist":
                    case "SaveButtonPeopleWatchlist":
                    case "SaveButtonVehicleWatchlist":
                    case "UploadFilePhotoButton":
                    case "SaveButtonLPRWatchlist":
                        {
                            return new CornerRadius(5);
                        }
                    case "DetectButtonPhotoFilter":
                        {
                            return new CornerRadius(3);
                        }
                    // Gives the same square radius as the default, but as an explicit case.
                    case "ClearButtonLPRPopup":
                        {
                            return new CornerRadius(0, 0, 0, 0);
                        }
                    case "ApplyButtonLPRPopup":
                        {
                            return new CornerRadius(0, 0, 5, 0);
                        }
                    case "ClearButtonPeoplePopup":
                    case "ClearButtonVehiclePopup":
                    case "ClearButtonPhotoFilter":
                        {
                            return new CornerRadius(0, 0, 5, 0);
                        }
                    case "YesButtonMessageBoxNew":
                        {
                            return new CornerRadius(0, 0, 5, 0);
                        }
                    case "NoButtonMessageBoxNew":
                        {
                            return new CornerRadius(0, 0, 0, 5);
                        }
                    case "ApplyButtonPhotoFilter":
                        {
                            return new CornerRadius(0, 0, 8, 0);
                        }
                }
            }
            // Reached for unknown names and for non-string values, giving square corners.
            return new CornerRadius(0, 0, 0, 0);
        }

        /// <summary>
        /// Binding.DoNothing tells WPF to leave the source unchanged, so a two-way binding never
        /// pushes a radius back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

}
