/*
 * Models a beard filter as two selectable items ("yes" and "none") and turns the current selection
 * into filter data and a single watchlist value. The constructor builds the items and hooks three
 * of each item's events to this class's handlers. ItemSummarySelectionChanged rebuilds
 * FilterDataItemList and passes it on through the inherited DataItemSelectionChanged, while
 * PeopleWatchlistItemSelectionChanged stores the first selected value in ItemChanged. Dispose
 * unhooks and disposes the items, after which the summary handler finds no list and returns at
 * once.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class BeardParam : FeatureParams
    {
        private ObservableCollection<BeardItem> _BeardList;

        /// <summary>
        ///  BeardItem List item
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<BeardItem> BeardList
        {
            get => _BeardList;
            set
            {
                _BeardList = value;
                OnPropertyChanged(nameof(BeardList));
            }
        }

        /// <summary>
        /// Send filter DataItem to server
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }
        public BeardParam()
        {
            Similarity = 1.0;

            if (_BeardList is null)
            {
                // Both items start unselected. DisplayStr comes from the localized resources, and
                // ValueRequest is the string copied into FilterDataItem.ValueText.
                _BeardList = new ObservableCollection<BeardItem>()
                {
                    new BeardItem(){ IsSelect = false, DisplayStr = Properties.Resources.Beard, ValueRequest = "yes"},
                    new BeardItem(){ IsSelect = false, DisplayStr = Properties.Resources.NoBeard , ValueRequest = "none"}
                };
            }

            // Each subscription made here is undone in RemoveHandlerBeardParam; an item added to
            // BeardList later gets no handlers.
            foreach (var item in _BeardList)
            {
                item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
            }

            if (FilterDataItemList is null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        /// <summary>
        /// Remove OnHandleItemSelectionChanged BeardParam
        /// </summary>
        private void RemoveHandlerBeardParam()
        {
            if (BeardList is not null)
            {
                foreach (var item in BeardList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                BeardList.Clear();
                // Setting BeardList to null raises PropertyChanged, and the null makes later
                // ItemSummarySelectionChanged calls return at once.
                BeardList = null;
            }
        }

        /// <summary>
        /// Handle ItemSummarySelectionChanged
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            if (_BeardList is null)
            {
                return;
            }

            // The list is rebuilt from scratch on every call, so it reflects only the current
            // selection.
            FilterDataItemList.Clear();

            // Check Beard with Item seleceted
            if (_BeardList.Any(a => a.IsSelect.Value))
            {
                foreach (var item in _BeardList)
                {
                    // IsSelect must hold a value on every item, because .Value throws on a null
                    // bool?. If both items are selected, two entries result: one with "yes" and
                    // one with "none".
                    if (item.IsSelect.Value)
                    {
                        FilterDataItemList.Add(new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, Category = FeatureCategory.Beard });
                    }
                }
            }

            // With nothing selected, a single Beard entry with an empty ValueText is added, so the
            // list passed on always has at least one entry for the category.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem { ValueText = string.Empty, Category = FeatureCategory.Beard });
            }

            // Unlike the base version, this override does not raise OnHandleItemSelectionChanged;
            // listeners receive the rebuilt list through OnHandleDataItemChanged.
            DataItemSelectionChanged(FilterDataItemList);
        }

        /// <summary>
        /// PeopleWatchlistItemSelectionChanged
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            // Only the first selected item counts. If only "No beard" is selected, ItemChanged
            // becomes "none"; with none selected it stays empty.
            var beard = BeardList.FirstOrDefault(a => a.IsSelect.Value);
            if (beard is not null)
            {
                ItemChanged = beard.ValueRequest;
            }

            base.PeopleWatchlistItemSelectionChanged();
        }

        /// <summary>
        /// Selection OnlyItem like owner gender
        /// - Gender, Beard, Hat
        /// </summary>
        /// <param name="featureItemType">Item Type</param>
        private void SelectionOnlyItem(FeatureItemType featureItemType)
        {
            // Acts only in PeopleWatchlist mode; for every other control type the call does
            // nothing.
            switch (ItemControlType)
            {
                case ControlParmeterType.PeopleWatchlist:
                    var item = BeardList.FirstOrDefault(a => a.IsSelect.Value);
                    if (item is not null)
                    {
                        item.IsFlagNotRaiseChange = true;
                        // Flipping a selected item's IsSelect from true to false deselects it.
                        // IsFlagNotRaiseChange is set only for the span of this assignment.
                        item.IsSelect = !item.IsSelect;
                        item.IsFlagNotRaiseChange = false;
                    }
                    break;
            }
        }

        #region Dispose

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Items are unhooked and disposed first, then the filter entries, then the base
            // cleanup runs. This override does not check _DisposedValue, but each step tests for
            // null, so a second call finds nothing left to release.
            RemoveHandlerBeardParam();

            // Clear FilterDatItem
            if (FilterDataItemList is not null)
            {
                foreach (var itemFilter in FilterDataItemList)
                {
                    itemFilter.Dispose();
                }

                FilterDataItemList.Clear();
                FilterDataItemList = null;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
