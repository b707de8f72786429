/*
 * Units for displayed values: data sizes, transfer rates and durations, plus Auto.
 */
namespace ControlPanel.Common.ViewItems;


public enum MeasurementUnitType
{
    Auto,
    Byte,
    KByte,
    MByte,
    GByte,
    TByte,
    Bps,
    Kbps,
    Mbps,
    Gbps,
    Tbps,
    Ms,
    Second,
    Minute,
    Hour,
    Day,
}
