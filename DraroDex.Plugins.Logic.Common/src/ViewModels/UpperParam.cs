/*
 * Holds the upper-body clothing filter: a fixed set of sleeve types and colours that the user can
 * tick, plus the similarity values for each. The constructor builds both lists and subscribes this
 * object to three selection events on every item. When a selection changes,
 * ItemSummarySelectionChanged rebuilds FilterDataItemList from the ticked items, expands or clears
 * similar colours, works out whether the similar and exclude options are enabled, and hands the
 * list to DataItemSelectionChanged. PeopleWatchlistItemSelectionChanged instead reduces the
 * selection to single values for the base class. Dispose detaches the handlers and disposes the
 * items, so it must run before the object is dropped.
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
    public class UpperParam : FeatureParams
    {
        /// <summary>
        /// Left out of JSON so Newtonsoft never writes the option lists; an instance it creates
        /// gets them from the parameterless constructor instead.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<UpperTypeItem> UpperTypeList
        {
            get
            {
                return _UpperTypeList;
            }

            set
            {
                _UpperTypeList = value;
                // Raises the change notice even when the value is null, which happens during
                // RemoveHandlerUpperParam.
                OnPropertyChanged("UpperTypeList");
            }
        }

        [JsonIgnore]
        public ObservableCollection<UpperColorItem> UpperColorList
        {
            get
            {
                return _UpperColorList;
            }

            set
            {
                _UpperColorList = value;
                OnPropertyChanged("UpperColorList");
            }
        }

        /// <summary>
        /// Backing lists are filled only when null, so the Get methods fill them once and later
        /// calls keep the same item instances.
        /// </summary>
        ObservableCollection<UpperTypeItem> _UpperTypeList = null;
        ObservableCollection<UpperColorItem> _UpperColorList = null;

        /// <summary>
        /// Both similarity values start at 0 here but the constructor sets them to 1 before any
        /// binding can read them.
        /// </summary>
        double _UpperTypeSimilary = 0;
        double _UpperColorSimilarity = 0;

        #region UpperTypeSimilarity
        /// <summary>
        /// Setting the type similarity also overwrites the colour similarity, so both raise a
        /// change notice and stay equal until UpperColorSimilarity is set on its own.
        /// </summary>
        public double UpperTypeSimilarity
        {
            get
            {
                return _UpperTypeSimilary;
            }
            set
            {
                _UpperTypeSimilary = value;
                // Goes through the UpperColorSimilarity property rather than its field so that its
                // binding is notified as well.
                UpperColorSimilarity = value;
                OnPropertyChanged("UpperTypeSimilarity");
            }
        }
        #endregion

        #region UpperColorSimilarity

        public double UpperColorSimilarity
        {
            get
            {
                return _UpperColorSimilarity;
            }
            set
            {
                _UpperColorSimilarity = value;
                OnPropertyChanged("UpperColorSimilarity");
            }
        }

        #endregion

        public List<FilterDataItem> FilterDataItemList { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public UpperParam()
        {
            // Writes the fields directly, so no PropertyChanged is raised while the object is
            // still being built.
            _UpperTypeSimilary = 1;
            _UpperColorSimilarity = 1;

            // Both lists must exist before any selection event can fire, because the handlers read
            // both lists without checking them for null.
            GetUpperTypeList();
            GetUpperColorList();

            // Makes sure the filter list exists, because ItemSummarySelectionChanged calls Clear
            // on it without a null check.
            if (FilterDataItemList == null)
                FilterDataItemList = new List<FilterDataItem>();
        }

        /// <summary>
        /// Builds the two sleeve options, each starting unticked and showing its "disable" icon,
        /// then wires them into this object's handlers.
        /// </summary>
        private void GetUpperTypeList()
        {
            try
            {
                if (_UpperTypeList == null)
                {
                    _UpperTypeList = new ObservableCollection<UpperTypeItem>
                    {
                        new UpperTypeItem()
                        {
                            IsSelect = false,
                            UpperType = "long-sleeves",
                            DisplayStr = Resources.LongUpper,
                            ValueRequest = "long-sleeves",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("long-sleeves", "disable"),
                            ToolTipText = Resources.LongSleeves
                        },
                        new UpperTypeItem()
                        {
                            IsSelect = false,
                            UpperType = "short-sleeves",
                            DisplayStr = Resources.ShortUpper,
                            ValueRequest = "short-sleeves",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("short-sleeves", "disable"),
                            ToolTipText = Resources.ShortSleeves
                        },
                    };
                }

                // Runs whether or not the list was just created, so each call adds one more
                // subscription per item; RemoveHandlerUpperParam removes one per item.
                foreach (var item in _UpperTypeList)
                {
                    // Tags the items as Style so SelectionOnlyItem can tell a sleeve request from
                    // a colour request.
                    item.ItemType = Constants.FeatureItemType.Style;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                // Logs and swallows the error, so the list may be left with only some items wired.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Called only from Dispose; unsubscribes, disposes and then drops each list, using the
        /// properties so bindings see the lists become null.
        /// </summary>
        private void RemoveHandlerUpperParam()
        {
            if(UpperTypeList != null)
            {
                foreach (var item in UpperTypeList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                // Clears before dropping the reference so any view still bound to the collection
                // sees it empty.
                UpperTypeList.Clear();
                UpperTypeList = null;
            }

            if (UpperColorList != null)
            {
                foreach (var item in UpperColorList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                UpperColorList.Clear();
                UpperColorList = null;
            }
        }

        /// <summary>
        /// Builds the eleven colour options; UpperColor holds a hex swatch for display and
        /// ValueRequest the lowercase ColorValue enum name sent in requests.
        /// </summary>
        private void GetUpperColorList()
        {
            try
            {
                if (_UpperColorList == null)
                {
                    _UpperColorList = new ObservableCollection<UpperColorItem>
                    {
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#000000",
                            DisplayStr = Resources.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(),
                            ToolTipText = Resources.Black
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#808080",
                            DisplayStr =  Resources.Gray,
                            ValueRequest = Constants.ColorValue.gray.ToString(),
                            ToolTipText = Resources.Gray
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#FEFEFE",
                            DisplayStr = Resources.White,
                            ValueRequest = Constants.ColorValue.white.ToString(),
                            ToolTipText = Resources.White
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#81481F",
                            DisplayStr =  Resources.Brown,
                            ValueRequest = Constants.ColorValue.brown.ToString(),
                            ToolTipText = Resources.Brown
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#EA5428",
                            DisplayStr = Resources.Orange,
                            ValueRequest = Constants.ColorValue.orange.ToString(),
                            ToolTipText = Resources.Orange
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#FEFE54",
                            DisplayStr = Resources.Yellow,
                            ValueRequest = Constants.ColorValue.yellow.ToString(),
                            ToolTipText = Resources.Yellow
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#377E22",
                            DisplayStr = Resources.Green,
                            ValueRequest = Constants.ColorValue.green.ToString(),
                            ToolTipText = Resources.Green,
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#0000F4",
                            DisplayStr = Resources.Blue,
                            ValueRequest = Constants.ColorValue.blue.ToString(),
                            ToolTipText = Resources.Blue,
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#9400D3",
                            DisplayStr =  Resources.Purple,
                            ValueRequest = Constants.ColorValue.purple.ToString(),
                            ToolTipText = Resources.Purple
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#FF69B4",
                            DisplayStr = Resources.Pink,
                            ValueRequest = Constants.ColorValue.pink.ToString(),
                            ToolTipText = Resources.Pink
                        },
                        new UpperColorItem()
                        {
                            IsSelect = false,
                            UpperColor = "#D00404",
                            DisplayStr = Resources.Red,
                            ValueRequest =  Constants.ColorValue.red.ToString(),
                            ToolTipText = Resources.Red
                        }
                    };
                }
                // Same wiring as the sleeve list, but with the Color tag.
                foreach (var item in _UpperColorList)
                {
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
        /// IsSelect has three states: true means ticked by the user, null means added as a similar
        /// colour, and false means off. The method rebuilds FilterDataItemList from scratch on
        /// every call.
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            // A fresh item stands in when no colour matches the current tag, so the similar-colour
            // check further down reads this empty item instead of a null reference.
            UpperColorItem currentUpperColor = new UpperColorItem();

            if (_UpperTypeList != null)
            {
                foreach (var item in _UpperTypeList)
                {
                    // A ticked sleeve gets the plain image, requested with an empty state, and any
                    // other sleeve gets the "disable" image.
                    item.DisplayIcon = item.IsSelect == true
                        ? PeopleFeatureUtils.GetInstance().GetFeatureImage(item.UpperType, string.Empty)
                        : PeopleFeatureUtils.GetInstance().GetFeatureImage(item.UpperType, "disable");
                }
            }

            // The same list instance is reused, so any code already holding it sees the new
            // content.
            FilterDataItemList.Clear();
            if (_UpperTypeList != null && _UpperTypeList.Any(a => a.IsSelect == true))
            {
                // Each ticked sleeve becomes one entry; sleeves and colours share the Top category
                // and differ only by value.
                FilterDataItemList.AddRange(_UpperTypeList.Where(item => item.IsSelect == true).Select(item => new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Category = Constants.FeatureCategory.Top
                }));
            }

            if (_UpperColorList != null && _UpperColorList.Any(a => a.IsSelect == true))
            {
                foreach (var item in _UpperColorList)
                {
                    if (item.IsSelect == true)
                    {
                        // Loads the item's similar-colour list first, because the
                        // IsIncludedSimilar pass reads it from the item matching the current tag.
                        GetSimilarColors(item);
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Top
                        });
                    }
                    else if (item.IsSelect == null)
                    {
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Top,
                            IncludeSimilarColor = true
                        });
                    }
                }
            }

            // With similar colours included, only the colour named by Utilities.CurrentTagUpper
            // stays ticked and its similar colours are added; otherwise only the old
            // similar-colour marks are cleared.
            if (IsIncludedSimilar)
            {
                int countSelectedColor = UpperColorList.Count(a => a.IsSelect != null && a.IsSelect.Value == true);

                if (countSelectedColor > 0)
                {
                    // The shared reset flag stays true while IsSelect is rewritten here and goes
                    // back to false once this branch ends.
                    Utilities.IsResetColor = true;

                    foreach (var item in UpperColorList)
                    {
                        // For example, with CurrentTagUpper "blue" and red ticked, red is set
                        // false and its entry removed, while blue becomes currentUpperColor.
                        if (!item.ValueRequest.Equals(Utilities.CurrentTagUpper))
                        {
                            // Removes only the first entry with this value; the sleeve values
                            // never match a colour value, so sleeve entries are kept.
                            var itemRemove = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemRemove != null)
                            {
                                FilterDataItemList.Remove(itemRemove);
                            }

                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            currentUpperColor = item;

                            // Records the kept colour's value as the one the similar set is built
                            // around.
                            ColorIncludedValue = item.ValueRequest;
                        }
                    }

                    if (currentUpperColor.UpperSimilarColors != null &&
                        currentUpperColor.UpperSimilarColors.Count > 0)
                    {
                        foreach (var item in currentUpperColor.UpperSimilarColors)
                        {
                            foreach (var lowerColorItem in UpperColorList)
                            {
                                // Similar names are lowercased before being compared with
                                // ValueRequest, so the enum names must already be lowercase to
                                // match. The tag colour itself is skipped so it is not demoted to
                                // null.
                                if (lowerColorItem.ValueRequest.Equals(item.ToLower()) && !item.ToLower().Equals(Utilities.CurrentTagUpper))
                                {
                                    // For example, if blue's list named "Purple", the purple item
                                    // would become null with IsSelectSimilarColor set, and a
                                    // flagged purple entry would be added.
                                    lowerColorItem.IsSelect = null;
                                    lowerColorItem.IsSelectSimilarColor = true;
                                    FilterDataItemList.Add(new FilterDataItem()
                                    {
                                        DisplayText = lowerColorItem.DisplayStr,
                                        ValueText = lowerColorItem.ValueRequest,
                                        Category = Constants.FeatureCategory.Top,
                                        IncludeSimilarColor = true
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No colour is ticked, so both ticked and similar colours are turned off and
                    // their entries removed.
                    Utilities.IsResetColor = true;

                    foreach (var item in UpperColorList)
                    {
                        if (item.IsSelect == null || (item.IsSelect != null && item.IsSelect == true))
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;

                            // Looks for entries only when the list is not empty and its first
                            // entry has display text; otherwise the removal is skipped.
                            if (FilterDataItemList != null && FilterDataItemList.Count > 0 &&
                                FilterDataItemList.FirstOrDefault().DisplayText != null)
                            {

                                var itemRemove =
                                    FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (itemRemove != null)
                                {
                                    FilterDataItemList.Remove(itemRemove);

                                }
                            }
                        }
                    }
                }

                // Cleared at the end of the branch whichever path it took.
                Utilities.IsResetColor = false;
            }
            else
            {
                // Similar colours are turned off here; colours the user ticked keep their state
                // and entries.
                Utilities.IsResetColor = true;

                foreach (var item in UpperColorList)
                {
                    if (item.IsSelect == null)
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;

                        if (FilterDataItemList != null && FilterDataItemList.Count > 0 &&
                            FilterDataItemList.FirstOrDefault() != null &&
                            FilterDataItemList.FirstOrDefault().DisplayText != null)
                        {
                            var itemRemove = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemRemove != null)
                            {
                                FilterDataItemList.Remove(itemRemove);

                            }
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }

            // Counts only colours ticked by the user; null (similar) colours are left out.
            int countItems = UpperColorList.Where(x => x.IsSelect != null && x.IsSelect.Value).Count();
            // Similar colours can be offered only when exactly one colour is ticked, because only
            // one colour can be used to build the similar set.
            IsEnabledSimilar = countItems == 1;

            // should set isExcluded is false when select all color in forrensic search form.
            if (countItems == UpperColorList.Count && IsExcluded && IsFlagNotChangeExcluded)
            {
                // For example, with all 11 colours ticked, excluding them would leave no colour,
                // so the exclude flag is turned off when IsFlagNotChangeExcluded allows it.
                IsExcluded = false;
            }

            // The exclude option is available as long as at least one colour is still unticked.
            IsEnabledExcluded = countItems != UpperColorList.Count();

            if (IsExcluded)
            {
                // The exclude choice travels as its own "yes" entry in the same Top category
                // rather than as a flag on each colour entry.
                FilterDataItemList.Add(new FilterDataItem()
                {
                    DisplayText = Resources.ExcludeSelectedColor,
                    ValueText = "yes",
                    Category = Constants.FeatureCategory.Top
                });
            }

            // An empty placeholder entry is added so the consumer always gets at least one Top
            // entry, even when nothing is selected.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = string.Empty,
                    Category = Constants.FeatureCategory.Top
                });
            }

            // Passes the rebuilt list to the base class; this call has to come after every edit
            // above.
            DataItemSelectionChanged(FilterDataItemList);
        }

        /// <summary>
        /// get similar colors
        /// </summary>
        /// <param name="lowerColorItem"></param>
        private void GetSimilarColors(UpperColorItem lowerColorItem)
        {
            // Keys are lowercased before lookup; if the key is missing or maps to null, the item
            // keeps whatever similar list it already had.
            if (similarColor.ContainsKey(lowerColorItem.ValueRequest.ToLower()) &&
               similarColor[lowerColorItem.ValueRequest.ToLower()] != null)
            {
                lowerColorItem.UpperSimilarColors = similarColor[lowerColorItem.ValueRequest.ToLower()];
            }
        }

        /// <summary>
        /// Reduces the selection to one sleeve value and one colour value: the first with IsSelect
        /// true in list order, or an empty string when none is ticked.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;

            var typeItem = UpperTypeList.FirstOrDefault(a => a.IsSelect == true);

            if (typeItem != null)
            {
                ItemChanged = typeItem.ValueRequest;
            }

            // A null (similar) colour is never picked here, because only true matches.
            var colorItem = UpperColorList.FirstOrDefault(a => a.IsSelect == true);

            if (colorItem != null)
            {
                ItemColorChanged = colorItem.ValueRequest;
            }

            // The exclude state is passed on as the text "no" or "yes", matching the value used
            // for the exclude entry in the filter list.
            ColorExcludedValue = "no";

            if (IsExcluded)
            {
                ColorExcludedValue = "yes";
            }

            // base method
            base.PeopleWatchlistItemSelectionChanged();
        }


        // invert when click on right click event, handle select only
        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            // Only the people-watchlist control reacts to a select-only request; every other
            // control type ignores it.
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:
                    // Only sleeve requests are handled; colour requests fall through without any
                    // change.
                    if (featureItemType == Constants.FeatureItemType.Style)
                    {
                        // Finds the first sleeve whose IsSelect is true.
                        var firstUpperType = UpperTypeList.FirstOrDefault(a => a.IsSelect.Value);
                        if (firstUpperType != null)
                        {
                            // Sets the flag around the toggle and clears it afterwards; the flag
                            // is cleared again right after the change, so later changes are
                            // handled as usual.
                            firstUpperType.IsFlagNotRaiseChange = true;

                            // The item found is ticked, so the toggle sets it to false.
                            firstUpperType.IsSelect = firstUpperType.IsSelect == null
                            ? (bool?)null
                            : !firstUpperType.IsSelect.Value;

                            firstUpperType.IsFlagNotRaiseChange = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches and disposes the option items before the filter entries, so no selection
            // event can rebuild FilterDataItemList while it is being torn down.
            RemoveHandlerUpperParam();

            if (FilterDataItemList != null)
            {
                // Each filter entry is disposed, then the list is cleared and set to null.
                foreach (var item in FilterDataItemList)
                {
                    item.Dispose();
                }
                FilterDataItemList.Clear();
                FilterDataItemList = null;
            }
            // The base class disposes last, after everything this class owns has been released;
            // the disposing argument is only passed on.
            base.Dispose(disposing);
        }
        #endregion
    }
}
