/*
 * Maps a pair of strings, a feature name and a display state, to a resized image built from the
 * project's bitmap resources. The names cover hair, hats, sleeves, bottoms, masks and vehicle
 * types. The static field creates one shared instance eagerly and GetInstance hands it out. Its
 * constructor converts each bitmap once and stores it in FeatureDict, and GetFeatureImage later
 * scans that table to resolve a key pair. Callers pass null or empty for the enabled image,
 * "disable" for the disabled one and, for vehicle names only, "selected".
 */
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Domain.Models;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class FilterFeatureUtils
    {
        /// <summary>
        /// Assigned during type initialization, so the first use of the class pays for converting
        /// all the bitmaps; any instance built with new converts them again.
        /// </summary>
        private static FilterFeatureUtils _Instance = new FilterFeatureUtils();
        /// <summary>
        /// Each key pairs a feature name (Key1) with a state (Key2): string.Empty for the enabled
        /// image, "disable" for the disabled one, and "selected" on vehicle entries. The public
        /// setter lets callers replace the whole table, which GetFeatureImage then reads.
        /// </summary>
        public Dictionary<FeatureKey, ImageSource> FeatureDict { get; set; }

        /// <summary>
        /// The static field is already assigned when the type is initialized, so the null branch
        /// only runs if _Instance has been cleared.
        /// </summary>
        public static FilterFeatureUtils GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new FilterFeatureUtils();
            }

            return _Instance;
        }

        /// <summary>
        /// Builds the table eagerly: each entry calls BitmapToImageSourceResize at construction
        /// time, not on lookup. Some names share images: "no-hat" reuses the short-hair pictures,
        /// "car" the sedan ones and "motorcycle" the two-wheels ones. For vehicle names the empty
        /// state takes the *_rev bitmap while "disable" takes the plain one.
        /// </summary>
        public FilterFeatureUtils()
        {
            if (this.FeatureDict == null)
                this.FeatureDict = new Dictionary<FeatureKey, ImageSource>
                {
                    { new FeatureKey("long-hair", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.hair_long_type_disable) },
                    { new FeatureKey("long-hair", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.hair_long_type_enable) },

                    { new FeatureKey("short-hair", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.hair_short_type_disable) },
                    { new FeatureKey("short-hair", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.hair_short_type_enable) },

                    { new FeatureKey("hat", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.hair_hat_type_disable) },
                    { new FeatureKey("hat", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.hair_hat_type_enable) },

                    { new FeatureKey("no-hat", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.hair_short_type_disable) },
                    { new FeatureKey("no-hat", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.hair_short_type_enable) },

                    { new FeatureKey("hat", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.hair_hat_type_disable) },
                    { new FeatureKey("hat", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.hair_hat_type_enable) },

                    { new FeatureKey("long-sleeves", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.tops_long_type_disable) },
                    { new FeatureKey("long-sleeves", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.tops_long_type_enable) },

                    { new FeatureKey("short-sleeves", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.tops_short_type_disable) },
                    { new FeatureKey("short-sleeves", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.tops_short_type_enable) },

                    { new FeatureKey("long", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.bottoms_long_type_disable) },
                    { new FeatureKey("long", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.bottoms_long_type_enable) },

                    { new FeatureKey("short", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.bottoms_short_type_disable) },
                    { new FeatureKey("short", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.bottoms_short_type_enable) },

                    { new FeatureKey("have-mask", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.mask_disable) },
                    { new FeatureKey("have-mask", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.mask_enable) },

                    { new FeatureKey("no-mask", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.no_mask_disable) },
                    { new FeatureKey("no-mask", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.no_mask_enable) },

                    { new FeatureKey("sedan", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan_rev) },
                    { new FeatureKey("sedan", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan) },
                    { new FeatureKey("sedan", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan_selected) },

                    { new FeatureKey("car", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan_rev) },
                    { new FeatureKey("car", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan) },
                    { new FeatureKey("car", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_sedan_selected) },

                    { new FeatureKey("van", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_van_rev) },
                    { new FeatureKey("van", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_van) },
                    { new FeatureKey("van", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_van_selected) },

                    { new FeatureKey("suv", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_suv_rev) },
                    { new FeatureKey("suv", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_suv) },
                    { new FeatureKey("suv", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_suv_selected) },

                    { new FeatureKey("truck", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_truck1_rev) },
                    { new FeatureKey("truck", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_truck1) },
                    { new FeatureKey("truck", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_truck_selected) },

                    { new FeatureKey("bus", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_bus_rev) },
                    { new FeatureKey("bus", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_bus) },
                    { new FeatureKey("bus", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_bus_selected) },

                    { new FeatureKey("pickup", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_pickup_rev) },
                    { new FeatureKey("pickup", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_pickup) },
                    { new FeatureKey("pickup", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_pickup_selected) },

                    { new FeatureKey("two-wheels", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels_rev) },
                    { new FeatureKey("two-wheels", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels) },
                    { new FeatureKey("two-wheels", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels_selected) },

                    { new FeatureKey("motorcycle", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels_rev) },
                    { new FeatureKey("motorcycle", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels) },
                    { new FeatureKey("motorcycle", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_twoWheels_selected) },

                    { new FeatureKey("mini-van", string.Empty), BaseViewModel.BitmapToImageSourceResize(Resources.car_minivan_rev) },
                    { new FeatureKey("mini-van", "disable"), BaseViewModel.BitmapToImageSourceResize(Resources.car_minivan) },
                    { new FeatureKey("mini-van", "selected"), BaseViewModel.BitmapToImageSourceResize(Resources.car_minivan_selected) }
                };
        }

        /// <summary>
        /// Scans the entries instead of using a dictionary lookup, so only string equality of Key1
        /// and Key2 decides a match and the first match in enumeration order wins. Example: ("van",
        /// null) becomes ("van", "") and returns the car_van_rev image; ("van", "hover") or an
        /// unknown name returns null, so callers must handle a missing image.
        /// </summary>
        public ImageSource GetFeatureImage(string key1, string key2)
        {
            // Null keys become string.Empty so they match the enabled entries, which store
            // string.Empty as Key2.
            if (key1 == null)
            {
                key1 = string.Empty;
            }

            if (key2 == null)
            {
                key2 = string.Empty;
            }

            ImageSource imgSrc = null;
            foreach (var f in FeatureDict)
            {
                // string.Equals here is ordinal and case-sensitive, so "Van" does not match "van".
                if (f.Key.Key1.Equals(key1) && f.Key.Key2.Equals(key2))
                {
                    return f.Value;
                }
            }

            // Still null at this point, because this line is reached only when no entry matched.
            return imgSrc;
        }
    }
}
