/*
 * Computes a tab header margin in the analysis workspace from the selected tab index and the tab's
 * tag string. The spacing also depends on Utilities.IsShowMapInfo, which is read at each
 * conversion, and any combination not handled below gets a zero margin.
 */
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    public class AnalysisIndexToMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values are required: the first must be a boxed int and the second a string, or
            // the result is a zero Thickness.
            if (values != null && values.Count() > 1 &&
                    values[0] is int && values[1] is string)
            {
                // Enum members are cast to int so they can match the boxed index; any other index
                // gets the zero margin.
                switch (values[0])
                {
                    case (int)AnalysisWorkspaceTabIndex.VDA:
                        {
                            if (values[1].ToString().Equals("MapcontainerTabTag") || values[1].ToString().Equals("DetectedInfoTabTag"))
                            {
                                return new Thickness(0, 0, 2, 0);
                            }

                            break;
                        }
                    // For example, with the Zoom index, the tag DetectedInfoTabTag and map info
                    // shown, the result is Thickness(2, 0, 2, 0), which is two units on the left
                    // and two on the right.
                    case (int)AnalysisWorkspaceTabIndex.Zoom:
                        {
                            if (values[1].ToString().Equals("DetectedInfoTabTag") && Utilities.IsShowMapInfo)
                            {
                                return new Thickness(2, 0, 2, 0);
                            }

                            if (values[1].ToString().Equals("DetectedInfoTabTag") && !Utilities.IsShowMapInfo)
                            {
                                return new Thickness(0, 0, 2, 0);
                            }

                            break;
                        }
                    // Here CameraInfoTabTag gets a left margin of 2 when map info is shown and
                    // none otherwise, while DetectedInfoTabTag moves its 2 units from the left
                    // side to the right.
                    case (int)AnalysisWorkspaceTabIndex.Addition:
                        {
                            if (Utilities.IsShowMapInfo)
                            {
                                if (values[1].ToString().Equals("DetectedInfoTabTag") || values[1].ToString().Equals("CameraInfoTabTag"))
                                {
                                    return new Thickness(2, 0, 0, 0);
                                }
                            }
                            else
                            {
                                if (values[1].ToString().Equals("DetectedInfoTabTag"))
                                {
                                    return new Thickness(0, 0, 2, 0);
                                }
                                if (values[1].ToString().Equals("CameraInfoTabTag"))
                                {
                                    return new Thickness(0, 0, 0, 0);
                                }
                            }
                            break;
                        }
                }
            }
            return new Thickness(0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return (object[])Binding.DoNothing;
        }
    }
}
