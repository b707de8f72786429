using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Class definition hold general properties and methods for "Header Tab To Horizontal Alignment" converter
    /// </summary>
    public class HeaderTabToHorizontalAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Provide conversion for tab to a horizontal alignment
        /// </summary>
        /// <param name="value">Tab name</param>
        /// <param name="targetType">Parameter is not used.</param>
        /// <param name="parameter">Parameter is not used.</param>
        /// <param name="culture">Parameter is not used.</param>
        /// <returns>Converted tab name to and horizontal alignment.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only string values are matched; any other value, including null, falls through to
            // left alignment.
            if (value is string)
            {
                // The OCR tab title follows the current user's filter display name when a user is
                // set, otherwise the resource title, so the comparison below tracks whichever
                // title the tab shows.
                string ocrTabTitle = DraroDexFactory.CurrentUser != null ? DraroDexFactory.CurrentUser.OCRFilterDisplayName : Resources.OCRTitle;
                // Comparisons are exact and case-sensitive against resource strings, so a renamed
                // or localized title changes the alignment.
                if (System.Convert.ToString(value) == Resources.PeopleWatchlistsTabTitle)
                {
                    return HorizontalAlignment.Right;
                }
                else if (System.Convert.ToString(value) == Resources.FaceWatchlistsTabTitle || System.Convert.ToString(value) == Resources.VehicleWatchlistsTabTitle || System.Convert.ToString(value) == Resources.LPRTitle || System.Convert.ToString(value) == ocrTabTitle || System.Convert.ToString(value) == Resources.ContainerTitle)
                {
                    return HorizontalAlignment.Center;
                }
            }

            // Every tab title not listed above, and any non-string value, aligns left.
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">Not implemented.</param>
        /// <param name="targetType">Not implemented.</param>
        /// <param name="parameter">Not implemented.</param>
        /// <param name="culture">Not implemented.</param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
