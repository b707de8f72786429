/*
 * Edits a grid-based tile layout. It keeps the tile view items in ViewItems, converts grid cells
 * to pixels from the canvas size, and handles tile selection, selecting a block of empty cells,
 * adding and removing tiles, resizing the grid, step moves, and drag-and-drop that can push other
 * tiles aside. Cell sizes and offsets are computed from CanvasWidth/CanvasHeight and
 * GridWidth/GridHeight. RefreshTiles pushes them into every tile, including the selection and
 * drag-ghost helper tiles, which are not in ViewItems. Most edits follow one pattern: gather the
 * changes, change ViewItems under a lock, set the read-once IsTilesChanged flag and notify the
 * main view model callback. Dragging expects BeginSelectedTileDrag, then DragSelectedTile calls,
 * then EndSelectedTileDrag or CancelSelectedTileDrag.
 */
namespace ControlPanelEditor.ViewModels;

using Avalonia;

using ControlPanel.Common;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Items;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;

using ControlPanelEditor.CustomData;
using ControlPanelEditor.Helpers;
using ControlPanelEditor.Interface;

using ControlPanelEditorIntegration.Interface;

using Resources = ControlPanelEditor.Resources;

using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Threading;

using DynamicData;

using Microsoft.Extensions.DependencyInjection;

using ReactiveUI;

using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

public class TilesEditorViewModel : ViewItemsEditorViewModelBase
{
    /// <summary>
    /// The primary selected tile. During multi-selection other tiles may also have IsSelected set,
    /// but only this one is exposed and given resize handles.
    /// </summary>
    private ControlPanel.Common.ViewItems.TileViewItem? _selectedTile = null;
    /// <summary>
    /// Helper tile, never in ViewItems, that draws the block of empty cells marked for a new tile;
    /// UpdateSelectionTile positions it.
    /// </summary>
    private ControlPanel.Common.ViewItems.TileViewItem _selectionTile = null!;
    /// <summary>
    /// Helper tile, never in ViewItems, that previews where the dragged tile would land; its X and
    /// Y are the drop target read by EndSelectedTileDrag.
    /// </summary>
    private ControlPanel.Common.ViewItems.TileViewItem _dragGhostTile = null!;

    /// <summary>
    /// True while the cell-selection block is shown; the add commands depend on it, and grid
    /// resizing and tile adding hide it.
    /// </summary>
    private bool _isSelectionVisible = false;
    private bool _isDragGhostVisible = false;
    /// <summary>
    /// True only between BeginSelectedTileDrag and EndSelectedTileDrag or CancelSelectedTileDrag;
    /// DragSelectedTile and EndSelectedTileDrag do nothing while it is false.
    /// </summary>
    private bool _isSelectedTileDragging = false;
    private bool _isDragGhostPlacementValid = true;

    /// <summary>
    /// Grid size in cells; every tile position and size is expressed in these cell units.
    /// </summary>
    private int _gridWidth = 5;
    private int _gridHeight = 3;
    /// <summary>
    /// Canvas size in pixels; it starts at 1 so the cell-size divisions have a nonzero dividend
    /// until the view sets a real size.
    /// </summary>
    private double _canvasWidth = 1;
    private double _canvasHeight = 1;
    private bool _shouldKeepAspectRatio = true;

    private bool _isCanvasSelected;
    /// <summary>
    /// Backing flag for the read-once IsTilesChanged property.
    /// </summary>
    private bool _isTilesChanged = false;

    /// <summary>
    /// Identifier passed with the grid-shrink confirmation; ChangeGridWidth and ChangeGridHeight
    /// use the same one.
    /// </summary>
    private const string RemoveItemsQuestionId = "FBB2DBA0-DA79-4E6D-B9A8-B050025D5C79";

    /// <summary>
    /// Border and background colors for the drag ghost, picked by IsDragGhostPlacementValid through
    /// DragGhostBorder and DragGhostBackground.
    /// </summary>
    private const string DragGhostValidBorder = "#00C853";
    private const string DragGhostInvalidBorder = "#FF0000";
    private const string DragGhostValidBackground = "#4000C853";
    private const string DragGhostInvalidBackground = "#40FF0000";

    /// <summary>
    /// Cancelled in Dispose; its token is handed to the grid-shrink confirmation prompts.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;
    private string _tileBorder = "#808080";
    private string _tilesSelectionBorder = "#1C5D79";
    private string _tilesSelectionBackground = "#C0D9F1E1";
    private string _tilesResizeRectBackground = "#FD1589";

    public TilesEditorViewModel(
        IExternalApp externalApp, 
        IMainViewModelCallback mainViewModelCallback,
        IIconLoader iconLoader) : base(externalApp, mainViewModelCallback)
    {
        IconLoader = iconLoader;
        IsCanvasSelected = true;

        _cancellationTokenSource = new CancellationTokenSource();

        // Both helper tiles start at cell (0,0) with zero size, no items and no icon, and take the
        // cell metrics current at construction. With the initial 1x1 canvas and 5x3 grid,
        // keep-aspect mode gives min(0.2, 0.333) → 0, raised to 1, so CellWidth=CellHeight=1,
        // OffsetX=(1-5)/2=-2 and OffsetY=(1-3)/2=-1. RefreshTiles replaces these values once the
        // canvas size is set.
        _selectionTile = new TileViewItem(
            string.Empty,
            new ObservableCollection<ControlPanelItemBase>(),
            MeasurementUnitType.Auto,
            string.Empty,
            iconLoader,
            new GenericViewItemCustomData(),
            0,
            0,
            0,
            0,
            CellWidth,
            CellHeight,
            OffsetX,
            OffsetY,
            false);

        _dragGhostTile = new TileViewItem(
            string.Empty,
            new ObservableCollection<ControlPanelItemBase>(),
            MeasurementUnitType.Auto,
            string.Empty,
            iconLoader,
            new GenericViewItemCustomData(),
            0,
            0,
            0,
            0,
            CellWidth,
            CellHeight,
            OffsetX,
            OffsetY,
            false);

        // Icons are loaded by key through the injected loader and converted once into Avalonia
        // images for binding.
        RemoveTileIcon = ImageHelper.ConvertToAvaloniaImage(IconLoader.LoadIcon("_42"));
        AddTileIcon = ImageHelper.ConvertToAvaloniaImage(IconLoader.LoadIcon("_41"));
    }

    public override void Dispose()
    {
        base.Dispose();
        _cancellationTokenSource.Cancel();
    }

    /// <summary>
    /// Reports only the primary SelectedTile; other tiles marked IsSelected during multi-selection
    /// do not count.
    /// </summary>
    public override bool HasSelectedViewItem =>
        SelectedTile != null;

    public IIconLoader IconLoader { get; }

    /// <summary>
    /// The setter only raises change notification and does not refresh tile metrics. Callers that
    /// change the grid size, such as ChangeGridWidth and InitializeFromItems, call RefreshTiles
    /// themselves.
    /// </summary>
    public int GridWidth
    {
        get => _gridWidth;
        set => this.RaiseAndSetIfChanged(ref _gridWidth, value);
    }

    public int GridHeight
    {
        get => _gridHeight;
        set => this.RaiseAndSetIfChanged(ref _gridHeight, value);
    }

    public double CanvasWidth
    {
        get => _canvasWidth;
        // Changes smaller than 1e-08 count as equal and skip the refresh. No property-changed
        // event is raised; the new size reaches the view only through RefreshTiles pushing new
        // cell metrics into the tiles.
        set
        {
            if (Math.Abs(_canvasWidth - value) < 1e-08)
                return;

            _canvasWidth = value;
            RefreshTiles();
        }
    }

    public double CanvasHeight
    {
        get => _canvasHeight;
        // Same rule as CanvasWidth, applied to the vertical size.
        set
        {
            if (Math.Abs(_canvasHeight - value) < 1e-08)
                return;

            _canvasHeight = value;
            RefreshTiles();
        }
    }

    public ControlPanel.Common.ViewItems.TileViewItem SelectionTile
    {
        get => _selectionTile;
        set => this.RaiseAndSetIfChanged(ref _selectionTile, value);
    }

    public bool IsSelectionVisible
    {
        get => _isSelectionVisible;
        set => this.RaiseAndSetIfChanged(ref _isSelectionVisible, value);
    }

    public ControlPanel.Common.ViewItems.TileViewItem DragGhostTile
    {
        get => _dragGhostTile;
        set => this.RaiseAndSetIfChanged(ref _dragGhostTile, value);
    }

    public bool IsDragGhostVisible
    {
        get => _isDragGhostVisible;
        set => this.RaiseAndSetIfChanged(ref _isDragGhostVisible, value);
    }

    public bool IsDragGhostPlacementValid
    {
        get => _isDragGhostPlacementValid;
        // Besides its own notification, it raises DragGhostBorder and DragGhostBackground, because
        // those read-only properties derive from this flag and bindings would not refresh
        // otherwise.
        set
        {
            if (_isDragGhostPlacementValid == value)
                return;

            this.RaiseAndSetIfChanged(ref _isDragGhostPlacementValid, value);
            this.RaisePropertyChanged(nameof(DragGhostBorder));
            this.RaisePropertyChanged(nameof(DragGhostBackground));
        }
    }

    public string DragGhostBorder =>
        IsDragGhostPlacementValid
            ? DragGhostValidBorder
            : DragGhostInvalidBorder;

    public string DragGhostBackground =>
        IsDragGhostPlacementValid
            ? DragGhostValidBackground
            : DragGhostInvalidBackground;

    public bool ShouldKeepAspectRatio
    {
        get => _shouldKeepAspectRatio;
        // Toggling changes CellWidth/CellHeight, so the tiles need new metrics right away.
        set
        {
            if (_shouldKeepAspectRatio == value)
                return;

            this.RaiseAndSetIfChanged(ref _shouldKeepAspectRatio, value);

            RefreshTiles();
        }
    }

    /// <summary>
    /// When the aspect ratio is kept, both dimensions use the smaller per-cell size, truncated and
    /// at least 1, so cells are square. Example: a 600x300 canvas and a 5x3 grid give 120 and 100,
    /// so both are 100. Without keeping the ratio, CellWidth is 120 and CellHeight is 100, with no
    /// lower bound of 1.
    /// </summary>
    public int CellWidth =>
        !ShouldKeepAspectRatio
            ? (int)(CanvasWidth / GridWidth)
            : Math.Max((int)Math.Min(CanvasWidth / GridWidth, CanvasHeight / GridHeight), 1);

    /// <summary>
    /// Mirrors CellWidth; in keep-aspect mode the two return the same value.
    /// </summary>
    public int CellHeight =>
        !ShouldKeepAspectRatio
            ? (int)(CanvasHeight / GridHeight)
            : Math.Max((int)Math.Min(CanvasWidth / GridWidth, CanvasHeight / GridHeight), 1);

    /// <summary>
    /// Centers the grid by splitting the leftover pixels in half. In the 600x300 square-cell
    /// example, OffsetX is (600 - 5*100)/2 = 50 and OffsetY is (300 - 3*100)/2 = 0. It is negative
    /// when the grid is larger than the canvas, as with the 1-pixel minimum cell.
    /// </summary>
    public int OffsetX => 
        (int)((CanvasWidth - GridWidth * CellWidth) / 2.0);

    public int OffsetY => 
        (int)((CanvasHeight - GridHeight * CellHeight) / 2.0);

    public bool IsCanvasSelected
    {
        get => _isCanvasSelected;
        set => this.RaiseAndSetIfChanged(ref _isCanvasSelected, value);
    }

    public bool IsTilesChanged
    {
        // Reading true clears the flag, so only the first reader after a change sees it. A second
        // read returns false until the next edit sets it again.
        get
        {
            if (_isTilesChanged)
            {
                _isTilesChanged = false; // Make this getter performs as an event
                return true;
            }

            return false;
        }

        private set => _isTilesChanged = value;
    }

    public ControlPanel.Common.ViewItems.TileViewItem? SelectedTile
    {
        get => _selectedTile;
        set
        {
            // Clears IsSelected on every tile except the current primary, so any assignment also
            // drops a multi-selection. Code that wants to keep other tiles marked must mark them
            // again afterwards, as SwitchToAnotherSelectedTile and AddTileCore do. This runs even
            // when the value is unchanged.
            foreach (var tile in ViewItems.OfType<TileViewItem>())
            {
                if (tile != _selectedTile)
                    tile.IsSelected = false;
            }

            // Assigning the same tile stops here, after the clearing loop above has left only that
            // tile marked.
            if (_selectedTile == value)
                return;

            // The old primary loses both its selected mark and its resize handles before the swap.
            if (_selectedTile != null)
            {
                _selectedTile.IsSelected = false;
                _selectedTile.CanResize = false;
            }

            this.RaiseAndSetIfChanged(ref _selectedTile, value);
            this.RaisePropertyChanged(nameof(HasSelectedViewItem));

            if (_selectedTile != null)
            {
                _selectedTile.IsSelected = true;
                _selectedTile.CanResize = true;
            }

            // Raised after the new tile is marked, with null when the selection was cleared.
            _mainViewModelCallback.OnSelectedTileChanged(SelectedTile);
        }
    }

    /// <summary>
    /// Margins derived from TileViewItem's border half-thickness and resize-handle half-size; the
    /// drag ghost's border is twice the normal border thickness.
    /// </summary>
    public static readonly Thickness TilesGridOffset = new(TileViewItem.BorderHalfThicknessSize);
    public static readonly Thickness TilesOffset = new(TileViewItem.ResizeRectHalfSize);
    public static readonly Thickness DragGhostBorderThickness = new(TileViewItem.BorderThicknessSize * 2);

    public string TileBorder
    {
        get => _tileBorder;
        set => this.RaiseAndSetIfChanged(ref _tileBorder, value);
    }

    public string TilesSelectionBackground
    {
        get => _tilesSelectionBackground;
        set => this.RaiseAndSetIfChanged(ref _tilesSelectionBackground, value);
    }

    public string TilesSelectionBorder
    {
        get => _tilesSelectionBorder;
        set => this.RaiseAndSetIfChanged(ref _tilesSelectionBorder, value);
    }

    public string TilesResizeRectBackground
    {
        get => _tilesResizeRectBackground;
        set => this.RaiseAndSetIfChanged(ref _tilesResizeRectBackground, value);
    }

    public IImage RemoveTileIcon { get; }

    public IImage AddTileIcon { get; }

    /// <summary>
    /// Reconciles the tiles with an outside list in three passes. Tiles that equal an incoming item
    /// take its icon, title, custom data and validity flags. Tiles with no match are removed.
    /// Incoming items with no tile become new 1x1 tiles. Matching uses Equals, and kept tiles keep
    /// their positions and sizes.
    /// </summary>
    public void InitializeFromItems(IReadOnlyList<ViewItemBase> listViewItems)
    {
        var tilesToRemove = new List<ViewItemBase>();

        foreach (var tile in ViewItems)
        {
            var exists = false;

            foreach (var listViewItem in listViewItems)
            {
                if (tile.Equals(listViewItem))
                {
                    tile.Icon = listViewItem.Icon;
                    tile.Title = listViewItem.Title;
                    tile.CustomData = listViewItem.CustomData;

                    tile.IsItemInvalid = listViewItem.IsItemInvalid;
                    tile.IsCustomDataInvalid = listViewItem.IsCustomDataInvalid;

                    exists = true;

                    break;
                }
            }

            if (!exists)
                tilesToRemove.Add(tile);
        }

        // The collected tiles are removed in one call while holding the collection's lock, after
        // the scan has finished enumerating it.
        lock (ViewItems)
        {
            ViewItems.Remove(tilesToRemove);
        }

        // Add new items in the grid tiles if it is possible

        var usedTilesArea = 0;

        // Free cells are estimated as the total grid area minus the summed areas of the remaining
        // tiles.
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            usedTilesArea += tile.TileWidth * tile.TileHeight;
        }

        var viewItemsToAdd = new List<ViewItemBase>();

        // An item is new when no remaining tile equals it.
        foreach (var listViewItem in listViewItems)
        {
            var exists = false;

            foreach (var tile in ViewItems)
            {
                if (tile.Equals(listViewItem))
                {
                    exists = true;
                    break;
                }
            }

            if (!exists)
                viewItemsToAdd.Add(listViewItem);
        }

        var gridWidth = GridWidth;
        var gridHeight = GridHeight;

        var totalGridArea = gridWidth * gridHeight;

        var iteration = 0;

        // Grows the grid until there are as many free cells as new items. Growth alternates
        // between width and height, each capped at 20; when one side reaches 20 the other grows
        // instead, and the loop ends when both are capped. Example: a 5x3 grid with 12 cells used
        // and 5 new items has 3 free cells; the first pass widens it to 6x3, giving 18-12=6 free,
        // and the loop stops.
        while (totalGridArea - usedTilesArea < viewItemsToAdd.Count)
        {
            if (iteration++ % 2 == 0)
            {
                if (gridWidth < 20)
                {
                    gridWidth++;
                }
                else
                {
                    if (gridHeight >= 20)
                        break;

                    gridHeight++;
                }
            }
            else
            {
                if (gridHeight < 20)
                {
                    gridHeight++;
                }
                else
                {
                    if (gridWidth >= 20)
                        break;

                    gridWidth++;
                }
            }

            if (gridWidth > 20 && gridHeight > 20)
                break;

            totalGridArea = gridWidth * gridHeight; // Actualize totalGridArea, because gridWidth or gridHeight was increased
        }

        // Only a real size change refreshes tile metrics and reports the new grid size to the main
        // view model.
        if (GridWidth != gridWidth || GridHeight != gridHeight)
        {
            GridWidth = gridWidth;
            GridHeight = gridHeight;

            RefreshTiles();

            _mainViewModelCallback.OnGridSizeChanged(GridWidth, GridHeight);
        }

        // Add items...

        if (viewItemsToAdd.Count > 0)
        {
            // The cell cursor starts at the top-left and only moves forward, row by row. New tiles
            // are not in ViewItems until the end, so the free-cell check cannot see them;
            // advancing the cursor after each placement keeps two new tiles out of one cell. Items
            // left over when no free cell remains are not added.
            var cellX = 0;
            var cellY = 0;
            var newTiles = new List<TileViewItem>();

            foreach (var viewItemToAdd in viewItemsToAdd)
            {
                if (!FindTilesGridFreeCell(ref cellX, ref cellY))
                    break;

                var newTile = new TileViewItem(
                    viewItemToAdd.Title,
                    viewItemToAdd.Items,
                    viewItemToAdd.MeasurementUnit,
                    viewItemToAdd.Icon,
                    viewItemToAdd.IconLoader,
                    viewItemToAdd.CustomData,
                    cellX,
                    cellY,
                    1,
                    1,
                    CellWidth,
                    CellHeight,
                    OffsetX,
                    OffsetY,
                    false)
                {
                    ItemTitle = viewItemToAdd.ItemTitle,
                    IsItemInvalid = viewItemToAdd.IsItemInvalid,
                    IsCustomDataInvalid = viewItemToAdd.IsCustomDataInvalid
                };

                newTiles.Add(newTile);

                if (!GetNextTilesGridCell(ref cellX, ref cellY))
                    break;
            }

            // Colors are applied before the tiles join the collection.
            ApplyViewItemsColors(newTiles);

            lock (ViewItems)
            {
                ViewItems.Add(newTiles);
            }
        }
    }

    /// <summary>
    /// Replaces the whole tile set with the given items as they are, without growing the grid or
    /// placing tiles; their colors are applied first.
    /// </summary>
    public void Initialize(IReadOnlyList<ViewItemBase> tiles)
    {
        ApplyViewItemsColors(tiles);

        lock (ViewItems)
        {
            ViewItems.Clear();
            ViewItems.Add(tiles);
        }
    }

    public void AddGenericTile(object? param) =>
        AddTile(ViewItemType.Generic);

    /// <summary>
    /// DependsOn makes Avalonia query this can-execute method again whenever IsSelectionVisible
    /// changes, so the add commands are enabled only while a cell selection is shown.
    /// </summary>
    [DependsOn(nameof(IsSelectionVisible))]
    public bool CanAddGenericTile(object? param) =>
        IsSelectionVisible;

    public void AddProgressBarTile(object? param) =>
        AddTile(ViewItemType.ProgressBar);

    public void AddGaugeTile(object? param) =>
        AddTile(ViewItemType.Gauge);

    [DependsOn(nameof(IsSelectionVisible))]
    public bool CanAddProgressBarTile(object? param) =>
        IsSelectionVisible;

    /// <summary>
    /// Removes every tile marked IsSelected, not only the primary one.
    /// </summary>
    public void RemoveTile(object? param) =>
        RemoveSelectedTiles();

    /// <summary>
    /// Queried again whenever SelectedTile changes.
    /// </summary>
    [DependsOn(nameof(SelectedTile))]
    public bool CanRemoveTile(object? param) =>
        SelectedTile != null;

    public void ToggleViewMode(object? param) =>
        _mainViewModelCallback.CurrentMode = ControlPanelModeType.ListMode;

    public bool CanToggleViewMode(object? param) =>
        true;

    /// <summary>
    /// Does nothing unless a cell selection is shown; otherwise it clears the tile selection, which
    /// also clears every multi-selected mark.
    /// </summary>
    public void InitializeTileAdding()
    {
        if (!IsSelectionVisible)
            return;

        SelectedTile = null;
    }

    /// <summary>
    /// Tiles that start at or beyond the new width are removed, and only they trigger a
    /// confirmation. Tiles that straddle the new edge are rebuilt narrower, so the shrink needs no
    /// question. On refusal nothing changes and false is returned.
    /// </summary>
    public bool ChangeGridWidth(int newGridWidth)
    {
        // The selection is tracked separately so it can follow a rebuilt tile or be cleared, and
        // it is only applied after the user agrees.
        var newSelectedTile = SelectedTile;
        var tilesToRemove = new List<TileViewItem>();
        var tilesToAdd = new List<TileViewItem>();
        var removing = false;

        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            // Bounds are compared against cell counts here. With a new width of 4, a tile at X=4
            // is removed, while a tile at X=2 with width 3 (Right=5) is replaced by a copy of
            // width 4-2=2.
            if (tile.Bounds.Left >= newGridWidth)
            {
                tilesToRemove.Add(tile);

                if (SelectedTile == tile)
                    newSelectedTile = null;

                removing = true;
            }
            else if (tile.Bounds.Right > newGridWidth)
            {
                tilesToRemove.Add(tile);

                // The copy keeps every other property, including items and custom data, and uses
                // the old tile's cell metrics until RefreshTiles runs below.
                var newTile = new TileViewItem(
                    tile.Title,
                    tile.Items,
                    tile.MeasurementUnit,
                    tile.Icon,
                    tile.IconLoader,
                    tile.CustomData,
                    tile.X,
                    tile.Y,
                    newGridWidth - tile.X,
                    tile.TileHeight,
                    tile.CellWidth,
                    tile.CellHeight,
                    tile.OffsetX,
                    tile.OffsetY,
                    false)
                {
                    ItemTitle = tile.ItemTitle,
                    IsItemInvalid = tile.IsItemInvalid,
                    IsCustomDataInvalid = tile.IsCustomDataInvalid
                };

                tilesToAdd.Add(newTile);

                if (SelectedTile == tile)
                    newSelectedTile = newTile;
            }
        }

        // Without an external app no question is asked, and the removal goes ahead.
        if (removing && _externalApp != null)
        {
            if (!_externalApp.ShowConfirmation(
                Resources.STR_TilesEditorViewModel_GridSizeChange_Question,
                Resources.STR_TilesEditorViewModel_GridSizeChange_Info,
                Resources.STR_TilesEditorViewModel_GridSizeChange_Caption,
                MessageBoxIcon.Question,
                RemoveItemsQuestionId,
                _cancellationTokenSource.Token))
            {
                return false;
            }
        }

        // Assigned only when it differs, because any assignment runs the setter's loop that clears
        // the other tiles' selection marks.
        if (newSelectedTile != SelectedTile)
            SelectedTile = newSelectedTile;

        // Set before RefreshTiles so the recomputed cell metrics use the new width.
        GridWidth = newGridWidth;

        ApplyViewItemsColors(tilesToAdd);

        // Old tiles are removed and their replacements added within one lock hold.
        lock (ViewItems)
        {
            foreach (var tile in tilesToRemove)
            {
                ViewItems.Remove(tile);
            }

            foreach (var tile in tilesToAdd)
            {
                ViewItems.Add(tile);
            }               
        }

        IsTilesChanged = true;

        _mainViewModelCallback.OnTilesViewItemsChanged();

        RefreshTiles();

        // Hides the cell selection, which could reach past the new edge.
        IsSelectionVisible = false;

        return true;
    }

    /// <summary>
    /// Same steps as ChangeGridWidth, applied to rows. Tiles whose Top is at or past the new height
    /// are removed after confirmation, and tiles whose Bottom crosses it are rebuilt with height
    /// newGridHeight - Y. Example: with a new height of 2, a tile at Y=1 with height 2 becomes
    /// height 1.
    /// </summary>
    public bool ChangeGridHeight(int newGridHeight)
    {
        var newSelectedTile = SelectedTile;
        var tilesToRemove = new List<TileViewItem>();
        var tilesToAdd = new List<TileViewItem>();
        var removing = false;

        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.Bounds.Top >= newGridHeight)
            {
                tilesToRemove.Add(tile);

                if (SelectedTile == tile)
                    newSelectedTile = null;

                removing = true;
            }
            else if (tile.Bounds.Bottom > newGridHeight)
            {
                tilesToRemove.Add(tile);

                var newTile = new TileViewItem(
                    tile.Title,
                    tile.Items,
                    tile.MeasurementUnit,
                    tile.Icon,
                    tile.IconLoader,
                    tile.CustomData,
                    tile.X,
                    tile.Y,
                    tile.TileWidth,
                    newGridHeight - tile.Y,
                    tile.CellWidth,
                    tile.CellHeight,
                    tile.OffsetX,
                    tile.OffsetY,
                    false)
                {
                    ItemTitle = tile.ItemTitle,
                    IsItemInvalid = tile.IsItemInvalid,
                    IsCustomDataInvalid = tile.IsCustomDataInvalid
                };

                tilesToAdd.Add(newTile);

                if (SelectedTile == tile)
                    newSelectedTile = newTile;
            }
        }

        if (removing && _externalApp != null)
        {
            if (!_externalApp.ShowConfirmation(
                Resources.STR_TilesEditorViewModel_GridSizeChange_Question,
                Resources.STR_TilesEditorViewModel_GridSizeChange_Info,
                Resources.STR_TilesEditorViewModel_GridSizeChange_Caption,
                MessageBoxIcon.Question,
                RemoveItemsQuestionId,
                _cancellationTokenSource.Token))
            {
                return false;
            }
        }

        if (newSelectedTile != SelectedTile)
            SelectedTile = newSelectedTile;

        GridHeight = newGridHeight;

        ApplyViewItemsColors(tilesToAdd);

        lock (ViewItems)
        {
            foreach (var tile in tilesToRemove)
            {
                ViewItems.Remove(tile);
            }

            foreach (var tile in tilesToAdd)
            {
                ViewItems.Add(tile);
            }
        }

        IsTilesChanged = true;

        _mainViewModelCallback.OnTilesViewItemsChanged();

        RefreshTiles();

        IsSelectionVisible = false;

        return true;
    }

    /// <summary>
    /// Sets the cell-selection block from two corner cells given in any order. The corners are
    /// swapped so start is the top-left, clamped into the grid, and turned into an inclusive
    /// rectangle. Corners (3,2) and (1,1) give X=1, Y=1, width 3, height 2.
    /// </summary>
    public void UpdateSelectionTile(int startTileX, int startTileY, int endTileX, int endTileY)
    {
        if (startTileX > endTileX)
            (startTileX, endTileX) = (endTileX, startTileX);

        if (startTileY > endTileY)
            (startTileY, endTileY) = (endTileY, startTileY);

        if (startTileX < 0)
            startTileX = 0;

        if (startTileY < 0)
            startTileY = 0;

        if (endTileX >= GridWidth)
            endTileX = GridWidth - 1;

        if (endTileY >= GridHeight)
            endTileY = GridHeight - 1;

        var rect = new Rect(
            new Point(startTileX, startTileY),
            new Point(endTileX + 1, endTileY + 1));

        // The first update shows the selection wherever it lands, even over tiles.
        if (!IsSelectionVisible)
        {
            SelectionTile.UpdatePosition((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            IsSelectionVisible = true;
            return;
        }

        // Later updates must avoid tiles. The full new rectangle is tried first, then the new
        // horizontal span with the old rows, then the old columns with the new vertical span. If
        // all three overlap a tile the selection stays as it was, which lets it slide along one
        // axis while blocked on the other.
        if (!CheckRectIntersectionWithTiles(rect))
        {
            SelectionTile.UpdatePosition((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            return;
        }

        var oldRect = new Rect(SelectionTile.X, SelectionTile.Y, SelectionTile.TileWidth, SelectionTile.TileHeight);
        rect = new Rect(new Point(startTileX, oldRect.Top), new Point(endTileX + 1, oldRect.Bottom));

        if (!CheckRectIntersectionWithTiles(rect))
        {
            SelectionTile.UpdatePosition((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            return;
        }

        rect = new Rect(new Point(oldRect.Left, startTileY), new Point(oldRect.Right, endTileY + 1));

        if (!CheckRectIntersectionWithTiles(rect))
        {
            SelectionTile.UpdatePosition((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            return;
        }
    }

    /// <summary>
    /// Hit-tests the cell against every tile using half-open bounds. Without multi-select, a hit
    /// makes that tile the only selection and a miss clears the selection. With multi-select, the
    /// first hit becomes the primary tile; later hits toggle the tile's IsSelected directly,
    /// bypassing the setter so other marks stay.
    /// </summary>
    public bool SelectTile(int x, int y, bool isMultipleSelect)
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.Bounds.Left <= x && x < tile.Bounds.Right &&
                tile.Bounds.Top <= y && y < tile.Bounds.Bottom)
            {
                if (isMultipleSelect)
                {
                    if (SelectedTile == null)
                    {
                        SelectedTile = tile;
                    }
                    else
                    {
                        tile.IsSelected = !tile.IsSelected;

                        // If the primary tile was just toggled off, another marked tile takes over
                        // as primary.
                        if (tile == SelectedTile && !tile.IsSelected)
                            SwitchToAnotherSelectedTile();
                    }
                    
                    return true;
                }

                SelectedTile = tile;

                return true;
            }
        }

        // A miss returns false when not multi-selecting; when multi-selecting, the result tells
        // whether a primary tile still exists.
        if (!isMultipleSelect)
            SelectedTile = null;
        else
            return SelectedTile != null;

        return false;
    }

    /// <summary>
    /// Returns false when nothing is selected; otherwise SetTilePosition validates the rectangle
    /// and may swap with a tile of identical size.
    /// </summary>
    public bool SetSelectedTilePosition(int x, int y, int w, int h)
    {
        if (SelectedTile == null)
            return false;

        return SetTilePosition(SelectedTile, x, y, w, h);
    }

    public bool SetSelectedTileX(int x)
    {
        if (SelectedTile == null)
            return false;

        return SetTilePosition(
            SelectedTile,
            x,
            SelectedTile.Y,
            SelectedTile.TileWidth,
            SelectedTile.TileHeight);
    }

    public bool SetSelectedTileY(int y)
    {
        if (SelectedTile == null)
            return false;

        return SetTilePosition(
            SelectedTile,
            SelectedTile.X,
            y,
            SelectedTile.TileWidth,
            SelectedTile.TileHeight);
    }

    /// <summary>
    /// Places the ghost over the selected tile with the tile's size, but keeps it hidden until the
    /// first DragSelectedTile call. Without a selection the drag flag is cleared, so later drag
    /// calls are ignored.
    /// </summary>
    public void BeginSelectedTileDrag()
    {
        if (SelectedTile == null)
        {
            _isSelectedTileDragging = false;
            return;
        }

        _isSelectedTileDragging = true;
        DragGhostTile.UpdatePosition(
            SelectedTile.X,
            SelectedTile.Y,
            SelectedTile.TileWidth,
            SelectedTile.TileHeight);
        IsDragGhostPlacementValid = true;
        IsDragGhostVisible = false;
    }

    public void DragSelectedTile(int x, int y)
    {
        if (SelectedTile == null || !_isSelectedTileDragging)
            return;

        // Clamps so the whole tile fits: with GridWidth 5 and a tile 2 wide, x=4 becomes 3 and
        // x=-1 becomes 0.
        x = Math.Max(0, Math.Min(x, GridWidth - SelectedTile.TileWidth));
        y = Math.Max(0, Math.Min(y, GridHeight - SelectedTile.TileHeight));

        DragGhostTile.UpdatePosition(
            x,
            y,
            SelectedTile.TileWidth,
            SelectedTile.TileHeight);
        // Validity is recomputed on every move; the planned moves are discarded here and worked
        // out again on drop.
        IsDragGhostPlacementValid = TryResolveSelectedTileDrop(x, y, out _);
        IsDragGhostVisible = true;
    }

    /// <summary>
    /// The drop target is the ghost's last position, not a new pointer position. Dropping on the
    /// original cell, or on a spot that no longer resolves, leaves every tile in place and returns
    /// false.
    /// </summary>
    public bool EndSelectedTileDrag()
    {
        if (SelectedTile == null || !_isSelectedTileDragging)
            return false;

        _isSelectedTileDragging = false;
        IsDragGhostVisible = false;

        var tile = SelectedTile;
        var targetX = DragGhostTile.X;
        var targetY = DragGhostTile.Y;

        if (targetX == tile.X && targetY == tile.Y)
            return false;

        if (!TryResolveSelectedTileDrop(targetX, targetY, out var moves))
            return false;

        // Displaced tiles move to their planned cells first, then the dragged tile takes the
        // target.
        foreach (var (otherTile, moveX, moveY) in moves)
        {
            otherTile.UpdatePosition(moveX, moveY, otherTile.TileWidth, otherTile.TileHeight);
        }

        tile.UpdatePosition(targetX, targetY, tile.TileWidth, tile.TileHeight);

        _mainViewModelCallback.OnDataChanged();
        _mainViewModelCallback.OnSelectedTileChanged(SelectedTile);

        IsTilesChanged = true;
        return true;
    }

    /// <summary>
    /// Leaves every tile where it was; only the drag flag and the ghost's visibility are reset.
    /// </summary>
    public void CancelSelectedTileDrag()
    {
        _isSelectedTileDragging = false;
        IsDragGhostVisible = false;
    }

    /// <summary>
    /// Moves the primary tile toward column value and returns the column it ends on, or its current
    /// X when no valid column exists. The direction comes from comparing value with the current X,
    /// and on a collision the search keeps stepping that way. A collision with a tile of the same
    /// size and row at the candidate column is resolved by swapping the two. Example: a 1x1 tile at
    /// X=0 asked for X=1, where a 2x1 tile sits at X=1, tries 1, then 2 (still covered), then lands
    /// on 3 if free.
    /// </summary>
    public int MoveSelectedTileHorizontal(int value)
    {
        if (SelectedTile == null)
            return value;

        var moveRight = value > SelectedTile.X;
        var newX = value;

        while (true)
        {
            // Leaving the grid ends the search without moving, so a blocked move reports the
            // current column.
            if (newX < 0 || newX + SelectedTile.TileWidth > GridWidth)
                return SelectedTile.X;

            TileViewItem? collidingTile = null;

            foreach (var tile in ViewItems.OfType<TileViewItem>())
            {
                if (tile == SelectedTile)
                    continue;

                if (tile.Bounds.Left < newX + SelectedTile.TileWidth &&
                    tile.Bounds.Right > newX &&
                    tile.Bounds.Top < SelectedTile.Y + SelectedTile.TileHeight &&
                    tile.Bounds.Bottom > SelectedTile.Y)
                {
                    collidingTile = tile;
                    break;
                }
            }

            if (collidingTile == null)
            {
                SelectedTile.UpdatePosition(newX, SelectedTile.Y, SelectedTile.TileWidth, SelectedTile.TileHeight);
                IsTilesChanged = true;
                return newX;
            }

            if (collidingTile.X == newX &&
                collidingTile.Y == SelectedTile.Y &&
                collidingTile.TileWidth == SelectedTile.TileWidth &&
                collidingTile.TileHeight == SelectedTile.TileHeight)
            {
                collidingTile.UpdatePosition(SelectedTile.X, SelectedTile.Y, SelectedTile.TileWidth, SelectedTile.TileHeight);
                SelectedTile.UpdatePosition(newX, SelectedTile.Y, SelectedTile.TileWidth, SelectedTile.TileHeight);
                IsTilesChanged = true;
                return newX;
            }

            newX += moveRight ? 1 : -1;
        }
    }

    /// <summary>
    /// Same search as MoveSelectedTileHorizontal, along rows. The direction comes from comparing
    /// value with Y; the search steps past blocking tiles, swaps with an identically sized tile in
    /// the same column, and returns the current Y when it reaches the grid edge.
    /// </summary>
    public int MoveSelectedTileVertical(int value)
    {
        if (SelectedTile == null)
            return value;

        var moveDown = value > SelectedTile.Y;
        var newY = value;

        while (true)
        {
            if (newY < 0 || newY + SelectedTile.TileHeight > GridHeight)
                return SelectedTile.Y;

            TileViewItem? collidingTile = null;

            foreach (var tile in ViewItems.OfType<TileViewItem>())
            {
                if (tile == SelectedTile)
                    continue;

                if (tile.Bounds.Left < SelectedTile.X + SelectedTile.TileWidth &&
                    tile.Bounds.Right > SelectedTile.X &&
                    tile.Bounds.Top < newY + SelectedTile.TileHeight &&
                    tile.Bounds.Bottom > newY)
                {
                    collidingTile = tile;
                    break;
                }
            }

            if (collidingTile == null)
            {
                SelectedTile.UpdatePosition(SelectedTile.X, newY, SelectedTile.TileWidth, SelectedTile.TileHeight);
                IsTilesChanged = true;
                return newY;
            }

            if (collidingTile.X == SelectedTile.X &&
                collidingTile.Y == newY &&
                collidingTile.TileWidth == SelectedTile.TileWidth &&
                collidingTile.TileHeight == SelectedTile.TileHeight)
            {
                collidingTile.UpdatePosition(SelectedTile.X, SelectedTile.Y, SelectedTile.TileWidth, SelectedTile.TileHeight);
                SelectedTile.UpdatePosition(SelectedTile.X, newY, SelectedTile.TileWidth, SelectedTile.TileHeight);
                IsTilesChanged = true;
                return newY;
            }

            newY += moveDown ? 1 : -1;
        }
    }

    /// <summary>
    /// Selects the tile that is the given item itself; any other argument, including null, clears
    /// the selection.
    /// </summary>
    public override void SetSelectedViewItem(ViewItemBase? selectedViewItem)
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile == selectedViewItem)
            {
                SelectedTile = tile;
                return;
            }
        }

        SelectedTile = null;
    }

    public override void RemoveSelectedViewItems() => RemoveSelectedTiles();

    /// <summary>
    /// Snapshots the primary tile into settings that AddViewItemFromSettings can read back: grid
    /// position and size, title, icon, item ids, measurement unit and custom settings.
    /// </summary>
    public override ViewItemSettingsBase? GetSelectedViewItemSetting()
    {
        var selectedTile = SelectedTile;
        if (selectedTile == null)
            return null;

        return new TilesModeViewItemSettings()
        {
            X = selectedTile.X,
            Y = selectedTile.Y,
            TileWidth = selectedTile.TileWidth,
            TileHeight = selectedTile.TileHeight,

            Title = selectedTile.Title,
            Icon = selectedTile.Icon,

            Items = selectedTile.Items.Select(i => i.ItemId).ToArray(),
            MeasurementUnit = selectedTile.MeasurementUnit,
            CustomSettings = ControlPanelItemHelper.BuildViewItemCustomSettings(selectedTile)
        };
    }

    /// <summary>
    /// Places a new tile built from pasted settings in the first free region of its size (1x1 for
    /// settings copied from a list entry) and selects it. Nothing is pasted when no region of that
    /// size is free or the host knows none of its items.
    /// </summary>
    public override async void AddViewItemFromSettings(ViewItemSettingsBase settings)
    {
        // Settings from another mode carry no tile size, so they are placed as 1x1.
        var (tileWidth, tileHeight) = settings is TilesModeViewItemSettings tileSettings
            ? (tileSettings.TileWidth, tileSettings.TileHeight)
            : (1, 1);

        var items = await CreateItemsAsync(settings.Items);
        // The free region is searched after the awaited item creation, so it reflects the grid at
        // that moment.
        if (items.Count == 0 || !TryFindFreeTilesRegion(tileWidth, tileHeight, out var cellX, out var cellY))
            return;

        var tile = new TileViewItem(
            settings.Title,
            items,
            settings.MeasurementUnit,
            settings.Icon,
            IconLoader,
            ViewItemCustomDataBase.CreateCustomData(settings.CustomSettings, new EditorViewItemCustomDataFactory(IconLoader, _externalApp)),
            cellX,
            cellY,
            tileWidth,
            tileHeight,
            CellWidth,
            CellHeight,
            OffsetX,
            OffsetY,
            false)
        {
            // items has at least one entry here, because empty results return above; the first
            // item's title labels the tile.
            ItemTitle = items[0].Title
        };
        ApplyViewItemColors(tile);

        lock (ViewItems)
        {
            ViewItems.Add(tile);
        }

        IsTilesChanged = true;
        _mainViewModelCallback.OnTilesViewItemsChanged();

        IsSelectionVisible = false;
        // Assigning SelectedTile clears other marks and gives the pasted tile resize handles.
        SelectedTile = tile;

        RequestItemsValuesUpdate();
    }

    protected override ControlPanelModeType EditorMode => ControlPanelModeType.TilesMode;

    /// <summary>
    /// Scans row by row from the top-left and returns the first position where a width x height
    /// block fits inside the grid with every cell free in ViewItems; on failure both outputs are 0.
    /// </summary>
    private bool TryFindFreeTilesRegion(int width, int height, out int cellX, out int cellY)
    {
        for (var y = 0; y + height <= GridHeight; y++)
        {
            for (var x = 0; x + width <= GridWidth; x++)
            {
                if (IsTilesRegionFree(x, y, width, height))
                {
                    cellX = x;
                    cellY = y;
                    return true;
                }
            }
        }

        cellX = 0;
        cellY = 0;
        return false;
    }

    /// <summary>
    /// Checks each cell of the block against all tiles, so the cost grows with block area times
    /// tile count.
    /// </summary>
    private bool IsTilesRegionFree(int cellX, int cellY, int width, int height)
    {
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                if (!IsTilesGridCellFree(cellX + x, cellY + y))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Copies display data into the first tile that equals the given item; position and size are
    /// left alone and no change flag is set.
    /// </summary>
    public void UpdateItemData(ViewItemBase viewItem)
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.Equals(viewItem))
            {
                tile.Title = viewItem.Title;
                tile.Icon = viewItem.Icon;
                tile.CustomData = viewItem.CustomData;
                tile.IsItemInvalid = viewItem.IsItemInvalid;
                tile.IsCustomDataInvalid = viewItem.IsCustomDataInvalid;
                break;
            }
        }
    }

    /// <summary>
    /// Returns true if any tile overlaps the rectangle. Edges are half-open, so touching is not
    /// overlap: a tile with Right=2 and a rectangle with Left=2 do not intersect.
    /// </summary>
    private bool CheckRectIntersectionWithTiles(Rect rect)
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.Bounds.Left >= rect.Right)
                continue;

            if (tile.Bounds.Right <= rect.Left)
                continue;

            if (tile.Bounds.Top >= rect.Bottom)
                continue;

            if (tile.Bounds.Bottom <= rect.Top)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Advances the cursor one cell in row-major order. On a 5x3 grid, (4,0) moves to (0,1), and
    /// (4,2) returns false with the cursor unchanged.
    /// </summary>
    private bool GetNextTilesGridCell(ref int cellX, ref int cellY)
    {
        if (cellX + 1 < GridWidth)
        {
            cellX++;
            return true;
        }

        if (cellY + 1 < GridHeight)
        {
            cellY++;
            cellX = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A cell is free when no tile's IsPointInside accepts it.
    /// </summary>
    private bool IsTilesGridCellFree(int cellX, int cellY)
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.IsPointInside(cellX, cellY))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Moves the cursor forward from where it is to the first free cell, without wrapping; returns
    /// false when it runs past the last cell.
    /// </summary>
    private bool FindTilesGridFreeCell(ref int cellX, ref int cellY)
    {
        while (!IsTilesGridCellFree(cellX, cellY))
        {
            if (!GetNextTilesGridCell(ref cellX, ref cellY))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Tiles store their own copies of cell metrics and offsets, so these must be pushed after any
    /// change to canvas size, grid size or aspect mode, including into both helper tiles.
    /// </summary>
    private void RefreshTiles()
    {
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            tile.CellWidth = CellWidth;
            tile.CellHeight = CellHeight;
            tile.OffsetX = OffsetX;
            tile.OffsetY = OffsetY;
        }

        SelectionTile.CellWidth = CellWidth;
        SelectionTile.CellHeight = CellHeight;
        SelectionTile.OffsetX = OffsetX;
        SelectionTile.OffsetY = OffsetY;

        DragGhostTile.CellWidth = CellWidth;
        DragGhostTile.CellHeight = CellHeight;
        DragGhostTile.OffsetX = OffsetX;
        DragGhostTile.OffsetY = OffsetY;
    }

    /// <summary>
    /// Acts only while a cell selection is shown. The work is posted to the UI thread at background
    /// priority, so the item picker opens after the current input is handled; AddTileCore checks
    /// the external app again when it runs.
    /// </summary>
    private void AddTile(ViewItemType viewItemType)
    {
        if (!IsSelectionVisible || _externalApp == null)
            return;

        Dispatcher.UIThread.Post(() =>
            AddTileCore(viewItemType),
            DispatcherPriority.Background);
    }

    private void AddTileCore(ViewItemType viewItemType)
    {
        var externalApp = _externalApp;
        if (externalApp == null)
            return;

        var newTiles = new List<TileViewItem>();

        // A single-cell selection opens the multi-item picker; a larger selection opens the
        // single-item picker, and the chosen item fills the selection. Progress bar and gauge
        // tiles limit both pickers to numeric items.
        if (SelectionTile.TileWidth == 1 && SelectionTile.TileHeight == 1)
        {
            var controlPanelItems = viewItemType == ViewItemType.ProgressBar || viewItemType == ViewItemType.Gauge
                ? externalApp.SelectControlPanelItems(ControlPanelItemHelper.NumericItemFilter)
                : externalApp.SelectControlPanelItems();

            // A null result adds nothing.
            if (controlPanelItems == null)
                return;

            // A single item fills the selected cell. Several items ignore the selection and go
            // into free cells from the top-left, one 1x1 tile each. The cursor advances after each
            // tile so new tiles, not yet in ViewItems, do not share a cell, and items past the
            // last free cell are not added.
            if (controlPanelItems.Length == 1)
            {
                var tile = CreateNewTile(viewItemType, controlPanelItems.First(), SelectionTile.X, SelectionTile.Y, SelectionTile.TileWidth, SelectionTile.TileHeight);
                newTiles.Add(tile);
            }
            else
            {
                var cellX = 0;
                var cellY = 0;

                foreach (var item in controlPanelItems)
                {
                    if (!FindTilesGridFreeCell(ref cellX, ref cellY))
                        break;

                    var tile = CreateNewTile(viewItemType, item, cellX, cellY, 1, 1);
                    newTiles.Add(tile);

                    if (!GetNextTilesGridCell(ref cellX, ref cellY))
                        break;
                }
            }
        }
        else
        {
            var controlPanelItem = viewItemType == ViewItemType.ProgressBar || viewItemType == ViewItemType.Gauge
                ? externalApp.SelectControlPanelItem(ControlPanelItemHelper.NumericItemFilter)
                : externalApp.SelectControlPanelItem();

            if (controlPanelItem == null)
                return;

            var newTile = CreateNewTile(viewItemType, controlPanelItem, SelectionTile.X, SelectionTile.Y, SelectionTile.TileWidth, SelectionTile.TileHeight);
            newTiles.Add(newTile);
        }

        // An empty picker result or a full grid leaves nothing to add.
        if (newTiles.Count == 0)
            return;

        ApplyViewItemsColors(newTiles);

        lock (ViewItems)
        {
            ViewItems.Add(newTiles);
        }

        IsTilesChanged = true;
        _mainViewModelCallback.OnTilesViewItemsChanged();

        IsSelectionVisible = false;
        // The first new tile becomes primary through the setter, which clears other marks; the
        // loop after it marks every new tile, so a multi-item add stays multi-selected.
        SelectedTile = newTiles.First();

        foreach (var tile in newTiles)
        {
            tile.IsSelected = true;
        }

        RequestItemsValuesUpdate();
    }

    /// <summary>
    /// A new tile always starts with automatic units and no icon; its custom data is built from the
    /// chosen view type.
    /// </summary>
    private TileViewItem CreateNewTile(ViewItemType viewItemType, ControlPanels.Managed.ControlPanelItem item, int tileX, int tileY, int tileW, int tileH)
    {
        var controlPanelItems = new ObservableCollection<ControlPanelItemBase>();
        var itemBase = ControlPanelItemHelper.CreateNewControlPanelItem(item);
        controlPanelItems.Add(itemBase);

        return new TileViewItem(
            item.Title,
            controlPanelItems,
            MeasurementUnitType.Auto,
            string.Empty,
            IconLoader,
            ControlPanelItemHelper.CreateViewItemCustomData(
                viewItemType,
                item,
                new EditorViewItemCustomDataFactory(IconLoader, _externalApp)),
            tileX,
            tileY,
            tileW,
            tileH,
            CellWidth,
            CellHeight,
            OffsetX,
            OffsetY,
            false)
        {
            ItemTitle = item.Title
        };
    }

    /// <summary>
    /// Picks a new primary among the tiles still marked. The marks are collected first because
    /// assigning SelectedTile clears IsSelected on the other tiles and on the old primary; they are
    /// restored afterwards. When no marked tile is left, the selection becomes null.
    /// </summary>
    private void SwitchToAnotherSelectedTile()
    {
        var selectedTiles = new List<TileViewItem>();
        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.IsSelected)
                selectedTiles.Add(tile);
        }

        SelectedTile = GetAnySelectedTile();

        foreach (var selectedTile in selectedTiles)
        {
            selectedTile.IsSelected = true;
        }
    }

    private TileViewItem? GetAnySelectedTile()
    {
        foreach (var viewItem in ViewItems.OfType<TileViewItem>())
        {
            if (viewItem.IsSelected)
            {
                return viewItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Rejects empty sizes and rectangles outside the grid. Overlap is checked against all other
    /// tiles, and the loop keeps the last overlapping tile it finds. If that tile occupies exactly
    /// the requested rectangle, the two swap and it takes the moving tile's old rectangle; any
    /// other overlap rejects the move. Example: a 1x1 tile at (0,0) sent to (1,0), where another
    /// 1x1 sits, swaps them.
    /// </summary>
    private bool SetTilePosition(TileViewItem tile, int x, int y, int w, int h)
    {
        if (w <= 0 || h <= 0) return false;
        if (x < 0 || y < 0 || x + w > GridWidth || y + h > GridHeight) return false;

        TileViewItem? collidingTile = null;

        foreach (var otherTile in ViewItems.OfType<TileViewItem>())
        {
            if (otherTile == tile)
                continue;

            if (otherTile.Bounds.Left < x + w &&
                otherTile.Bounds.Right > x &&
                otherTile.Bounds.Top < y + h &&
                otherTile.Bounds.Bottom > y)
            {
                collidingTile = otherTile;
            }
        }

        if (collidingTile != null)
        {
            if (collidingTile.X == x &&
                collidingTile.Y == y &&
                collidingTile.TileWidth == w &&
                collidingTile.TileHeight == h)
            {
                collidingTile.UpdatePosition(tile.X, tile.Y, tile.TileWidth, tile.TileHeight);
            }
            else
            {
                return false;
            }
        }

        tile.UpdatePosition(x, y, w, h);

        _mainViewModelCallback.OnDataChanged();
        _mainViewModelCallback.OnSelectedTileChanged(SelectedTile);

        IsTilesChanged = true;
        return true;
    }

    /// <summary>
    /// Decides whether the selected tile can land at (x,y) and, if so, where each tile it covers
    /// should go. Each covered tile must be no larger than the dragged tile in either direction,
    /// and their combined area may not exceed the dragged tile's area. Displaced tiles may only use
    /// cells freed by the drop: the dragged tile's old cells and the covered tiles' own cells,
    /// minus the target rectangle.
    /// </summary>
    private bool TryResolveSelectedTileDrop(int x, int y, out List<(TileViewItem Tile, int X, int Y)> moves)
    {
        moves = new List<(TileViewItem Tile, int X, int Y)>();

        if (SelectedTile == null)
            return false;

        var tile = SelectedTile;
        var tileWidth = tile.TileWidth;
        var tileHeight = tile.TileHeight;

        if (x < 0 || y < 0 || x + tileWidth > GridWidth || y + tileHeight > GridHeight)
            return false;

        var intersectedTiles = new List<TileViewItem>();

        foreach (var otherTile in ViewItems.OfType<TileViewItem>())
        {
            if (otherTile == tile)
                continue;

            if (RectsIntersect(
                otherTile.X,
                otherTile.Y,
                otherTile.TileWidth,
                otherTile.TileHeight,
                x,
                y,
                tileWidth,
                tileHeight))
            {
                intersectedTiles.Add(otherTile);
            }
        }

        if (intersectedTiles.Count == 0)
            return true;

        var intersectedArea = 0;

        foreach (var intersectedTile in intersectedTiles)
        {
            if (intersectedTile.TileWidth > tileWidth || intersectedTile.TileHeight > tileHeight)
                return false;

            intersectedArea += intersectedTile.TileWidth * intersectedTile.TileHeight;
        }

        if (intersectedArea > tileWidth * tileHeight)
            return false;

        // Cells default to false, so empty grid cells and cells of uninvolved tiles are never
        // offered to displaced tiles. Example: a 2x1 tile at (0,0) dropped on (2,0), over 1x1
        // tiles at (2,0) and (3,0), frees (0,0) through (3,0); the target then takes (2,0) and
        // (3,0), leaving (0,0) and (1,0).
        var freeCells = new bool[GridWidth, GridHeight];

        MarkCells(freeCells, tile.X, tile.Y, tile.TileWidth, tile.TileHeight, true);

        foreach (var intersectedTile in intersectedTiles)
        {
            MarkCells(freeCells, intersectedTile.X, intersectedTile.Y, intersectedTile.TileWidth, intersectedTile.TileHeight, true);
        }

        MarkCells(freeCells, x, y, tileWidth, tileHeight, false);

        // Covered tiles are placed left to right, then top to bottom, each at the first free spot
        // that fits, and the spot is marked used before the next tile. In the example, the tile
        // from (2,0) goes to (0,0) and the one from (3,0) to (1,0). A tile that finds no spot
        // fails the whole drop.
        intersectedTiles.Sort((a, b) =>
        {
            if (a.X != b.X)
                return a.X - b.X;

            return a.Y - b.Y;
        });

        foreach (var intersectedTile in intersectedTiles)
        {
            if (!TryFindFreeCells(freeCells, intersectedTile.TileWidth, intersectedTile.TileHeight, out var foundX, out var foundY))
                return false;

            MarkCells(freeCells, foundX, foundY, intersectedTile.TileWidth, intersectedTile.TileHeight, false);
            moves.Add((intersectedTile, foundX, foundY));
        }

        return true;
    }

    /// <summary>
    /// Scans column by column, top to bottom within each column, unlike TryFindFreeTilesRegion's
    /// row order; both outputs are 0 on failure.
    /// </summary>
    private bool TryFindFreeCells(bool[,] freeCells, int width, int height, out int cellX, out int cellY)
    {
        for (var x = 0; x + width <= GridWidth; x++)
        {
            for (var y = 0; y + height <= GridHeight; y++)
            {
                if (AreCellsFree(freeCells, x, y, width, height))
                {
                    cellX = x;
                    cellY = y;
                    return true;
                }
            }
        }

        cellX = 0;
        cellY = 0;
        return false;
    }

    /// <summary>
    /// Indexes the map as [x, y]; the caller's loop bounds keep the block within the grid.
    /// </summary>
    private static bool AreCellsFree(bool[,] freeCells, int x, int y, int width, int height)
    {
        for (var j = y; j < y + height; j++)
        {
            for (var i = x; i < x + width; i++)
            {
                if (!freeCells[i, j])
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Clips the block to the array, so negative or overhanging coordinates mark only the part in
    /// range.
    /// </summary>
    private static void MarkCells(bool[,] cells, int x, int y, int width, int height, bool value)
    {
        var maxX = Math.Min(x + width, cells.GetLength(0));
        var maxY = Math.Min(y + height, cells.GetLength(1));

        for (var j = Math.Max(y, 0); j < maxY; j++)
        {
            for (var i = Math.Max(x, 0); i < maxX; i++)
            {
                cells[i, j] = value;
            }
        }
    }

    /// <summary>
    /// Half-open overlap test on cell rectangles: edges that only touch do not intersect.
    /// </summary>
    private static bool RectsIntersect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
    {
        return x1 < x2 + w2 && x2 < x1 + w1 && y1 < y2 + h2 && y2 < y1 + h1;
    }

    /// <summary>
    /// Removes every tile marked IsSelected, so a multi-selection is deleted at once. The selection
    /// is cleared after the removal, and the main view model is told the tile set changed.
    /// </summary>
    private void RemoveSelectedTiles()
    {
        var tilesToRemove = new List<TileViewItem>();

        foreach (var tile in ViewItems.OfType<TileViewItem>())
        {
            if (tile.IsSelected)
                tilesToRemove.Add(tile);
        }

        lock (ViewItems)
        {
            ViewItems.Remove(tilesToRemove);
        }

        SelectedTile = null;

        _mainViewModelCallback.OnTilesViewItemsChanged();

        IsTilesChanged = true;
    }
}
