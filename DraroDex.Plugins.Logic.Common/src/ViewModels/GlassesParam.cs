/*
 * Holds the sunglasses filter choices and turns the user's picks into filter entries. The
 * constructor builds two unselected items and subscribes three handlers on each. When a pick
 * changes, ItemSummarySelectionChanged rebuilds FilterDataItemList and passes it to
 * DataItemSelectionChanged. In people-watchlist mode, PeopleWatchlistItemSelectionChanged reports
 * the single picked value and SelectionOnlyItem unselects the current pick. Dispose unsubscribes
 * and disposes the items before the base class is disposed.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class GlassesParam : FeatureParams
    {

        #region "properties"

        private ObservableCollection<GlassesItem> _GlassesList;
        /// <summary>
        /// JsonIgnore keeps the item collection out of Newtonsoft.Json output; the setter raises a
        /// change notification under the name "GlassesList".
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<GlassesItem> GlassesList
        {
            get
            {
                return _GlassesList;
            }
            set
            {
                _GlassesList = value;
                OnPropertyChanged("GlassesList");
            }
        }

        /// <summary>
        /// Set selected item list
        /// </summary>
        public List<FilterDataItem> FilterDataItemList { get; set; }

        #endregion


        #region "Constructor"

        public GlassesParam()
        {
            // Similarity starts at 1 for every new instance.
            Similarity = 1;
            if (_GlassesList == null)
            {
                // Two choices, each starting unselected: sunglasses sends "yes" and no glasses
                // sends "none".
                _GlassesList = new ObservableCollection<GlassesItem>
                {
                    new GlassesItem
                    {
                        IsSelect = false,
                        DisplayStr = Resources.SunGlasses,
                        ValueRequest = "yes"
                    },
                    new GlassesItem
                    {
                        IsSelect = false,
                        DisplayStr = Resources.NoGlasses,
                        ValueRequest = "none"
                    }
                };
            }

            // Each item gets the same three handlers that RemoveHandlerGlassesParam later
            // detaches.
            foreach (GlassesItem item in _GlassesList)
            {
                item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                item.OnHandleOtherItemSelectionChanged += SelectionOnlyItem;
                item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
            }

            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        #endregion


        /// <summary>
        /// Handler item eventhandlers within glasses list
        /// </summary>
        private void RemoveHandlerGlassesParam()
        {
            if (GlassesList != null)
            {
                foreach (GlassesItem item in GlassesList)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    // Handlers come off before Dispose, so a disposed item holds no link back to
                    // this object.
                    item.Dispose();
                }

                GlassesList.Clear();
                // Nulling through the property raises a change notification, and
                // ItemSummarySelectionChanged returns early from then on.
                GlassesList = null;
            }
        }


        /// <summary>
        /// on triggerd number selection changed
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            if (_GlassesList == null) { return; }

            // The list is rebuilt from scratch on each change, in list order: picking both items
            // gives two Sunglasses entries, "yes" first and then "none".
            FilterDataItemList.Clear();

            //1) sunglasses
            if (_GlassesList.Any(a => a.IsSelect.Value))
            {
                foreach (GlassesItem item in _GlassesList)
                {
                    if (!item.IsSelect.Value) { continue; }

                    FilterDataItemList.Add(new FilterDataItem() { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, Category = Constants.FeatureCategory.Sunglasses });
                }
            }


            // With nothing picked, one entry with an empty ValueText is added, so the list passed
            // on always holds at least one Sunglasses entry.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem() { ValueText = string.Empty, Category = Constants.FeatureCategory.Sunglasses });
            }

            DataItemSelectionChanged(FilterDataItemList);
        }

        //ProcessPeoplewatchlistCommand
        public override void PeopleWatchlistItemSelectionChanged()
        {
            // ItemChanged is reset and then set to the first picked item's ValueRequest, such as
            // "none", before the base method runs.
            ItemChanged = string.Empty;

            //sunglass
            GlassesItem itemsun = GlassesList.FirstOrDefault(a => a.IsSelect.Value);
            if (itemsun != null)
            {
                ItemChanged = itemsun.ValueRequest;
            }

            
            base.PeopleWatchlistItemSelectionChanged();
        }

        //if one people watchlist item checked
        //we need uncheck other item;
        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            // The feature type is ignored here, since glasses has only one group of choices.
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:

                    GlassesItem item = GlassesList.FirstOrDefault(a => a.IsSelect.Value);
                    if (item != null)
                    {
                        // The flag is true only for this one toggle, which turns the first picked
                        // item off, and is reset right after.
                        item.IsFlagNotRaiseChange = true;
                        item.IsSelect = !item.IsSelect;
                        item.IsFlagNotRaiseChange = false;
                    }

                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are removed before the filter entries are disposed, and the base class
            // is disposed last.
            RemoveHandlerGlassesParam();

            //dispose model item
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
