using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// This inherits all of its colour-range and bound behaviour from the base class.
/// </summary>
public class GaugeViewItemCustomData : ColorRangeViewItemCustomDataBase
{
    /// <summary>
    /// Gets the type of the view item.
    /// </summary>
    public override ViewItemType Type => ViewItemType.Gauge;
}
