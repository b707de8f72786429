/*
 * Manages eight direction items named for the positions around a center, plus a center flag that
 * checks or unchecks all eight at once. The constructor builds the items with fixed value strings
 * and sort positions 1 to 8, and subscribes DirectionItemChecked to each one. Any checked change
 * therefore flows back here, updates ListMovingDirectionItem and raises OnHandleSetDirectionItem
 * with the checked directions in sort order. The NotRaiseChange methods change check state or list
 * membership separately and without that event. SetDirectionParameter and
 * RestoreDirectionItemFromPreset turn the selection into value strings and back again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class DirectionSearchViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Each item is created once in the constructor. The switches below map each DirectionValue
        /// string to its field, so a new direction needs a case in every switch.
        /// </summary>
        private DirectionItem _LeftUpDirectionItem;
        private DirectionItem _LeftDirectionItem;
        private DirectionItem _LeftDownDirectionItem;
        private DirectionItem _UpDirectionItem;
        private DirectionItem _DownDirectionItem;
        private DirectionItem _RightUpDirectionItem;
        private DirectionItem _RightDirectionItem;
        private DirectionItem _RightDownDirectionItem;
        /// <summary>
        /// Stores the center flag only. It is not recomputed from the eight items.
        /// </summary>
        private bool _IsCenterChecked;
        private bool _DisposedValue;

        public DirectionItem LeftUpDirectionItem
        {
            get => _LeftUpDirectionItem;
            set { _LeftUpDirectionItem = value; OnPropertyChanged("LeftUpDirectionItem"); }
        }

        public DirectionItem LeftDirectionItem
        {
            get => _LeftDirectionItem;
            set { _LeftDirectionItem = value; OnPropertyChanged("LeftDirectionItem"); }
        }
        public DirectionItem LeftDownDirectionItem
        {
            get => _LeftDownDirectionItem;
            set { _LeftDownDirectionItem = value; OnPropertyChanged("LeftDownDirectionItem"); }
        }
        public DirectionItem UpDirectionItem
        {
            get => _UpDirectionItem;
            set { _UpDirectionItem = value; OnPropertyChanged("UpDirectionItem"); }
        }
        public DirectionItem DownDirectionItem
        {
            get => _DownDirectionItem;
            set { _DownDirectionItem = value; OnPropertyChanged("DownDirectionItem"); }
        }
        public DirectionItem RightUpDirectionItem
        {
            get => _RightUpDirectionItem;
            set { _RightUpDirectionItem = value; OnPropertyChanged("RightUpDirectionItem"); }
        }
        public DirectionItem RightDirectionItem
        {
            get => _RightDirectionItem;
            set { _RightDirectionItem = value; OnPropertyChanged("RightDirectionItem"); }
        }
        public DirectionItem RightDownDirectionItem
        {
            get => _RightDownDirectionItem;
            set { _RightDownDirectionItem = value; OnPropertyChanged("RightDownDirectionItem"); }
        }

        /// <summary>
        /// When true, a change of IsCenterChecked is only stored and announced; it does not cascade
        /// to the eight items.
        /// </summary>
        public bool IsFlagNotRaiseChange { get; set; } = false;
        public bool IsCenterChecked
        {
            get { return _IsCenterChecked; }
            set
            {
                // An equal assignment does nothing, so setting the center to its current value
                // never touches the items. SetAllDirections runs before the backing field changes,
                // so handlers reached through the item events still read the old center value.
                // Checking the center raises OnHandleSetDirectionItem once per item. For example,
                // from an empty selection the lists passed grow from one entry to eight.
                if (_IsCenterChecked != value)
                {
                    // Chỉ set children nếu không bật cờ block
                    if (!IsFlagNotRaiseChange)
                    {
                        SetAllDirections(value);
                    }
                    _IsCenterChecked = value;
                    OnPropertyChanged(nameof(IsCenterChecked));
                }
            }
        }
        /// <summary>
        /// Holds the selected items in the order they were added; readers here sort by
        /// DirectionSort. It is created on the first checked event, so it stays null until then,
        /// and it is null again after Dispose.
        /// </summary>
        public List<DirectionItem> ListMovingDirectionItem { get; set; }

        /// <summary>
        /// The handler receives the checked directions as new FilterDataItem objects in
        /// DirectionSort order. An empty list means none is checked.
        /// </summary>
        public delegate void OnHandleSetDirectionItemEventHandler(List<FilterDataItem> listItemChanged);
        public event OnHandleSetDirectionItemEventHandler OnHandleSetDirectionItem;

        public DirectionSearchViewModel()
        {
            // These DirectionValue strings are the keys matched by every switch in this class and
            // returned by SetDirectionParameter. DirectionSort fixes the output order, with
            // upper-left-corner first and lower-right-corner last.
            _LeftUpDirectionItem = new DirectionItem() { DirectionText = Resources.LeftUpDirectionValue, DirectionValue = "upper-left-corner", DirectionSort = 1 };
            _LeftDirectionItem = new DirectionItem() { DirectionText = Resources.LeftDirectionValue, DirectionValue = "middle-left", DirectionSort = 2 };
            _LeftDownDirectionItem = new DirectionItem() { DirectionText = Resources.LeftDownDirectionValue, DirectionValue = "lower-left-corner", DirectionSort = 3 };
            _UpDirectionItem = new DirectionItem() { DirectionText = Resources.UpDirectionValue, DirectionValue = "top-middle", DirectionSort = 4 };
            _DownDirectionItem = new DirectionItem() { DirectionText = Resources.DownDirectionValue, DirectionValue = "bottom-middle", DirectionSort = 5 };
            _RightUpDirectionItem = new DirectionItem() { DirectionText = Resources.RightUpDirectionValue, DirectionValue = "upper-right-corner", DirectionSort = 6 };
            _RightDirectionItem = new DirectionItem() { DirectionText = Resources.RightDirectionValue, DirectionValue = "middle-right", DirectionSort = 7 };
            _RightDownDirectionItem = new DirectionItem() { DirectionText = Resources.RightDownDirectionValue, DirectionValue = "lower-right-corner", DirectionSort = 8 };
            // After this call, every IsCheckedDirection change on these items calls back into
            // DirectionItemChecked, except changes made while the item's flag is set.
            AddHandleDirectionItem();
        }

        /// <summary>
        /// Appends one unselected entry per direction to the caller's collection, in DirectionSort
        /// order, using each item's current text and value. It reads and changes no check state,
        /// and calling it twice adds the entries twice.
        /// </summary>
        public void InitializeFilterDataItem(ref ObservableCollection<FilterDataItem> filterDataItemList)
        {
            filterDataItemList.Add(new FilterDataItem() { DisplayText = LeftUpDirectionItem.DirectionText, ValueText = LeftUpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = LeftDirectionItem.DirectionText, ValueText = LeftDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = LeftDownDirectionItem.DirectionText, ValueText = LeftDownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = UpDirectionItem.DirectionText, ValueText = UpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = DownDirectionItem.DirectionText, ValueText = DownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = RightUpDirectionItem.DirectionText, ValueText = RightUpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = RightDirectionItem.DirectionText, ValueText = RightDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem() { DisplayText = RightDownDirectionItem.DirectionText, ValueText = RightDownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
        }

        private void AddHandleDirectionItem()
        {
            _LeftUpDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _LeftDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _LeftDownDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _UpDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _DownDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _RightUpDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _RightDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
            _RightDownDirectionItem.OnHandleDirectionItemChecked += DirectionItemChecked;
        }

        /// <summary>
        /// Must run while the fields still hold the items, which is why Dispose calls it before
        /// nulling them.
        /// </summary>
        private void RemoveHandleDirectionItem()
        {
            _LeftUpDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _LeftDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _LeftDownDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _UpDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _DownDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _RightUpDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _RightDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
            _RightDownDirectionItem.OnHandleDirectionItemChecked -= DirectionItemChecked;
        }

        /// <summary>
        /// Handles every item's checked event. It updates ListMovingDirectionItem for the matching
        /// value, then rebuilds the full list of checked items, so listeners get the whole
        /// selection rather than the single change. Example: checking top-middle and then
        /// upper-left-corner leaves the list as [Up, LeftUp]. Because of the sort by DirectionSort,
        /// the event receives upper-left-corner and then top-middle.
        /// </summary>
        private void DirectionItemChecked(string directionValue, bool state)
        {
            try
            {
                if(ListMovingDirectionItem == null)
                {
                    ListMovingDirectionItem = new List<DirectionItem>();
                }
                // A value outside these cases changes nothing, but it still reaches the rebuild
                // and the event below.
                switch (directionValue)
                {
                    case "upper-left-corner":
                        UpdateSelectionDirectionItem(LeftUpDirectionItem, state);
                        break;
                    case "middle-left":
                        UpdateSelectionDirectionItem(LeftDirectionItem, state);
                        break;
                    case "lower-left-corner":
                        UpdateSelectionDirectionItem(LeftDownDirectionItem, state);
                        break;
                    case "top-middle":
                        UpdateSelectionDirectionItem(UpDirectionItem, state);
                        break;
                    case "bottom-middle":
                        UpdateSelectionDirectionItem(DownDirectionItem, state);
                        break;
                    case "upper-right-corner":
                        UpdateSelectionDirectionItem(RightUpDirectionItem, state);
                        break;
                    case "middle-right":
                        UpdateSelectionDirectionItem(RightDirectionItem, state);
                        break;
                    case "lower-right-corner":
                        UpdateSelectionDirectionItem(RightDownDirectionItem, state);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors in the update are logged and swallowed. The event below is still raised
                // with whatever the list holds.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            var listFilterItem = new List<FilterDataItem>();
            // Only items whose IsCheckedDirection is true are reported. This matters when
            // DirectionItemCheckedNotRaiseChange has added an item to the list without checking
            // it.
            foreach (var item in ListMovingDirectionItem.OrderBy(a => a.DirectionSort).ToList())
            {
                if (item.IsCheckedDirection)
                {
                    listFilterItem.Add(new FilterDataItem() { DisplayText = item.DirectionText, ValueText = item.DirectionValue, IsDirectionItem = true });
                }
            }
            // raise event
            OnHandleSetDirectionItem?.Invoke(listFilterItem);
        }

        /// <summary>
        /// On true, it adds the item unless one with the same DirectionValue is already present, so
        /// repeated checks never duplicate an entry. On false, it removes the item by reference; an
        /// item not in the list leaves the list unchanged.
        /// </summary>
        private void UpdateSelectionDirectionItem(DirectionItem item, bool state)
        {
            if (state)
            {
                var checkItem = ListMovingDirectionItem.FirstOrDefault(a => a.DirectionValue.Equals(item.DirectionValue));
                if (checkItem == null)
                {
                    ListMovingDirectionItem.Add(item);
                }
            }
            else
            {
                if (item != null)
                {
                    ListMovingDirectionItem.Remove(item);
                }
            }
        }

        /// <summary>
        /// Returns null when the list has never been created or is empty. Otherwise it returns the
        /// checked values in DirectionSort order, which can be an empty list if every listed item
        /// is unchecked. Example: a list of [Right, LeftUp], both checked, gives upper-left-corner
        /// then middle-right.
        /// </summary>
        public List<string> SetDirectionParameter()
        {
            List<string> listDirectionText = null;
            if (ListMovingDirectionItem != null && ListMovingDirectionItem.Count > 0)
            {
                listDirectionText = new List<string>();
                foreach (var item in ListMovingDirectionItem.OrderBy(a => a.DirectionSort).ToList())
                {
                    if (item.IsCheckedDirection)
                    {
                        listDirectionText.Add(item.DirectionValue);
                    }
                }
            }
            return listDirectionText;
        }

        /// <summary>
        /// Unchecks everything first through the normal events, so the preset replaces the current
        /// selection rather than merging with it. A null preset leaves all items unchecked. Each
        /// preset string is then checked through its item, so OnHandleSetDirectionItem fires during
        /// the reset and again for each preset value. Unknown strings are ignored.
        /// </summary>
        public void RestoreDirectionItemFromPreset(List<string> directionTextPreset)
        {
            ResetDirectionValue();
            if (directionTextPreset == null) return;
            foreach (var item in directionTextPreset)
            {
                UpdateStatusDirectionItem(item, true);
            }
        }

        /// <summary>
        /// Sets the item through its setter with events on, so the change reaches
        /// DirectionItemChecked and OnHandleSetDirectionItem. Values outside the eight cases are
        /// ignored.
        /// </summary>
        private void UpdateStatusDirectionItem(string item, bool status)
        {
            switch (item)
            {
                case "upper-left-corner":
                    LeftUpDirectionItem.IsCheckedDirection = status;
                    break;
                case "middle-left":
                    LeftDirectionItem.IsCheckedDirection = status;
                    break;
                case "lower-left-corner":
                    LeftDownDirectionItem.IsCheckedDirection = status;
                    break;
                case "top-middle":
                    UpDirectionItem.IsCheckedDirection = status;
                    break;
                case "bottom-middle":
                    DownDirectionItem.IsCheckedDirection = status;
                    break;
                case "upper-right-corner":
                    RightUpDirectionItem.IsCheckedDirection = status;
                    break;
                case "middle-right":
                    RightDirectionItem.IsCheckedDirection = status;
                    break;
                case "lower-right-corner":
                    RightDownDirectionItem.IsCheckedDirection = status;
                    break;
            }
        }

        /// <summary>
        /// Matches on ValueText, which InitializeFilterDataItem and DirectionItemChecked fill with
        /// the item's DirectionValue.
        /// </summary>
        public void UncheckedDirectionItem(FilterDataItem directionItem)
        {
            UpdateStatusDirectionItem(directionItem.ValueText, false);
        }

        /// <summary>
        /// If the center was checked, clearing it first unchecks every item through
        /// SetAllDirections. The eight assignments that follow still fire each item's events again,
        /// because the item setter does not skip equal values.
        /// </summary>
        public void ResetDirectionValue()
        {
            IsCenterChecked = false;
            LeftUpDirectionItem.IsCheckedDirection = false;
            LeftDirectionItem.IsCheckedDirection = false;
            LeftDownDirectionItem.IsCheckedDirection = false;
            UpDirectionItem.IsCheckedDirection = false;
            DownDirectionItem.IsCheckedDirection = false;
            RightUpDirectionItem.IsCheckedDirection = false;
            RightDirectionItem.IsCheckedDirection = false;
            RightDownDirectionItem.IsCheckedDirection = false;
        }

        /// <summary>
        /// The null checks let this run after Dispose has cleared the properties. The order here
        /// differs from DirectionSort, but the list sent with OnHandleSetDirectionItem is sorted,
        /// so listeners receive the same result.
        /// </summary>
        private void SetAllDirections(bool value)
        {
            if (UpDirectionItem != null) UpDirectionItem.IsCheckedDirection = value;
            if (DownDirectionItem != null) DownDirectionItem.IsCheckedDirection = value;
            if (LeftDirectionItem != null) LeftDirectionItem.IsCheckedDirection = value;
            if (RightDirectionItem != null) RightDirectionItem.IsCheckedDirection = value;
            if (LeftUpDirectionItem != null) LeftUpDirectionItem.IsCheckedDirection = value;
            if (RightUpDirectionItem != null) RightUpDirectionItem.IsCheckedDirection = value;
            if (LeftDownDirectionItem != null) LeftDownDirectionItem.IsCheckedDirection = value;
            if (RightDownDirectionItem != null) RightDownDirectionItem.IsCheckedDirection = value;
        }

        /// <summary>
        /// Clears the selection without raising OnHandleSetDirectionItem or the items' checked
        /// events. The list is emptied directly, and the view model's flag keeps IsCenterChecked
        /// from cascading. Each item's flag is raised only around its own assignment, so
        /// PropertyChanged still fires. Each flag must be turned off again afterwards; otherwise
        /// later changes to that item would stop reaching DirectionItemChecked.
        /// </summary>
        public void ResetDirectionValueNotRaiseChange()
        {
            if (ListMovingDirectionItem != null) ListMovingDirectionItem.Clear();
            // Bật cờ block để không SetAllDirections cho chính IsCenterChecked
            IsFlagNotRaiseChange = true;
            IsCenterChecked = false;
            IsFlagNotRaiseChange = false;
            LeftUpDirectionItem.IsFlagNotRaiseChange = true;
            LeftUpDirectionItem.IsCheckedDirection = false;
            LeftUpDirectionItem.IsFlagNotRaiseChange = false;
            LeftDirectionItem.IsFlagNotRaiseChange = true;
            LeftDirectionItem.IsCheckedDirection = false;
            LeftDirectionItem.IsFlagNotRaiseChange = false;
            LeftDownDirectionItem.IsFlagNotRaiseChange = true;
            LeftDownDirectionItem.IsCheckedDirection = false;
            LeftDownDirectionItem.IsFlagNotRaiseChange = false;
            UpDirectionItem.IsFlagNotRaiseChange = true;
            UpDirectionItem.IsCheckedDirection = false;
            UpDirectionItem.IsFlagNotRaiseChange = false;
            DownDirectionItem.IsFlagNotRaiseChange = true;
            DownDirectionItem.IsCheckedDirection = false;
            DownDirectionItem.IsFlagNotRaiseChange = false;
            RightUpDirectionItem.IsFlagNotRaiseChange = true;
            RightUpDirectionItem.IsCheckedDirection = false;
            RightUpDirectionItem.IsFlagNotRaiseChange = false;
            RightDirectionItem.IsFlagNotRaiseChange = true;
            RightDirectionItem.IsCheckedDirection = false;
            RightDirectionItem.IsFlagNotRaiseChange = false;
            RightDownDirectionItem.IsFlagNotRaiseChange = true;
            RightDownDirectionItem.IsCheckedDirection = false;
            RightDownDirectionItem.IsFlagNotRaiseChange = false;
        }

        /// <summary>
        /// Changes only one item's check state, without raising its checked events, and leaves
        /// ListMovingDirectionItem untouched. To keep the list in step, call
        /// DirectionItemCheckedNotRaiseChange with the same value and state.
        /// </summary>
        public void UpdateStatusDirectionItemNotRaiseChange(string item, bool status)
        {
            switch (item)
            {
                case "upper-left-corner":
                    LeftUpDirectionItem.IsFlagNotRaiseChange = true;
                    LeftUpDirectionItem.IsCheckedDirection = status;
                    LeftUpDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "middle-left":
                    LeftDirectionItem.IsFlagNotRaiseChange = true;
                    LeftDirectionItem.IsCheckedDirection = status;
                    LeftDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "lower-left-corner":
                    LeftDownDirectionItem.IsFlagNotRaiseChange = true;
                    LeftDownDirectionItem.IsCheckedDirection = status;
                    LeftDownDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "top-middle":
                    UpDirectionItem.IsFlagNotRaiseChange = true;
                    UpDirectionItem.IsCheckedDirection = status;
                    UpDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "bottom-middle":
                    DownDirectionItem.IsFlagNotRaiseChange = true;
                    DownDirectionItem.IsCheckedDirection = status;
                    DownDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "upper-right-corner":
                    RightUpDirectionItem.IsFlagNotRaiseChange = true;
                    RightUpDirectionItem.IsCheckedDirection = status;
                    RightUpDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "middle-right":
                    RightDirectionItem.IsFlagNotRaiseChange = true;
                    RightDirectionItem.IsCheckedDirection = status;
                    RightDirectionItem.IsFlagNotRaiseChange = false;
                    break;
                case "lower-right-corner":
                    RightDownDirectionItem.IsFlagNotRaiseChange = true;
                    RightDownDirectionItem.IsCheckedDirection = status;
                    RightDownDirectionItem.IsFlagNotRaiseChange = false;
                    break;
            }
        }

        /// <summary>
        /// Updates ListMovingDirectionItem as DirectionItemChecked does, but raises no event and
        /// leaves IsCheckedDirection alone. An item added here stays out of SetDirectionParameter
        /// and the event list until it is also checked.
        /// </summary>
        public void DirectionItemCheckedNotRaiseChange(string directionValue, bool state)
        {
            try
            {
                if (ListMovingDirectionItem == null)
                    ListMovingDirectionItem = new List<DirectionItem>();
                switch (directionValue)
                {
                    case "upper-left-corner":
                        UpdateSelectionDirectionItem(LeftUpDirectionItem, state);
                        break;
                    case "middle-left":
                        UpdateSelectionDirectionItem(LeftDirectionItem, state);
                        break;
                    case "lower-left-corner":
                        UpdateSelectionDirectionItem(LeftDownDirectionItem, state);
                        break;
                    case "top-middle":
                        UpdateSelectionDirectionItem(UpDirectionItem, state);
                        break;
                    case "bottom-middle":
                        UpdateSelectionDirectionItem(DownDirectionItem, state);
                        break;
                    case "upper-right-corner":
                        UpdateSelectionDirectionItem(RightUpDirectionItem, state);
                        break;
                    case "middle-right":
                        UpdateSelectionDirectionItem(RightDirectionItem, state);
                        break;
                    case "lower-right-corner":
                        UpdateSelectionDirectionItem(RightDownDirectionItem, state);
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }


        #region IDisposable Support

        /// <summary>
        /// Unsubscribes before the properties are nulled, because RemoveHandleDirectionItem
        /// dereferences the fields. Setting each property to null calls OnPropertyChanged. The
        /// items in ListMovingDirectionItem are the same instances disposed above, and the item's
        /// own guard makes their second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    RemoveHandleDirectionItem();
                    if (LeftUpDirectionItem != null)
                    {
                        LeftUpDirectionItem.Dispose();
                        LeftUpDirectionItem = null;
                    }

                    if (LeftDirectionItem != null)
                    {
                        LeftDirectionItem.Dispose();
                        LeftDirectionItem = null;
                    }

                    if (LeftDownDirectionItem != null)
                    {
                        LeftDownDirectionItem.Dispose();
                        LeftDownDirectionItem = null;
                    }

                    if (UpDirectionItem != null)
                    {
                        UpDirectionItem.Dispose();
                        UpDirectionItem = null;
                    }

                    if (DownDirectionItem != null)
                    {
                        DownDirectionItem.Dispose();
                        DownDirectionItem = null;
                    }

                    if (RightUpDirectionItem != null)
                    {
                        RightUpDirectionItem.Dispose();
                        RightUpDirectionItem = null;
                    }

                    if (RightDirectionItem != null)
                    {
                        RightDirectionItem.Dispose();
                        RightDirectionItem = null;
                    }

                    if (RightDownDirectionItem != null)
                    {
                        RightDownDirectionItem.Dispose();
                        RightDownDirectionItem = null;
                    }

                    if (ListMovingDirectionItem != null)
                    {
                        foreach (var item in ListMovingDirectionItem)
                        {
                            item.Dispose();
                        }
                        ListMovingDirectionItem.Clear();
                        ListMovingDirectionItem = null;
                    }
                }
            }
            // This is set even when disposing is false, so a later call never repeats the cleanup.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
