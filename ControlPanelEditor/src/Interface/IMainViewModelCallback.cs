/*
 * Declares the members through which an implementer is told about changes to list items, tiles,
 * selection, mode, grid size and item data. It also takes requests to change grid width and
 * height, place or move the selected tile, and set aspect-ratio handling.
 */
using ControlPanel.Common;
using ControlPanel.Common.ViewItems;

namespace ControlPanelEditor.Interface
{
    public interface IMainViewModelCallback
    {
        void OnListViewItemsChanged();
        void OnTilesViewItemsChanged();
        void OnSelectedItemChanged(ViewItemBase selectedViewItem);
        void OnSelectedTileChanged(TileViewItem selectedTile);
        void OnSelectedControlPanelItemChanged(ViewItemBase selectedViewItem);
        void OnControlPanelModeChanged(ControlPanelModeType mode);
        void OnGridSizeChanged(int gridWidth, int gridHeight);
        bool ChangeGridWidth(int gridWidth);
        bool ChangeGridHeight(int gridHeight);
        void OnItemDataChanged(ViewItemBase viewItem);
        void OnDataChanged();
        void RequestItemsValuesUpdate();
        /// <summary>
        /// Position and size come as four integers; what the bool result signals is left to the
        /// implementer.
        /// </summary>
        bool SetSelectedTilePosition(int x, int y, int w, int h);
        int MoveSelectedTileHorizontal(int value);
        int MoveSelectedTileVertical(int value);
        void SetMaintainAspectRatio(bool flag);
        /// <summary>
        /// Unlike the notification members, the mode can be both read and set through this
        /// property.
        /// </summary>
        ControlPanelModeType CurrentMode
        {
            get; set;
        }

    }
}
