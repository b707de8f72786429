namespace ControlPanel.Common.Controls
{
    /// <summary>
    /// Common base so a tile can hold default, empty, progress-bar or gauge data behind one type.
    /// </summary>
    public class TileViewControlData
    {
        public TileViewControlData()
        {
        }
    }
}
