/*
 * Lists the four edges and four corners from which a tile resize can work.
 */
namespace ControlPanelEditor.Views
{
    internal enum TileResizeMode
    {
        LeftEdge,
        RightEdge,
        TopEdge,
        BottomEdge,
        LeftTopCorner,
        RightTopCorner,
        LeftBottomCorner,
        RightBottomCorner
    }
}
