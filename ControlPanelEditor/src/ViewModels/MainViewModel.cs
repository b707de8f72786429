/*
 * Runs a control-panel editor that keeps two layouts of one panel, a list and a tile grid, beside
 * a properties pane. The constructor builds both editor view models and the properties view model
 * with this object as their callback target, so selection, grid, tile and item-data changes come
 * back here and are forwarded to the other side. A shared guard flag stops those forwarded writes
 * from bouncing back, and most edits end by raising DataChanged. GetControlPanelData flattens both
 * layouts into an item array plus a JSON settings string. SetControlPanelDataAsync rebuilds both
 * editors and the pane from that pair.
 */
using Avalonia.Input.Platform;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.ViewModels;
using ControlPanelEditor.CustomData;
using ControlPanelEditor.Helpers;
using ControlPanelEditor.Interface;
using ControlPanelEditorIntegration.Data;
using ControlPanelEditorIntegration.Interface;
using ControlPanels.Managed;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace ControlPanelEditor.ViewModels
{
	public class MainViewModel : ViewModelBase, IDisposable, IMainViewModelCallback, IIconLoader
	{
		#region Static

		/// <summary>
		/// Only progress bar, gauge and numeric custom data can be invalid, and only through their
		/// color ranges. Any other type gives false, and so does null, because a type pattern never
		/// matches null and the switch falls to default.
		/// </summary>
		private static bool IsCustomDataInvalid(ViewItemCustomDataBase customData)
		{
			switch (customData)
			{
				case ProgressBarViewItemCustomData progressBarViewItemCustomData:
					return progressBarViewItemCustomData.HasInvalidColorRanges;
				case GaugeViewItemCustomData gaugeViewItemCustomData:
					return gaugeViewItemCustomData.HasInvalidColorRanges;
				case NumericViewItemCustomData numericViewItemCustomData:
					return numericViewItemCustomData.HasInvalidColorRanges;
				default:
					return false;
			}
		}

		#endregion Static

		#region ViewItems

		/// <summary>
		/// Raised only through InvokeDataChangedEvent, with this object as sender and
		/// EventArgs.Empty.
		/// </summary>
		public event EventHandler? DataChanged;

		/// <summary>
		/// Points the pane's item collection at the list editor's collection whatever the current
		/// mode is, then raises DataChanged.
		/// </summary>
		public void OnListViewItemsChanged()
		{
			PropertiesVM.ViewItems = _listEditorVM.ViewItems;
			InvokeDataChangedEvent();
		}

		public void OnTilesViewItemsChanged()
		{
			PropertiesVM.ViewItems = _tilesEditorVM.ViewItems;
			InvokeDataChangedEvent();
		}

		/// <summary>
		/// The flag is set while writing into the pane. Any callback that the write triggers into
		/// this class then returns at once, instead of pushing the selection back into an editor.
		/// </summary>
		public void OnSelectedItemChanged(ViewItemBase? selectedViewItem)
		{
			if (_isPropertiesCallbackDisabled) return;

			_isPropertiesCallbackDisabled = true;
			PropertiesVM.SelectedViewItem = selectedViewItem;
			_isPropertiesCallbackDisabled = false;
		}

		/// <summary>
		/// A null tile clears the pane's selection. Otherwise the tile's position and size are
		/// written to the pane first and the tile is selected last, all under the guard.
		/// </summary>
		public void OnSelectedTileChanged(TileViewItem? selectedTile)
		{
			if (_isPropertiesCallbackDisabled) return;

			if (selectedTile == null)
			{
				_isPropertiesCallbackDisabled = true;
				PropertiesVM.SelectedViewItem = null;
				_isPropertiesCallbackDisabled = false;
				return;
			}

			_isPropertiesCallbackDisabled = true;
			PropertiesVM.TileX = selectedTile.X;
			PropertiesVM.TileY = selectedTile.Y;
			PropertiesVM.TileWidth = selectedTile.TileWidth;
			PropertiesVM.TileHeight = selectedTile.TileHeight;

			PropertiesVM.SelectedViewItem = selectedTile;
			_isPropertiesCallbackDisabled = false;
		}

		/// <summary>
		/// Carries the opposite direction: a selection made in the pane is passed to whichever
		/// editor is current.
		/// </summary>
		public void OnSelectedControlPanelItemChanged(ViewItemBase? selectedViewItem)
		{
			if (_isPropertiesCallbackDisabled) return;

			_isPropertiesCallbackDisabled = true;
			CurrentEditorVM.SetSelectedViewItem(selectedViewItem);
			_isPropertiesCallbackDisabled = false;
		}

		public void OnControlPanelModeChanged(ControlPanelModeType mode)
		{
			if (_isPropertiesCallbackDisabled) return;

			// Each branch reads only the change flag of the editor it would rebuild from. By the
			// rule noted in SetControlPanelDataAsync, reading a flag also clears it.
			bool needForceUpdate = false;
			// The first mode switch of a new panel always rebuilds the target editor from the other
			// one, even if the change flags are clear. This gives both layouts the same content
			// before the user edits either. A loaded panel clears this in SetControlPanelDataAsync.
			if (_isFirstControlPanelModeChange)
			{
				_isFirstControlPanelModeChange = false;
				needForceUpdate = true;
			}

			if (mode == ControlPanelModeType.ListMode)
			{
				if (_tilesEditorVM.IsTilesChanged) needForceUpdate = true;

				if (needForceUpdate)
				{
					// Tiles are ordered row by row, then left to right. For example, tiles at
					// (X,Y) = (2,0), (0,1) and (0,0) become list entries in the order (0,0),
					// (2,0), (0,1).
					List<TileViewItem> sortedTiles = _tilesEditorVM.ViewItems
						.OfType<TileViewItem>()
						.OrderBy(t => t.Y)
						.ThenBy(t => t.X)
						.ToList();

					_listEditorVM.InitializeFromTiles(sortedTiles);
				}

				// The pane is re-pointed at the new editor's collection in both branches, even
				// when no rebuild took place.
				CurrentEditorVM = _listEditorVM;
				PropertiesVM.ViewItems = _listEditorVM.ViewItems;
			}
			else
			{
				if (_listEditorVM.IsItemsChanged) needForceUpdate = true;

				if (needForceUpdate)
				{
					_tilesEditorVM.InitializeFromItems(_listEditorVM.ViewItems);
				}

				CurrentEditorVM = _tilesEditorVM;
				PropertiesVM.ViewItems = _tilesEditorVM.ViewItems;
			}

			InvokeDataChangedEvent();
		}

		/// <summary>
		/// Returns true without any change when the guard is set or the width is unchanged. For
		/// example, asking for 6 when the grid is already 6 wide raises no event. Returns false
		/// only when the tiles editor refuses the width, and DataChanged is raised only after a
		/// width is accepted.
		/// </summary>
		public bool ChangeGridWidth(int value)
		{
			if (_isPropertiesCallbackDisabled) return true;

			if (_tilesEditorVM.GridWidth == value) return true;

			if (!_tilesEditorVM.ChangeGridWidth(value)) return false;

			InvokeDataChangedEvent();
			return true;
		}

		public bool ChangeGridHeight(int value)
		{
			if (_isPropertiesCallbackDisabled) return true;

			if (_tilesEditorVM.GridHeight == value) return true;

			if (!_tilesEditorVM.ChangeGridHeight(value)) return false;

			InvokeDataChangedEvent();
			return true;
		}

		/// <summary>
		/// Brings the pane in line with a grid size that the tiles editor has chosen. While the
		/// guard is set, ChangeGridWidth and ChangeGridHeight return true without touching the
		/// tiles editor, so these writes are not applied a second time.
		/// </summary>
		public void OnGridSizeChanged(int gridWidth, int gridHeight)
		{
			if (_isPropertiesCallbackDisabled) return;
			if (PropertiesVM.GridWidth == gridWidth && PropertiesVM.GridHeight == gridHeight) return;

			_isPropertiesCallbackDisabled = true;
			PropertiesVM.GridWidth = gridWidth;
			PropertiesVM.GridHeight = gridHeight;
			_isPropertiesCallbackDisabled = false;

			InvokeDataChangedEvent();
		}

		/// <summary>
		/// Validity is recomputed first. The item's data is then copied into the editor that is not
		/// showing, so the hidden layout stays in step. For example, an edit made in list mode
		/// updates the tiles editor.
		/// </summary>
		public void OnItemDataChanged(ViewItemBase viewItem)
		{
			viewItem.IsCustomDataInvalid = IsCustomDataInvalid(viewItem.CustomData);

			if (PropertiesVM.ControlPanelMode == ControlPanelModeType.ListMode)
			{
				_tilesEditorVM.UpdateItemData(viewItem);
			}
			else
			{
				_listEditorVM.UpdateItemData(viewItem);
			}

			InvokeDataChangedEvent();
		}

		public void OnDataChanged()
		{
			InvokeDataChangedEvent();
		}

		/// <summary>
		/// Goes to whichever editor is current. The hidden one is not asked.
		/// </summary>
		public void RequestItemsValuesUpdate()
		{
			_currentEditorVM.RequestItemsValuesUpdate();
		}

		/// <summary>
		/// Follows the same convention as ChangeGridWidth. Under the guard it reports success and
		/// does nothing. If the tiles editor rejects the position, it returns false and raises no
		/// event.
		/// </summary>
		public bool SetSelectedTilePosition(int x, int y, int w, int h)
		{
			if (_isPropertiesCallbackDisabled) return true;

			if (!_tilesEditorVM.SetSelectedTilePosition(x, y, w, h)) return false;

			InvokeDataChangedEvent();
			return true;
		}

		/// <summary>
		/// Under the guard the requested value is echoed back unchanged. Otherwise the tiles
		/// editor's result is returned, and DataChanged is raised whether or not the tile moved.
		/// </summary>
		public int MoveSelectedTileHorizontal(int value)
		{
			if (_isPropertiesCallbackDisabled) return value;

			int result = _tilesEditorVM.MoveSelectedTileHorizontal(value);

			InvokeDataChangedEvent();
			return result;
		}

		public int MoveSelectedTileVertical(int value)
		{
			if (_isPropertiesCallbackDisabled) return value;

			int result = _tilesEditorVM.MoveSelectedTileVertical(value);

			InvokeDataChangedEvent();
			return result;
		}

		/// <summary>
		/// Unlike the other tile setters, this one has no guard check and always raises
		/// DataChanged.
		/// </summary>
		public void SetMaintainAspectRatio(bool flag)
		{
			_tilesEditorVM.ShouldKeepAspectRatio = flag;

			InvokeDataChangedEvent();
		}

		#endregion ViewItems

		#region ControlPanel

		/// <summary>
		/// Nothing is stored here: the mode lives in the pane, and reads and writes go straight to
		/// it.
		/// </summary>
		public ControlPanelModeType CurrentMode
		{
			get => PropertiesVM.ControlPanelMode;
			set => PropertiesVM.ControlPanelMode = value;
		}

		#endregion ControlPanel

		#region Colors

		/// <summary>
		/// Each color property stores its value and copies it into both editors. The setters raise
		/// neither DataChanged nor a property-change notification.
		/// </summary>
		private string _viewItemsBackground = "#FFFFFF";
		public string ViewItemsBackground
		{
			get => _viewItemsBackground;
			set
			{
				_viewItemsBackground = value;
				_tilesEditorVM.ViewItemsBackground = value;
				_listEditorVM.ViewItemsBackground = value;
			}
		}

		private string _viewItemsForeground = "#000000";
		public string ViewItemsForeground
		{
			get => _viewItemsForeground;
			set
			{
				_viewItemsForeground = value;
				_tilesEditorVM.ViewItemsForeground = value;
				_listEditorVM.ViewItemsForeground = value;
			}
		}

		private string _viewItemsTimeStampForeground = "#6E7172";
		public string ViewItemsTimeStampForeground
		{
			get => _viewItemsTimeStampForeground;
			set
			{
				_viewItemsTimeStampForeground = value;
				_listEditorVM.ViewItemsTimeStampForeground = value;
				_tilesEditorVM.ViewItemsTimeStampForeground = value;
			}
		}

		private string _toggleItemBrush = "#4A4D4F";
		public string ToggleItemBrush
		{
			get => _toggleItemBrush;
			set
			{
				_toggleItemBrush = value;
				_listEditorVM.ToggleItemBrush = value;
				_tilesEditorVM.ToggleItemBrush = value;
			}
		}

		private string _toggleItemCheckedBrush = "#008395";
		public string ToggleItemCheckedBrush
		{
			get => _toggleItemCheckedBrush;
			set
			{
				_toggleItemCheckedBrush = value;
				_listEditorVM.ToggleItemCheckedBrush = value;
				_tilesEditorVM.ToggleItemCheckedBrush = value;
			}
		}

		private string _toggleItemThumbBrush = "#CCCCCC";
		public string ToggleItemThumbBrush
		{
			get => _toggleItemThumbBrush;
			set
			{
				_toggleItemThumbBrush = value;
				_listEditorVM.ToggleItemThumbBrush = value;
				_tilesEditorVM.ToggleItemThumbBrush = value;
			}
		}

		private string _toggleItemCheckedThumbBrush = "#FFFFFF";
		public string ToggleItemCheckedThumbBrush
		{
			get => _toggleItemCheckedThumbBrush;
			set
			{
				_toggleItemCheckedThumbBrush = value;
				_listEditorVM.ToggleItemCheckedThumbBrush = value;
				_tilesEditorVM.ToggleItemCheckedThumbBrush = value;
			}
		}

		private string _toggleItemDisabledBrush = "#CCCCCC";
		public string ToggleItemDisabledBrush
		{
			get => _toggleItemDisabledBrush;
			set
			{
				_toggleItemDisabledBrush = value;
				_listEditorVM.ToggleItemDisabledBrush = value;
				_tilesEditorVM.ToggleItemDisabledBrush = value;
			}
		}

		private string _toggleItemDisabledThumbBrush = "#303030";
		public string ToggleItemDisabledThumbBrush
		{
			get => _toggleItemDisabledThumbBrush;
			set
			{
				_toggleItemDisabledThumbBrush = value;
				_listEditorVM.ToggleItemDisabledThumbBrush = value;
				_tilesEditorVM.ToggleItemDisabledThumbBrush = value;
			}
		}

		private string _buttonBrush = "#4A4D4F";
		public string ButtonBrush
		{
			get => _buttonBrush;
			set
			{
				_buttonBrush = value;
				_listEditorVM.ButtonBrush = value;
				_tilesEditorVM.ButtonBrush = value;
			}
		}

		private string _buttonTextBrush = "#CCCCCC";
		public string ButtonTextBrush
		{
			get => _buttonTextBrush;
			set
			{
				_buttonTextBrush = value;
				_listEditorVM.ButtonTextBrush = value;
				_tilesEditorVM.ButtonTextBrush = value;
			}
		}

		private string _buttonDisabledBrush = "#3E4143";
		public string ButtonDisabledBrush
		{
			get => _buttonDisabledBrush;
			set
			{
				_buttonDisabledBrush = value;
				_listEditorVM.ButtonDisabledBrush = value;
				_tilesEditorVM.ButtonDisabledBrush = value;
			}
		}

		private string _buttonDisabledTextBrush = "#6E7172";
		public string ButtonDisabledTextBrush
		{
			get => _buttonDisabledTextBrush;
			set
			{
				_buttonDisabledTextBrush = value;
				_listEditorVM.ButtonDisabledTextBrush = value;
				_tilesEditorVM.ButtonDisabledTextBrush = value;
			}
		}

		private string _buttonMouseOverBrush = "#626566";
		public string ButtonMouseOverBrush
		{
			get => _buttonMouseOverBrush;
			set
			{
				_buttonMouseOverBrush = value;
				_listEditorVM.ButtonMouseOverBrush = value;
				_tilesEditorVM.ButtonMouseOverBrush = value;
			}
		}

		private string _buttonPressedBrush = "#1A628C";
		public string ButtonPressedBrush
		{
			get => _buttonPressedBrush;
			set
			{
				_buttonPressedBrush = value;
				_listEditorVM.ButtonPressedBrush = value;
				_tilesEditorVM.ButtonPressedBrush = value;
			}
		}

		private string _progressBarBackgroundBrush = "#1A1E20";
		public string ProgressBarBackgroundBrush
		{
			get => _progressBarBackgroundBrush;
			set
			{
				_progressBarBackgroundBrush = value;
				_listEditorVM.ProgressBarBackgroundBrush = value;
				_tilesEditorVM.ProgressBarBackgroundBrush = value;
			}
		}

		#endregion Colors

		/// <summary>
		/// Order matters. The pane is built first because its ControlPanelMode picks the starting
		/// editor. Both editors must exist before that choice is made, and before InitializeColors
		/// copies the defaults into them.
		/// </summary>
		public MainViewModel(IExternalApp externalApp)
		{
			_externalApp = externalApp;

			PropertiesVM = new PropertiesViewModel(externalApp, this, this);
			_listEditorVM = new ListEditorViewModel(externalApp, this, this);
			_tilesEditorVM = new TilesEditorViewModel(externalApp, this, this);

			if (PropertiesVM.ControlPanelMode == ControlPanelModeType.ListMode)
				_currentEditorVM = _listEditorVM;
			else
				_currentEditorVM = _tilesEditorVM;

			InitializeColors();
		}

		/// <summary>
		/// Disposes the two editors. The pane is not disposed here.
		/// </summary>
		public void Dispose()
		{
			_listEditorVM.Dispose();
			_tilesEditorVM.Dispose();
		}

		public Bitmap? LoadIcon(string icon)
		{
			// Returns null when there is no host app or the icon name is null or empty. Otherwise
			// the host loads the icon.
			if (_externalApp == null || string.IsNullOrEmpty(icon)) return null;
			return _externalApp.LoadIcon(icon);
		}

		public ViewItemsEditorViewModelBase CurrentEditorVM
		{
			get => _currentEditorVM;
			// Raises a property-change notification only when a different editor instance is
			// assigned.
			set => this.RaiseAndSetIfChanged(ref _currentEditorVM, value);
		}
		public PropertiesViewModel PropertiesVM { get; }
		private readonly IExternalApp _externalApp;
		private readonly ListEditorViewModel _listEditorVM;
		private readonly TilesEditorViewModel _tilesEditorVM;
		private ViewItemsEditorViewModelBase _currentEditorVM;
		/// <summary>
		/// Re-entrancy guard that is set and cleared around synchronous writes into the pane or the
		/// current editor.
		/// </summary>
		private bool _isPropertiesCallbackDisabled;
		/// <summary>
		/// True for a new panel until its first mode switch, or until a saved panel is loaded.
		/// </summary>
		private bool _isFirstControlPanelModeChange = true;
		/// <summary>
		/// Both editors get the same clipboard, so copying in one layout and pasting in the other
		/// uses one source.
		/// </summary>
		public void SetClipboard(IClipboard clipboard)
		{
			_listEditorVM.SetClipboard(clipboard);
			_tilesEditorVM.SetClipboard(clipboard);
		}

		/// <summary>
		/// Item entries are shared between both layouts and keyed by item id. Index numbers are
		/// given in first-seen order, list items before tiles. For example, list items holding A,B
		/// and tiles holding B,C give A=0, B=1, C=2.
		/// </summary>
		public ControlPanelData GetControlPanelData()
		{
			ControlPanelSettings sharedSettings = new ControlPanelSettings
			{
				ViewMode = PropertiesVM.ControlPanelMode
			};

			Dictionary<string, ControlPanelItemData> controlPanelItemDictionary = new Dictionary<string, ControlPanelItemData>();
			List<ControlPanelItemData> controlPanelItemDataList = new List<ControlPanelItemData>();
			int index = 0;

			List<ListModeViewItemSettings> listViewItemSettings = new List<ListModeViewItemSettings>();
			foreach (ListViewItem vi in _listEditorVM.ViewItems.OfType<ListViewItem>())
			{
				List<string> itemIds = new List<string>();
				foreach (ControlPanel.Common.Items.ControlPanelItemBase item in vi.Items)
				{
					// The id is recorded before the type check. A view item therefore keeps the
					// ids of items that are not text, button or switch, even though those items
					// get no entry in the item array. On loading, Read drops ids that have no
					// entry.
					itemIds.Add(item.ItemId);

					ControlPanels.Managed.ItemType type;
					switch (item)
					{
						case ControlPanel.Common.Items.ControlPanelTextItem:
							type = ControlPanels.Managed.ItemType.Text;
							break;
						case ControlPanel.Common.Items.ControlPanelButtonItem:
							type = ControlPanels.Managed.ItemType.Button;
							break;
						case ControlPanel.Common.Items.ControlPanelSwitchItem:
							type = ControlPanels.Managed.ItemType.Switch;
							break;
						default:
							continue;
					}

					// When an id appears again, the entry made at its first occurrence is kept
					// along with its index, and later occurrences add nothing.
					if (controlPanelItemDictionary.ContainsKey(item.ItemId)) continue;

					controlPanelItemDictionary[item.ItemId] = new ControlPanelItemData
					{
						ResourceId = item.ResourceId,
						Id = item.Id,
						ItemId = item.ItemId,
						Index = index++,
						Title = item.Title,
						Type = type,
					};
				}

				// Custom settings are built from the view item's own custom data by the helper.
				listViewItemSettings.Add(new ListModeViewItemSettings
				{
					Title = vi.Title,
					Icon = vi.Icon,
					Items = itemIds.ToArray(),
					MeasurementUnit = vi.MeasurementUnit,
					CustomSettings = ControlPanelItemHelper.BuildViewItemCustomSettings(vi),
				});
			}
			// The list layout's position in the array is its display order. Loading reads the
			// array back in the same order.
			sharedSettings.ListModeSettings.ListViewItems = listViewItemSettings.ToArray();

			List<TilesModeViewItemSettings> tileViewItemSettings = new List<TilesModeViewItemSettings>();
			foreach (TileViewItem tvi in _tilesEditorVM.ViewItems.OfType<TileViewItem>())
			{
				List<string> itemIds = new List<string>();
				foreach (ControlPanel.Common.Items.ControlPanelItemBase item in tvi.Items)
				{
					itemIds.Add(item.ItemId);

					ControlPanels.Managed.ItemType type;
					switch (item)
					{
						case ControlPanel.Common.Items.ControlPanelTextItem:
							type = ControlPanels.Managed.ItemType.Text;
							break;
						case ControlPanel.Common.Items.ControlPanelButtonItem:
							type = ControlPanels.Managed.ItemType.Button;
							break;
						case ControlPanel.Common.Items.ControlPanelSwitchItem:
							type = ControlPanels.Managed.ItemType.Switch;
							break;
						default:
							continue;
					}

					if (controlPanelItemDictionary.ContainsKey(item.ItemId)) continue;

					controlPanelItemDictionary[item.ItemId] = new ControlPanelItemData
					{
						ResourceId = item.ResourceId,
						Id = item.Id,
						ItemId = item.ItemId,
						Index = index++,
						Title = item.Title,
						Type = type,
					};
				}

				// Tile position and size are saved in grid cells as the tile reports them.
				tileViewItemSettings.Add(new TilesModeViewItemSettings
				{
					X = tvi.X,
					Y = tvi.Y,
					TileWidth = tvi.TileWidth,
					TileHeight = tvi.TileHeight,
					Title = tvi.Title,
					Icon = tvi.Icon,
					Items = itemIds.ToArray(),
					MeasurementUnit = tvi.MeasurementUnit,
					CustomSettings = ControlPanelItemHelper.BuildViewItemCustomSettings(tvi),
				});
			}
			sharedSettings.TilesModeSettings.TileViewItems = tileViewItemSettings.ToArray();
			// The grid size and aspect flag come from the tiles editor, not from the pane.
			sharedSettings.TilesModeSettings.GridWidth = _tilesEditorVM.GridWidth;
			sharedSettings.TilesModeSettings.GridHeight = _tilesEditorVM.GridHeight;
			sharedSettings.TilesModeSettings.ShouldKeepAspectRatio = _tilesEditorVM.ShouldKeepAspectRatio;
			// The loading path sorts entries by their Index field, so it does not depend on the
			// order of this array.
			foreach (ControlPanelItemData item in controlPanelItemDictionary.Values)
				controlPanelItemDataList.Add(item);

			// The JSON holds only layouts and settings. The identities of the items travel
			// separately in Items, and view items refer to them by id.
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(sharedSettings);
			return new ControlPanelData
			{
				Items = controlPanelItemDataList.ToArray(),
				Json = json,
			};
		}

		/// <summary>
		/// Opens a saved panel, the counterpart of GetControlPanelData: both editors, the grid and
		/// the mode are replaced from the JSON. Items are rebuilt from the item list with the value
		/// classes the host has now; an item the host no longer has keeps its saved title and marks
		/// each view item that holds it invalid. One item object per item id is shared by the list
		/// and the tiles, as the editors match view items by their item objects.
		/// </summary>
		public async Task SetControlPanelDataAsync(ControlPanelData controlPanelData)
		{
			// Without a host app the host list is empty. Every saved item is then unknown, and
			// each view item holding one is marked invalid.
			ControlPanelSettings settings = Newtonsoft.Json.JsonConvert.DeserializeObject<ControlPanelSettings>(controlPanelData.Json)!;
			Dictionary<string, ControlPanelItem> hostItems = _externalApp != null
				? await _externalApp.GetItemsAsync()
				: new Dictionary<string, ControlPanelItem>();

			Dictionary<string, ControlPanel.Common.Items.ControlPanelItemBase> items = [];
			HashSet<(int, string)> invalidItemKeys = [];
			// Entries are processed in saved Index order. An entry that the helper cannot turn
			// into an item is skipped, and Read then silently drops its id from every view item.
			foreach (ControlPanelItemData itemData in controlPanelData.Items.OrderBy(i => i.Index))
			{
				bool isKnown = hostItems.TryGetValue(itemData.ItemId, out ControlPanelItem? hostItem);
				var item = ControlPanelItemHelper.CreateControlPanelItem(itemData, isKnown ? hostItem!.Class : ItemValueClass.Undefined);
				if (item == null) continue;

				item.Index = itemData.Index;
				items[itemData.ItemId] = item;
				// The invalid key pairs the resource id with the item id. UpdateViewItemState
				// looks up the same pair on each of the view item's items.
				if (!isKnown) invalidItemKeys.Add((itemData.ResourceId, itemData.ItemId));
			}

			var factory = new EditorViewItemCustomDataFactory(this, _externalApp);
			// Old generic settings are migrated against the first item before the custom data and
			// the title are read from them.
			(ObservableCollection<ControlPanel.Common.Items.ControlPanelItemBase>, ViewItemCustomDataBase) Read(ViewItemSettingsBase vis)
			{
				// Ids with no built item are filtered out. The rest map to the same instances for
				// both layouts, so a list entry and a tile can hold one shared object.
				var viewItemItems = new ObservableCollection<ControlPanel.Common.Items.ControlPanelItemBase>(
					vis.Items.Where(items.ContainsKey).Select(id => items[id]));
				if (viewItemItems.Count > 0) MigrationHelper.MigrateItemSettings(vis, viewItemItems[0]);
				return (viewItemItems, ViewItemCustomDataBase.CreateCustomData(vis.CustomSettings, factory));
			}

			TilesModeControlPanelSettings tilesSettings = settings.TilesModeSettings;
			// The grid is set before any tile is built. Each tile constructor reads the editor's
			// cell size and offsets at that moment.
			_tilesEditorVM.GridWidth = tilesSettings.GridWidth;
			_tilesEditorVM.GridHeight = tilesSettings.GridHeight;
			_tilesEditorVM.ShouldKeepAspectRatio = tilesSettings.ShouldKeepAspectRatio;

			List<ViewItemBase> listViewItems = [];
			foreach (ListModeViewItemSettings vis in settings.ListModeSettings.ListViewItems)
			{
				var (viewItemItems, customData) = Read(vis);
				// The final false constructor argument is passed the same way for list entries and
				// tiles built while loading.
				var viewItem = new ListViewItem(vis.Title, viewItemItems, vis.MeasurementUnit, vis.Icon, this, customData, false);
				UpdateViewItemState(viewItem, invalidItemKeys);
				listViewItems.Add(viewItem);
			}

			List<ViewItemBase> tileViewItems = [];
			foreach (TilesModeViewItemSettings vis in tilesSettings.TileViewItems)
			{
				var (viewItemItems, customData) = Read(vis);
				var tile = new TileViewItem(vis.Title, viewItemItems, vis.MeasurementUnit, vis.Icon, this, customData,
					vis.X, vis.Y, vis.TileWidth, vis.TileHeight,
					_tilesEditorVM.CellWidth, _tilesEditorVM.CellHeight, _tilesEditorVM.OffsetX, _tilesEditorVM.OffsetY, false);
				UpdateViewItemState(tile, invalidItemKeys);
				tileViewItems.Add(tile);
			}

			// Both editors are filled before the pane is initialized, so the pane receives a
			// populated collection.
			_listEditorVM.Initialize(listViewItems);
			_tilesEditorVM.Initialize(tileViewItems);

			ViewItemsEditorViewModelBase editor = settings.ViewMode == ControlPanelModeType.ListMode ? _listEditorVM : _tilesEditorVM;
			PropertiesVM.Initialize(settings.ViewMode, editor.ViewItems, tilesSettings.GridWidth, tilesSettings.GridHeight);
			PropertiesVM.ShouldKeepAspectRatio = tilesSettings.ShouldKeepAspectRatio;
			CurrentEditorVM = editor;
			// Only the editor being shown is asked for fresh values.
			editor.RequestItemsValuesUpdate();

			// Both layouts now hold what was saved, so the first mode switch must not rebuild one
			// from the other. The change flags are cleared by reading them.
			_isFirstControlPanelModeChange = false;
			_ = _listEditorVM.IsItemsChanged;
			_ = _tilesEditorVM.IsTilesChanged;
		}

		public ValidationError[] GetValidationErrors()
		{
			// At most one error comes back, marked critical, however many view items are invalid.
			// GetInvalidViewItems is lazy, so Any stops at the first invalid one.
			if (!GetInvalidViewItems().Any()) return [];

			return
			[
				new ValidationError
				{
					Message = Resources.STR_MainViewModel_ValidationErrorMessage,
					Critical = true
				}
			];
		}

		public bool BeforeApply()
		{
			// Always lets apply proceed. Blocking is left to the critical validation error.
			return true;
		}

		public void RemoveSelectedViewItems()
		{
			CurrentEditorVM.RemoveSelectedViewItems();
		}

		public string? GetSelectedViewItemJson()
		{
			// Null means nothing is selected, in which case no JSON is produced.
			ViewItemSettingsBase? vis = CurrentEditorVM.GetSelectedViewItemSetting();
			if (vis == null) return null;

			return Newtonsoft.Json.JsonConvert.SerializeObject(vis);
		}

		public void PasteViewItemFromJson(string json)
		{
			// Text that does not parse as view item settings is ignored without any message.
			ViewItemSettingsBase? vis = ClipboardHelper.TryDeserializeViewItemSettings(json);
			if (vis == null) return;

			CurrentEditorVM.AddViewItemFromSettings(vis);
		}

		private void UpdateViewItemState(ViewItemBase viewItem, ISet<(int, string)> invalidItemKeys)
		{
			// Marks the view item invalid if any of its items was unknown to the host when the
			// panel was loaded.
			viewItem.IsItemInvalid = viewItem.Items.Any(item =>
				invalidItemKeys.Contains((item.ResourceId, item.ItemId)));

			viewItem.IsCustomDataInvalid = IsCustomDataInvalid(viewItem.CustomData);

			// The title is taken from Item only when the view item holds at least one item.
			// Otherwise the title given at construction stays.
			if (viewItem.Items.Count > 0)
				viewItem.ItemTitle = viewItem.Item.Title;
		}

		private IEnumerable<ViewItemBase> GetInvalidViewItems()
		{
			HashSet<(int ResourceId, string ItemId)> keys = [];
			foreach (ViewItemBase vi in _listEditorVM.ViewItems.Concat(_tilesEditorVM.ViewItems))
			{
				// Invalid view items without items are skipped, because the error is tied to an
				// item key.
				if (!vi.IsInvalid || vi.Items.Count == 0) continue;

				(int resourceId, string itemId) = (vi.Item.ResourceId, vi.Item.ItemId);
				// Only one view item per (resource, item) key of its Item is yielded. For example,
				// a list entry and a tile showing the same unknown item count once.
				if (!keys.Add((resourceId, itemId)))
					continue;

				yield return vi;
			}
		}

		private void InvokeDataChangedEvent()
		{
			// With no subscribers the null-conditional call does nothing.
			DataChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Field initializers bypass the setters, so the default colors must be copied into both
		/// editors here once.
		/// </summary>
		private void InitializeColors()
		{
			_listEditorVM.ViewItemsBackground = ViewItemsBackground;
			_listEditorVM.ViewItemsForeground = ViewItemsForeground;
			_listEditorVM.ViewItemsTimeStampForeground = ViewItemsTimeStampForeground;
			_listEditorVM.ToggleItemBrush = ToggleItemBrush;
			_listEditorVM.ToggleItemCheckedBrush = ToggleItemCheckedBrush;
			_listEditorVM.ToggleItemThumbBrush = ToggleItemThumbBrush;
			_listEditorVM.ToggleItemCheckedThumbBrush = ToggleItemCheckedThumbBrush;
			_listEditorVM.ToggleItemDisabledBrush = ToggleItemDisabledBrush;
			_listEditorVM.ToggleItemDisabledThumbBrush = ToggleItemDisabledThumbBrush;
			_listEditorVM.ButtonBrush = ButtonBrush;
			_listEditorVM.ButtonTextBrush = ButtonTextBrush;
			_listEditorVM.ButtonDisabledBrush = ButtonDisabledBrush;
			_listEditorVM.ButtonDisabledTextBrush = ButtonDisabledTextBrush;
			_listEditorVM.ButtonMouseOverBrush = ButtonMouseOverBrush;
			_listEditorVM.ButtonPressedBrush = ButtonPressedBrush;
			_listEditorVM.ProgressBarBackgroundBrush = ProgressBarBackgroundBrush;

			_tilesEditorVM.ViewItemsBackground = ViewItemsBackground;
			_tilesEditorVM.ViewItemsForeground = ViewItemsForeground;
			_tilesEditorVM.ViewItemsTimeStampForeground = ViewItemsTimeStampForeground;
			_tilesEditorVM.ToggleItemBrush = ToggleItemBrush;
			_tilesEditorVM.ToggleItemCheckedBrush = ToggleItemCheckedBrush;
			_tilesEditorVM.ToggleItemThumbBrush = ToggleItemThumbBrush;
			_tilesEditorVM.ToggleItemCheckedThumbBrush = ToggleItemCheckedThumbBrush;
			_tilesEditorVM.ToggleItemDisabledBrush = ToggleItemDisabledBrush;
			_tilesEditorVM.ToggleItemDisabledThumbBrush = ToggleItemDisabledThumbBrush;
			_tilesEditorVM.ButtonBrush = ButtonBrush;
			_tilesEditorVM.ButtonTextBrush = ButtonTextBrush;
			_tilesEditorVM.ButtonDisabledBrush = ButtonDisabledBrush;
			_tilesEditorVM.ButtonDisabledTextBrush = ButtonDisabledTextBrush;
			_tilesEditorVM.ButtonMouseOverBrush = ButtonMouseOverBrush;
			_tilesEditorVM.ButtonPressedBrush = ButtonPressedBrush;
			_tilesEditorVM.ProgressBarBackgroundBrush = ProgressBarBackgroundBrush;
		}
	}
}
