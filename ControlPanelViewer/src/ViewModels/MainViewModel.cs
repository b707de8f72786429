using System;
using System.Collections.ObjectModel;
using System.Linq;
using ControlPanel.Common;
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.ViewModels;
using ReactiveUI;

namespace ControlPanelViewer.ViewModels
{
	/// <summary>
	/// Holds one view model per mode; CurrentModeViewModel is the one ControlPanelMode chooses. A
	/// mode shown for the first time with no items of its own gets the other mode's items, so both
	/// modes show the same panel.
	/// </summary>
	public class MainViewModel : ViewModelBase, IDisposable
	{
		private ControlPanelModeType _controlPanelMode = ControlPanelModeType.TilesMode;

		public ListViewModel ListViewModel { get; } = new ListViewModel();

		public TilesViewModel TilesViewModel { get; } = new TilesViewModel();

		public ControlPanelModeType ControlPanelMode
		{
			get => _controlPanelMode;
			set
			{
				if (_controlPanelMode == value)
					return;

				this.RaiseAndSetIfChanged(ref _controlPanelMode, value);
				if (value == ControlPanelModeType.ListMode && ListViewModel.ViewItems.Count == 0)
				{
					FillListFromTiles();
				}
				else if (value == ControlPanelModeType.TilesMode && TilesViewModel.ViewItems.Count == 0)
				{
					FillTilesFromList();
				}
				this.RaisePropertyChanged(nameof(CurrentModeViewModel));
			}
		}

		public ViewItemsViewModelBase CurrentModeViewModel =>
			ControlPanelMode == ControlPanelModeType.ListMode ? ListViewModel : TilesViewModel;

		public int TilesGridWidth
		{
			get => TilesViewModel.GridWidth;
			set
			{
				TilesViewModel.GridWidth = value;
				this.RaisePropertyChanged();
			}
		}

		public int TilesGridHeight
		{
			get => TilesViewModel.GridHeight;
			set
			{
				TilesViewModel.GridHeight = value;
				this.RaisePropertyChanged();
			}
		}

		public bool ShouldKeepTilesAspectRatio
		{
			get => TilesViewModel.ShouldKeepAspectRatio;
			set
			{
				TilesViewModel.ShouldKeepAspectRatio = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Switches between the tiles and the list of the same panel.
		/// </summary>
		public void ToggleControlPanelMode()
		{
			ControlPanelMode = ControlPanelMode == ControlPanelModeType.ListMode
				? ControlPanelModeType.TilesMode
				: ControlPanelModeType.ListMode;
		}

		/// <summary>
		/// Rows in reading order of the tiles: top to bottom, then left to right.
		/// </summary>
		private void FillListFromTiles()
		{
			CopyTheme(TilesViewModel, ListViewModel);
			var rows = TilesViewModel.ViewItems.OfType<TileViewItem>()
				.OrderBy(tile => tile.Y)
				.ThenBy(tile => tile.X)
				.Select(tile => (ViewItemBase)new ListViewItem(tile.Title, tile.Items, tile.MeasurementUnit, tile.Icon, tile.IconLoader, tile.CustomData, tile.NeedIconsColoring));
			ListViewModel.ViewItems = new ObservableCollection<ViewItemBase>(rows);
		}

		/// <summary>
		/// One 1x1 tile per row, filling the grid row by row; rows beyond the grid are left out.
		/// </summary>
		private void FillTilesFromList()
		{
			CopyTheme(ListViewModel, TilesViewModel);
			var tiles = new ObservableCollection<ViewItemBase>();
			var cellCount = TilesViewModel.GridWidth * TilesViewModel.GridHeight;
			foreach (var row in ListViewModel.ViewItems.Take(cellCount))
			{
				var index = tiles.Count;
				tiles.Add(new TileViewItem(row.Title, row.Items, row.MeasurementUnit, row.Icon, row.IconLoader, row.CustomData,
					index % TilesViewModel.GridWidth, index / TilesViewModel.GridWidth, 1, 1,
					TilesViewModel.CellWidth, TilesViewModel.CellHeight, TilesViewModel.OffsetX, TilesViewModel.OffsetY, row.NeedIconsColoring));
			}
			TilesViewModel.ViewItems = tiles;
		}

		private static void CopyTheme(ViewItemsViewModelBase from, ViewItemsViewModelBase to)
		{
			to.ViewItemsBackground = from.ViewItemsBackground;
			to.ViewItemsForeground = from.ViewItemsForeground;
			to.ViewItemsTimeStampForeground = from.ViewItemsTimeStampForeground;
			to.ToggleItemBrush = from.ToggleItemBrush;
			to.ToggleItemCheckedBrush = from.ToggleItemCheckedBrush;
			to.ToggleItemThumbBrush = from.ToggleItemThumbBrush;
			to.ToggleItemCheckedThumbBrush = from.ToggleItemCheckedThumbBrush;
			to.ToggleItemDisabledBrush = from.ToggleItemDisabledBrush;
			to.ToggleItemDisabledThumbBrush = from.ToggleItemDisabledThumbBrush;
			to.ButtonBrush = from.ButtonBrush;
			to.ButtonTextBrush = from.ButtonTextBrush;
			to.ButtonDisabledBrush = from.ButtonDisabledBrush;
			to.ButtonDisabledTextBrush = from.ButtonDisabledTextBrush;
			to.ButtonMouseOverBrush = from.ButtonMouseOverBrush;
			to.ButtonPressedBrush = from.ButtonPressedBrush;
			to.ProgressBarBackgroundBrush = from.ProgressBarBackgroundBrush;
		}

		/// <summary>
		/// Lets both modes drop their view items, and with them the items' gauges and timers'
		/// targets.
		/// </summary>
		public void Dispose()
		{
			ListViewModel.ViewItems.Clear();
			TilesViewModel.ViewItems.Clear();
		}
	}
}
