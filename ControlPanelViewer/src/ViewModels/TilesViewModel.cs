using System;
using System.Linq;
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.ViewModels;
using ReactiveUI;

namespace ControlPanelViewer.ViewModels
{
	/// <summary>
	/// The tiles mode: view items placed on a GridWidth by GridHeight grid of cells that fills the
	/// canvas (Views.TilesView), centred in it and square while the aspect ratio is kept.
	/// </summary>
	public class TilesViewModel : ViewItemsViewModelBase
	{
		private int _gridWidth = 5;
		private int _gridHeight = 3;
		private double _canvasWidth = 1;
		private double _canvasHeight = 1;
		private bool _shouldKeepAspectRatio = true;

		public int GridWidth
		{
			get => _gridWidth;
			set
			{
				this.RaiseAndSetIfChanged(ref _gridWidth, value);
				RefreshTiles();
			}
		}

		public int GridHeight
		{
			get => _gridHeight;
			set
			{
				this.RaiseAndSetIfChanged(ref _gridHeight, value);
				RefreshTiles();
			}
		}

		public double CanvasWidth
		{
			get => _canvasWidth;
			set
			{
				this.RaiseAndSetIfChanged(ref _canvasWidth, value);
				RefreshTiles();
			}
		}

		public double CanvasHeight
		{
			get => _canvasHeight;
			set
			{
				this.RaiseAndSetIfChanged(ref _canvasHeight, value);
				RefreshTiles();
			}
		}

		public bool ShouldKeepAspectRatio
		{
			get => _shouldKeepAspectRatio;
			set
			{
				this.RaiseAndSetIfChanged(ref _shouldKeepAspectRatio, value);
				RefreshTiles();
			}
		}

		/// <summary>
		/// While the aspect ratio is kept, cells are square with the smaller of the two fits (at
		/// least 1 pixel); otherwise each axis fills the canvas on its own.
		/// </summary>
		public int CellWidth =>
			!ShouldKeepAspectRatio
				? (int)(CanvasWidth / GridWidth)
				: Math.Max((int)Math.Min(CanvasWidth / GridWidth, CanvasHeight / GridHeight), 1);

		public int CellHeight =>
			!ShouldKeepAspectRatio
				? (int)(CanvasHeight / GridHeight)
				: Math.Max((int)Math.Min(CanvasWidth / GridWidth, CanvasHeight / GridHeight), 1);

		/// <summary>
		/// Centres the grid in the canvas space it leaves over.
		/// </summary>
		public int OffsetX => (int)((CanvasWidth - GridWidth * CellWidth) / 2.0);

		public int OffsetY => (int)((CanvasHeight - GridHeight * CellHeight) / 2.0);

		public override void OnViewItemsChanged()
		{
			ApplyViewItemsColors(ViewItems);
			RefreshTiles();
		}

		private void RefreshTiles()
		{
			foreach (var tile in ViewItems.OfType<TileViewItem>())
			{
				tile.CellWidth = CellWidth;
				tile.CellHeight = CellHeight;
				tile.OffsetX = OffsetX;
				tile.OffsetY = OffsetY;
			}
		}
	}
}
