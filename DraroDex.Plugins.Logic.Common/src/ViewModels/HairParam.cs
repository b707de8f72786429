/*
 * Holds the hair filter choices, two hair types and five colours, and turns the user's picks into
 * filter entries. The constructor sets both similarity values to 1 and builds each list. It tags
 * each item as Style or Color and subscribes three handlers on it. When a pick changes,
 * ItemSummarySelectionChanged refreshes the type icons and rebuilds FilterDataItemList with types,
 * then colours, then an optional exclude flag, before calling DataItemSelectionChanged. In
 * people-watchlist mode, PeopleWatchlistItemSelectionChanged reports the first picked type and
 * colour and the exclude state. SelectionOnlyItem unselects the current style pick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class HairParam : FeatureParams
    {

        #region "properties"

        private ObservableCollection<HairTypeItem> _HairTypeList;
        private ObservableCollection<HairColorItem> _HairColorList;
        private double _HairTypesimilarity;
        private double _HairColorSimilarity;


        /// <summary>
        /// JsonIgnore keeps both item collections out of Newtonsoft.Json output.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<HairTypeItem> HairTypeList
        {
            get
            {
                return _HairTypeList;
            }
            set
            {
                _HairTypeList = value;
                OnPropertyChanged("HairTypeList");
            }
        }

        [JsonIgnore]
        public ObservableCollection<HairColorItem> HairColorList
        {
            get
            {
                return _HairColorList;
            }
            set
            {
                _HairColorList = value;
                OnPropertyChanged("HairColorList");
            }
        }

        public double HairTypeSimilarity
        {
            get
            {
                return _HairTypesimilarity;
            }
            set
            {
                _HairTypesimilarity = value;
                // Setting the type similarity also sets the colour similarity through its
                // property, so the colour value follows it: setting 0.8 here leaves both at 0.8.
                // Setting the colour similarity alone leaves the type value unchanged.
                HairColorSimilarity = value;
                OnPropertyChanged("HairTypeSimilarity");
            }
        }

        public double HairColorSimilarity
        {
            get
            {
                return _HairColorSimilarity;
            }
            set
            {
                _HairColorSimilarity = value;
                OnPropertyChanged("HairColorSimilarity");
            }
        }

        /// <summary>
        /// Set selected item list
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }

        #endregion


        #region "Constructor"

        public HairParam()
        {
            // The backing fields are set directly, so no change notification fires while the
            // object is being built.
            _HairTypesimilarity = 1;
            _HairColorSimilarity = 1;

            GetHairTypeList();
            GetHairColorList();

            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        #endregion

        private void GetHairTypeList()
        {
            // Any exception is logged with its message and this method's name and then swallowed.
            // A failure while building leaves the list null, and a failure while subscribing
            // leaves the items after it unwired.
            try
            {
                if (_HairTypeList == null)
                {
                    // Both types start unselected, and each shows the "disable" variant of its
                    // icon until it is picked.
                    _HairTypeList = new ObservableCollection<HairTypeItem>
                    {
                        new HairTypeItem
                        {
                            IsSelect = false,
                            DisplayStr = Resources.LongUpper,
                            HairType = "long-hair", 
                            ValueRequest = "long-hair", 
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("long-hair", "disable"),
                            ToolTipText = Resources.LongHair
                        },
                        new HairTypeItem
                        {
                            IsSelect = false,
                            DisplayStr = Resources.ShortUpper,
                            HairType = "short-hair", 
                            ValueRequest = "short-hair",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("short-hair", "disable"),
                            ToolTipText = Resources.ShortHair
                        }
                    };
                }

                foreach (HairTypeItem item in _HairTypeList)
                {
                    // The Style tag is what SelectionOnlyItem switches on to find which list to
                    // unselect from.
                    item.ItemType = Constants.FeatureItemType.Style;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void GetHairColorList()
        {
            try
            {
                if (_HairColorList == null)
                {
                    // Each colour carries a hex swatch, and its request value is the name of a
                    // ColorValue enum member.
                    _HairColorList = new ObservableCollection<HairColorItem>
                    {
                        new HairColorItem
                        {
                            IsSelect = false,
                            HairColor = "#000000",
                            DisplayStr = Resources.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(), 
                            ToolTipText = Resources.Black
                        },
                        new HairColorItem
                        {
                            IsSelect = false,
                            HairColor = "#808080",
                            DisplayStr = Resources.Gray,
                            ValueRequest = Constants.ColorValue.gray.ToString(),
                            ToolTipText = Resources.Gray
                        },
                        new HairColorItem
                        {
                            IsSelect = false,
                            HairColor = "#FEFEFE", 
                            DisplayStr = Resources.White, 
                            ValueRequest = Constants.ColorValue.white.ToString(), 
                            ToolTipText = Resources.White
                        },
                        new HairColorItem
                        {
                            IsSelect = false,
                            HairColor = "#81481F",
                            DisplayStr = Resources.Brown, 
                            ValueRequest = Constants.ColorValue.brown.ToString(), 
                            ToolTipText = Resources.Brown
                        },
                        new HairColorItem
                        {
                            IsSelect = false,
                            HairColor = "#E18C0B", 
                            DisplayStr = Resources.Gold, 
                            ValueRequest = Constants.ColorValue.gold.ToString(), 
                            ToolTipText = Resources.Gold
                        }
                    };
                }

                foreach (HairColorItem item in _HairColorList)
                {
                    // Colour items are tagged Color, and SelectionOnlyItem has no Color case, so
                    // picking a colour unselects nothing there.
                    item.ItemType = Constants.FeatureItemType.Color;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// on triggerd number selection changed
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            if (_HairTypeList != null)
            {
                foreach (HairTypeItem item in _HairTypeList)
                {
                    // Picked types get the icon fetched with an empty variant, and the others get
                    // the "disable" variant.
                    item.DisplayIcon = item.IsSelect.Value ? PeopleFeatureUtils.GetInstance().GetFeatureImage(item.HairType, string.Empty) : PeopleFeatureUtils.GetInstance().GetFeatureImage(item.HairType, "disable");
                }
            }

            // Entries are rebuilt in a fixed order: picked types, then picked colours, then the
            // exclude entry, all under the Hair category.
            FilterDataItemList.Clear();
            
            //1) types
            if (_HairTypeList.Any(a => a.IsSelect.Value))
            {
                foreach (HairTypeItem item in _HairTypeList)
                {
                    if (!item.IsSelect.Value) { continue; }

                    FilterDataItemList.Add(new FilterDataItem() { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, Category = Constants.FeatureCategory.Hair });
                }
            }

            //2) colors
            if (_HairColorList.Any(a => a.IsSelect.Value))
            {
                foreach (HairColorItem item in _HairColorList)
                {
                    if (!item.IsSelect.Value) { continue; }

                    FilterDataItemList.Add(new FilterDataItem() { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, Category = Constants.FeatureCategory.Hair });
                }
            }

            // Only explicit true counts. With one colour picked, similarity is enabled; with two,
            // it is disabled.
            int nchooseNum = HairColorList.Where(x => x.IsSelect.HasValue && x.IsSelect.Value).Count();
            IsEnabledSimilar = nchooseNum == 1;

            // With all five colours picked, excluding them would leave no colour. So IsExcluded is
            // cleared, but only when IsFlagNotChangeExcluded allows it, and the exclude option is
            // disabled.
            if (nchooseNum == HairColorList.Count && IsExcluded && IsFlagNotChangeExcluded)
                IsExcluded = false;

            IsEnabledExcluded = (nchooseNum == HairColorList.Count) ? false : true;

            // An extra entry with ValueText "yes" marks that the picked colours are to be
            // excluded.
            if (IsExcluded)
            {
                FilterDataItemList.Add(new FilterDataItem() { DisplayText = Resources.ExcludeSelectedColor, ValueText = "yes", Category = Constants.FeatureCategory.Hair });
            }

            // With no type, no colour and no exclusion, one entry with an empty ValueText is
            // added, so at least one Hair entry is always passed on.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem() { ValueText = string.Empty, Category = Constants.FeatureCategory.Hair });
            }

            DataItemSelectionChanged(FilterDataItemList);
        }

        //ProcessPeoplewatchlistCommand
        public override void PeopleWatchlistItemSelectionChanged()
        {
            // Both values are reset first, so a group with nothing picked reports an empty string
            // rather than a stale value.
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;

            //type
            HairTypeItem itemtype = HairTypeList.FirstOrDefault(a => a.IsSelect.Value);
            if (itemtype != null)
            {
                ItemChanged = itemtype.ValueRequest;
            }

            //color
            HairColorItem itemcolor = HairColorList.FirstOrDefault(a => a.IsSelect.Value);
            if (itemcolor != null)
            {
                ItemColorChanged = itemcolor.ValueRequest;
            }

            // The exclude state is sent as the text "yes" or "no" and is always set before the
            // base call.
            ColorExcludedValue = "no";
            if (IsExcluded)
            {
                ColorExcludedValue = "yes";
            }

            base.PeopleWatchlistItemSelectionChanged();
        }

        //if one people watchlist item checked
        //we need uncheck other item;
        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:

                    // Only Style changes are handled here; any other feature type falls through
                    // with no change.
                    switch (featureItemType)
                    {
                        case Constants.FeatureItemType.Style:

                            //style
                            HairTypeItem itemstyle = HairTypeList.FirstOrDefault(a => a.IsSelect.Value);
                            if (itemstyle != null)
                            {
                                // The flag is true only for the toggle that turns the first picked
                                // style off, and is reset right after.
                                itemstyle.IsFlagNotRaiseChange = true;
                                itemstyle.IsSelect = !itemstyle.IsSelect;
                                itemstyle.IsFlagNotRaiseChange = false;
                            }

                            break;
                    }

                    break;
            }
        }

    }
}
