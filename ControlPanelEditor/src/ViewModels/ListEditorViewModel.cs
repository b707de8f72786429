/*
 * Edits the list-mode layout of a control panel by keeping the ViewItems collection of
 * ListViewItem entries in step with the host and with a multi-select Selection. Entries arrive in
 * three ways: a full replacement through Initialize, a merge with the tile layout through
 * InitializeFromTiles, or user picks and pasted settings through the add methods. Adds, removals
 * and moves change the collection under a lock on ViewItems and then call the main view model
 * callback, and adds also request fresh item values. Selection changes flow from the
 * SelectionModel into SelectedViewItem, which informs the host, while the host pushes its own
 * selection back through SetSelectedViewItem.
 */
using Avalonia.Collections;
using Avalonia.Controls.Selection;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Platform;
using Avalonia.Threading;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Items;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanelEditor.CustomData;
using ControlPanelEditor.Helpers;
using ControlPanelEditor.Interface;
using ControlPanelEditorIntegration.Interface;
using DynamicData;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ManagedItemType = ControlPanels.Managed.ItemType;
using ManagedItemValueClass = ControlPanels.Managed.ItemValueClass;

namespace ControlPanelEditor.ViewModels
{
    public class ListEditorViewModel : ViewItemsEditorViewModelBase
    {
        private readonly IIconLoader _iconLoader;

        /// <summary>
        /// Set from OnItemsSelectionChanged and cleared after removal; it is the entry
        /// GetSelectedViewItemSetting copies.
        /// </summary>
        private ListViewItem? _selectedViewItem;

        private bool _isItemsSelected;

        private string _itemBorder = "#808080";
        private string _itemSelection = "#99C9EF";
        private string _itemSelected = "#1C5D79";
        private string _itemSelectionSelected = "#2A7DA0";

        /// <summary>
        /// While true, SetSelectedViewItem ignores calls; MoveUp and MoveDown raise it only around
        /// their host notification.
        /// </summary>
        private bool _isSelectionUpdateFreezed = false;
        /// <summary>
        /// One-shot flag consumed through the IsItemsChanged getter.
        /// </summary>
        private bool _isItemsChanged = false;


        /// <summary>
        /// Multiple selection lets MoveUp, MoveDown and removal act on a block of entries at once.
        /// </summary>
        public SelectionModel<ViewItemBase> Selection { get; } = new SelectionModel<ViewItemBase>() { SingleSelect = false };

        #region Constructor

        public ListEditorViewModel(IExternalApp externalApp, IMainViewModelCallback mainViewModelCallback, IIconLoader iconLoader) : base(externalApp, mainViewModelCallback)
        {
            _iconLoader = iconLoader;

            // Toolbar images are loaded once here through the icon loader and kept for the life of
            // the view model.
            RemoveTileIcon = ControlPanel.Common.Helpers.ImageHelper.ConvertToAvaloniaImage(_iconLoader.LoadIcon("_42"));
            AddTileIcon = ControlPanel.Common.Helpers.ImageHelper.ConvertToAvaloniaImage(_iconLoader.LoadIcon("_41"));
            MoveUpIcon = ControlPanel.Common.Helpers.ImageHelper.ConvertToAvaloniaImage(_iconLoader.LoadIcon("_104"));
            MoveDownIcon = ControlPanel.Common.Helpers.ImageHelper.ConvertToAvaloniaImage(_iconLoader.LoadIcon("_101"));

            // Any property change on Selection, not only the selected item, reruns
            // OnItemsSelectionChanged; Dispose removes this handler before the base cleanup.
            Selection.PropertyChanged += OnItemsSelectionChanged;
        }

        public override void Dispose()
        {
            Selection.PropertyChanged -= OnItemsSelectionChanged;

            base.Dispose();
        }

        protected override ControlPanelModeType EditorMode { get { return ControlPanelModeType.ListMode; } }

        #endregion

        public IIconLoader IconLoader { get { return _iconLoader; } }

        /// <summary>
        /// Live view of the selection, not a copy, which is why RemoveSelectedItems takes a
        /// snapshot before removing.
        /// </summary>
        public IReadOnlyList<ViewItemBase> SelectedViewItems { get { return Selection.SelectedItems; } }

        /// <summary>
        /// Контрол просмотра должен наследоваться от ItemsControl, а не SelectingItemsControl!!!
        /// Т.к. если в списке присутстуют дочерние элементы с фиксированной шириной, то при выборе 
        /// (присвоении SelectedItem элементу списка), у SelectingItemsControl инициированная перерисовка 
        /// и ScrollViewer управляют выбранным элементом списка, в результате элементы списка разъезжаются, начинаются перерисовки и появляется теоретическая возможность 
        /// для зависания (при многочисленных перерисовках элементов списка)
        /// Проблема просматривалась в версии 11.0-sdk, вариант исправления Content="{Binding SelectedViewItem.???}" быстро себя переделал НЕ использовать его!

        /// Кроме того если механизм выбора одного объекта из списка SelectingItemsControl все таки нужен, то выбор можно делать просто через Selection.Select(0); Selection.Select(1);
        /// Выбор неоднократный вызов select расчитывает на то, что в SelectionModel.SingleSelect=false !!!!

        /// Были попытки организовать evont в котором бы выставлялся Focused = true в UI компоненте (если конечно это возможно), т.е. перерисовал бы SelectingItemsControl
        /// и в результате получилось бы то что хотели выбрать => но такие попытки были тщетны скорее всего SelectingItemsControl.Scroller.ViewportChanged не компонент реакции
        /// </summary>
        public ListViewItem? SelectedViewItem
        {
            get { return _selectedViewItem; }
            set
            {
                // The setter raises no change for itself, only for HasSelectedViewItem, and
                // reports Selection.SelectedItem to the host rather than the new value; the two
                // match when the change comes from OnItemsSelectionChanged.
                if (_selectedViewItem != value)
                {
                    _selectedViewItem = value;
                    this.RaisePropertyChanged(nameof(HasSelectedViewItem));
                    _mainViewModelCallback.OnSelectedItemChanged(this.Selection.SelectedItem);
                }
            }
        }

        public bool IsItemsChanged
        {
            get
            {
                // Reading returns true once after a change and resets the flag, so a second read
                // without a new change returns false; only this class can set it.
                if (_isItemsChanged)
                {
                    _isItemsChanged = false;
                    return true;
                }
                return false;
            }
            private set
            {
                _isItemsChanged = value;
            }
        }

        public bool IsItemsSelected
        {
            get { return _isItemsSelected; }
            set
            {
                this.RaiseAndSetIfChanged(ref _isItemsSelected, value);
            }
        }

        public string ItemBorder
        {
            get { return _itemBorder; }
            set
            {
                this.RaiseAndSetIfChanged(ref _itemBorder, value);
            }
        }

        public string ItemSelection
        {
            get { return _itemSelection; }
            set
            {
                this.RaiseAndSetIfChanged(ref _itemSelection, value);
            }
        }

        public string ItemSelected
        {
            get { return _itemSelected; }
            set
            {
                this.RaiseAndSetIfChanged(ref _itemSelected, value);
            }
        }

        public string ItemSelectionSelected
        {
            get { return _itemSelectionSelected; }
            set
            {
                this.RaiseAndSetIfChanged(ref _itemSelectionSelected, value);
            }
        }

        public IImage RemoveTileIcon { get; }
        public IImage AddTileIcon { get; }
        public IImage MoveUpIcon { get; }
        public IImage MoveDownIcon { get; }

        public void Initialize(IReadOnlyList<ViewItemBase> viewItems)
        {
            // Colours are applied before the entries enter the collection, then the whole content
            // is replaced under the lock.
            ApplyViewItemsColors(viewItems);
            lock (ViewItems)
            {
                ViewItems.Clear();
                ViewItems.Add(viewItems);
            }
        }

        public void InitializeFromTiles(IReadOnlyList<ViewItemBase> tiles)
        {
            // First pass refreshes entries that match a tile through Equals and collects the rest
            // for removal. Example: entries {A, B} and tiles {B, C}: B takes the tile's icon,
            // title, custom data and invalid flags, A is removed, and the second pass adds C.
            List<ViewItemBase> tilesToRemove = new List<ViewItemBase>();
            foreach (ViewItemBase viewItem in ViewItems)
            {
                bool isFound = false;
                foreach (ViewItemBase tile in tiles)
                {
                    if (viewItem.Equals(tile))
                    {
                        viewItem.Icon = tile.Icon;
                        viewItem.Title = tile.Title;
                        viewItem.CustomData = tile.CustomData;
                        viewItem.IsItemInvalid = tile.IsItemInvalid;
                        viewItem.IsCustomDataInvalid = tile.IsCustomDataInvalid;
                        isFound = true;
                        break;
                    }
                }
                if (!isFound) tilesToRemove.Add(viewItem);
            }
            // Removal waits until the loop ends so ViewItems is not changed while it is being
            // enumerated.
            lock (ViewItems)
            {
                ViewItems.Remove(tilesToRemove);
            }

            // Здесь нужно освежить список чтобы заодно подхватить новые добавленные TILE на компановку
            // Поэтому освежим сразу же после обновления существующих элементов.
            List<ViewItemBase> tilesToCreate = new List<ViewItemBase>();
            // The second pass runs against the already trimmed collection, so only tiles with no
            // equal entry are collected.
            foreach (ViewItemBase tile in tiles)
            {
                bool isTileNotInListViewItems = true;
                foreach (ViewItemBase viewItem in ViewItems)
                {
                    if (viewItem.Equals(tile))
                    {
                        isTileNotInListViewItems = false;
                        break;
                    }
                }
                if (isTileNotInListViewItems) tilesToCreate.Add(tile);
            }
            if (tilesToCreate.Count > 0)
            {
                // Создаём новый объект наследуясь от Tile объекта независимо, т.е. в отдельной коллекции будем его редактировать!
                List<ListViewItem> newViewItems = new List<ListViewItem>();
                foreach (ViewItemBase tile in tilesToCreate)
                {
                    // A new ListViewItem is built from the tile's values, with ItemTitle and the
                    // invalid flags copied after construction.
                    ListViewItem viewItem = new ListViewItem(tile.Title, tile.Items, tile.MeasurementUnit,
                                                       tile.Icon, tile.IconLoader, tile.CustomData, false)
                    {
                        ItemTitle = tile.ItemTitle,
                        IsItemInvalid = tile.IsItemInvalid,
                        IsCustomDataInvalid = tile.IsCustomDataInvalid
                    };
                    newViewItems.Add(viewItem);
                }

                ApplyViewItemsColors(newViewItems);
                lock (ViewItems)
                {
                    ViewItems.Add(newViewItems);
                }
            }

        }

        /// <summary>
        /// Command handlers ignore their parameter; each add defers its work through AddViewItem.
        /// </summary>
        public void AddGenericItem(object param)
        {
            AddViewItem(ViewItemType.Generic);
        }

        public bool CanAddGenericItem(object param)
        {
            return true;
        }

        public void AddProgressBarItem(object param)
        {
            AddViewItem(ViewItemType.ProgressBar);
        }

        public void AddGaugeItem(object param)
        {
            AddViewItem(ViewItemType.Gauge);
        }

        public bool CanAddProgressBarItem(object param)
        {
            return true;
        }

        public void RemoveItem(object param)
        {
            RemoveSelectedItems();
        }

        /// <summary>
        /// DependsOn makes the view check this again when SelectedViewItems changes, which
        /// OnItemsSelectionChanged raises.
        /// </summary>
        [DependsOn(nameof(SelectedViewItems))]
        public bool CanRemoveItem(object param)
        {
            return SelectedViewItems.Count > 0;
        }

        public void MoveDown(object param)
        {
            if (SelectedViewItems.Count == 0)
                return;

            // The first and last selected entries bound the block, in the order SelectedViewItems
            // gives them.
            ListViewItem? first = SelectedViewItems.OfType<ListViewItem>().First();
            ListViewItem? last = SelectedViewItems.OfType<ListViewItem>().Last();
            if (first == null || last == null)
                return;

            lock (ViewItems)
            {
                // Moves the entry just below the block to the block's first index, shifting the
                // block down by one. Example: selected at 2 and 3, Move(4, 2) puts the entry from
                // 4 at 2, leaving the block at 3 and 4.
                ViewItems.Move(ViewItems.IndexOf(last) + 1, ViewItems.IndexOf(first));
            }
            // The freeze flag makes SetSelectedViewItem return early while the host reacts, so the
            // host cannot replace the multi-selection with one item; it is cleared right after the
            // call.
            _isSelectionUpdateFreezed = true; _mainViewModelCallback.OnListViewItemsChanged(); _isSelectionUpdateFreezed = false;

        }

        [DependsOn(nameof(SelectedViewItems))]
        public bool CanMoveDown(object param)
        {
            if (SelectedViewItems.Count == 0)
                return false;

            ListViewItem? last = SelectedViewItems.OfType<ListViewItem>().Last();
            // Moving down is allowed only when the last selected entry is not already at the end.
            return last != null && ViewItems.IndexOf(last) < ViewItems.Count - 1;
        }

        public void MoveUp(object param)
        {
            ListViewItem? first = SelectedViewItems.OfType<ListViewItem>().First();
            ListViewItem? last = SelectedViewItems.OfType<ListViewItem>().Last();
            if (first == null || last == null)
                return;

            lock (ViewItems)
            {
                // Moves the entry just above the block to the last selected index, shifting the
                // block up by one. Example: selected at 2 and 3, Move(1, 3) takes the entry at 1
                // to 3, leaving the block at 1 and 2.
                ViewItems.Move(ViewItems.IndexOf(first) - 1, ViewItems.IndexOf(last));
            }
            _isSelectionUpdateFreezed = true; _mainViewModelCallback.OnListViewItemsChanged(); _isSelectionUpdateFreezed = false;
        }

        [DependsOn(nameof(SelectedViewItems))]
        public bool CanMoveUp(object param)
        {
            if (SelectedViewItems.Count == 0)
                return false;

            ListViewItem? first = SelectedViewItems.OfType<ListViewItem>().First();
            // Moving up is allowed only when the first selected entry is not already at index 0.
            return first != null && ViewItems.IndexOf(first) > 0;
        }

        public void ToggleViewMode(object param)
        {
            // The mode switch goes through the host callback rather than being stored here.
            _mainViewModelCallback.CurrentMode = ControlPanelModeType.TilesMode;
        }

        public bool CanToggleViewMode(object param)
        {
            return true;
        }

        public override void SetSelectedViewItem(ViewItemBase? selectedViewItem)
        {
            // Ignored while a move is notifying the host.
            if (_isSelectionUpdateFreezed) return;

            // A value that is not a ListViewItem sets the selection to null.
            this.Selection.SelectedItem = selectedViewItem as ListViewItem;
        }

        public override void RemoveSelectedViewItems()
        {
            RemoveSelectedItems();
        }

        public override bool HasSelectedViewItem
        {
            get
            {
                return SelectedViewItem != null;
            }
        }

        public override ViewItemSettingsBase? GetSelectedViewItemSetting()
        {
            // Returns null with no single selected entry; otherwise copies title, icon and unit,
            // the item ids, and custom settings built by the helper.
            ListViewItem? viewItem = SelectedViewItem;
            if (viewItem == null)
                return null;

            ListModeViewItemSettings settings = new ListModeViewItemSettings();
            settings.Title = (viewItem != null ? viewItem.Title : string.Empty);
            settings.Icon = viewItem!.Icon;
            // Only item ids are stored; AddViewItemFromSettings turns them back into items through
            // CreateItemsAsync.
            settings.Items = viewItem.Items.Select(i => i.ItemId).ToArray();
            settings.MeasurementUnit = viewItem.MeasurementUnit;
            settings.CustomSettings = ControlPanelItemHelper.BuildViewItemCustomSettings(viewItem);
            return settings;
        }

        /// <summary>
        /// Appends a new entry built from pasted settings. Nothing is pasted when the host knows
        /// none of its items.
        /// </summary>
        public override async void AddViewItemFromSettings(ViewItemSettingsBase settings)
        {
            // The ids are resolved before anything in the collection changes.
            var items = await CreateItemsAsync(settings.Items);
            if (items.Count == 0)
                return;

            // Custom data is rebuilt from the stored custom settings through an editor factory,
            // and the entry's item title comes from the first resolved item.
            var viewItem = new ListViewItem(settings.Title, items, settings.MeasurementUnit, settings.Icon, _iconLoader,
                ViewItemCustomDataBase.CreateCustomData(settings.CustomSettings, new EditorViewItemCustomDataFactory(_iconLoader, _externalApp)), false) { ItemTitle = items[0].Title };
            ApplyViewItemColors(viewItem);

            lock (ViewItems)
            {
                ViewItems.Add(viewItem);
            }
            // Flag, host notice and value request follow the add in the same order as in
            // AddViewItemCore.
            IsItemsChanged = true;
            _mainViewModelCallback.OnListViewItemsChanged();

            this.RequestItemsValuesUpdate();
        }

        public void UpdateItemData(ViewItemBase viewItem)
        {
            // Copies display fields and invalid flags into the first entry equal to viewItem and
            // stops; with no match nothing changes.
            foreach (ListViewItem ListViewItem in
                ViewItems.OfType<ListViewItem>())
            {
                if (ListViewItem.Equals(viewItem))
                {
                    ListViewItem.Title = viewItem.Title;
                    ListViewItem.Icon = viewItem.Icon;
                    ListViewItem.CustomData = viewItem.CustomData;
                    ListViewItem.IsItemInvalid = viewItem.IsItemInvalid;
                    ListViewItem.IsCustomDataInvalid = viewItem.IsCustomDataInvalid;
                    return;
                }
            }
        }

        private void OnItemsSelectionChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A selection that is not a ListViewItem yields null; raising SelectedViewItems makes
            // the DependsOn command checks run again.
            SelectedViewItem = this.Selection.SelectedItem as ListViewItem;
            this.RaisePropertyChanged(nameof(SelectedViewItems));
        }

        private void AddViewItem(ViewItemType viewItemType)
        {
            if (_externalApp == null)
                return;

            // The work is posted at Background priority, so the item picker runs after the current
            // UI work instead of inside the command call.
            Dispatcher.UIThread.Post(() =>
            {
                AddViewItemCore(viewItemType);
            }, DispatcherPriority.Background);
        }

        private void AddViewItemCore(ViewItemType viewItemType)
        {
            // Checked again because the posted work runs later.
            if (_externalApp == null)
                return;

            // Progress bar and gauge entries take only items passing the numeric filter; generic
            // entries take any item.
            var selectedItems = (viewItemType == ViewItemType.ProgressBar || viewItemType == ViewItemType.Gauge ?
                            _externalApp.SelectControlPanelItems(ControlPanelItemHelper.NumericItemFilter) :
                            _externalApp.SelectControlPanelItems());

            // A cancelled or empty pick adds nothing and sends no notice.
            if (selectedItems == null || selectedItems.Length == 0)
                return;

            var listItemsViewItems = new List<ListViewItem>();
            // Each picked item becomes its own entry holding one item, with Auto as the default
            // unit and no icon.
            foreach (var selectedItem in selectedItems)
            {
                var items = new ObservableCollection<ControlPanelItemBase>();

                var listItem = ControlPanelItemHelper.CreateNewControlPanelItem(selectedItem);

                items.Add(listItem);

                // Custom data depends on both the entry type and the picked item.
                var viewItem = new ListViewItem(selectedItem.Title, items, MeasurementUnitType.Auto, string.Empty,
                    _iconLoader, ControlPanelItemHelper.CreateViewItemCustomData(viewItemType, selectedItem, new EditorViewItemCustomDataFactory(_iconLoader, _externalApp)), false) { ItemTitle = listItem.Title };
                ApplyViewItemColors(viewItem);

                listItemsViewItems.Add(viewItem);
            }

            // All new entries are added in one call under the lock.
            lock (ViewItems)
            {
                ViewItems.Add(listItemsViewItems);
            }
            IsItemsChanged = true;
            _mainViewModelCallback.OnListViewItemsChanged();

            this.RequestItemsValuesUpdate();
        }

        private void RemoveSelectedItems()
        {
            // The selection is copied first so the loop does not run over the live selection while
            // entries leave the collection; null slots are skipped.
            List<ViewItemBase> selectedItems = new List<ViewItemBase>();
            foreach (ViewItemBase vI in SelectedViewItems)
                if (vI != null) selectedItems.Add(vI);

            lock (ViewItems)
            {
                foreach (ViewItemBase viewItem in selectedItems)
                {
                    ViewItems.Remove(viewItem);
                }
            }
            // The flag and host notice are raised even when nothing was selected.
            IsItemsChanged = true;
            _mainViewModelCallback.OnListViewItemsChanged();

            // Clearing SelectedViewItem updates HasSelectedViewItem and tells the host about the
            // current selection.
            SelectedViewItem = null;
        }
    }
}
