// Stand-in for the host engine's managed control-panel item and item value
// (ControlPanels.Managed.ControlPanelItem / ControlPanelItemValue): plain data the host fills in.
namespace ControlPanels.Managed
{
    /// <summary>
    /// One item the host offers to a control panel.
    /// </summary>
    public class ControlPanelItem
    {
        public int ResourceId { get; set; }

        public string Id { get; set; } = string.Empty;

        public ItemType Type { get; set; }

        public ItemValueClass Class { get; set; }

        public string Title { get; set; } = string.Empty;
    }

    /// <summary>
    /// The current value of an item. Type says which of LongValue, DoubleValue or TextValue holds
    /// it; Timestamp is an OLE Automation date; ArgbColor is the item's colour as 0xAARRGGBB.
    /// </summary>
    public class ControlPanelItemValue
    {
        public ItemValueClass Class { get; set; }

        public ItemValueType Type { get; set; }

        public double Timestamp { get; set; }

        public uint ArgbColor { get; set; }

        public long LongValue { get; set; }

        public double DoubleValue { get; set; }

        public string TextValue { get; set; } = string.Empty;

        public string MeasurmentUnit { get; set; } = string.Empty;
    }
}
