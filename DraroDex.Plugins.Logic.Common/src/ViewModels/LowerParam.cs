/*
 * Holds the filter state for lower-garment features: a list of two style items and a list of
 * eleven color items, each item wired to this object's selection handlers as the lists are built
 * in the constructor. When an item reports a selection change, ItemSummarySelectionChanged
 * rebuilds FilterDataItemList from the selected items, applies the similar-color and exclude
 * rules, and passes the list to DataItemSelectionChanged. In watchlist mode,
 * PeopleWatchlistItemSelectionChanged instead stores the first selected style and color as single
 * values before deferring to the base class. Dispose detaches and disposes the items and filter
 * entries, undoing what the build methods attached.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Members used here without a declaration, such as IsIncludedSimilar, IsExcluded,
    /// similarColor, ItemControlType and DataItemSelectionChanged, come from FeatureParams and
    /// carry the shared state this class reads and writes.
    /// </summary>
    public class LowerParam : FeatureParams
    {
        /// <summary>
        /// Filled by GetLowerTypeList and GetLowerColorList; RemoveHandlerLowerParam empties them
        /// and sets them to null through the properties during disposal.
        /// </summary>
        private ObservableCollection<LowerTypeItem> _LowerTypeList;
        private ObservableCollection<LowerColorItem> _LowerColorList;

        /// <summary>
        /// Both similarity values start at 1 in the constructor.
        /// </summary>
        private double _LowerTypeSimilarity;
        private double _LowerColorSimilarity;
        /// <summary>
        /// Newtonsoft.Json skips both item lists, so after deserialization they hold whatever the
        /// constructor built rather than saved values.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<LowerTypeItem> LowerTypeList
        {
            get
            {
                return _LowerTypeList;
            }
            set
            {
                _LowerTypeList = value;
                OnPropertyChanged("LowerTypeList");
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<LowerColorItem> LowerColorList
        {
            get
            {
                return _LowerColorList;
            }
            set
            {
                _LowerColorList = value;
                OnPropertyChanged("LowerColorList");
            }
        }
        public double LowerTypeSimilarity
        {
            get
            {
                return _LowerTypeSimilarity;
            }
            set
            {
                _LowerTypeSimilarity = value;
                // Setting the style similarity also sets the color similarity through its
                // property, so both values move together and both raise change notifications;
                // setting LowerColorSimilarity alone leaves the style value untouched.
                LowerColorSimilarity = value;
                OnPropertyChanged("LowerTypeSimilarity");
            }
        }
        public double LowerColorSimilarity
        {
            get
            {
                return _LowerColorSimilarity;
            }
            set
            {
                _LowerColorSimilarity = value;
                OnPropertyChanged("LowerColorSimilarity");
            }
        }
        /// <summary>
        /// Output of ItemSummarySelectionChanged, rebuilt on each call; it has no JsonIgnore, so it
        /// is serialized along with the similarity values.
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }
        public LowerParam()
        {
            // Backing fields are assigned directly so no change notifications fire during
            // construction.
            _LowerTypeSimilarity = 1d;
            _LowerColorSimilarity = 1d;
            GetLowerTypeList();
            GetLowerColorList();
            // Guarantees ItemSummarySelectionChanged can clear and fill the list without its own
            // null check.
            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }
        private void GetLowerTypeList()
        {
            try
            {
                if (_LowerTypeList == null)
                {
                    // Each LowerType doubles as the key passed to GetFeatureImage, and icons start
                    // in the "disable" variant to match IsSelect being false.
                    _LowerTypeList = new ObservableCollection<LowerTypeItem>()
                    {
                        new LowerTypeItem { IsSelect = false, LowerType = "long", DisplayStr = Properties.Resources.LongUpper, ValueRequest = "long", DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("long", "disable"),ToolTipText = Properties.Resources.LongLower},
                        new LowerTypeItem { IsSelect = false, LowerType = "short", DisplayStr = Properties.Resources.ShortUpper, ValueRequest = "short", DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("short", "disable"), ToolTipText = Properties.Resources.ShortLower },
                    };
                }
                // Handlers are attached to every item whether the list was just created or already
                // existed; RemoveHandlerLowerParam detaches the same three handlers, so the two
                // methods must stay in step.
                foreach (LowerTypeItem lowerType in _LowerTypeList)
                {
                    lowerType.ItemType = Constants.FeatureItemType.Style;
                    lowerType.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    lowerType.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    lowerType.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with the method name and not rethrown, so construction
                // continues with the list possibly only partly wired.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Counterpart of the two build methods: each item loses its three handlers before it is
        /// disposed, so a disposed item can no longer call back into this object.
        /// </summary>
        private void RemoveHandlerLowerParam()
        {
            if (LowerTypeList != null)
            {
                foreach (LowerTypeItem lowerType in LowerTypeList)
                {
                    lowerType.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    lowerType.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    lowerType.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    lowerType.Dispose();
                }
                // Clearing and then nulling through the property raises a LowerTypeList change
                // notification; later code in this class that reads the list must cope with null.
                LowerTypeList.Clear();
                LowerTypeList = null;
            }
            if (LowerColorList != null)
            {
                foreach (LowerColorItem lowerColor in LowerColorList)
                {
                    lowerColor.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    lowerColor.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    lowerColor.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    lowerColor.Dispose();
                }
                LowerColorList.Clear();
                LowerColorList = null;
            }
        }
        private void GetLowerColorList()
        {
            try
            {
                if (_LowerColorList == null)
                {
                    // LowerColor holds the swatch colour shown, while ValueRequest is the filter
                    // value sent on and also the lower-cased key GetSimilarColors looks up in
                    // similarColor.
                    _LowerColorList = new ObservableCollection<LowerColorItem>()
                    {
                        new LowerColorItem { IsSelect = false, LowerColor = "#000000", DisplayStr = Properties.Resources.Black, ValueRequest = Constants.ColorValue.black.ToString(),ToolTipText = Properties.Resources.Black},
                        new LowerColorItem { IsSelect = false, LowerColor = "#808080", DisplayStr =  Properties.Resources.Gray, ValueRequest = Constants.ColorValue.gray.ToString(),ToolTipText = Properties.Resources.Gray},
                        new LowerColorItem { IsSelect = false, LowerColor = "#FEFEFE", DisplayStr = Properties.Resources.White, ValueRequest = Constants.ColorValue.white.ToString(),ToolTipText = Properties.Resources.White  },
                        new LowerColorItem { IsSelect = false, LowerColor = "#81481F", DisplayStr = Properties.Resources.Brown, ValueRequest = Constants.ColorValue.brown.ToString(),ToolTipText = Properties.Resources.Brown  },
                        new LowerColorItem { IsSelect = false, LowerColor = "#EA5428", DisplayStr =  Properties.Resources.Orange, ValueRequest = Constants.ColorValue.orange.ToString(), ToolTipText = Properties.Resources.Orange},
                        new LowerColorItem { IsSelect = false, LowerColor = "#FEFE54", DisplayStr = Properties.Resources.Yellow, ValueRequest = Constants.ColorValue.yellow.ToString(), ToolTipText = Properties.Resources.Yellow },
                        new LowerColorItem { IsSelect = false, LowerColor = "#377E22", DisplayStr = Properties.Resources.Green, ValueRequest = Constants.ColorValue.green.ToString(),ToolTipText = Properties.Resources.Green  },
                        new LowerColorItem { IsSelect = false, LowerColor = "#0000F4", DisplayStr = Properties.Resources.Blue, ValueRequest = Constants.ColorValue.blue.ToString(), ToolTipText = Properties.Resources.Blue },
                        new LowerColorItem { IsSelect = false, LowerColor = "#9400D3", DisplayStr = Properties.Resources.Purple, ValueRequest = Constants.ColorValue.purple.ToString(), ToolTipText = Properties.Resources.Purple },
                        new LowerColorItem { IsSelect = false, LowerColor = "#FF69B4", DisplayStr = Properties.Resources.Pink, ValueRequest = Constants.ColorValue.pink.ToString(), ToolTipText = Properties.Resources.Pink},
                        new LowerColorItem { IsSelect = false, LowerColor = "#D00404", DisplayStr = Properties.Resources.Red, ValueRequest = Constants.ColorValue.red.ToString() , ToolTipText = Properties.Resources.Red }
                    };
                }
                // Tagging these as Color means SelectionOnlyItem, which acts only on Style, leaves
                // color items alone.
                foreach (LowerColorItem topColor in _LowerColorList)
                {
                    topColor.ItemType = Constants.FeatureItemType.Color;
                    topColor.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    topColor.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    topColor.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Summary Selection Changed
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            // Selected style items request their image with an empty state argument and unselected
            // ones the "disable" variant, so icons follow IsSelect on every change.
            if (_LowerTypeList != null)
            {
                foreach (LowerTypeItem ds in _LowerTypeList)
                {
                    ds.DisplayIcon = (bool)ds.IsSelect ? PeopleFeatureUtils.GetInstance().GetFeatureImage(ds.LowerType, string.Empty) 
                        : PeopleFeatureUtils.GetInstance().GetFeatureImage(ds.LowerType, "disable");
                }
            }
            // The list is rebuilt from scratch on each call, so entries from the previous
            // selection do not carry over.
            FilterDataItemList.Clear();
            // Style entries are added only when at least one style is selected.
            if (_LowerTypeList != null && _LowerTypeList.Any(a => a.IsSelect != null && (bool)a.IsSelect))
            {
                foreach (LowerTypeItem bd in _LowerTypeList)
                {
                    if ((bool)bd.IsSelect)
                    {
                        FilterDataItemList.Add(new FilterDataItem() { DisplayText = bd.DisplayStr, ValueText = bd.ValueRequest, Category = Constants.FeatureCategory.Bottom});
                    }
                }
            }
            // Colors are added only when at least one is fully selected (true); null-state colors,
            // which mark colors pulled in as similar, are then added with IncludeSimilarColor set.
            // Example: black true and gray null yield two entries, with only the gray one flagged.
            if (_LowerColorList != null && _LowerColorList.Any(a => a.IsSelect != null && (bool)a.IsSelect))
            {
                foreach (LowerColorItem sd in _LowerColorList)
                {
                    if (sd.IsSelect != null && (bool)sd.IsSelect)
                    {
                        // Loads LowerSimilarColors for this color so the similar-color expansion
                        // below can use it.
                        GetSimilarColors(sd);
                        FilterDataItemList.Add(new FilterDataItem() { DisplayText = sd.DisplayStr, ValueText = sd.ValueRequest, Category = Constants.FeatureCategory.Bottom});
                    }
                    else if(sd.IsSelect == null)
                    {
                        FilterDataItemList.Add(new FilterDataItem() { DisplayText = sd.DisplayStr, ValueText = sd.ValueRequest, Category = Constants.FeatureCategory.Bottom,IncludeSimilarColor = true});
                    }
                }
            }
            // Stays a fresh item, with whatever LowerSimilarColors a new item has, when no color
            // matches Utilities.CurrentTagLower.
            LowerColorItem lowerColorChecked = new LowerColorItem();
            // With similar colors included, the selection is narrowed to the color named by
            // Utilities.CurrentTagLower and widened again with that color's similar colors.
            if (IsIncludedSimilar)
            {
                // Null-state similar colors are not counted; only fully selected colors decide
                // which branch runs.
                var countIncludedItem = LowerColorList.Count(a => a.IsSelect != null && (bool)a.IsSelect);
                if(countIncludedItem > 0)
                {
                    // Utilities.IsResetColor is held true while IsSelect values are rewritten
                    // below and set back to false after the branch.
                    Utilities.IsResetColor = true;
                    foreach (LowerColorItem item in LowerColorList)
                    {
                        // Every color other than the tagged one is deselected and its filter entry
                        // removed; each color was added at most once above, so removing the first
                        // match clears it.
                        if (!item.ValueRequest.Equals(Utilities.CurrentTagLower))
                        {
                            var isExistFilterItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (isExistFilterItem != null)
                            {
                                FilterDataItemList.Remove(isExistFilterItem);
                            }
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            // The tagged color's value is kept in ColorIncludedValue and the item
                            // remembered for the expansion below.
                            ColorIncludedValue = item.ValueRequest;
                            lowerColorChecked = item;
                        }
                    }
                    // Each similar code is lower-cased to match ValueRequest; each matching color
                    // other than the tagged one is put in the null state with IsSelectSimilarColor
                    // set and added with IncludeSimilarColor. Example: a tagged color whose
                    // similar list holds two codes adds two flagged entries.
                    if (lowerColorChecked.LowerSimilarColors != null && lowerColorChecked.LowerSimilarColors.Count > 0)
                    {
                        foreach (string colorCode in lowerColorChecked.LowerSimilarColors)
                        {
                            foreach (LowerColorItem itemCode in LowerColorList)
                            {
                                if (itemCode.ValueRequest.Equals(colorCode.ToLower()) 
                                && !colorCode.ToLower().Equals(Utilities.CurrentTagLower))
                                {
                                    itemCode.IsSelect = null;
                                    itemCode.IsSelectSimilarColor = true;
                                    FilterDataItemList.Add(new FilterDataItem() { DisplayText = itemCode.DisplayStr, ValueText = itemCode.ValueRequest, Category = Constants.FeatureCategory.Bottom, IncludeSimilarColor = true});
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No color is fully selected, so every true or null color is reset to false
                    // and its filter entry removed, dropping any leftover similar-color state.
                    Utilities.IsResetColor = true;
                    foreach (LowerColorItem item in LowerColorList)
                    {
                        if( item.IsSelect == null || (item.IsSelect != null && (bool)item.IsSelect ))
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            // Removal is attempted only when the list is non-empty and its first
                            // entry has a DisplayText.
                            if(FilterDataItemList != null && FilterDataItemList.Count > 0 && FilterDataItemList.FirstOrDefault().DisplayText != null )
                            {
                                var isExistFilterItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (isExistFilterItem != null)
                                {
                                    FilterDataItemList.Remove(isExistFilterItem);
                                }
                            }
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }
            else
            {
                // Similar colors are off: only null-state colors are reset and their entries
                // removed, while fully selected colors keep their entries.
                Utilities.IsResetColor = true;
                foreach (LowerColorItem item in LowerColorList)
                {
                    if (item.IsSelect == null )
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;
                        if (FilterDataItemList != null && FilterDataItemList.Count > 0 && FilterDataItemList.FirstOrDefault() != null && FilterDataItemList.FirstOrDefault().DisplayText != null)
                        {
                            var isExistFilterItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (isExistFilterItem != null)
                            {
                                FilterDataItemList.Remove(isExistFilterItem);
                            }
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }
            // Counts fully selected colors only; the similar-color option is enabled only when
            // exactly one color is selected.
            int multiCount = LowerColorList.Where(x => x.IsSelect != null && x.IsSelect == true).Count();
            IsEnabledSimilar = multiCount == 1;
            // Check to reset exclude flag
            if (multiCount == LowerColorList.Count() && IsExcluded && IsFlagNotChangeExcluded)
            {
                IsExcluded = false;
            }
            IsEnabledExcluded = multiCount != LowerColorList.Count();
            if (IsExcluded)
            {
                // The exclude marker is appended after the color entries with ValueText "yes".
                FilterDataItemList.Add(new FilterDataItem() { DisplayText = Properties.Resources.ExcludeSelectedColor, ValueText = "yes", Category = Constants.FeatureCategory.Bottom });
            }
            // A placeholder with an empty ValueText ensures the list handed on never has zero
            // entries.
            if(!FilterDataItemList.Any())
                FilterDataItemList.Add(new FilterDataItem() { ValueText = string.Empty, Category = Constants.FeatureCategory.Bottom});
            // Passes the finished list to the base class, which decides what to do with it.
            DataItemSelectionChanged(FilterDataItemList);
        }

        /// <summary>
        /// Get List similar color
        /// </summary>
        /// <param name="lowerColorItem"></param>
        private void GetSimilarColors(LowerColorItem lowerColorItem)
        {
            // Keys are lower-cased ValueRequest strings; when the key is missing or maps to null,
            // LowerSimilarColors keeps its previous value.
            if (similarColor.ContainsKey(lowerColorItem.ValueRequest.ToLower())
                && similarColor[lowerColorItem.ValueRequest.ToLower()] != null)
            {
                lowerColorItem.LowerSimilarColors = similarColor[lowerColorItem.ValueRequest.ToLower()];
            }
        }
        /// <summary>
        /// Watchlist mode keeps one value per kind: the first fully selected style and first fully
        /// selected color, skipping null-state items, plus the exclude flag as "yes" or "no", are
        /// stored before the base implementation runs last.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            // Both values are reset first so a cleared selection leaves them empty instead of
            // holding the previous choice.
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;
            var lowerTyelist = LowerTypeList.FirstOrDefault(a => a.IsSelect != null && (bool)a.IsSelect);
            if (lowerTyelist != null)
            {
                ItemChanged = lowerTyelist.ValueRequest;
            }
            var colorList = LowerColorList.FirstOrDefault(a => a.IsSelect != null && (bool)a.IsSelect);
            if (colorList != null)
            {
                ItemColorChanged = colorList.ValueRequest;
            }
            ColorExcludedValue = "no";
            if (IsExcluded)
            {
                ColorExcludedValue = "yes";
            }
            base.PeopleWatchlistItemSelectionChanged();
        }


        /// <summary>
        /// Attached to each item's OnHandleOtherItemSelectionChanged; only in PeopleWatchlist mode
        /// with a Style item does it act, turning off the first selected style item, and other
        /// control types or Color items do nothing.
        /// </summary>
        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            Constants.ControlParmeterType ctrlType = ItemControlType;
            switch (ctrlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:
                    {
                        Constants.FeatureItemType itemType = featureItemType;
                        switch (itemType)
                        {
                            case Constants.FeatureItemType.Style:
                                LowerTypeItem lowerTypeList = LowerTypeList.FirstOrDefault(a => (bool)a.IsSelect);
                                if (lowerTypeList != null)
                                {
                                    // IsFlagNotRaiseChange is set around the toggle and cleared
                                    // straight after, so the flag covers only this one change.
                                    lowerTypeList.IsFlagNotRaiseChange = true;
                                    // The item was found because IsSelect is true, so the toggle
                                    // always sets it to false.
                                    lowerTypeList.IsSelect = !lowerTypeList.IsSelect;
                                    lowerTypeList.IsFlagNotRaiseChange = false;
                                }
                                break;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Order matters: item handlers are removed and items disposed first, then each filter
        /// entry is disposed and the list dropped, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RemoveHandlerLowerParam();
            if (FilterDataItemList != null)
            {
                foreach (FilterDataItem item in FilterDataItemList)
                {
                    item.Dispose();
                }
                FilterDataItemList.Clear();
                FilterDataItemList = null;
            }
            base.Dispose(disposing);
        }
    }
}
