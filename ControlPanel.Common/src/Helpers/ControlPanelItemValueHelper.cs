using ControlPanel.Common.ViewItems;
using ControlPanels.Managed;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ControlPanel.Common.Helpers;

/// <summary>
/// Provides helper methods for converting Control Panel item values to text representations.
/// </summary>
public static class ControlPanelItemValueHelper
{
    /// <summary>
    /// Conversion mapping for memory measurement units.
    /// </summary>
    private static readonly Dictionary<MeasurementUnitType, ConversionData> MemoryConversionMap = new()
    {
        { MeasurementUnitType.Byte, new ConversionData { Name = Resources.STR_MeasurementUnit_Byte, Size = 1.0 } },
        { MeasurementUnitType.KByte, new ConversionData { Name = Resources.STR_MeasurementUnit_KByte, Size = 1024.0 } },
        { MeasurementUnitType.MByte, new ConversionData { Name = Resources.STR_MeasurementUnit_MByte, Size = 1024.0 * 1024.0 } },
        { MeasurementUnitType.GByte, new ConversionData { Name = Resources.STR_MeasurementUnit_GByte, Size = 1024.0 * 1024.0 * 1024.0 } },
        { MeasurementUnitType.TByte, new ConversionData { Name = Resources.STR_MeasurementUnit_TByte, Size = 1024.0 * 1024.0 * 1024.0 * 1024.0 } }
    };

    /// <summary>
    /// Conversion mapping for bitrate measurement units.
    /// </summary>
    private static readonly Dictionary<MeasurementUnitType, ConversionData> BitrateConversionMap = new()
    {
        { MeasurementUnitType.Bps, new ConversionData { Name = Resources.STR_MeasurementUnit_Bps, Size = 1.0 } },
        { MeasurementUnitType.Kbps, new ConversionData { Name = Resources.STR_MeasurementUnit_Kbps, Size = 1000.0 } },
        { MeasurementUnitType.Mbps, new ConversionData { Name = Resources.STR_MeasurementUnit_Mbps, Size = 1000.0 * 1000.0 } },
        { MeasurementUnitType.Gbps, new ConversionData { Name = Resources.STR_MeasurementUnit_Gbps, Size = 1000.0 * 1000.0 * 1000.0 } },
        { MeasurementUnitType.Tbps, new ConversionData { Name = Resources.STR_MeasurementUnit_Tbps, Size = 1000.0 * 1000.0 * 1000.0 * 1000.0 } }
    };

    /// <summary>
    /// Converts an Control Panel item value to its text representation based on the specified value type, class, and measurement unit.
    /// </summary>
    /// <param name="itemValue">
    /// The item value to convert.
    /// </param>
    /// <param name="valueType">
    /// The type of the Control Panel item value.
    /// </param>
    /// <param name="valueClass">
    /// The class/category of the Control Panel item value.
    /// </param>
    /// <param name="valueMeasurementUnit">
    /// The measurement unit in which the item value is expressed.
    /// </param>
    /// <param name="measurementUnit">
    /// The preferred measurement unit for display purposes.
    /// </param>
    /// <returns>
    /// A string representation of the item value.
    /// </returns>
    public static string ConvertItemValueToText(object itemValue, ItemValueType valueType, ItemValueClass valueClass, string valueMeasurementUnit, MeasurementUnitType measurementUnit)
    {
        // Each case formats only when the value type matches what the class expects; any mismatch
        // breaks out and falls through to the generic formatting at the end.
        switch (valueClass)
        {
            case ItemValueClass.Error:
                if (valueType == ItemValueType.String)
                {
                    return (string)itemValue; // return error message.
                }

                break;

            case ItemValueClass.WarningCondition:
                if (valueType == ItemValueType.Integer)
                {
                    // Any value of zero or below counts as false, so negative values read as false
                    // too.
                    return (long)itemValue <= 0 ? Resources.STR_MeasurementUnit_False : Resources.STR_MeasurementUnit_True;
                }

                break;

            case ItemValueClass.UsageRatio:
                if (valueType == ItemValueType.FloatingPoint)
                {
                    // The ratio arrives as a fraction, so 0.05 becomes 5 before formatting.
                    var ratio = (double)itemValue * 100;

                    // Smaller percentages get more decimals so small loads don't show as 0%, e.g.
                    // 0.5 prints as 0.50% and 0.005 as 0.0050%.
                    if (ratio > 10)
                    {
                        return string.Format("{0:0}%", ratio);
                    }

                    if (ratio > 1)
                    {
                        return string.Format("{0:0.0}%", ratio);
                    }

                    if (ratio > 0.1)
                    {
                        return string.Format("{0:0.00}%", ratio);
                    }

                    if (ratio > 0.01)
                    {
                        return string.Format("{0:0.000}%", ratio);
                    }

                    return string.Format("{0:0.0000}%", ratio);
                }

                break;

            case ItemValueClass.DateTime:
                // The value is an OLE Automation date (days since 1899-12-30); zero or negative
                // values skip formatting and fall through to the generic text.
                if (valueType == ItemValueType.FloatingPoint)
                {
                    var timeValue = (double)itemValue;

                    if (timeValue > 0)
                    {
                        var dateTime = DateTime.FromOADate(timeValue);

                        // ToLocalTime treats an Unspecified kind as UTC, so the stored value is
                        // assumed to be UTC.
                        dateTime = dateTime.ToLocalTime();

                        return string.Format("{0}", dateTime);
                    }
                }

                break;

            case ItemValueClass.WorkingSet:
            case ItemValueClass.MemorySize:
                if (valueType == ItemValueType.Integer)
                {
                    // The cast requires the boxed value to be exactly a long; any other boxed
                    // integer type throws InvalidCastException.
                    return ConvertMemorySize((long)itemValue, measurementUnit);
                }

                break;


            case ItemValueClass.OnlineStatus:
                if (valueType == ItemValueType.Integer)
                {
                    return (long)itemValue <= 0 ? Resources.STR_MeasurementUnit_Offline : Resources.STR_MeasurementUnit_Online;
                }

                break;

            case ItemValueClass.ElapsedTime:
                if (valueType == ItemValueType.FloatingPoint)
                {
                    return ConvertTime((double)itemValue, measurementUnit);
                }

                break;

            case ItemValueClass.Bitrate:
                if (valueType == ItemValueType.FloatingPoint)
                {
                    return ConvertBitrate((double)itemValue, measurementUnit);
                }

                break;

            case ItemValueClass.Frequency:
                if (valueType == ItemValueType.FloatingPoint)
                {
                    var hertz = (double)itemValue;

                    // The value is shown as given with the caller's unit text, with no scaling.
                    return $"{hertz} {valueMeasurementUnit}";
                }

                break;
        }

        // This is reached for unmatched types and for classes with no special handling.
        return GetItemValueString(itemValue, valueType, valueMeasurementUnit);
    }

    /// <summary>
    /// Gets a string representation of an Control Panel item value based on its type and measurement unit.
    /// </summary>
    /// <param name="itemValue">
    /// The item value to convert.
    /// </param>
    /// <param name="valueType">
    /// The type of the Control Panel item value.
    /// </param>
    /// <param name="valueMeasurementUnit">
    /// The measurement unit in which the item value is expressed.
    /// </param>
    /// <returns>
    /// A string representation of the item value.
    /// </returns>
    private static string GetItemValueString(object itemValue, ItemValueType valueType, string valueMeasurementUnit)
    {
        if (valueType == ItemValueType.FloatingPoint)
        {
            var doubleValue = (double)itemValue;

            if (!string.IsNullOrEmpty(valueMeasurementUnit))
            {
                // The interpolation uses the current culture, the same as the unit-less branch.
                return $"{doubleValue} {valueMeasurementUnit}";
            }

            return doubleValue.ToString(CultureInfo.CurrentCulture);
        }

        if (valueType == ItemValueType.Integer)
        {
            var longValue = (long)itemValue;

            if (!string.IsNullOrEmpty(valueMeasurementUnit))
            {
                return $"{longValue} {valueMeasurementUnit}";
            }

            return longValue.ToString(CultureInfo.CurrentCulture);
        }

        if (valueType == ItemValueType.String)
        {
            var stringValue = (string)itemValue;

            if (!string.IsNullOrEmpty(valueMeasurementUnit))
            {
                return stringValue + " " + valueMeasurementUnit;
            }

            return stringValue;
        }

        // An unrecognised value type yields an empty string instead of throwing.
        return string.Empty;
    }

    /// <summary>
    /// Converts a memory size in bytes to a human-readable format with an appropriate unit (B, KB, MB, GB, TB).
    /// </summary>
    /// <param name="memorySize">
    /// The memory size in bytes to be converted.
    /// </param>
    /// <param name="measurementUnit">
    /// The preferred measurement unit type for conversion.
    /// </param>
    /// <returns>
    /// A string representation of the memory size with the appropriate unit.
    /// </returns>
    private static string ConvertMemorySize(long memorySize, MeasurementUnitType measurementUnit)
    {
        // An explicit unit in the map always wins; any other unit, such as an automatic one, falls
        // through to picking a unit from the magnitude.
        if (MemoryConversionMap.TryGetValue(measurementUnit, out var conversion))
        {
            var result = memorySize / conversion.Size;

            return $"{result:N2} {conversion.Name}";
        }

        // This relies on the map's values enumerating in ascending order (Byte to TByte), as
        // inserted.
        var entries = MemoryConversionMap.Values.ToArray();

        // The base-1024 logarithm picks the unit, e.g. 5,000,000 bytes gives log 2.2, index 2, so
        // it prints 4.77 MB; the index is capped at TB, and values below 1 use bytes.
        var index = memorySize >= 1 ? Math.Min((int)Math.Log(memorySize, 1024), entries.Length - 1) : 0;

        var fallbackResult = memorySize / entries[index].Size;

        return $"{fallbackResult:N2} {entries[index].Name}";
    }


    /// <summary>
    /// Converts a bitrate value to a human-readable format with appropriate units (bps, Kbps, Mbps, Gbps, Tbps).
    /// </summary>
    /// <param name="bitRate">
    /// The bitrate value to be converted.
    /// </param>
    /// <param name="measurementUnit">
    /// The preferred measurement unit type for conversion.
    /// </param>
    /// <returns>
    /// A string representation of the bitrate value with the appropriate unit.
    /// </returns>
    private static string ConvertBitrate(double bitRate, MeasurementUnitType measurementUnit)
    {
        if (BitrateConversionMap.TryGetValue(measurementUnit, out var conversion))
        {
            var result = bitRate / conversion.Size;

            return $"{result:N2} {conversion.Name}";
        }

        var entries = BitrateConversionMap.Values.ToArray();
        // This uses base 1024 while the bitrate units step by 1000, so near a boundary the chosen
        // unit can differ from the decimal one. For example, 1,000,000 bps gives index 1 and
        // prints 1,000.00 Kbps.
        var index = bitRate >= 1 ? Math.Min((int)Math.Log(bitRate, 1024), entries.Length - 1) : 0;

        var fallbackResult = bitRate / entries[index].Size;

        return $"{fallbackResult:N2} {entries[index].Name}";
    }


    /// <summary>
    /// Converts a double representing fractional days into a human-readable time format.
    /// </summary>
    /// <param name="days">
    /// The number of fractional days to be converted.
    /// </param>
    /// <param name="measurementUnit">
    /// The measurement unit for the result.
    /// </param>
    /// <returns>
    /// A string representation of the converted time.
    /// </returns>
    private static string ConvertTime(double days, MeasurementUnitType measurementUnit)
    {
        // The input is in fractional days; each unit converts through TimeSpan, so precision is
        // limited to ticks (100 ns).
        if (measurementUnit == MeasurementUnitType.Ms)
        {
            var time = TimeSpan.FromDays(days);

            return $"{time.TotalMilliseconds} {Resources.STR_MeasurementUnit_Short_Ms}";
        }

        if (measurementUnit == MeasurementUnitType.Second)
        {
            var time = TimeSpan.FromDays(days);

            return $"{time.TotalSeconds} {Resources.STR_MeasurementUnit_Short_Second}";
        }

        if (measurementUnit == MeasurementUnitType.Minute)
        {
            var time = TimeSpan.FromDays(days);

            return $"{time.TotalMinutes} {Resources.STR_MeasurementUnit_Short_Minute}";
        }

        if (measurementUnit == MeasurementUnitType.Hour)
        {
            var time = TimeSpan.FromDays(days);

            return $"{time.TotalHours} {Resources.STR_MeasurementUnit_Short_Hour}";
        }

        if (measurementUnit == MeasurementUnitType.Day)
        {
            var time = TimeSpan.FromDays(days);

            return $"{time.TotalDays} {Resources.STR_MeasurementUnit_Short_Day}";
        }

        // Any other unit uses TimeSpan's default d.hh:mm:ss format.
        var defaultTime = TimeSpan.FromDays(days);

        return $"{defaultTime}";
    }

    /// <summary>
    /// Checks if an Control Panel item value class represents a numeric item value.
    /// </summary>
    /// <param name="itemValueClass">
    /// The item value class to check.
    /// </param>
    /// <returns>
    /// True if the item value class represents a numeric item value; otherwise, false.
    /// </returns>
    public static bool IsNumericItemValue(this ItemValueClass itemValueClass)
    {
        // Thread and Handle count as numeric here even though ConvertItemValueToText has no
        // special case for them.
        switch (itemValueClass)
        {
            case ItemValueClass.UsageRatio:
            case ItemValueClass.Bitrate:
            case ItemValueClass.MemorySize:
            case ItemValueClass.WorkingSet:
            case ItemValueClass.Thread:
            case ItemValueClass.Handle:
            case ItemValueClass.ElapsedTime:
            case ItemValueClass.Frequency:

                return true;
        }

        return false;
    }

    /// <summary>
    /// Class containing conversion information for a measurement unit.
    /// </summary>
    private class ConversionData
    {
        /// <summary>
        /// Gets or sets the size of the unit in bytes.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
