/*
 * Holds the face-mask filter, which has two selectable options: mask and no mask. The selection
 * becomes a list of FaceMask filter entries that is handed to the base class. The constructor
 * wires each option's events to this object, so toggling an option rebuilds the icons and the
 * filter list, and a watchlist toggle publishes the chosen option's request value through
 * ItemChanged. Dispose detaches those handlers before disposing the options.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RM = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class MaskParam : FeatureParams
    {
        private ObservableCollection<MaskItem> _MaskList = null;
        /// <summary>
        /// Newtonsoft.Json skips this list; the selection travels in serialized form only through
        /// FilterDataItemList, which has no such attribute.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<MaskItem> Masklist
        {
            get => _MaskList;
            set
            {
                _MaskList = value;
                OnPropertyChanged("Masklist");
            }
        }

        public List<FilterDataItem> FilterDataItemList { get; set; } = null;

        public MaskParam()
        {
            Similarity = 1;
            if (_MaskList == null)
            {
                // Both fixed options start unselected with their disabled icon; ValueRequest
                // ("yes" or "none") is what later becomes the filter entry's ValueText.
                _MaskList = new ObservableCollection<MaskItem>()
                {
                    new MaskItem
                    {
                        IsSelect = false,
                        MaskType = "have-mask",
                        DisplayStr = RM.Mask,
                        ValueRequest = "yes",
                        DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("have-mask", "disable")
                    },
                    new MaskItem
                    {
                        IsSelect = false,
                        MaskType = "no-mask",
                        DisplayStr = RM.NoMask,
                        ValueRequest = "none",
                        DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("no-mask", "disable")
                    },
                };
            }

            // Each option reports three kinds of change: its own toggle rebuilds the summary, a
            // request about other picks goes to SelectionOnlyItem, and a watchlist toggle goes to
            // PeopleWatchlistItemSelectionChanged.
            foreach (MaskItem item in _MaskList)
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

        /// <summary>
        /// Handlers are removed before each option is disposed, so nothing an option raises while
        /// being disposed reaches this object; the list is then cleared and nulled through the
        /// property, which raises a change notification.
        /// </summary>
        private void RemoveHandlerMaskParam()
        {
            if (Masklist != null)
            {
                foreach (var item in Masklist)
                {
                    item.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged -= SelectionOnlyItem;
                    item.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    item.Dispose();
                }
                Masklist.Clear();
                Masklist = null;
            }
        }

        /// <summary>
        /// Runs on every toggle. Selected options get the plain icon (empty state argument) and the
        /// rest get the disabled one, and then the filter entries are rebuilt from the current
        /// selection.
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            if (_MaskList != null)
            {
                foreach (MaskItem item in _MaskList)
                {
                    item.DisplayIcon = item.IsSelect.Value ? PeopleFeatureUtils.GetInstance().GetFeatureImage(item.MaskType, string.Empty) : PeopleFeatureUtils.GetInstance().GetFeatureImage(item.MaskType, "disable");
                }
            }

            // The list is rebuilt from scratch each time; with only no-mask selected it ends up
            // holding one entry whose ValueText is "none".
            FilterDataItemList.Clear();
            if (_MaskList != null && _MaskList.Any(a => a.IsSelect.Value))
            {
                foreach (var mask in _MaskList)
                {
                    if (mask.IsSelect.Value)
                    {
                        FilterDataItemList.Add(new FilterDataItem()
                        {
                            DisplayText = mask.DisplayStr,
                            ValueText = mask.ValueRequest,
                            Category = Constants.FeatureCategory.FaceMask
                        });
                    }
                }
            }

            // When nothing is selected, a single FaceMask entry with an empty ValueText is added,
            // so the base class always receives at least one entry for this category.
            if (FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = string.Empty,
                    Category = Constants.FeatureCategory.FaceMask
                });
            }
            base.DataItemSelectionChanged(FilterDataItemList);
        }

        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            // ItemChanged becomes the request value of the first selected option, or stays empty
            // when none is selected, before the base handler runs.
            MaskItem item = _MaskList.FirstOrDefault(a => a.IsSelect.Value);
            if (item != null)
            {
                ItemChanged = item.ValueRequest;
            }
            base.PeopleWatchlistItemSelectionChanged();
        }

        /// <summary>
        /// Acts only for a PeopleWatchlist control. The first selected option is flipped, which
        /// turns it off, and IsFlagNotRaiseChange is set only for the span of the flip. Other
        /// control types leave the selection as it is.
        /// </summary>
        private void SelectionOnlyItem(Constants.FeatureItemType featureItemType)
        {
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.PeopleWatchlist:
                    MaskItem item = _MaskList.FirstOrDefault(a => a.IsSelect.Value);
                    if (item != null)
                    {
                        item.IsFlagNotRaiseChange = true;
                        item.IsSelect = !item.IsSelect;
                        item.IsFlagNotRaiseChange = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Options and filter entries are disposed and both lists nulled before the base class is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RemoveHandlerMaskParam();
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
