using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ReactiveUI;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// Type reports Generic rather than a button-specific value.
/// </summary>
public class ButtonViewItemCustomData : ViewItemCustomDataBase
{
    private string _buttonIcon = string.Empty;
    private string _buttonTitle = string.Empty;

    /// <summary>
    /// Gets the type of the view item.
    /// </summary>
    public override ViewItemType Type => ViewItemType.Generic;

    /// <summary>
    /// Gets or sets the button icon to display.
    /// </summary>
    public string ButtonIcon
    {
        get => _buttonIcon;
        // Setting the same value again raises no notification.
        set => this.RaiseAndSetIfChanged(ref _buttonIcon, value);
    }

    /// <summary>
    /// Gets or sets the button title to display.
    /// </summary>
    public string ButtonTitle
    {
        get => _buttonTitle;
        set => this.RaiseAndSetIfChanged(ref _buttonTitle, value);
    }
}
