using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.CustomData;

public class ProgressBarViewItemCustomData : ColorRangeViewItemCustomDataBase
{
    /// <summary>
    /// Gets the type of the view item.
    /// </summary>
    public override ViewItemType Type => ViewItemType.ProgressBar;
}
