/*
 * Shared state for every control panel item: identifiers fixed at construction plus display
 * values. Title, TimeStamp and BackgroundColor raise ReactiveUI change notifications only when
 * their value differs, while Icon, Index and ItemValueClass change without any notification.
 * Subclasses pass their own ItemType to the constructor.
 */
using ControlPanels.Managed;
using ReactiveUI;
using System;

namespace ControlPanel.Common.Items;

public class ControlPanelItemBase : ReactiveObject
{
    private string _title = string.Empty;
    /// <summary>
    /// Null until a timestamp is assigned.
    /// </summary>
    private DateTime? _timeStamp;
    /// <summary>
    /// Default background color string, used until a value is set.
    /// </summary>
    private string _backgroundColor = "#00000000";

    public ControlPanelItemBase(int resourceId, int id, string itemId, ControlPanels.Managed.ItemType itemType, ControlPanels.Managed.ItemValueClass itemValueClass)
    {
        ResourceId = resourceId;
        Id = id;
        ItemId = itemId;
        ItemType = itemType;
        ItemValueClass = itemValueClass;
    }

    public string Icon { get; set; } = string.Empty;

    public int ResourceId { get; }

    public int Id { get; }

    public string ItemId { get; }

    /// <summary>
    /// Plain auto-property, so bindings are not told when Index changes later.
    /// </summary>
    public int Index { get; set; }

    public ControlPanels.Managed.ItemValueClass ItemValueClass { get; set; }

    public ControlPanels.Managed.ItemType ItemType { get; }

    public string Title
    {
        get => _title;
        set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    public DateTime? TimeStamp
    {
        get => _timeStamp;
        set => this.RaiseAndSetIfChanged(ref _timeStamp, value);
    }

    public string BackgroundColor
    {
        get => _backgroundColor;
        set => this.RaiseAndSetIfChanged(ref _backgroundColor, value);
    }
}
