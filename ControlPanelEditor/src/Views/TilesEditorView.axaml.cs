/*
 * Turns pointer input on the tile grid canvas into editing actions on the view model. A press near
 * the selected tile's corners or edges starts a resize, a press on a tile starts a drag, and a
 * press on an empty cell starts a rectangular selection. Each move converts pixels to grid cells
 * and sends the view model a new tile bounds, a drag target or a selection rectangle. A release
 * either ends the drag or prepares tile adding. The fields carry gesture state from press to move
 * to release, and the tile bounds are captured at press so every move is measured from that start
 * rather than building on the last move.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using ControlPanel.Common.ViewItems;
using ControlPanelEditor.ViewModels;
using System;
using System.Linq;

namespace ControlPanelEditor.Views
{
    public partial class TilesEditorView : UserControl
    {
        /// <summary>
        /// Only one of dragging or resizing is set per gesture, and a move does nothing unless one
        /// of them is set.
        /// </summary>
        private bool _isDragging = false;
        private bool _isResizing = false;
        private TileResizeMode _tileResizeMode;
        private bool _isTileSelected = false;
        /// <summary>
        /// Pixel position of the press, which moves and release turn back into a start cell with
        /// the current offsets.
        /// </summary>
        private Point _dragStart;
        /// <summary>
        /// Grid bounds of the selected tile taken at press time: a resize uses all four, while a
        /// drag uses only X and Y.
        /// </summary>
        private int _selectedTileX;
        private int _selectedTileY;
        private int _selectedTileW;
        private int _selectedTileH;

        public TilesEditorView()
        {
            InitializeComponent();
        }

        private TilesEditorViewModel? VM => DataContext as TilesEditorViewModel;

        /// <summary>
        /// Corners are tested before edges, so a point within ResizeRectHalfSize of a corner in
        /// both axes picks that corner. An edge hit also needs the other coordinate strictly inside
        /// the tile's pixel span. With no selected tile, or no hit, it returns false and changes no
        /// state.
        /// </summary>
        private bool CheckForTileResizeMode(Point p)
        {
            if (VM?.SelectedTile == null) return false;
            if (Math.Abs(VM.SelectedTile.PixelX - p.X) < TileViewItem.ResizeRectHalfSize &&
                Math.Abs(VM.SelectedTile.PixelY - p.Y) < TileViewItem.ResizeRectHalfSize)
                _tileResizeMode = TileResizeMode.LeftTopCorner;
            else if (Math.Abs(VM.SelectedTile.PixelX - p.X) < TileViewItem.ResizeRectHalfSize &&
                Math.Abs(VM.SelectedTile.PixelY + VM.SelectedTile.PixelTileHeight - p.Y) < TileViewItem.ResizeRectHalfSize)
                _tileResizeMode = TileResizeMode.LeftBottomCorner;
            else if (Math.Abs(VM.SelectedTile.PixelX + VM.SelectedTile.PixelTileWidth - p.X) < TileViewItem.ResizeRectHalfSize &&
                     Math.Abs(VM.SelectedTile.PixelY - p.Y) < TileViewItem.ResizeRectHalfSize)
                _tileResizeMode = TileResizeMode.RightTopCorner;
            else if (Math.Abs(VM.SelectedTile.PixelX + VM.SelectedTile.PixelTileWidth - p.X) < TileViewItem.ResizeRectHalfSize &&
                     Math.Abs(VM.SelectedTile.PixelY + VM.SelectedTile.PixelTileHeight - p.Y) < TileViewItem.ResizeRectHalfSize)
                _tileResizeMode = TileResizeMode.RightBottomCorner;
            else if (Math.Abs(VM.SelectedTile.PixelX - p.X) < TileViewItem.ResizeRectHalfSize &&
                     p.Y > VM.SelectedTile.PixelY && p.Y < VM.SelectedTile.PixelY + VM.SelectedTile.PixelTileHeight)
                _tileResizeMode = TileResizeMode.LeftEdge;
            else if (Math.Abs(VM.SelectedTile.PixelX + VM.SelectedTile.PixelTileWidth - p.X) < TileViewItem.ResizeRectHalfSize &&
                     p.Y > VM.SelectedTile.PixelY && p.Y < VM.SelectedTile.PixelY + VM.SelectedTile.PixelTileHeight)
                _tileResizeMode = TileResizeMode.RightEdge;
            else if (Math.Abs(VM.SelectedTile.PixelY - p.Y) < TileViewItem.ResizeRectHalfSize &&
                     p.X > VM.SelectedTile.PixelX && p.X < VM.SelectedTile.PixelX + VM.SelectedTile.PixelTileWidth)
                _tileResizeMode = TileResizeMode.TopEdge;
            else if (Math.Abs(VM.SelectedTile.PixelY + VM.SelectedTile.PixelTileHeight - p.Y) < TileViewItem.ResizeRectHalfSize &&
                     p.X > VM.SelectedTile.PixelX && p.X < VM.SelectedTile.PixelX + VM.SelectedTile.PixelTileWidth)
                _tileResizeMode = TileResizeMode.BottomEdge;
            else
                return false;
            // The original bounds are stored so each move recomputes the size from the start
            // instead of the last move.
            _isResizing = true;
            _dragStart = p;
            _selectedTileX = VM.SelectedTile.X;
            _selectedTileY = VM.SelectedTile.Y;
            _selectedTileW = VM.SelectedTile.TileWidth;
            _selectedTileH = VM.SelectedTile.TileHeight;
            return true;
        }

        /// <summary>
        /// The resize check comes first so that a press on a handle does not reselect or deselect
        /// the tile under it.
        /// </summary>
        private void OnCanvasPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (VM == null) return;
            if (sender is not Canvas canvas) return;
            var p = e.GetPosition(canvas);
            var (x, y) = PointToCell(p);
            if (CheckForTileResizeMode(p))
            {
                e.Pointer.Capture(canvas);
                e.Handled = true;
                return;
            }
            // The returned flag decides below whether this press drags a tile or draws a
            // selection.
            _isTileSelected = VM.SelectTile(x, y, e.KeyModifiers.HasFlag(KeyModifiers.Shift));
            // A press outside the grid captures and handles the pointer but sets neither flag, so
            // later moves are ignored.
            if (x >= VM.GridWidth || x < 0 || y >= VM.GridHeight || y < 0)
            {
                e.Pointer.Capture(canvas);
                e.Handled = true;
                return;
            }
            VM.IsCanvasSelected = !_isTileSelected;
            VM.IsSelectionVisible = !_isTileSelected;
            _isDragging = true;
            _dragStart = p;
            // A press on an empty cell starts a one-cell selection at (x, y). A press on a tile
            // records its origin as the base for drag offsets.
            if (!_isTileSelected)
                VM.UpdateSelectionTile(x, y, x, y);
            else
            {
                if (VM.SelectedTile != null)
                {
                    _selectedTileX = VM.SelectedTile.X;
                    _selectedTileY = VM.SelectedTile.Y;
                }
                VM.BeginSelectedTileDrag();
            }
            e.Pointer.Capture(canvas);
            e.Handled = true;
        }

        private void OnCanvasPointerMoved(object? sender, PointerEventArgs e)
        {
            if (!(_isDragging || _isResizing)) return;
            if (VM == null || sender is not Canvas canvas) return;
            // The start cell is recomputed on every move from the stored pixel point.
            var (x0, y0) = PointToCell(_dragStart);
            var p = e.GetPosition(canvas);
            var (x, y) = PointToCell(p);

            if (_isResizing)
            {
                // Each mode keeps the opposite side fixed. A left or top side follows the pointer
                // cell and gains what the origin lost, for example X=3, W=2 with the pointer at
                // cell 1 gives origin 1 and width 4. A right or bottom side makes the pointer cell
                // the last one covered, for example X=3 with the pointer at 6 gives width 4. No
                // clamping is done here.
                if (_tileResizeMode == TileResizeMode.LeftEdge)
                    VM.SetSelectedTilePosition(x, _selectedTileY, _selectedTileW + _selectedTileX - x, _selectedTileH);
                else if (_tileResizeMode == TileResizeMode.RightEdge)
                    VM.SetSelectedTilePosition(_selectedTileX, _selectedTileY, x - _selectedTileX + 1, _selectedTileH);
                else if (_tileResizeMode == TileResizeMode.TopEdge)
                    VM.SetSelectedTilePosition(_selectedTileX, y, _selectedTileW, _selectedTileH + _selectedTileY - y);
                else if (_tileResizeMode == TileResizeMode.BottomEdge)
                    VM.SetSelectedTilePosition(_selectedTileX, _selectedTileY, _selectedTileW, y - _selectedTileY + 1);
                else if (_tileResizeMode == TileResizeMode.LeftTopCorner)
                    VM.SetSelectedTilePosition(x, y, _selectedTileW + _selectedTileX - x, _selectedTileH + _selectedTileY - y);
                else if (_tileResizeMode == TileResizeMode.LeftBottomCorner)
                    VM.SetSelectedTilePosition(x, _selectedTileY, _selectedTileW + _selectedTileX - x, y - _selectedTileY + 1);
                else if (_tileResizeMode == TileResizeMode.RightTopCorner)
                    VM.SetSelectedTilePosition(_selectedTileX, y, x - _selectedTileX + 1, _selectedTileH + _selectedTileY - y);
                else if (_tileResizeMode == TileResizeMode.RightBottomCorner)
                    VM.SetSelectedTilePosition(_selectedTileX, _selectedTileY, x - _selectedTileX + 1, y - _selectedTileY + 1);
                return;
            }

            // The selection rectangle spans from the start cell to the current cell, in either
            // direction.
            if (!_isTileSelected)
            {
                VM.UpdateSelectionTile(x0, y0, x, y);
                return;
            }

            if (p == _dragStart) return;
            // The target is the stored origin plus the cell delta, for example origin (2,5), start
            // cell (4,6) and current cell (7,6) give (5,5).
            VM.DragSelectedTile(_selectedTileX + x - x0, _selectedTileY + y - y0);
        }

        private void OnCanvasPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            // Ending a resize only clears the flag; capture is not released and the event is not
            // marked handled on this path.
            if (_isResizing)
            {
                _isResizing = false;
            }
            else if (_isDragging && VM != null && sender is Canvas canvas)
            {
                _isDragging = false;
                if (!_isTileSelected)
                {
                    // If the selection was hidden meanwhile, the rectangle is rebuilt from the
                    // start and release cells before InitializeTileAdding uses it.
                    if (!VM.IsSelectionVisible)
                    {
                        var (x0, y0) = PointToCell(_dragStart);
                        var p = e.GetPosition(canvas);
                        var (x, y) = PointToCell(p);
                        VM.UpdateSelectionTile(x0, y0, x, y);
                    }
                    VM.InitializeTileAdding();
                }
                else
                    VM.EndSelectedTileDrag();
                e.Pointer.Capture(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only a tile drag is cancelled when capture is lost; selection drags and resizes keep
        /// their flags.
        /// </summary>
        private void OnCanvasPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
        {
            if (!_isDragging || !_isTileSelected || VM == null)
                return;
            _isDragging = false;
            VM.CancelSelectedTileDrag();
        }

        private void OnCanvasSizeChanged(object? sender, SizeChangedEventArgs e)
        {
            if (VM == null) return;
            // The border thickness is subtracted and the result is clamped at zero so the view
            // model never gets a negative size.
            VM.CanvasWidth = Math.Max(e.NewSize.Width - TileViewItem.BorderThicknessSize, 0);
            VM.CanvasHeight = Math.Max(e.NewSize.Height - TileViewItem.BorderThicknessSize, 0);
        }

        private (int x, int y) PointToCell(Point p)
        {
            // Floor, not truncation, makes points left of or above the grid origin give negative
            // cells (-0.5 cells gives -1, not 0), which the out-of-grid test on press relies on.
            var x = (int)Math.Floor((p.X - VM.OffsetX) / VM.CellWidth);
            var y = (int)Math.Floor((p.Y - VM.OffsetY) / VM.CellHeight);
            return (x, y);
        }
    }
}
