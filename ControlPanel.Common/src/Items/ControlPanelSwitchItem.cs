/*
 * Switch-type item holding an on/off state and an enabled flag. Setting IsOn notifies bindings and
 * then raises StateChanged, while SetState updates the same state and notifies IsOn bindings
 * without raising StateChanged.
 */
using System;
using ControlPanels.Managed;
using ReactiveUI;

namespace ControlPanel.Common.Items;

public class ControlPanelSwitchItem : ControlPanelItemBase
{
    public event EventHandler? StateChanged;

    private bool _isOn;
    private bool _isEnabled;

    public ControlPanelSwitchItem(int resourceId, int id, string itemId, ControlPanels.Managed.ItemValueClass itemValueClass) :
        base(resourceId, id, itemId, ControlPanels.Managed.ItemType.Switch, itemValueClass)
    {
    }

    public bool IsOn
    {
        get => _isOn;
        set
        {
            // Equal values return before StateChanged, so listeners fire only on a real change.
            if (_isOn == value)
                return;

            this.RaiseAndSetIfChanged(ref _isOn, value);
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => this.RaiseAndSetIfChanged(ref _isEnabled, value);
    }

    public void SetState(bool isOnState)
    {
        _ = this.RaiseAndSetIfChanged(ref _isOn, isOnState, nameof(IsOn));
    }
}
