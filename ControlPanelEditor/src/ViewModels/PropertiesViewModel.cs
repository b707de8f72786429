/*
 * Backs the editor's properties pane for a control panel. It holds the display mode, the list of
 * view items with a fixed "Panel" entry at the front, the selected item and a properties object
 * built from it, the measurement units offered for text items, and the tile grid and tile position
 * values. Bound setters pass each edit to IMainViewModelCallback; for grid and tile values the
 * callback can refuse or correct the edit, and the setter then puts back the value it returns or
 * the previous one. Changing the selection moves event subscriptions from the old item to the new
 * one, rebuilds the unit list and the properties object, then tells the callback. Initialize loads
 * a panel's mode, grid size and items, and Dispose removes the handlers still attached to the
 * current selection.
 */
using Avalonia.Metadata;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.ViewModels;
using ControlPanels.Managed;
using ControlPanelEditor.CustomData;
using ControlPanelEditor.Interface;
using ControlPanelEditor.Helpers;
using ControlPanelEditorIntegration.Interface;
using DynamicData;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace ControlPanelEditor.ViewModels
{
   using Resources = ControlPanel.Common.Resources;

   /// <summary>
   /// Implements IDisposable because it subscribes to events on the selected view item and on its
   /// properties object, and those subscriptions are removed in Dispose.
   /// </summary>
   public class PropertiesViewModel : ViewModelBase, IDisposable
   {
      private readonly IExternalApp _externalApp;
      private readonly IMainViewModelCallback _mainViewModelCallback;
      /// <summary>
      /// Pseudo item that stands for the canvas. It is always first in ViewItems, and the
      /// SelectedViewItem setter maps null to it, so that setter never stores null.
      /// </summary>
      private readonly ViewItemBase _panelViewItem;
      private ControlPanelModeItem _selectedControlPanelMode;
      private ObservableCollection<ViewItemBase> _viewItems = new ObservableCollection<ViewItemBase>();
      private ViewItemBase _selectedViewItem;
      private ItemPropertiesData _selectedItemProperties = new ItemPropertiesData();
      /// <summary>
      /// One shared Auto entry that heads every unit list and is the fallback when the item's
      /// stored unit is not among the units offered.
      /// </summary>
      private static readonly ControlPanelItemMeasurementUnit AutoUnit = new ControlPanelItemMeasurementUnit(MeasurementUnitType.Auto, Resources.STR_MeasurementUnit_Auto);
      /// <summary>
      /// Starts with only Auto, the same list UpdateSelectedItemUnits builds for items that are not
      /// text items.
      /// </summary>
      private ControlPanelItemMeasurementUnit[] _selectedItemUnits = new ControlPanelItemMeasurementUnit[] { AutoUnit };
      private ControlPanelItemMeasurementUnit _selectedItemUnit;
      /// <summary>
      /// Set while UpdateSelectedItemUnits fills the unit list, so the SelectedItemUnit setter only
      /// reflects the current unit and does not write it back into the view item or request a
      /// values update.
      /// </summary>
      private bool _isInitializingUnits = false;
      /// <summary>
      /// These defaults of 5 by 3 match the default arguments of Initialize.
      /// </summary>
      private int _gridWidth = 5;
      private int _gridHeight = 3;
      private bool _shouldKeepAspectRatio = true;
      /// <summary>
      /// Tile position and size as last accepted by the callback; the setters below send changes to
      /// it and keep its answer.
      /// </summary>
      private int _tileX = 0;
      private int _tileY = 0;
      private int _tileWidth = 1;
      private int _tileHeight = 1;
      /// <summary>
      /// Enumerable.Range(1, 20) yields 1 through 20 inclusive, so both pickers offer twenty sizes.
      /// </summary>
      public IReadOnlyList<int> PossibleGridWidth { get; } = Enumerable.Range(1, 20).ToList();
      public IReadOnlyList<int> PossibleGridHeight { get; } = Enumerable.Range(1, 20).ToList();

      public PropertiesViewModel(IExternalApp externalApp, IMainViewModelCallback mainViewModelCallback, IIconLoader iconLoader)
      {
         _externalApp = externalApp;
         _mainViewModelCallback = mainViewModelCallback;
         IconLoader = iconLoader;
         TrashBinIcon = iconLoader.LoadIcon("_42").ConvertToAvaloniaImage();

         // Two modes; the first one, tiles, becomes the initial selection, and ControlPanelMode
         // finds entries here by their Mode value.
         ControlPanelModes = new ObservableCollection<ControlPanelModeItem>()
         {
            new ControlPanelModeItem(ControlPanelModeType.TilesMode, "Tiles view"),
            new ControlPanelModeItem(ControlPanelModeType.ListMode, "List view")
         };
         // Assigns the field directly, so no change notification or OnControlPanelModeChanged call
         // happens during construction.
         _selectedControlPanelMode = ControlPanelModes.First();
         // The canvas entry is built with an empty item collection and the Auto unit, and is
         // titled "Panel".
         _panelViewItem = new ViewItemBase(string.Empty, new ObservableCollection<ControlPanelItemBase>(), MeasurementUnitType.Auto, string.Empty, 
            iconLoader, new GenericViewItemCustomData(), false)
         {
            ItemTitle = "Panel"
         };

         _viewItems = new ObservableCollection<ViewItemBase>
         {
            _panelViewItem
         };

         // Assigns the field, not the property, so no handlers are attached to the panel entry and
         // OnSelectedItemChanged does not run; SelectedItemProperties stays the default empty
         // object.
         _selectedViewItem = _panelViewItem;
      }

      public void Dispose()
      {
         // Removing a handler that was never added does nothing for standard events, so Dispose
         // works whether or not a selection change has happened.
         SelectedItemProperties.TitleChanged -= OnItemTitleChanged;
         SelectedItemProperties.CustomData.PropertyChanged -= OnCustomDataPropertyChanged;
         if (SelectedViewItem != null)
         {
            SelectedViewItem.Items.CollectionChanged -= OnItemsCollectionChanged;
            SelectedViewItem.PropertyChanged -= OnSelectedViewItemPropertyChanged;
         }
      }

      public IIconLoader IconLoader { get; }
      public Avalonia.Media.IImage TrashBinIcon { get; }
      public ObservableCollection<ControlPanelModeItem> ControlPanelModes { get; }
      public ControlPanelModeItem SelectedControlPanelMode
      {
         get => _selectedControlPanelMode;
         set
         {
            // Picking the mode that is already selected returns early, so the selection is not
            // cleared and the callback is not told again.
            if (value == _selectedControlPanelMode)
               return;
            // Null maps to the panel entry, so every mode switch leaves the canvas selected; this
            // also moves the subscriptions off any tile that was selected.
            SelectedViewItem = null;
            this.RaiseAndSetIfChanged(ref _selectedControlPanelMode, value);
            // Both combined flags read the mode, so they are raised after it changes.
            this.RaisePropertyChanged(nameof(IsTilesModeAndCanvasSelected));
            this.RaisePropertyChanged(nameof(IsTilesModeAndTileSelected));
            // ControlPanelMode reads back from the field just set, so the callback receives the
            // new mode.
            _mainViewModelCallback.OnControlPanelModeChanged(ControlPanelMode);
         }
      }

      public ControlPanelModeType ControlPanelMode
      {
         get => SelectedControlPanelMode.Mode;
         set
         {
            // A mode value with no entry in ControlPanelModes is ignored and the current mode
            // stays.
            var item = ControlPanelModes.FirstOrDefault(m => m.Mode == value);
            if (item != null)
            {
               SelectedControlPanelMode = item;
            }
         }
      }

      public ObservableCollection<ViewItemBase> ViewItems
      {
         get => _viewItems;
         set
         {
            // Callers pass only the real items; the panel entry is put back in front, and the
            // incoming elements are copied into a new collection, so later changes to the caller's
            // collection do not show here.
            var tempViewItems = new ObservableCollection<ViewItemBase>
            {
               _panelViewItem
            };

            tempViewItems.AddRange(value);
            // The new collection is always a different reference, so the change notification is
            // always raised.
            this.RaiseAndSetIfChanged(ref _viewItems, tempViewItems);
         }
      }

      public ViewItemBase SelectedViewItem
      {
         get => _selectedViewItem;
         set
         {
            // Null means "select the canvas".
            if (value == null)
               value = _panelViewItem;

            if (_selectedViewItem == value)
               return;

            // Detaches from the previous item before the swap, so only the current selection's
            // collection and property events reach this view model.
            if (_selectedViewItem != null)
            {
               _selectedViewItem.Items.CollectionChanged -= OnItemsCollectionChanged;
               _selectedViewItem.PropertyChanged -= OnSelectedViewItemPropertyChanged;
            }
            this.RaiseAndSetIfChanged(ref _selectedViewItem, value);
            if (_selectedViewItem != null)
            {
               _selectedViewItem.Items.CollectionChanged += OnItemsCollectionChanged;
               _selectedViewItem.PropertyChanged += OnSelectedViewItemPropertyChanged;
            }

            // Runs after the swap because UpdateSelectedItemUnits reads _selectedViewItem.
            UpdateSelectedItemUnits();

            // Each of these derived properties is computed from SelectedViewItem, so all of them
            // are re-raised.
            this.RaisePropertyChanged(nameof(IsCanvasSelected));
            this.RaisePropertyChanged(nameof(IsItemSelected));
            this.RaisePropertyChanged(nameof(IsItemWithUnitSelected));
            this.RaisePropertyChanged(nameof(IsSelectedItemInvalid));
            this.RaisePropertyChanged(nameof(IsSelectedItemHasIcon));
            this.RaisePropertyChanged(nameof(IsTilesModeAndCanvasSelected));
            this.RaisePropertyChanged(nameof(IsTilesModeAndTileSelected));
            this.RaisePropertyChanged(nameof(ItemText));

            // Runs last, so the properties object is rebuilt and the callback is told only after
            // the unit list already matches the new item.
            OnSelectedItemChanged();
         }
      }

      public ControlPanelItemMeasurementUnit[] SelectedItemUnits
      {
         get => _selectedItemUnits;
         set => this.RaiseAndSetIfChanged(ref _selectedItemUnits, value);
      }

      public ControlPanelItemMeasurementUnit SelectedItemUnit
      {
         get => _selectedItemUnit;
         set
         {
            // Choosing the unit that is already selected returns without writing anything back.
            if (_selectedItemUnit == value)
               return;

            _selectedItemUnit = value;

            // Writes back only real user choices: nothing is written while the guard is on or when
            // the binding sets null. A write stores the unit in the view item and asks for values
            // to be redrawn.
            if (!_isInitializingUnits && _selectedItemUnit != null && SelectedViewItem != null)
            {
               SelectedViewItem.MeasurementUnit = _selectedItemUnit.Unit;
               _mainViewModelCallback.RequestItemsValuesUpdate();
            }

            // Raised by hand because the field is assigned directly above.
            this.RaisePropertyChanged(nameof(SelectedItemUnit));
         }
      }

      /// <summary>
      /// Null whenever the selection is not a TileViewItem, which includes the panel entry.
      /// </summary>
      public TileViewItem SelectedTile => SelectedViewItem as TileViewItem;
      public bool IsCanvasSelected => SelectedViewItem == _panelViewItem;
      public bool IsItemSelected => SelectedViewItem != _panelViewItem;
      public bool IsItemWithUnitSelected
      {
         get
         {
            // True only for text items whose value class is one of the four that
            // GetSelectedItemUnits expands, so the unit picker appears exactly when it offers more
            // than Auto; for example, WorkingSet gives true and Byte through TByte.
            if (SelectedViewItem != null && SelectedViewItem != _panelViewItem &&
                SelectedViewItem.Item is ControlPanelTextItem textItem)
            {
               return textItem.ItemValueClass == ItemValueClass.Bitrate || 
                     textItem.ItemValueClass == ItemValueClass.MemorySize ||
                     textItem.ItemValueClass == ItemValueClass.WorkingSet ||
                     textItem.ItemValueClass == ItemValueClass.ElapsedTime;
            }

            return false;
         }
      }
      public bool IsSelectedItemInvalid => SelectedViewItem != null && SelectedViewItem != _panelViewItem && SelectedViewItem.IsItemInvalid;
      /// <summary>
      /// Compares with string.Empty, which is the value RemoveIcon stores.
      /// </summary>
      public bool IsSelectedItemHasIcon => SelectedViewItem != null && SelectedViewItem.Icon != string.Empty;
      public bool IsTilesModeAndCanvasSelected => ControlPanelMode == ControlPanelModeType.TilesMode && SelectedViewItem == _panelViewItem;
      public bool IsTilesModeAndTileSelected => ControlPanelMode == ControlPanelModeType.TilesMode && SelectedViewItem != _panelViewItem;
      /// <summary>
      /// The label is plural only when a selection exists and its CanHasMultipleItems is true.
      /// </summary>
      public string ItemText => (SelectedViewItem == null || !SelectedViewItem.CanHasMultipleItems) ? "Item" : "Items";
      public ItemPropertiesData SelectedItemProperties
      {                    
         get => _selectedItemProperties;
         set => this.RaiseAndSetIfChanged(ref _selectedItemProperties, value);
      }
      /// <summary>
      /// The new value is stored and notified first, then offered to the callback; on refusal it is
      /// set back. For example, 5 → 8 refused raises two notifications, and the bound picker
      /// returns to 5.
      /// </summary>
      public int GridWidth { 
         get => _gridWidth;
         set
         {
            if (_gridWidth == value)
               return;

            var prevWidth = _gridWidth;
            this.RaiseAndSetIfChanged(ref _gridWidth, value);

            if (!_mainViewModelCallback.ChangeGridWidth(value))
            {
               this.RaiseAndSetIfChanged(ref _gridWidth, prevWidth);
            }
         }
      }
      /// <summary>
      /// Same pattern as GridWidth: store and notify, ask ChangeGridHeight, and revert to the
      /// previous height if the callback returns false.
      /// </summary>
      public int GridHeight { 
         get => _gridHeight;
         set
         {
            if (_gridHeight == value)
               return;

            var prevHeight = _gridHeight;
            this.RaiseAndSetIfChanged(ref _gridHeight, value);

            if (!_mainViewModelCallback.ChangeGridHeight(value))
            {
               this.RaiseAndSetIfChanged(ref _gridHeight, prevHeight);
            }
         }
      }
      public bool ShouldKeepAspectRatio
      {
         get => _shouldKeepAspectRatio;
         set
         {
            if (_shouldKeepAspectRatio == value)
               return;

            this.RaiseAndSetIfChanged(ref _shouldKeepAspectRatio, value);

            // The callback is called only for a real change, after the field is updated and
            // notified.
            _mainViewModelCallback.SetMaintainAspectRatio(value);
         }
      }
      public int TileX
      {
         get => _tileX;
         set
         {
            if (_tileX == value)
               return;

            this.RaiseAndSetIfChanged(ref _tileX, value);
            // The callback returns the column it actually used; if it differs, that value replaces
            // the request. For example, asking for 7 when the callback returns 4 leaves TileX at
            // 4.
            var tileX = _mainViewModelCallback.MoveSelectedTileHorizontal(value);
            if (tileX != value)
            {
               this.RaiseAndSetIfChanged(ref _tileX, tileX);
            }
         }
      }
      public int TileY
      {
         get => _tileY;
         set
         {
            if (_tileY == value)
               return;

            this.RaiseAndSetIfChanged(ref _tileY, value);
            // Same as TileX, along the vertical axis: the row the callback returns replaces the
            // requested one when they differ.
            var tileY = _mainViewModelCallback.MoveSelectedTileVertical(value);
            if (tileY != value)
            {
               this.RaiseAndSetIfChanged(ref _tileY, tileY);
            }
         }
      }
      public int TileWidth
      {
         get => _tileWidth;
         set
         {
            if (_tileWidth == value)
               return;
            var prevWidth = _tileWidth;
            this.RaiseAndSetIfChanged(ref _tileWidth, value);

            // Sends the whole rectangle: the current X and Y, the new width and the current
            // height. If the callback returns false, the previous width is restored.
            if (!_mainViewModelCallback.SetSelectedTilePosition(_tileX, _tileY, value, _tileHeight))
            {
               this.RaiseAndSetIfChanged(ref _tileWidth, prevWidth);
            }
         }
      }
      public int TileHeight
      {
         get => _tileHeight;
         set
         {
            if (_tileHeight == value)
               return;
            var prevHeight = _tileHeight;
            this.RaiseAndSetIfChanged(ref _tileHeight, value);

            // Sends the current X, Y and width with the new height, and restores the previous
            // height if the callback returns false.
            if (!_mainViewModelCallback.SetSelectedTilePosition(_tileX, _tileY, _tileWidth, value))
            {
               this.RaiseAndSetIfChanged(ref _tileHeight, prevHeight);
            }
         }
      }

      public void SelectIcon(object param)
      {
         if (_externalApp is null) return;
         if (SelectedViewItem is null) return;

         var icon = SelectedViewItem.Icon;
         // The dialog edits icon through ref; a false result means the user cancelled, and an
         // unchanged icon also leaves everything as it was.
         if (!_externalApp.OpenSelectIconDialog(ref icon))
            return;
         if (SelectedViewItem.Icon == icon)
            return;
         // The view item is updated before the callback so the callback sees the new icon; the
         // properties object is then updated to match.
         SelectedViewItem.Icon = icon;
         _mainViewModelCallback.OnItemDataChanged(SelectedViewItem);
         SelectedItemProperties.Icon = icon;
         this.RaisePropertyChanged(nameof(IsSelectedItemHasIcon));
      }

      /// <summary>
      /// Always enabled; SelectIcon itself returns early when it has no external app or no
      /// selection.
      /// </summary>
      public bool CanSelectIcon(object param) => true;

      public void RemoveIcon(object param)
      {
         if (SelectedViewItem is null) return;

         // Clears and notifies even if the icon is already empty.
         SelectedViewItem.Icon = string.Empty;
         _mainViewModelCallback.OnItemDataChanged(SelectedViewItem);
         SelectedItemProperties.Icon = string.Empty;
         this.RaisePropertyChanged(nameof(IsSelectedItemHasIcon));
      }

      public bool CanRemoveIcon(object param) => true;

      public void AddItem(object param)
      {
         if (_externalApp is null) return;
         if (SelectedViewItem is null) return;

         var currentItem = SelectedViewItem.Items.FirstOrDefault();
         // Progress bars and gauges are limited by NumericItemFilter; both calls pass the id of
         // the current first item, or null when there is none.
         var panelItem =
            (SelectedViewItem.Type == ViewItemType.ProgressBar || SelectedViewItem.Type == ViewItemType.Gauge) ?
            _externalApp.SelectControlPanelItem(ControlPanelItemHelper.NumericItemFilter, currentItem?.ItemId)
            : _externalApp.SelectControlPanelItem(currentItem?.ItemId);
         // Null means nothing was chosen, and the view item is left untouched.
         if (panelItem == null)
            return;

         // Replaces the existing items with one item, even for types that allow several. Clear and
         // Add each raise CollectionChanged, so OnItemsCollectionChanged calls UpdateView twice.
         SelectedViewItem.Items.Clear();
         ControlPanelItemBase item = ControlPanelItemHelper.CreateNewControlPanelItem(panelItem);
         SelectedViewItem.Items.Add(item);
         SelectedViewItem.ItemTitle = SelectedViewItem.Item.Title;
         // Custom data is rebuilt for the view item's type and the new panel item, so settings
         // kept on the previous custom data are replaced.
         SelectedViewItem.CustomData = ControlPanelItemHelper.CreateViewItemCustomData(SelectedViewItem.Type, panelItem, new EditorViewItemCustomDataFactory(IconLoader, _externalApp));
         SelectedViewItem.IsItemInvalid = false;
         this.RaisePropertyChanged(nameof(IsSelectedItemInvalid));
         // Reset to Auto before the unit list is rebuilt, so UpdateSelectedItemUnits selects the
         // Auto entry.
         SelectedViewItem.MeasurementUnit = MeasurementUnitType.Auto;
         UpdateSelectedItemUnits();
         SelectedItemProperties.Title = SelectedViewItem.ItemTitle;
         SelectedItemProperties.Items = GetItemsString();
         // Moves the handler from the old custom data to the new one, so edits reach
         // OnCustomDataPropertyChanged and the replaced object stops calling in.
         SelectedItemProperties.CustomData.PropertyChanged -= OnCustomDataPropertyChanged;
         SelectedItemProperties.CustomData = SelectedViewItem.CustomData;
         SelectedItemProperties.CustomData.PropertyChanged += OnCustomDataPropertyChanged;
         _mainViewModelCallback.RequestItemsValuesUpdate();
      }

      [DependsOn(nameof(SelectedViewItem))]
      public bool CanAddItem(object param) => SelectedViewItem != null;

      /// <summary>
      /// Sets the mode through the field, so the selection is not cleared and
      /// OnControlPanelModeChanged is not called; the notifications are raised by hand. A mode with
      /// no entry leaves the current mode. The grid size goes through the setters, so the callback
      /// is asked and may refuse.
      /// </summary>
      public void Initialize(ControlPanelModeType controlPanelMode, ObservableCollection<ViewItemBase> viewItems, int gridWidth = 5, int gridHeight = 3)
      {
         var selectedMode = ControlPanelModes.FirstOrDefault(m => m.Mode == controlPanelMode);
         if (selectedMode != null)
         {
            _selectedControlPanelMode = selectedMode;
            this.RaisePropertyChanged(nameof(SelectedControlPanelMode));
            this.RaisePropertyChanged(nameof(ControlPanelMode));
            this.RaisePropertyChanged(nameof(IsTilesModeAndCanvasSelected));
            this.RaisePropertyChanged(nameof(IsTilesModeAndTileSelected));
         }
         GridWidth = gridWidth;
         GridHeight = gridHeight;
         // Resets the selection to the canvas before the item list is replaced.
         SelectedViewItem = null;
         ViewItems = viewItems;
      }

      private void OnSelectedItemChanged()
      {
         // Detaches from the outgoing properties object first, so edits to it no longer reach the
         // view item.
         SelectedItemProperties.TitleChanged -= OnItemTitleChanged;
         SelectedItemProperties.CustomData.PropertyChanged -= OnCustomDataPropertyChanged;
         if (SelectedViewItem != null)
         {
            // A new object is built on each selection change. It copies Title (not ItemTitle), the
            // joined item titles, the icon, and the item's custom data instance.
            SelectedItemProperties = new ItemPropertiesData()
            {
               Items = GetItemsString(),
               Title = SelectedViewItem.Title,
               Icon = SelectedViewItem.Icon,
               CustomData = SelectedViewItem.CustomData,
            };
            SelectedItemProperties.TitleChanged += OnItemTitleChanged;
            SelectedItemProperties.CustomData.PropertyChanged += OnCustomDataPropertyChanged;
         }
         _mainViewModelCallback.OnSelectedControlPanelItemChanged(SelectedViewItem);
      }

      /// <summary>
      /// Title edits in the pane are copied into the selected view item and reported to the
      /// callback.
      /// </summary>
      private void OnItemTitleChanged(object sender, string title)
      {
         if (SelectedViewItem != null)
         {
            SelectedViewItem.Title = title;
            _mainViewModelCallback.OnItemDataChanged(SelectedViewItem);
         }
      }
      private void OnCustomDataPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (SelectedViewItem == null)
            return;
         // Every custom data change is reported. Numeric custom data also requests a values update
         // when the backlight or color ranges change; other properties only report the change.
         _mainViewModelCallback.OnItemDataChanged(SelectedViewItem);
         if (SelectedViewItem.CustomData is NumericViewItemCustomData)
         {
            if (e.PropertyName == nameof(NumericViewItemCustomData.IsBacklightEnabled) ||
                e.PropertyName == nameof(NumericViewItemCustomData.ColorRanges))
            {
               _mainViewModelCallback.RequestItemsValuesUpdate();
            }
         }
      }
      /// <summary>
      /// Joins item titles with "; ". For example, "CPU" and "GPU" give "CPU; GPU". A separator is
      /// added only once text is non-empty, so "" and "GPU" give "GPU".
      /// </summary>
      private string GetItemsString()
      {
         if (SelectedViewItem == null)
         {
            return string.Empty;
         }

         var text = string.Empty;
         foreach (var item in SelectedViewItem.Items)
         {
            if (!string.IsNullOrEmpty(text))
            {
               text += "; ";
            }
            text += item.Title;
         }
         return text;
      }
      private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Redraws the selected item whenever its item collection changes.
         SelectedViewItem?.UpdateView();
      }

      private void OnSelectedViewItemPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Only IsItemInvalid changes are forwarded; other property changes of the item are
         // ignored here.
         if (e.PropertyName == nameof(ViewItemBase.IsItemInvalid))
         {
            this.RaisePropertyChanged(nameof(IsSelectedItemInvalid));
         }
      }

      private void UpdateSelectedItemUnits()
      {
         // The guard is reset in finally, so it cannot stay on if building the list throws.
         _isInitializingUnits = true;
         try
         {
            if (_selectedViewItem is not null && _selectedViewItem.Item is ControlPanelTextItem textItem)
            {
               SelectedItemUnits = GetSelectedItemUnits(textItem);
               // Falls back to Auto when the stored unit is not offered. For example, Mbps stored
               // on a MemorySize item gives Auto, and the guard keeps that fallback from being
               // written back.
               SelectedItemUnit = SelectedItemUnits.FirstOrDefault(unit => unit.Unit == _selectedViewItem.MeasurementUnit) ??
                  AutoUnit;
            }
            else
            {
               SelectedItemUnits = new ControlPanelItemMeasurementUnit[] { AutoUnit };
               SelectedItemUnit = AutoUnit;
            }
         }
         finally
         {
            _isInitializingUnits = false;
         }
         // Raised after the guard is cleared because the selected item's type may have changed.
         this.RaisePropertyChanged(nameof(IsItemWithUnitSelected));
      }

      private static ControlPanelItemMeasurementUnit[] GetSelectedItemUnits(ControlPanelTextItem textItem)
      {
         // Auto always comes first; the three groups of value classes add five units each, and any
         // other class gets only Auto. For example, ElapsedTime gives six entries: Auto, Ms,
         // Second, Minute, Hour, Day.
         var measurementUnits = new List<ControlPanelItemMeasurementUnit>() { AutoUnit };
         if (textItem.ItemValueClass == ItemValueClass.Bitrate)
         {
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Bps, Resources.STR_MeasurementUnit_Bps));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Kbps, Resources.STR_MeasurementUnit_Kbps));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Mbps, Resources.STR_MeasurementUnit_Mbps));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Gbps, Resources.STR_MeasurementUnit_Gbps));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Tbps, Resources.STR_MeasurementUnit_Tbps));
         }
         else if (textItem.ItemValueClass == ItemValueClass.MemorySize || textItem.ItemValueClass == ItemValueClass.WorkingSet)
         {
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Byte, Resources.STR_MeasurementUnit_Byte));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.KByte, Resources.STR_MeasurementUnit_KByte));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.MByte, Resources.STR_MeasurementUnit_MByte));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.GByte, Resources.STR_MeasurementUnit_GByte));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.TByte, Resources.STR_MeasurementUnit_TByte));
         }
         else if (textItem.ItemValueClass == ItemValueClass.ElapsedTime)
         {
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Ms, Resources.STR_MeasurementUnit_Ms));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Second, Resources.STR_MeasurementUnit_Second));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Minute, Resources.STR_MeasurementUnit_Minute));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Hour, Resources.STR_MeasurementUnit_Hour));
            measurementUnits.Add(new ControlPanelItemMeasurementUnit(MeasurementUnitType.Day, Resources.STR_MeasurementUnit_Day));
         }
         return measurementUnits.ToArray();
      }
   }
}
