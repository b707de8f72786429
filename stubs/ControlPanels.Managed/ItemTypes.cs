// Stand-in for the host engine's managed control-panel types (ControlPanels.Managed), which the
// control-panel editor, viewer and their shared libraries take from the host program. Only the
// members those parts use are here; the numeric values are this stand-in's own.
namespace ControlPanels.Managed
{
    /// <summary>
    /// Kind of a control-panel item: a value shown as text, a button that runs a function, or an
    /// on/off switch. None stands for "any kind" in item-picker filters.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        Text = 1,
        Button = 2,
        Switch = 3
    }

    /// <summary>
    /// What an item's value means; it decides how the value is formatted.
    /// </summary>
    public enum ItemValueClass
    {
        Undefined = 0,
        Error,
        WarningCondition,
        UsageRatio,
        DateTime,
        WorkingSet,
        MemorySize,
        OnlineStatus,
        ElapsedTime,
        Bitrate,
        Frequency,
        Thread,
        Handle,
        OnOff,
        Boolean
    }

    /// <summary>
    /// Which field of a ControlPanelItemValue holds the value.
    /// </summary>
    public enum ItemValueType
    {
        Integer = 0,
        FloatingPoint = 1,
        String = 2
    }
}
