/*
 * Serialized button options: icon and title, both empty by default.
 */
namespace ControlPanel.Common.Serialization;

public class ButtonViewItemSettings
{
    public string ButtonIcon { get; set; } = string.Empty;

    public string ButtonTitle { get; set; } = string.Empty;
}
