/*
 * Picks the icon image for an item from two bound values: its SystemType and a subtype title. Most
 * types map straight to one icon resource, while AIVMD, AIVMDObject and Audio also check the
 * subtype text to choose among several icons. Each chosen bitmap resource is turned into an image
 * source through BaseViewModel.BitmapToImageSource, and the method returns null when no icon is
 * chosen. Converting back is not supported.
 */
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Linq;

namespace DraroDex.Plugins.UI.Common.Common.Converters
{
    /// <summary>
    /// Class definition hold general properties and methods for "Icon Update Change" converter
    /// </summary>
    public class IconUpdateChangeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects values[0] to be a SystemType and values[1] to be the subtype title. Returns null
        /// when fewer than two values arrive, when the type has no case, or when a subtype-driven
        /// type gets a title it does not recognise.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() > 1)
            {
                // If the first value is null or is not a boxed SystemType, this unboxing cast
                // throws instead of falling back to null.
                SystemType systemType = (SystemType)values[0];
                // A null subtype becomes an empty string, so the Equals calls below never run on
                // null.
                string subType = values[1] != null ? values[1].ToString() : string.Empty;

                switch (systemType)
                {
                    case SystemType.People:
                        return BaseViewModel.BitmapToImageSource(Resources.PeopleIcon);

                    case SystemType.Vehicle:
                        return BaseViewModel.BitmapToImageSource(Resources.VehicleIcon);

                    case SystemType.LPR:
                        return BaseViewModel.BitmapToImageSource(Resources.LPRIcon);

                    case SystemType.OCR:
                        return BaseViewModel.BitmapToImageSource(Resources.OCRIcon);

                    case SystemType.Container:
                        return BaseViewModel.BitmapToImageSource(Resources.ContainerIcon);

                    case SystemType.Anomaly:
                        return BaseViewModel.BitmapToImageSource(Resources.AnomalyIcon);

                    case SystemType.CustomIndication:
                        return BaseViewModel.BitmapToImageSource(Resources.CustomIcon);

                    // Subtype titles are compared with string.Equals, which is ordinal and
                    // case-sensitive, so the bound text must match the resource title exactly. An
                    // unmatched title breaks out of the switch and yields null.
                    case SystemType.AIVMD:
                        if (subType.Equals(Resources.AIVMDIntruderDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.IntruderIcon);
                        }
                        else if (subType.Equals(Resources.AIVMDLoiteringDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.LoiteringIcon);
                        }
                        else if (subType.Equals(Resources.AIVMDCrossLineDetecitonTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.CrossLineIcon);
                        }
                        else if (subType.Equals(Resources.AIVMDDirectionDectectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.DirectionIcon);
                        }
                        break;

                    // Human and vehicle objects reuse the same PeopleIcon and VehicleIcon as the
                    // People and Vehicle types above, so both paths show identical images.
                    case SystemType.AIVMDObject:
                        if (subType.Equals(Resources.AIVMDHumanDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.PeopleIcon);
                        }
                        else if (subType.Equals(Resources.AIVMDVehicleDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.VehicleIcon);
                        }
                        else if (subType.Equals(Resources.AIVMDBicycleDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.BicycleIcon);
                        }
                        break;

                    case SystemType.OnSiteLearning:
                        return BaseViewModel.BitmapToImageSource(Resources.OnSiteLearningIcon);

                    // Audio works like AIVMD: one of five sound titles picks its icon, and any
                    // other title gives null.
                    case SystemType.Audio:
                        if (subType.Equals(Resources.SoundGunShotTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.GunShotIcon);
                        }
                        else if (subType.Equals(Resources.SoundVehicleHornTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.VehicleHornIcon);
                        }
                        else if (subType.Equals(Resources.SoundGlassBreakTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.GlassBreakIcon);
                        }
                        else if (subType.Equals(Resources.SoundYellTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.YellIcon);
                        }
                        else if (subType.Equals(Resources.SoundAudioDetectionTitle))
                        {
                            return BaseViewModel.BitmapToImageSource(Resources.AudioIcon);
                        }
                        break;

                    // Both advanced types fall through to one shared case and get the same
                    // free-text icon.
                    case SystemType.VehicleAdvance:
                    case SystemType.PeopleAdvance:
                        return BaseViewModel.BitmapToImageSource(Resources.FreeTextIcon_Dark);

                    default:
                        break;
                }
            }

            // Every path that chose no icon ends here, and the bound image then receives null.
            return null;
        }

        /// <summary>
        /// The binding is one-way, so the image is never turned back into a SystemType and subtype.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
