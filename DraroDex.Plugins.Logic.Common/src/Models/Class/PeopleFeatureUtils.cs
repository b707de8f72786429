/*
 * Builds and serves a lookup table of feature icons for people and vehicle attributes. Each entry
 * is keyed by a FeatureKey made of an attribute name and a state string: "disable", empty for the
 * normal look, or, for vehicle types, "selected". Each image is a resource bitmap converted
 * through BaseViewModel.BitmapToImageSourceResize. The table is filled in the constructor, a
 * shared instance is reached through GetInstance, and GetFeatureImage maps a name and state to an
 * image or null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class PeopleFeatureUtils
    {
        /// <summary>
        /// Created during type initialization, so all the images are converted then instead of on
        /// the first lookup.
        /// </summary>
        private static PeopleFeatureUtils _Instance = new PeopleFeatureUtils();
        /// <summary>
        /// The setter is public, so replacing or altering this dictionary changes what every caller
        /// of the shared instance sees.
        /// </summary>
        public Dictionary<FeatureKey, ImageSource> FeatureDict { get; set; }

        /// <summary>
        /// Returns the shared instance, creating it only if the static field is null. The
        /// constructor stays public, so other code can still build separate instances, each with
        /// its own converted copy of every image.
        /// </summary>
        public static PeopleFeatureUtils GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new PeopleFeatureUtils();
            }
            return _Instance;
        }

        public PeopleFeatureUtils()
        {
            // A new instance has no dictionary yet, so this block runs on every construction.
            if (FeatureDict == null)
            {
                FeatureDict = new Dictionary<FeatureKey, ImageSource>();
                // People features get two entries each: the "disable" state and the empty-string
                // state. The empty-string state is what GetFeatureImage returns for a null or
                // empty state.
                FeatureDict.Add(new FeatureKey("long-hair", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_long_type_disable));
                FeatureDict.Add(new FeatureKey("long-hair", string.Empty),Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_long_type_enable));
                FeatureDict.Add(new FeatureKey("short-hair", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_short_type_disable));
                FeatureDict.Add(new FeatureKey("short-hair", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_short_type_enable));

                //人物新增hat/no-hat,和short-hair含义完全一样
                FeatureDict.Add(new FeatureKey("hat", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_hat_type_disable));
                FeatureDict.Add(new FeatureKey("hat", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_hat_type_enable));
                FeatureDict.Add(new FeatureKey("hat", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_hat_type_disable));
                FeatureDict.Add(new FeatureKey("hat", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_hat_type_enable));

                // Lookups for "no-hat" and "short-hair" return images built from the same
                // resources, though each entry is converted separately.
                FeatureDict.Add(new FeatureKey("no-hat", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_short_type_disable));
                FeatureDict.Add(new FeatureKey("no-hat", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.hair_short_type_enable));
                // Sleeve length and lower-garment length use separate names,
                // "long-sleeves"/"short-sleeves" versus "long"/"short", so callers must pass the
                // exact name for the garment they mean.
                FeatureDict.Add(new FeatureKey("long-sleeves", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.tops_long_type_disable));
                FeatureDict.Add(new FeatureKey("long-sleeves", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.tops_long_type_enable));
                FeatureDict.Add(new FeatureKey("short-sleeves", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.tops_short_type_disable));
                FeatureDict.Add(new FeatureKey("short-sleeves", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.tops_short_type_enable));
                FeatureDict.Add(new FeatureKey("long", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.bottoms_long_type_disable));
                FeatureDict.Add(new FeatureKey("long", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.bottoms_long_type_enable));
                FeatureDict.Add(new FeatureKey("short", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.bottoms_short_type_disable));
                FeatureDict.Add(new FeatureKey("short", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.bottoms_short_type_enable));
                // Mask entries follow the same two-state pattern, with its own resource for each
                // state.
                FeatureDict.Add(new FeatureKey("have-mask", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.mask_disable));
                FeatureDict.Add(new FeatureKey("have-mask", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.mask_enable));
                FeatureDict.Add(new FeatureKey("no-mask", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.no_mask_disable));
                FeatureDict.Add(new FeatureKey("no-mask", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.no_mask_enable));

                // Vehicle types have three states: empty maps to the _rev bitmap, "disable" to the
                // plain bitmap and "selected" to the _selected one. For example,
                // GetFeatureImage("van", null) returns the image built from car_van_rev.
                FeatureDict.Add(new FeatureKey("sedan", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan_rev));
                FeatureDict.Add(new FeatureKey("sedan", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan));
                FeatureDict.Add(new FeatureKey("sedan", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan_selected));

                // "car" is an alias of "sedan" built from the same three resources, so either name
                // finds a sedan icon.
                FeatureDict.Add(new FeatureKey("car", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan_rev));
                FeatureDict.Add(new FeatureKey("car", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan));
                FeatureDict.Add(new FeatureKey("car", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_sedan_selected));

                FeatureDict.Add(new FeatureKey("van", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_van_rev));
                FeatureDict.Add(new FeatureKey("van", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_van));
                FeatureDict.Add(new FeatureKey("van", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_van_selected));

                FeatureDict.Add(new FeatureKey("suv", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_suv_rev));
                FeatureDict.Add(new FeatureKey("suv", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_suv));
                FeatureDict.Add(new FeatureKey("suv", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_suv_selected));

                // The truck's selected image comes from car_truck_selected, while its other two
                // states use the car_truck1 resources.
                FeatureDict.Add(new FeatureKey("truck", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_truck1_rev));
                FeatureDict.Add(new FeatureKey("truck", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_truck1));
                FeatureDict.Add(new FeatureKey("truck", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_truck_selected));

                FeatureDict.Add(new FeatureKey("bus", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_bus_rev));
                FeatureDict.Add(new FeatureKey("bus", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_bus));
                FeatureDict.Add(new FeatureKey("bus", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_bus_selected));

                FeatureDict.Add(new FeatureKey("pickup", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_pickup_rev));
                FeatureDict.Add(new FeatureKey("pickup", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_pickup));
                FeatureDict.Add(new FeatureKey("pickup", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_pickup_selected));

                FeatureDict.Add(new FeatureKey("two-wheels", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels_rev));
                FeatureDict.Add(new FeatureKey("two-wheels", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels));
                FeatureDict.Add(new FeatureKey("two-wheels", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels_selected));

                // "motorcycle" mirrors "two-wheels" with the same three resources.
                FeatureDict.Add(new FeatureKey("motorcycle", string.Empty), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels_rev));
                FeatureDict.Add(new FeatureKey("motorcycle", "disable"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels));
                FeatureDict.Add(new FeatureKey("motorcycle", "selected"), Domain.Models.BaseViewModel.BitmapToImageSourceResize(Properties.Resources.car_twoWheels_selected));
            }
        }

        /// <summary>
        /// Returns the image for an attribute name and state, or null when no entry matches.
        /// </summary>
        public ImageSource GetFeatureImage(string key1, string key2)
        {
            // Null arguments become empty strings, so a null state selects the normal-look entry.
            // A null name matches nothing, because every name in the table is a non-empty literal.
            if (key1 == null)
            {
                key1 = string.Empty;
            }
            if (key2 == null)
            {
                key2 = string.Empty;
            }

            ImageSource returnLineColor = null;
            // Scans every entry instead of indexing the dictionary, so a match depends only on
            // Equals of the two key parts, not on how FeatureKey hashes. Each lookup costs time in
            // proportion to the table size and returns the first match in enumeration order.
            foreach (KeyValuePair<FeatureKey, ImageSource> pair in FeatureDict)
            {
                if (pair.Key.Key1.Equals(key1) && pair.Key.Key2.Equals(key2))
                {
                    return pair.Value;
                }
            }

            // Reached only when nothing matched, so callers must handle a null icon.
            return returnLineColor;
        }
    }
}
