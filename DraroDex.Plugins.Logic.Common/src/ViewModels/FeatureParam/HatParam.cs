/*
 * Holds the hat filter's selectable options and turns the user's choices into filter entries for
 * the base feature-parameter class. The constructor builds the two HatTypes items, "yes" and
 * "none", and subscribes each one to three item events. Through those events, a selection change
 * on an item calls back into ItemSummarySelectionChanged, SelectionOnlyItem or
 * PeopleWatchlistItemSelectionChanged. ItemSummarySelectionChanged refreshes every icon and
 * rebuilds FilterDataItemList, which it hands to DataItemSelectionChanged. Dispose releases both
 * item collections and the filter list.
 */
namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
    using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
    using DraroDex.Plugins.Logic.Common.Models.Class;
    using DraroDex.Plugins.Logic.Common.Properties;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using static DraroDex.Plugins.Logic.Common.Constants;
    using DraroDex.Plugins.Logic.Common.Models;

    public class HatParam : FeatureParams
    {
        /// <summary>
        /// The constructor leaves this backing field null, so HatList reads null until something
        /// assigns it.
        /// </summary>
        private ObservableCollection<HatItem> _HatList;
        /// <summary>
        /// Not used by the UI.
        /// use HatTypes instead
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<HatItem> HatList
        {
            get => _HatList;
            set
            {
                _HatList = value;
                OnPropertyChanged(nameof(HatList));
            }
        }

        private ObservableCollection<HatItem> _HatTypes;
        /// <summary>
        /// use for UI
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<HatItem> HatTypes
        {
            get => _HatTypes;
            set
            {
                _HatTypes = value;
                OnPropertyChanged(nameof(HatTypes));
            }
        }

        private double _HatSimilarity;
        /// <summary>
        /// Starts at 1 from the constructor. Unlike the two collections, it has no JsonIgnore, so
        /// Json.NET writes it when this object is serialized.
        /// </summary>
        public double HatSimilarity
        {
            get => _HatSimilarity;
            set
            {
                _HatSimilarity = value;
                OnPropertyChanged(nameof(HatSimilarity));
            }
        }
        /// <summary>
        /// Private, so Json.NET skips it by default. The same instance is cleared and refilled on
        /// every ItemSummarySelectionChanged and passed to DataItemSelectionChanged each time.
        /// </summary>
        private List<FilterDataItem> FilterDataItemList { get; set; }

        public HatParam()
        {
            HatSimilarity = 1;
            GetHatTypes();
            if (FilterDataItemList == null)
                FilterDataItemList = new List<FilterDataItem>();
        }

        private void GetHatList()
        {
            if (_HatList == null)
                _HatList = new ObservableCollection<HatItem>
                {
                    new HatItem {IsSelect = false, DisplayStr = Resources.Hat, ValueRequest = "cap_hat"},
                    new HatItem {IsSelect = false, DisplayStr = Resources.KnitHat, ValueRequest = "knit-hat"},
                    new HatItem
                        {IsSelect = false, DisplayStr = Resources.DisplayTextNoHat, ValueRequest = "none"},
                };

            foreach (var item in _HatList)
            {
                item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
            }
        }

        private void GetHatTypes()
        {
            // Created only when null, so a collection assigned earlier is kept. Icons start in the
            // "disable" state because every item begins unselected.
            if (_HatTypes == null)
                _HatTypes = new ObservableCollection<HatItem>
                {
                    new HatItem {IsSelect = false, DisplayStr = Resources.Hat, ValueRequest = "yes", DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("hat", "disable"), ToolTipText= Resources.Hat},
                    new HatItem {IsSelect = false, DisplayStr = Resources.DisplayTextNoHat, ValueRequest = "none", DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("no-hat", "disable"), ToolTipText= Resources.DisplayTextNoHat},
                };

            // Every item in the collection, including a reused one, gets all three handlers, which
            // tie item clicks back to this object's selection logic.
            foreach (var item in _HatTypes)
            {
                item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                item.OnHandlePeoplewatchlistItemSelectionChanged += this.PeopleWatchlistItemSelectionChanged;
            }
        }

        /// <summary>
        /// Publishes the ValueRequest of the first selected item as ItemChanged before the base
        /// method runs. For example, it is "none" when only the no-hat option is selected, and an
        /// empty string when nothing is selected.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            var select = HatTypes.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
            if (select != null)
                ItemChanged = select.ValueRequest;
            base.PeopleWatchlistItemSelectionChanged();
        }
        /// <summary>
        /// Runs from an item's OnHandleOtherItemSelectionChanged and acts only in PeopleWatchlist
        /// mode for HatItemType. It deselects the first selected item, turning its IsSelect from
        /// true to false. IsFlagNotRaiseChange is true only for that single assignment and is reset
        /// right after.
        /// </summary>
        private void SelectionOnlyItem(FeatureItemType featureItemType)
        {
            if (ItemControlType == ControlParmeterType.PeopleWatchlist)
            {
                switch (featureItemType)
                {
                    case FeatureItemType.HatItemType:
                        var hatSelectItem = HatTypes.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
                        if (hatSelectItem != null)
                        {
                            hatSelectItem.IsFlagNotRaiseChange = true;
                            hatSelectItem.IsSelect = !hatSelectItem.IsSelect;
                            hatSelectItem.IsFlagNotRaiseChange = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 選項改變 觸發
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            FilterDataItemList.Clear();

            if (HatTypes != null)
            {
                foreach (var item in HatTypes)
                {
                    // Maps the request value to an image tag: "yes" gives "hat", and any other
                    // value, such as "none", gives "no-hat".
                    string tag = item.ValueRequest.Contains("yes") ? "hat" : "no-hat";
                    // Reads IsSelect.Value, so every item must hold a non-null selection here. A
                    // selected item gets the image with an empty state, and an unselected one gets
                    // the "disable" variant.
                    if (item.IsSelect.Value)
                        item.DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage(tag, "");
                    else
                        item.DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage(tag, "disable");
                }
            }

            // Adds one Hat entry per selected item, in HatTypes order. With both options selected,
            // the list holds "yes" and then "none".
            if (HatTypes.Where(a => (a.IsSelect).Value).Any())
            {
                foreach (var item in HatTypes)
                {
                    if (item.IsSelect.Value)
                        FilterDataItemList.Add(new FilterDataItem
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = FeatureCategory.Hat
                        });
                }
            }

            // When nothing is selected, a single Hat entry with an empty ValueText is added, so
            // DataItemSelectionChanged always receives at least one entry.
            if (FilterDataItemList.Count == 0)
                FilterDataItemList.Add(new FilterDataItem
                {
                    ValueText = string.Empty,
                    Category = FeatureCategory.Hat
                });

            DataItemSelectionChanged(FilterDataItemList);
        }

        #region IDisposable Support
        /// <summary>
        /// Cleanup runs once, guarded by _DisposedValue. Items are disposed before their
        /// collections are cleared, and the collections are nulled through their setters, which
        /// raises property-changed for HatTypes and HatList. base.Dispose(true) is called only on
        /// the disposing path, while _DisposedValue is set on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (HatTypes != null)
                    {
                        foreach (var item in HatTypes)
                        {
                            item.Dispose();
                        }
                        HatTypes.Clear();
                        HatTypes = null;
                    }

                    if (HatList != null)
                    {
                        foreach (var item in HatList)
                        {
                            item.Dispose();
                        }
                        HatList.Clear();
                        HatList = null;
                    }

                    if (FilterDataItemList != null)
                    {
                        foreach (var item in FilterDataItemList)
                        {
                            item.Dispose();
                        }
                        FilterDataItemList.Clear();
                        FilterDataItemList = null;
                    }
                    base.Dispose(true);
                }
            }
            _DisposedValue = true;
        }
        #endregion
    }
}
