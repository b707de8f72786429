/*
 * Holds the bag filter choices for a feature search: a two-entry list for bag presence and a
 * ten-entry list for bag colour. Every item is wired back to this object's three selection
 * handlers. When a selection changes, ItemSummarySelectionChanged rebuilds FilterDataItemList from
 * the current choices, applies the exclude and include-similar options, and passes the list to
 * DataItemSelectionChanged. Selecting a colour loads its similar colours from the inherited
 * similarColor table, and include-similar marks those colours with a null IsSelect as a third
 * state. The watchlist path records the first selected bag and colour before deferring to the base
 * class, and Dispose unhooks and disposes every item.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class BagParam : FeatureParams
    {
        private ObservableCollection<BagItem> _BagList;
        private ObservableCollection<BagColorItem> _BagColorList;
        private double _BagColorSimilarity;

        /// <summary>
        /// Both item lists are left out of Newtonsoft.Json serialization, so an instance built by
        /// the serializer gets its lists from the parameterless constructor rather than from JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<BagItem> BagList
        {
            get { return _BagList; }
            set
            {
                _BagList = value;
                OnPropertyChanged(nameof(BagList));
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<BagColorItem> BagColorList
        {
            get { return _BagColorList; }
            set
            {
                _BagColorList = value;
                OnPropertyChanged(nameof(BagColorList));
            }
        }

        /// <summary>
        /// Unlike the two lists, this value has no JsonIgnore and is serialized. The constructor
        /// starts it at 1.0, like the inherited Similarity.
        /// </summary>
        public double BagColorSimilarity
        {
            get { return _BagColorSimilarity; }
            set
            {
                _BagColorSimilarity = value;
                OnPropertyChanged(nameof(BagColorSimilarity));
            }
        }

        /// <summary>
        /// Output of ItemSummarySelectionChanged, which clears and refills it on every call. The
        /// constructor guarantees it is non-null before the first selection event arrives.
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }

        public BagParam()
        {
            Similarity = 1.0;
            _BagColorSimilarity = 1.0;
           
            // Default presence options: Bag sends "yes" and NoBag sends "none", and both start
            // unselected.
            if (_BagList == null)
            {
                _BagList = new ObservableCollection<BagItem>()
                {
                    new BagItem()
                    {
                        IsSelect = false,
                        DisplayStr = Resources.Bag,
                        ValueRequest = "yes",
                    },
                    new BagItem()
                    {
                        IsSelect = false,
                        DisplayStr = Resources.NoBag,
                        ValueRequest = "none",
                    }
                };
            }

            // Each bag item reports changes through three events: the summary rebuild, the
            // other-item event handled by SelectionOnlyItem, and the watchlist change.
            // RemoveHandlerBagParam detaches the same three handlers.
            foreach (var itemBag in _BagList)
            {
                itemBag.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                itemBag.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                itemBag.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
            }

            InitBagColorList();
            // ItemSummarySelectionChanged calls Clear on this list without a null check, so it
            // must exist before any item raises a change.
            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        /// <summary>
        /// Builds the colour list if it is absent, then tags and wires every colour item, including
        /// any list that was already present.
        /// </summary>
        private void InitBagColorList()
        {
            try
            {
                if (_BagColorList == null)
                {
                    // Each colour pairs a hex swatch string in BagColor with a localized label,
                    // which is used as both DisplayStr and ToolTipText. Its ValueRequest is the
                    // enum member name from ToString, for example "black". That lower-case value
                    // is what GetSimilarColors looks up and what the similar-colour pass compares
                    // against.
                    _BagColorList = new ObservableCollection<BagColorItem>()
                    {
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#000000",
                            DisplayStr =Resources.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(),
                            ToolTipText = Resources.Black
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#FEFEFE",
                            DisplayStr =Resources.White,
                            ValueRequest = Constants.ColorValue.white.ToString(),
                            ToolTipText = Resources.White
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#81481F",
                            DisplayStr =Resources.Brown,
                            ValueRequest = Constants.ColorValue.brown.ToString(),
                            ToolTipText = Resources.Brown
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#EA5428",
                            DisplayStr =Resources.Orange,
                            ValueRequest = Constants.ColorValue.orange.ToString(),
                            ToolTipText = Resources.Orange
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#FEFE54",
                            DisplayStr =Resources.Yellow,
                            ValueRequest = Constants.ColorValue.yellow.ToString(),
                            ToolTipText = Resources.Yellow
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#377E22",
                            DisplayStr =Resources.Green,
                            ValueRequest = Constants.ColorValue.green.ToString(),
                            ToolTipText = Resources.Green
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#0000F4",
                            DisplayStr =Resources.Blue,
                            ValueRequest = Constants.ColorValue.blue.ToString(),
                            ToolTipText = Resources.Blue
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#9400D3",
                            DisplayStr =Resources.Purple,
                            ValueRequest = Constants.ColorValue.purple.ToString(),
                            ToolTipText = Resources.Purple
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#FF69B4",
                            DisplayStr =Resources.Pink,
                            ValueRequest = Constants.ColorValue.pink.ToString(),
                            ToolTipText = Resources.Pink
                        },
                        new BagColorItem()
                        {
                            IsSelect = false,
                            BagColor = "#D00404",
                            DisplayStr =Resources.Red,
                            ValueRequest = Constants.ColorValue.red.ToString(),
                            ToolTipText = Resources.Red
                        },
                    };
                }

                foreach (var itemColor in _BagColorList)
                {
                    // Only colour items are tagged as Color here; bag items keep the ItemType that
                    // BagItem gives them.
                    itemColor.ItemType = Constants.FeatureItemType.Color;
                    itemColor.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    itemColor.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    itemColor.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with this method's name and swallowed, so the
                // constructor carries on with whatever list state was reached.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made at construction: unhooks the three handlers, disposes
        /// each item, empties the list, and nulls it through the property setter, which raises
        /// PropertyChanged.
        /// </summary>
        private void RemoveHandlerBagParam()
        {
            if (BagList != null)
            {
                foreach (var item in BagList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                BagList.Clear();
                BagList = null;
            }

            // The null test reads the field while the loop reads the property; both refer to the
            // same collection.
            if (_BagColorList != null)
            {
                foreach (var item in BagColorList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                BagColorList.Clear();
                BagColorList = null;
            }
        }

        public override void ItemSummarySelectionChanged()
        {
            // Clearing first makes the list reflect only the current selection state, never
            // entries left from the previous call.
            FilterDataItemList.Clear();

            BagColorItem bagColorItemSelected;
           

            // Each selected presence option becomes one entry in the Bag category. Selecting both
            // Bag and NoBag yields two entries.
            if (_BagList != null && _BagList.Any(a => a.IsSelect.Value))
            {
                foreach (var item in _BagList)
                {
                    if (item.IsSelect.Value)

                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Bag
                        });
                }
            }

            // This pass runs only when at least one colour is fully selected (true). Selected
            // colours get their similar colours loaded and a plain entry. Colours left null by an
            // earlier similar-colour pass are re-added with IncludeSimilarColor set.
            if (_BagColorList != null && _BagColorList.Any(a => a.IsSelect.HasValue && a.IsSelect.Value))
            {
                foreach (var item in _BagColorList)
                {
                    if (item.IsSelect.HasValue && item.IsSelect.Value)
                    {
                        GetSimilarColors(item);
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Bag
                        });
                    }
                    else
                    {
                        if (item.IsSelect.HasValue == false)
                        {
                            FilterDataItemList.Add(new FilterDataItem()
                            {
                                DisplayText = item.DisplayStr,
                                ValueText = item.ValueRequest,
                                Category = Constants.FeatureCategory.Bag,
                                IncludeSimilarColor = true
                            });
                        }
                    }
                }
            }

            // The exclude option is sent as an extra Bag entry with ValueText "yes" and the
            // localized exclude label.
            if (IsExcluded)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    DisplayText = Resources.ExcludeSelectedColor,
                    ValueText = "yes",
                    Category = Constants.FeatureCategory.Bag
                });
            }

            // When nothing at all is chosen, a placeholder with an empty ValueText and no
            // DisplayText is sent. The removal loops below only search the list when its first
            // entry has a non-null DisplayText.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = string.Empty,
                    Category = Constants.FeatureCategory.Bag
                });
            }

            // Starts as a fresh item so the BagSimilarColors check below has an object to read
            // even when no colour matches Utilities.CurrentTagBag.
            bagColorItemSelected = new BagColorItem();

            if (IsIncludedSimilar)
            {
                var countSelect = BagColorList.Count(a => a.IsSelect.HasValue && a.IsSelect.Value);

                // With at least one colour selected, only the colour whose ValueRequest equals
                // Utilities.CurrentTagBag survives. For example, with black and red selected and
                // CurrentTagBag "red", black is deselected and its entry is removed, while red is
                // kept and recorded as ColorIncludedValue.
                if (countSelect > 0)
                {
                    // IsResetColor is raised for the duration of the resets in every branch and
                    // lowered again afterwards.
                    Utilities.IsResetColor = true;
                    foreach (var item in BagColorList)
                    {
                        if (!item.ValueRequest.Equals(Utilities.CurrentTagBag))
                        {
                            // Only the first entry whose ValueText matches is removed; a duplicate
                            // would remain.
                            var itemFilterData = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemFilterData != null)
                            {
                                FilterDataItemList.Remove(itemFilterData);
                            }
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            bagColorItemSelected = item;
                            ColorIncludedValue = item.ValueRequest;
                        }
                    }

                    // Every similar-colour name that matches a list item, other than the kept
                    // colour itself, sets that item to the null third state with
                    // IsSelectSimilarColor and adds an IncludeSimilarColor entry. For example, a
                    // similar name "Pink" is lower-cased to "pink" and matches the pink item.
                    if (bagColorItemSelected.BagSimilarColors != null &&
                        bagColorItemSelected.BagSimilarColors.Count > 0)
                    {
                        foreach (var color in bagColorItemSelected.BagSimilarColors)
                        {
                            foreach (var itemColor in BagColorList)
                            {
                                // The similar colour name is lower-cased before comparing, both
                                // here and when compared to CurrentTagBag below.
                                if (itemColor.ValueRequest.Equals(color.ToLower()))
                                {
                                    if (!color.ToLower().Equals(Utilities.CurrentTagBag))
                                    {
                                        itemColor.IsSelect = null;
                                        itemColor.IsSelectSimilarColor = true;

                                        FilterDataItemList.Add(new FilterDataItem()
                                        {
                                            DisplayText = itemColor.DisplayStr,
                                            ValueText = itemColor.ValueRequest,
                                            Category = Constants.FeatureCategory.Bag,
                                            IncludeSimilarColor = true
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Utilities.IsResetColor = true;
                    foreach (var item in BagColorList)
                    {
                        // No colour is fully selected here. Every null or true colour is reset to
                        // false and its entry is removed. The null test comes first, so Value is
                        // never read on a null.
                        if (item.IsSelect == null || item.IsSelect.Value)
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            if (FilterDataItemList != null && FilterDataItemList.Count > 0 &&
                                FilterDataItemList.FirstOrDefault().DisplayText != null)
                            {
                                var itemFilterData =
                                    FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (itemFilterData != null)
                                {
                                    FilterDataItemList.Remove(itemFilterData);
                                }
                            }
                        }
                    }
                }

                Utilities.IsResetColor = false;
            }
            else
            {
                Utilities.IsResetColor = true;
                // With include-similar off, only the null similar-colour marks are cleared and
                // their entries removed. Fully selected colours are left as they are.
                foreach (var item in BagColorList)
                {
                    if (item.IsSelect.HasValue == false)
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;
                        if (FilterDataItemList != null && FilterDataItemList.Count > 0 &&
                            FilterDataItemList.FirstOrDefault() != null &&
                            FilterDataItemList.FirstOrDefault().DisplayText != null)
                        {
                            var itemFilterData =
                                FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemFilterData != null)
                            {
                                FilterDataItemList.Remove(itemFilterData);
                            }
                        }
                    }
                }

                Utilities.IsResetColor = false;
            }

            // Similar-colour inclusion is enabled only when exactly one colour is fully selected:
            // two selected gives false, and null marks are not counted. The rebuilt list is then
            // handed on through DataItemSelectionChanged.
            var count = BagColorList.Count(a => a.IsSelect.HasValue && a.IsSelect.Value);
            IsEnabledSimilar = count == 1;
            DataItemSelectionChanged(FilterDataItemList);
        }

        private void GetSimilarColors(BagColorItem bagColorItem)
        {
            // The lookup uses the lower-cased ValueRequest. When the key is missing or maps to
            // null, the item's existing BagSimilarColors is left untouched.
            if (similarColor.ContainsKey(bagColorItem.ValueRequest.ToLower()) &&
                similarColor[bagColorItem.ValueRequest.ToLower()] != null)
            {
                bagColorItem.BagSimilarColors = similarColor[bagColorItem.ValueRequest.ToLower()];
            }
        }

        /// <summary>
        /// Resets both recorded values, then records only the first fully selected bag option and
        /// the first fully selected colour. A second selection in either list is ignored here.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;

            var itemSelectItem = BagList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.Value);

            if (itemSelectItem != null)
            {
                ItemChanged = itemSelectItem.ValueRequest;
            }

            var itemSelectColor = BagColorList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.Value);

            if (itemSelectColor != null)
            {
                ItemColorChanged = itemSelectColor.ValueRequest;
            }

            // The exclude flag is recorded as the string "yes" or "no" before the base handler
            // runs.
            ColorExcludedValue = "no";

            if (IsExcluded)
            {
                ColorExcludedValue = "yes";
            }

            base.PeopleWatchlistItemSelectionChanged();
        }

        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            // Acts only when the control is in PeopleWatchlist mode; in any other mode this
            // handler does nothing.
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:
                    switch (featureItemType)
                    {
                        case Constants.FeatureItemType.Style:
                            // For Style, the first selected bag item is flipped, so true becomes
                            // false. IsFlagNotRaiseChange is set only for the duration of that
                            // assignment and reset immediately after.
                            var itemSelectItem = BagList.FirstOrDefault(a => a.IsSelect.Value);

                            if (itemSelectItem != null)
                            {
                                itemSelectItem.IsFlagNotRaiseChange = true;
                                itemSelectItem.IsSelect = itemSelectItem.IsSelect == null ? null : !itemSelectItem.IsSelect;
                                itemSelectItem.IsFlagNotRaiseChange = false;
                            }

                            break;
                        case Constants.FeatureItemType.Color:
                            // A colour left null by the similar-colour pass is skipped here.
                            var itemSelectItemColor = BagColorList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.Value);

                            if (itemSelectItemColor != null)
                            {
                                itemSelectItemColor.IsFlagNotRaiseChange = true;
                                itemSelectItemColor.IsSelect = itemSelectItemColor.IsSelect == null ? null : !itemSelectItemColor.IsSelect;
                                itemSelectItemColor.IsFlagNotRaiseChange = false;
                            }
                            break;
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached and items disposed before the base disposal runs.
            RemoveHandlerBagParam();
            base.Dispose(disposing);
        }
    }
}
