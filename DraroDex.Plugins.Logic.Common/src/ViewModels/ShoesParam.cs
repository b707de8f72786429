/*
 * Holds the shoe-colour filter, which has seven colour options, each with a swatch hex value, a
 * localized label and a request value taken from the Constants.ColorValue name. Each toggle
 * rebuilds FilterDataItemList from chosen colours, colours pulled in as similar to the chosen one,
 * and an optional exclude entry, then hands it to the base class. IsSelect is three-valued: true
 * for a chosen colour, null for one added as similar, and false for off. Watchlist toggles publish
 * the first chosen colour and the exclude flag instead.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using RM = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class ShoesParam : FeatureParams
    {
        private ObservableCollection<ShoesColorItem> _ShoesColorList = null;
        /// <summary>
        /// Newtonsoft.Json skips this list; the selection is carried by FilterDataItemList when
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ShoesColorItem> ShoesColorList
        {
            get => _ShoesColorList;
            set
            {
                _ShoesColorList = value;
                OnPropertyChanged("ShoesColorList");
            }
        }

        private double _ShoesColorSimilarity;
        public double ShoesColorSimilarity
        {
            get => _ShoesColorSimilarity;
            set
            {
                _ShoesColorSimilarity = value;
                OnPropertyChanged("ShoesColorSimilarity");
            }
        }

        public List<FilterDataItem> FilterDataItemList { get; set; } = null;

        public ShoesParam()
        {
            // Set through the field, so no change notification is raised during construction.
            _ShoesColorSimilarity = 1;
            InitShoesColorList();
            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        /// <summary>
        /// Runs from the constructor; any exception is written to the log and swallowed, so
        /// construction still completes with whatever subscriptions were made before the failure.
        /// </summary>
        private void InitShoesColorList()
        {
            try
            {
                if (_ShoesColorList == null)
                {
                    _ShoesColorList = new ObservableCollection<ShoesColorItem>()
                    {
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#000000",
                            DisplayStr = RM.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(),
                            ToolTipText= RM.Black
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#FEFEFE",
                            DisplayStr = RM.White,
                            ValueRequest = Constants.ColorValue.white.ToString(),
                            ToolTipText= RM.White
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#81481F",
                            DisplayStr = RM.Brown,
                            ValueRequest = Constants.ColorValue.brown.ToString(),
                            ToolTipText= RM.Brown
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#FEFE54",
                            DisplayStr = RM.Yellow,
                            ValueRequest = Constants.ColorValue.yellow.ToString(),
                            ToolTipText= RM.Yellow
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#377E22",
                            DisplayStr = RM.Green,
                            ValueRequest = Constants.ColorValue.green.ToString(),
                            ToolTipText= RM.Green
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#0000F4",
                            DisplayStr = RM.Blue,
                            ValueRequest = Constants.ColorValue.blue.ToString(),
                            ToolTipText= RM.Blue
                        },
                        new ShoesColorItem
                        {
                            IsSelect = false,
                            ShoesColor="#D00404",
                            DisplayStr = RM.Red,
                            ValueRequest = Constants.ColorValue.red.ToString(),
                            ToolTipText= RM.Red
                        },
                    };
                }

                foreach (ShoesColorItem item in _ShoesColorList)
                {
                    // Every option is tagged as a colour item and subscribes to two events: its
                    // toggle rebuilds the summary and its watchlist toggle publishes the chosen
                    // colour.
                    item.ItemType = Constants.FeatureItemType.Color;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (System.Exception exc)
            {
                Utilities.WriteLogException(exc.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Handlers are detached before each option is disposed; the list is then cleared and
        /// nulled through the property, which raises a notification.
        /// </summary>
        private void RemoveHandlerShoesParam()
        {
            if (ShoesColorList != null)
            {
                foreach (var item in ShoesColorList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                ShoesColorList.Clear();
                ShoesColorList = null;
            }
        }

        /// <summary>
        /// Runs after every colour toggle in stages: collect chosen and similar entries, apply the
        /// similar-colour rule, update whether the similar and exclude options are enabled, add the
        /// exclude entry, and fall back to an empty placeholder.
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            FilterDataItemList.Clear();
            // This first pass runs only when at least one colour is true. It loads each chosen
            // colour's similar list and keeps entries, flagged IncludeSimilarColor, for colours
            // marked null.
            if (_ShoesColorList != null && _ShoesColorList.Any(a => a.IsSelect.HasValue && a.IsSelect.Value))
            {
                foreach (var item in _ShoesColorList)
                {
                    if (item.IsSelect == true)
                    {
                        GetSimilarColors(item);
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Shoes
                        });
                    }
                    else if (item.IsSelect == null)
                    {
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.Shoes,
                            IncludeSimilarColor = true
                        });
                    }
                }

            }

            // Starts as a fresh item so the similar-colour step below has an object to test even
            // when no option matches Utilities.CurrentTagShoes.
            ShoesColorItem shoesColorItem = new ShoesColorItem();
            // With similar colours included, only the option whose request value equals
            // Utilities.CurrentTagShoes stays chosen. Every other option is reset to false and its
            // entry removed, and then the kept option's similar colours are re-added as
            // null-marked entries. For example, with "black" as the tag and "Brown" in its similar
            // list, brown ends up with IsSelect null, IsSelectSimilarColor true and an entry
            // flagged IncludeSimilarColor.
            if (IsIncludedSimilar)
            {
                int loopCount = ShoesColorList.Count(a => a.IsSelect.HasValue && (bool)a.IsSelect);
                if (loopCount > 0 )
                {
                    // IsResetColor is held true only while this method rewrites option flags, and
                    // it is lowered again at the end of each branch.
                    Utilities.IsResetColor = true;
                    foreach (var item in ShoesColorList)
                    {
                        if (!item.ValueRequest.Equals(Utilities.CurrentTagShoes))
                        {
                            var indexItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (indexItem != null)
                            {
                                FilterDataItemList.Remove(indexItem);
                            }
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            shoesColorItem = item;
                            ColorIncludedValue = item.ValueRequest;
                        }
                    }

                    if (shoesColorItem.ShoesSimilarColors != null && shoesColorItem.ShoesSimilarColors.Count > 0)
                    {
                        foreach (var similarColor in shoesColorItem.ShoesSimilarColors)
                        {
                            foreach (var item in ShoesColorList)
                            {
                                // Similar names are lower-cased before being compared with the
                                // request value, and the tag colour itself is skipped so it keeps
                                // its chosen state.
                                if (item.ValueRequest.Equals(similarColor.ToLower()) && !similarColor.ToLower().Equals(Utilities.CurrentTagShoes))
                                {
                                    item.IsSelect = null;
                                    item.IsSelectSimilarColor = true;
                                    FilterDataItemList.Add(new FilterDataItem()
                                    {
                                        DisplayText = item.DisplayStr,
                                        ValueText = item.ValueRequest,
                                        Category = Constants.FeatureCategory.Shoes,
                                        IncludeSimilarColor = true
                                    });
                                }
                            }
                        }
                    }
                }
                else if(loopCount == 0)
                {
                    // No colour is chosen, so any chosen or similar-marked option is cleared;
                    // entries are removed only when the list's first entry has a DisplayText.
                    Utilities.IsResetColor = true;
                    foreach (var item in ShoesColorList)
                    {
                        if (item.IsSelect == null || (item.IsSelect != null && item.IsSelect.Value))
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            if (FilterDataItemList != null && FilterDataItemList.Count > 0 && FilterDataItemList.FirstOrDefault() != null && FilterDataItemList.FirstOrDefault().DisplayText != null)
                            {
                                var indexItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (indexItem != null)
                                {
                                    FilterDataItemList.Remove(indexItem);
                                }
                            }
                        }
                    }
                }

                Utilities.IsResetColor = false;
            }
            else
            {
                // Without similar colours, only null-marked options are reset to false; chosen
                // colours and their entries stay.
                Utilities.IsResetColor = true;
                foreach (var item in ShoesColorList)
                {
                    if (item.IsSelect == null)
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;
                        if (FilterDataItemList != null && FilterDataItemList.Count > 0 && FilterDataItemList.FirstOrDefault() != null && FilterDataItemList.FirstOrDefault().DisplayText != null)
                        {
                            var indexItem = FilterDataItemList.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (indexItem != null)
                            {
                                FilterDataItemList.Remove(indexItem);
                            }
                        }
                    }
                }

                Utilities.IsResetColor = false;
            }

            // Counts only true selections, so similar-marked colours do not count.
            var countSelected = _ShoesColorList.Where(x => (x.IsSelect != null && x.IsSelect.Value == true)).Count();

            // The similar option is available only when exactly one colour is chosen.
            IsEnabledSimilar = countSelected == 1;

            // Choosing all seven colours leaves nothing to exclude: IsExcluded is cleared when
            // IsFlagNotChangeExcluded allows it, and the exclude option is disabled. With three of
            // seven chosen it stays enabled.
            if(countSelected == _ShoesColorList.Count)
            {
                if (IsExcluded && IsFlagNotChangeExcluded)
                {
                    IsExcluded = false;
                }
            }
            IsEnabledExcluded = countSelected == _ShoesColorList.Count ? false : true;

            // The exclude entry, with ValueText "yes", is appended after the colour entries.
            if(IsExcluded)
                FilterDataItemList.Add(new FilterDataItem()
                {
                    DisplayText = RM.ExcludeSelectedColor,
                    ValueText = "yes",
                    Category = Constants.FeatureCategory.Shoes
                }); 
                
            // An empty result gets one Shoes entry with an empty ValueText, so the base always
            // receives an entry for this category.
            if (FilterDataItemList.Count() == 0)
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = string.Empty,
                    Category = Constants.FeatureCategory.Shoes
                });
            base.DataItemSelectionChanged(FilterDataItemList);
        }

        /// <summary>
        /// Looks up the lower-cased request value in similarColor and copies the list only when the
        /// key exists with a non-null value; otherwise ShoesSimilarColors keeps whatever it held.
        /// </summary>
        private void GetSimilarColors(ShoesColorItem shoesColorItem)
        {
            if (similarColor.ContainsKey(shoesColorItem.ValueRequest.ToLower()) && similarColor[shoesColorItem.ValueRequest.ToLower()] != null)
            {
                shoesColorItem.ShoesSimilarColors = similarColor[shoesColorItem.ValueRequest.ToLower()];
            }
        }

        /// <summary>
        /// ItemColorChanged takes the first colour whose IsSelect is true, or an empty string, and
        /// ColorExcludedValue mirrors IsExcluded as "yes" or "no". Both are set before the base
        /// handler runs.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemColorChanged = string.Empty;
            ShoesColorItem item = _ShoesColorList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.Value);
            if (item != null)
            {
                ItemColorChanged = item.ValueRequest;
            }
            ColorExcludedValue = "no";
            if(IsExcluded)
            {
                ColorExcludedValue = "yes";
            }
            base.PeopleWatchlistItemSelectionChanged();
        }

        /// <summary>
        /// Colour options are unhooked and disposed before the base class is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RemoveHandlerShoesParam();
            base.Dispose(disposing);
        }
    }

}
