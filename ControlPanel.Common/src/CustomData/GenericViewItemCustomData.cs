using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// This adds no data beyond the base class.
/// </summary>
public class GenericViewItemCustomData : ViewItemCustomDataBase
{
    /// <summary>
    /// Gets the type of the view item.
    /// </summary>
    public override ViewItemType Type => ViewItemType.Generic;
}
