/*
 * Text-type item carrying a text value, a numeric value and an on/off pair. Each setter raises a
 * change notification only when its value differs, and none of the setters touches another
 * property.
 */
using ControlPanels.Managed;
using ReactiveUI;

namespace ControlPanel.Common.Items;

public class ControlPanelTextItem : ControlPanelItemBase
{
    /// <summary>
    /// Both flags start false, and HasOnOffState and IsOnState are stored separately without either
    /// setting the other.
    /// </summary>
    private bool _isOnState, _hasOnOffState;
    private double _numberValue;
    private string _textValue = string.Empty;

    public ControlPanelTextItem(int resourceId, int id, string itemId, ControlPanels.Managed.ItemValueClass itemValueClass) :
        base(resourceId, id, itemId, ControlPanels.Managed.ItemType.Text, itemValueClass)
    {
    }

    public string TextValue
    {
        get => _textValue;
        set => this.RaiseAndSetIfChanged(ref _textValue, value);
    }

    public bool IsOnState
    {
        get => _isOnState;
        set => this.RaiseAndSetIfChanged(ref _isOnState, value);
    }

    public bool HasOnOffState
    {
        get => _hasOnOffState;
        set => this.RaiseAndSetIfChanged(ref _hasOnOffState, value);
    }

    public double NumberValue
    {
        get => _numberValue;
        set => this.RaiseAndSetIfChanged(ref _numberValue, value);
    }
}
