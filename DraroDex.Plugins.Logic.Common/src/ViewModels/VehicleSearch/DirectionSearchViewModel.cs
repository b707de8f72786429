/*
 * Drives an eight-way direction picker for vehicle search. The constructor builds each direction
 * as a DirectionModel with a resource label, a fixed value string and a sort rank from 1 to 8,
 * then listens to each item's checked event. When an item reports a change, DirectionItemChecked
 * adds it to ListMovingDirectionItem or removes it, then raises OnHandleSetDirectionItem with the
 * checked items as FilterDataItem entries in rank order. SetDirectionParameter and
 * RestoreDirectionItemFromPreset turn the selection into value strings and back, and
 * IsCenterChecked checks or clears all eight at once. Dispose unhooks the handlers before it
 * disposes and nulls the items, so nothing that reads the item properties should run after it.
 */
using DraroDex.Plugins.Logic.Common.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch
{
    public class DirectionSearchViewModel : ViewModelBase, IDisposable
    {
        #region Delegate
        /// <summary>
        /// Handler shape for OnHandleSetDirectionItem: the list holds one FilterDataItem per
        /// checked direction, ordered by DirectionSort, and is a fresh empty list when nothing is
        /// checked.
        /// </summary>
        public delegate void OnHandleSetDirectionItemEventHandler(List<FilterDataItem> listItemChanged);
        /// <summary>
        /// Raised at the end of every DirectionItemChecked call, even after a logged exception, so
        /// listeners get the full current selection each time rather than a single change.
        /// </summary>
        public event OnHandleSetDirectionItemEventHandler OnHandleSetDirectionItem;
        #endregion

        #region Properties
        /// <summary>
        /// Each of the eight direction fields is set once in the constructor; in this class the
        /// public setters are used only by Dispose, which assigns null.
        /// </summary>
        private DirectionModel _LeftUpDirectionItem;
        public DirectionModel LeftUpDirectionItem
        {
            get
            {
                return _LeftUpDirectionItem;
            }
            set
            {
                _LeftUpDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _LeftDirectionItem;
        public DirectionModel LeftDirectionItem
        {
            get
            {
                return _LeftDirectionItem;
            }
            set
            {
                _LeftDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _LeftDownDirectionItem;
        public DirectionModel LeftDownDirectionItem
        {
            get
            {
                return _LeftDownDirectionItem;
            }
            set
            {
                _LeftDownDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _UpDirectionItem;
        public DirectionModel UpDirectionItem
        {
            get
            {
                return _UpDirectionItem;
            }
            set
            {
                _UpDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _DownDirectionItem;
        public DirectionModel DownDirectionItem
        {
            get
            {
                return _DownDirectionItem;
            }
            set
            {
                _DownDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _RightUpDirectionItem;
        public DirectionModel RightUpDirectionItem
        {
            get
            {
                return _RightUpDirectionItem;
            }
            set
            {
                _RightUpDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _RightDirectionItem;
        public DirectionModel RightDirectionItem
        {
            get
            {
                return _RightDirectionItem;
            }
            set
            {
                _RightDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private DirectionModel _RightDownDirectionItem;
        public DirectionModel RightDownDirectionItem
        {
            get
            {
                return _RightDownDirectionItem;
            }
            set
            {
                _RightDownDirectionItem = value;
                OnPropertyChanged();
            }
        }

        private bool _IsCenterChecked;
        /// <summary>
        /// Setting this applies the value to all eight directions through SetAllDirections before
        /// the field is stored, even when the value is unchanged; nothing sets it back to true when
        /// every direction is checked one by one.
        /// </summary>
        public bool IsCenterChecked
        {
            get
            {
                return _IsCenterChecked;
            }
            set
            {
                SetAllDirections(value);
                _IsCenterChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null until the first DirectionItemChecked call, then holds the same DirectionModel
        /// instances as the eight properties, at most one per DirectionValue. Its order is the
        /// order of checking, which is why every reader sorts by DirectionSort.
        /// </summary>
        public List<DirectionModel> ListMovingDirectionItem { get; set; }
        #endregion

        #region Main Method
        /// <summary>
        /// The DirectionValue strings set here are the keys that both switch statements match and
        /// that presets store, so renaming one means changing it in the constructor, both switches
        /// and any saved presets; DirectionSort fixes report order from upper-left (1) to
        /// lower-right (8).
        /// </summary>
        public DirectionSearchViewModel()
        {
            _LeftUpDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.LeftUpDirectionValue, DirectionValue = "upper-left-corner", DirectionSort = 1 };
            _LeftDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.LeftDirectionValue, DirectionValue = "middle-left", DirectionSort = 2 };
            _LeftDownDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.LeftDownDirectionValue, DirectionValue = "lower-left-corner", DirectionSort = 3 };
            _UpDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.UpDirectionValue, DirectionValue = "top-middle", DirectionSort = 4 };
            _DownDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.DownDirectionValue, DirectionValue = "bottom-middle", DirectionSort = 5 };
            _RightUpDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.RightUpDirectionValue, DirectionValue = "upper-right-corner", DirectionSort = 6 };
            _RightDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.RightDirectionValue, DirectionValue = "middle-right", DirectionSort = 7 };
            _RightDownDirectionItem = new DirectionModel() { DirectionText = Properties.Resources.RightDownDirectionValue, DirectionValue = "lower-right-corner", DirectionSort = 8 };
            // Handlers are hooked only after all eight items exist; RemoveHandleDirectionItem in
            // Dispose undoes exactly this set.
            AddHandleDirectionItem();
        }

        /// <summary>
        /// Appends one unselected FilterDataItem per direction to the caller's collection in
        /// DirectionSort order, with ValueText carrying the DirectionValue so
        /// UncheckedDirectionItem can map an entry back. It does not clear the collection first, so
        /// two calls leave sixteen direction entries, and it must run before Dispose nulls the
        /// items.
        /// </summary>
        public void InitializeFilterDataItem(ref ObservableCollection<FilterDataItem> filterDataItemList)
        {
            filterDataItemList.Add(new FilterDataItem { DisplayText = LeftUpDirectionItem.DirectionText, ValueText = LeftUpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = LeftDirectionItem.DirectionText, ValueText = LeftDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = LeftDownDirectionItem.DirectionText, ValueText = LeftDownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = UpDirectionItem.DirectionText, ValueText = UpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = DownDirectionItem.DirectionText, ValueText = DownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = RightUpDirectionItem.DirectionText, ValueText = RightUpDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = RightDirectionItem.DirectionText, ValueText = RightDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
            filterDataItemList.Add(new FilterDataItem { DisplayText = RightDownDirectionItem.DirectionText, ValueText = RightDownDirectionItem.DirectionValue, Selected = false, IsDirectionItem = true, ExcludeColorItem = false });
        }
        #endregion

        #region Supported
        /// <summary>
        /// The same handler serves all eight items and tells them apart by the value string it
        /// receives, not by sender.
        /// </summary>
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
        /// Called from Dispose so the items stop calling back into this view model once it is torn
        /// down.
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
        /// Maps the reported value string to its property and updates ListMovingDirectionItem, then
        /// rebuilds and publishes the checked list. A string that matches no case changes nothing
        /// but still triggers the notification. Example: checking middle-right (rank 7) and then
        /// upper-left-corner (rank 1) publishes upper-left-corner first, then middle-right.
        /// </summary>
        private void DirectionItemChecked(string directionValue, bool state)
        {
            try
            {
                // Created lazily; SetDirectionParameter treats the null that comes before the
                // first event as having no selection.
                if (ListMovingDirectionItem == null)
                {
                    ListMovingDirectionItem = new List<DirectionModel>();
                }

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
                // Failures during the update are logged with this method's name and swallowed, so
                // the notification below still runs on whatever the list holds.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            // Function Nofify
            List<FilterDataItem> listDirectionItem = new List<FilterDataItem>();
            // The IsCheckedDirection test skips any listed item whose flag is no longer true, so
            // the published list follows the items' own state and not only list membership.
            foreach (DirectionModel directionItem in ListMovingDirectionItem.OrderBy(a => a.DirectionSort).ToList())
            {
                if (directionItem.IsCheckedDirection)
                {
                    listDirectionItem.Add(new FilterDataItem { DisplayText = directionItem.DirectionText, ValueText = directionItem.DirectionValue, IsDirectionItem = true });
                }
            }
            // event
            OnHandleSetDirectionItem?.Invoke(listDirectionItem);
        }

        /// <summary>
        /// A check adds the item only if no listed item has the same DirectionValue, so repeated
        /// checks of one direction keep a single entry. An uncheck uses List.Remove, which drops
        /// the first entry equal to this item and does nothing if it is absent.
        /// </summary>
        private void UpdateSelectionDirectionItem(DirectionModel item, bool state)
        {
            if (state)
            {
                if (ListMovingDirectionItem.FirstOrDefault(a => a.DirectionValue.Equals(item.DirectionValue)) == null)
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
        /// Builds the preset form of the selection: the checked directions' value strings ordered
        /// by DirectionSort. It returns null when the list was never created or is empty, but an
        /// empty list when the list holds only unchecked items. Example: with bottom-middle (5) and
        /// upper-left-corner (1) checked, it returns upper-left-corner then bottom-middle.
        /// </summary>
        public List<string> SetDirectionParameter()
        {
            List<string> directionTextPreset = null;
            if (ListMovingDirectionItem != null && ListMovingDirectionItem.Count > 0)
            {
                directionTextPreset = new List<string>();
                foreach (DirectionModel directionItem in ListMovingDirectionItem.OrderBy(a => a.DirectionSort).ToList())
                {
                    if (directionItem.IsCheckedDirection)
                    {
                        directionTextPreset.Add(directionItem.DirectionValue);
                    }
                }
            }
            return directionTextPreset;
        }

        /// <summary>
        /// Every direction is cleared first so the preset replaces earlier choices instead of
        /// merging with them. A null preset leaves all directions cleared, and stored strings that
        /// match no direction are ignored.
        /// </summary>
        public void RestoreDirectionItemFromPreset(List<string> directionTextPreset)
        {
            //Set all direction check false
            ResetDirectionValue();

            //Checked if Preset has direction data
            if (directionTextPreset == null)
            {
                return;
            }

            foreach (string direction in directionTextPreset)
            {
                UpdateStatusDirectionItem(direction, true);
            }
        }

        /// <summary>
        /// Only sets IsCheckedDirection on the matching property and never edits
        /// ListMovingDirectionItem itself, which changes only through DirectionItemChecked;
        /// unmatched strings fall through with no effect.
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
        /// the DirectionValue, so a filter entry maps back to its direction.
        /// </summary>
        public void UncheckedDirectionItem(FilterDataItem directionItem)
        {
            UpdateStatusDirectionItem(directionItem.ValueText, false);
        }

        /// <summary>
        /// Because the IsCenterChecked setter calls SetAllDirections(false), the eight items are
        /// cleared a second time, and PropertyChanged is raised for IsCenterChecked.
        /// </summary>
        public void ResetDirectionValue()
        {
            LeftUpDirectionItem.IsCheckedDirection = false;
            LeftDirectionItem.IsCheckedDirection = false;
            LeftDownDirectionItem.IsCheckedDirection = false;
            UpDirectionItem.IsCheckedDirection = false;
            DownDirectionItem.IsCheckedDirection = false;
            RightUpDirectionItem.IsCheckedDirection = false;
            RightDirectionItem.IsCheckedDirection = false;
            RightDownDirectionItem.IsCheckedDirection = false;
            IsCenterChecked = false;
        }

        //Check or Uncheck value for Center Direction checkbox value
        private void SetAllDirections(bool value)
        {
            // Each property is null-checked because Dispose sets them to null, so a write to
            // IsCenterChecked after disposal skips the items instead of throwing.
            if (UpDirectionItem != null) UpDirectionItem.IsCheckedDirection = value;
            if (DownDirectionItem != null) DownDirectionItem.IsCheckedDirection = value;
            if (LeftDirectionItem != null) LeftDirectionItem.IsCheckedDirection = value;
            if (RightDirectionItem != null) RightDirectionItem.IsCheckedDirection = value;
            if (LeftUpDirectionItem != null) LeftUpDirectionItem.IsCheckedDirection = value;
            if (RightUpDirectionItem != null) RightUpDirectionItem.IsCheckedDirection = value;
            if (LeftDownDirectionItem != null) LeftDownDirectionItem.IsCheckedDirection = value;
            if (RightDownDirectionItem != null) RightDownDirectionItem.IsCheckedDirection = value;
        }
        #endregion

        #region "IDisposable Support"
        /// <summary>
        /// Lets the cleanup in Dispose(bool) run at most once; it is separate from ViewModelBase's
        /// own flag.
        /// </summary>
        private bool _DisposedValue = false;

        /// <summary>
        /// Handlers are removed before any item is disposed, so no item event can reach
        /// DirectionItemChecked while the fields are being nulled.
        /// </summary>
        protected virtual new void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    //Remove handle for event
                    RemoveHandleDirectionItem();

                    //Dispose model items
                    if (LeftUpDirectionItem != null)
                    {
                        LeftUpDirectionItem.Dispose();
                        // Nulling goes through the property setter, so PropertyChanged is raised
                        // for each direction as it is released.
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
                        foreach (DirectionModel item in ListMovingDirectionItem)
                        {
                            item.Dispose();
                        }
                        // After this the list is null again, so SetDirectionParameter returns
                        // null.
                        ListMovingDirectionItem.Clear();
                        ListMovingDirectionItem = null;
                    }
                }
            }
            // Set whether or not disposing is true, so any later call does nothing.
            _DisposedValue = true;
        }

        /// <summary>
        /// Hides ViewModelBase.Dispose with new and runs the full cleanup through Dispose(true).
        /// </summary>
        new public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
