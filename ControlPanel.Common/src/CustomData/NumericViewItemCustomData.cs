using ControlPanel.Common.ViewItems;
using ReactiveUI;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// Type reports Generic, the same as the generic item.
/// </summary>
public class NumericViewItemCustomData : ColorRangeViewItemCustomDataBase
{
    private bool _isBacklightEnabled;

    /// <summary>
    /// Gets the type of the view item.
    /// </summary>
    public override ViewItemType Type => ViewItemType.Generic;

    /// <summary>
    /// Gets or sets whether the backlight of the display should be enabled.
    /// </summary>
    public bool IsBacklightEnabled
    {
        get => _isBacklightEnabled;
        set => this.RaiseAndSetIfChanged(ref _isBacklightEnabled, value);
    }
}
