/*
 * Models a gender filter with two selectable items whose request values are the text of
 * GenderValue.Male and GenderValue.Female, and converts the selection into filter data and a
 * watchlist value. The constructor builds the items and subscribes this class to three events on
 * each. The selection handlers rebuild FilterDataItemList or set ItemChanged, then hand off to the
 * base class events. Dispose unhooks and disposes the items and nulls the list, after which the
 * summary handler returns early.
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
    public class GenderParam : FeatureParams
    {
        private ObservableCollection<GenderItem> _GenderList;

        /// <summary>
        ///  GenderItem List item
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<GenderItem> GenderList
        {
            get => _GenderList;
            set
            {
                _GenderList = value;
                OnPropertyChanged(nameof(GenderList));
            }
        }

        /// <summary>
        /// Send filter DataItem to server
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }
        public GenderParam()
        {
            Similarity = 1.0;

            if (_GenderList is null)
            {
                // Both items start unselected; ValueRequest is the string copied into
                // FilterDataItem.ValueText.
                _GenderList = new ObservableCollection<GenderItem>()
                {
                    new GenderItem(){ IsSelect = false, DisplayStr = Properties.Resources.Male, ValueRequest = GenderValue.Male.ToString()},
                    new GenderItem(){ IsSelect = false, DisplayStr = Properties.Resources.Female , ValueRequest = GenderValue.Female.ToString()}
                };
            }

            // Each subscription here is undone in RemoveHandlerGenderParam; items added to
            // GenderList later are not subscribed.
            foreach (var item in _GenderList)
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
        /// Remove OnHandleItemSelectionChanged GenderParam
        /// </summary>
        private void RemoveHandlerGenderParam()
        {
            if (GenderList is not null)
            {
                foreach (var item in GenderList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                GenderList.Clear();
                // Nulling GenderList raises PropertyChanged and makes later
                // ItemSummarySelectionChanged calls return at once.
                GenderList = null;
            }
        }

        /// <summary>
        /// Handle ItemSummarySelectionChanged
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            if (_GenderList is null)
            {
                return;
            }

            // The list is rebuilt on every call, so stale entries from an earlier selection never
            // remain.
            FilterDataItemList.Clear();

            // Check gender with Item seleceted
            if (_GenderList.Any(a => a.IsSelect.Value))
            {
                foreach (var item in _GenderList)
                {
                    // IsSelect must have a value on each item, because .Value throws on a null
                    // bool?.
                    if (item.IsSelect.Value)
                    {
                        FilterDataItemList.Add(new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, Category = FeatureCategory.Gender });
                    }
                }
            }

            // No selection yields one Gender entry with an empty ValueText; selecting both items
            // yields two entries, one per value.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem { ValueText = string.Empty, Category = FeatureCategory.Gender });
            }

            // The rebuilt list goes out through OnHandleDataItemChanged; this override does not
            // raise the base OnHandleItemSelectionChanged.
            DataItemSelectionChanged(FilterDataItemList);
        }

        /// <summary>
        /// PeopleWatchlistItemSelectionChanged
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            // The first selected item wins. With only Female selected, ItemChanged becomes
            // Female's request value; with none selected it stays empty.
            var gender = GenderList.FirstOrDefault(a => a.IsSelect.Value);
            if (gender is not null)
            {
                ItemChanged = gender.ValueRequest;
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
            // Only PeopleWatchlist mode reacts: the first currently selected item is switched off,
            // with IsFlagNotRaiseChange set during the flip. Other modes ignore the call.
            switch (ItemControlType)
            {
                case ControlParmeterType.PeopleWatchlist:
                    var item = GenderList.FirstOrDefault(a => a.IsSelect.Value);
                    if (item is not null)
                    {
                        item.IsFlagNotRaiseChange = true;
                        item.IsSelect = !item.IsSelect;
                        item.IsFlagNotRaiseChange = false;
                    }
                    break;
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Items are unhooked and disposed before the base cleanup runs. A second call is
            // harmless here, because the helper checks for a null list and the base checks
            // _DisposedValue.
            RemoveHandlerGenderParam();
            base.Dispose(disposing);
        }

        #endregion
    }
}
