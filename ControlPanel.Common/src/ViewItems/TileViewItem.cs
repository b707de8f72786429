/*
 * Models a tile placed on a cell grid. TileRect holds a rectangle in grid units, and TileViewItem
 * keeps position and size in cells, deriving pixel coordinates from cell size and offsets for
 * binding. Each grid, cell or offset setter raises notifications only for the derived pixel
 * properties that depend on it. Resize and selection state feed a stacking order. Content data is
 * chosen from item count and type at construction and on each UpdateView.
 */
using System.Collections.ObjectModel;
using Avalonia;
using ControlPanel.Common.Controls;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Items;
using ControlPanel.Common.Interface;
using ReactiveUI;

namespace ControlPanel.Common.ViewItems
{
	/// <summary>
	/// Stores edges rather than size, and Right and Bottom are one past the last covered cell. For
	/// example, TileRect(2, 3, 4, 1) has Left 2, Right 6, Top 3 and Bottom 4, and Width and Height
	/// give back 4 and 1.
	/// </summary>
	public class TileRect
    {
        public TileRect(int x, int y, int width, int height)
        {
            Left = x;
            Right = x + width;
            Top = y;
            Bottom = y + height;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int Height => Bottom - Top;
        public int Width => Right - Left;

        /// <summary>
        /// Compares all four edges. This is an overload, not an override of object.Equals, so it is
        /// used only where a TileRect is passed to it directly.
        /// </summary>
        public bool Equals(TileRect r)
        {
            return r.Left == Left && r.Right == Right && r.Top == Top && r.Bottom == Bottom;
        }
    }
	
	public class TileViewItem : ViewItemBase
    {
		public static readonly int BorderThicknessSize = 2;
		/// <summary>
		/// Dividing by 2.0 and casting truncates toward zero, so the border of 2 gives 1, while an
		/// odd border of 3 would also give 1.
		/// </summary>
		public static readonly int BorderHalfThicknessSize = (int) (BorderThicknessSize / 2.0);
		public static readonly int ResizeRectSize = 4 * BorderThicknessSize;
		public static readonly int ResizeRectHalfSize = (int) (ResizeRectSize / 2.0);
		/// <summary>
		/// With the border of 2, the resize square is 8 and its half is 4. This offset is therefore
		/// -(4 - 1) = -3 on every side.
		/// </summary>
		public static readonly Thickness ResizeBorderOffset 
			= new Thickness(-(int) (ResizeRectSize / 2.0 - BorderHalfThicknessSize));
		public static readonly Thickness BorderThickness = new Thickness(BorderThicknessSize);
		
		/// <summary>
		/// Position and size fields are in grid cells, and the cell sizes multiply them into
		/// pixels. Cell sizes start at 1, so pixel values equal cell values until real sizes are
		/// set.
		/// </summary>
		private int _offsetX;
		private int _offsetY;
		private int _x;
		private int _y;
		private int _w;
		private int _h;
		private int _cellWidth = 1;
		private int _cellHeight = 1;
		private bool _isSelected;
		private bool _canResize;
		private TileViewControlData _tileContentData = new TileViewControlData();
		
		public int X
		{
			get => _x;
			// Only PixelX is announced, not X, so bindings that need live updates must use the
			// pixel properties. The setter is private, so changes arrive through UpdatePosition.
			private set
			{
				if (_x == value)
				{
					return;
				}

				_x = value;
				this.RaisePropertyChanged(nameof(PixelX));
			}
		}

		public int Y
		{
			get => _y;
			private set
			{
				if (_y == value)
				{
					return;
				}

				_y = value;
				this.RaisePropertyChanged(nameof(PixelY));
			}
		}

		public int TileWidth
		{
			get => _w;
			private set
			{
				if (_w == value)
				{
					return;
				}

				_w = value;
				this.RaisePropertyChanged(nameof(PixelTileWidth));
			}
		}

		public int TileHeight
		{
			get => _h;
			private set
			{
				if (_h == value)
				{
					return;
				}

				_h = value;
				this.RaisePropertyChanged(nameof(PixelTileHeight));
			}
		}

		/// <summary>
		/// Cell width scales both the left edge and the width in pixels, so both derived properties
		/// are raised.
		/// </summary>
		public int CellWidth
		{
			get => _cellWidth;
			set
			{
				if (_cellWidth == value)
				{
					return;
				}
				
				_cellWidth = value;
				this.RaisePropertyChanged(nameof(PixelX));
				this.RaisePropertyChanged(nameof(PixelTileWidth));
			}
		}

		public int CellHeight
		{
			get => _cellHeight;
			set
			{
				if (_cellHeight == value)
				{
					return;
				}
				
				_cellHeight = value;
				this.RaisePropertyChanged(nameof(PixelY));
				this.RaisePropertyChanged(nameof(PixelTileHeight));
			}
		}

		/// <summary>
		/// The offset shifts the pixel position but not the pixel width.
		/// </summary>
		public int OffsetX
		{
			get => _offsetX;
			set
			{
				if (_offsetX == value)
				{
					return;
				}

				_offsetX = value;
				this.RaisePropertyChanged(nameof(PixelX));
			}
		}

		public int OffsetY
		{
			get => _offsetY;
			set
			{
				if (_offsetY == value)
				{
					return;
				}

				_offsetY = value;
				this.RaisePropertyChanged(nameof(PixelY));
			}
		}

		/// <summary>
		/// For example, X 2, CellWidth 50 and OffsetX 10 give PixelX 110. TileWidth 3 then gives
		/// PixelTileWidth 3 * 50 + 2 = 152, because the border is added once.
		/// </summary>
		public int PixelX => OffsetX + X * CellWidth;
		public int PixelY => OffsetY + Y * CellHeight;
		public int PixelTileWidth => TileWidth * CellWidth + BorderThicknessSize;
		public int PixelTileHeight => TileHeight * CellHeight + BorderThicknessSize;

		/// <summary>
		/// A new TileRect is built on every read, in grid units.
		/// </summary>
		public TileRect Bounds => new TileRect(X, Y, TileWidth, TileHeight);

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				// ZIndex is announced only when the value actually changes.
				if (_isSelected != value)
				{
					this.RaiseAndSetIfChanged(ref _isSelected, value);
					this.RaisePropertyChanged(nameof(ZIndex));
				}
			}
		}

		public bool CanResize
		{
			get => _canResize;
			set
			{
				if (_canResize != value)
				{
					this.RaiseAndSetIfChanged(ref _canResize, value);
					this.RaisePropertyChanged(nameof(ZIndex));
				}
			}
		}

		/// <summary>
		/// Priority order: resizing 3000, then selected 2000, then invalid 1000, else 0. A tile
		/// both selected and resizable gets 3000.
		/// </summary>
		public int ZIndex
		{
			get
			{
				if (CanResize) return 3000;
				if (IsSelected) return 2000;
				if (IsInvalid) return 1000;
				return 0;
			}
		}

		public TileViewControlData TileContentData
		{
			get => _tileContentData;
			set => this.RaiseAndSetIfChanged(ref _tileContentData, value);
		}

		/// <summary>
		/// Backing fields are written directly, so no change notifications fire before the content
		/// data is built.
		/// </summary>
		public TileViewItem(string title, ObservableCollection<ControlPanelItemBase> items, MeasurementUnitType measurementUnit, string icon, IIconLoader iconLoader, 
			ViewItemCustomDataBase customData, int x, int y, int w, int h, int cellWidth, int cellHeight, int offsetX, int offsetY, bool needIconsColoring = false) 
		: base(title, items, measurementUnit, icon, iconLoader, customData, needIconsColoring)
        {
			_x = x;
            _y = y;
            _w = w;
            _h = h;
			_cellWidth = cellWidth;
			_cellHeight = cellHeight;
			_offsetX = offsetX;
			_offsetY = offsetY;
			TileContentData = CreateTileContentData();
        }

		/// <summary>
		/// Uses grid cells with half-open edges. A tile at X 2 with TileWidth 3 covers x 2, 3 and
		/// 4, and x 5 returns false.
		/// </summary>
		public bool IsPointInside(int x, int y)
        {
            if ((X <= x && x < X + TileWidth) &&
                (Y <= y && y < Y + TileHeight))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Each setter announces its pixel property only if that value changed.
		/// </summary>
		public void UpdatePosition(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            TileWidth = w;
            TileHeight = h;
        }

        public override void UpdateView()
        {
	        base.UpdateView();
	        TileContentData = CreateTileContentData();
        }
		
		/// <summary>
		/// Uses the same choice as the list item: no items or an unlisted type yields the empty
		/// tile data.
		/// </summary>
		private TileViewControlData CreateTileContentData()
		{
			if (Items.Count == 0)
			{
				return new EmptyTileViewControlData(this);
			}

			switch (Type)
			{
				case ViewItemType.Generic:
					return new DefaultTileViewControlData(this);
				case ViewItemType.ProgressBar:
					return new ProgressBarTileViewControlData(this);
				case ViewItemType.Gauge:
					return new GaugeTileViewControlData(this);
			}
			
			return new EmptyTileViewControlData(this);
		}
    }
}
