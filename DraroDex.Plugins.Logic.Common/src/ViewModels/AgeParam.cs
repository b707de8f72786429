/*
 * Offers four fixed age bands as selectable items and turns their selection into Age filter
 * entries. The constructor builds the bands and routes each item's three selection events to the
 * handlers below. A summary change rebuilds FilterDataItemList from the selected bands and passes
 * it to DataItemSelectionChanged. In PeopleWatchlist mode the first selected band's ValueRequest
 * becomes ItemChanged, and a change on another item deselects that band.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// AgeParam
    /// </summary>
    public class AgeParam: FeatureParams
    {

        #region property

        /// <summary>
        /// Type list "Child" (0 to 10), "Young Adult" (11 to 20), "Adult" (21 to 60), "Senior" (61 et plus")
        /// </summary>
        private ObservableCollection<AgeItem> _AgeList;
        /// <summary>
        /// The band list is left out of JSON, while FilterDataItemList has no such attribute and so
        /// can be serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<AgeItem> AgeList
        {
            get { return _AgeList; }
            set
            {
                _AgeList = value;
                OnPropertyChanged("AgeList");
            }
        }
        public List<FilterDataItem> FilterDataItemList { get; set; }
        #endregion

        #region init

        /// <summary>
        /// init
        /// </summary>
        public AgeParam()
        {
            Similarity = 1; // Similarity default.

            if (_AgeList == null)
            {
                // ValueRequest holds the range string sent with the filter; the tooltip appends
                // the same range to the localized name.
                _AgeList = new ObservableCollection<AgeItem>
                {
                    new AgeItem { IsSelect = false, DisplayStr = Properties.Resources.Child, ValueRequest="0-10", ToolTipText = Properties.Resources.Child + " (0-10)"},
                    new AgeItem { IsSelect = false, DisplayStr = Properties.Resources.DisplayTextYoungAdultAge, ValueRequest="11-20", ToolTipText = Properties.Resources.DisplayTextYoungAdultAge  + " (11-20)"},
                    new AgeItem { IsSelect = false, DisplayStr = Properties.Resources.Adult, ValueRequest="21-60", ToolTipText = Properties.Resources.Adult  + " (21-60)"},
                    new AgeItem { IsSelect = false, DisplayStr = Properties.Resources.DisplayTextSeniorAge, ValueRequest="61+", ToolTipText = Properties.Resources.DisplayTextSeniorAge  + " (61+)"}
                };
            }
            // Each band reports its own changes, so every handler rereads the whole list rather
            // than trusting one item.
            foreach (var item in _AgeList)
            {
                item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                item.OnHandleOtherItemSelectionChanged += OtherItemSelectionChanged;
                item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
            }

            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }
        #endregion

        #region Method

        override public void ItemSummarySelectionChanged()
        {
            if (_AgeList == null) return;

            // The list is cleared and rebuilt on each call, so it reflects the current selection
            // only. With Child and Adult selected, it ends up as "0-10" then "21-60", in list
            // order.
            FilterDataItemList.Clear();
            if (_AgeList.Any(a => (bool)a.IsSelect))
            {
                foreach (var item in AgeList)
                {
                    if ((bool)item.IsSelect)
                    {
                        FilterDataItemList.Add(new FilterDataItem
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = FeatureCategory.Age
                        });
                    }
                }
            }

            // With nothing selected, one Age entry with an empty ValueText is added, so the
            // consumer always receives at least one entry.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem
                {
                    ValueText = string.Empty,
                    Category = FeatureCategory.Age
                });
            }
            DataItemSelectionChanged(FilterDataItemList);

        }

        override public void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            // Only the first selected band counts. With Adult and Senior selected, ItemChanged
            // becomes "21-60"; with none, it stays empty.
            AgeItem item = AgeList.FirstOrDefault(a => (bool)a.IsSelect);
            if (item != null)
            {
                ItemChanged = item.ValueRequest;
            }

            base.PeopleWatchlistItemSelectionChanged();
        }

        private void OtherItemSelectionChanged(FeatureItemType featureItemType)
        {
            // Only PeopleWatchlist mode reacts; the featureItemType argument is not read.
            switch (ItemControlType)
            {
                case ControlParmeterType.PeopleWatchlist:
                    AgeItem ageItem = AgeList.FirstOrDefault(a => (bool)a.IsSelect);
                    if (ageItem != null)
                    {
                        // The item was found selected, so the toggle deselects it;
                        // IsFlagNotRaiseChange is true only while the value flips.
                        ageItem.IsFlagNotRaiseChange = true;
                        ageItem.IsSelect = !ageItem.IsSelect;
                        ageItem.IsFlagNotRaiseChange = false;
                    }
                    break;
            }
        }
        #endregion

    }
}
