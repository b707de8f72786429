/*
 * Checks how ControlPanelItemValueHelper.ConvertItemValueToText turns one host value, with its
 * value type, value class, host unit text and chosen measurement unit, into the text a tile shows.
 * Each test instance sets the current culture to the invariant culture in its constructor and puts
 * the saved culture back in Dispose. xUnit builds a new instance for every test case, so each case
 * runs under the invariant culture. The expected strings depend on it: a comma groups thousands,
 * as in "1,000.00", and a period marks decimals.
 */
using System;
using System.Globalization;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.ViewItems;
using ControlPanels.Managed;
using Xunit;

namespace ControlPanel.Common.Tests;

/// <summary>
/// ControlPanelItemValueHelper turns a host value into the text a tile shows; the unit names come
/// from the library's resources.
/// </summary>
public class ValueFormattingTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the culture that was
    /// current before the test changed it.
    /// </summary>
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

    public ValueFormattingTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    public void Dispose()
    {
        CultureInfo.CurrentCulture = _culture;
    }

    /// <summary>
    /// Worked rows: 1.5 days is 36 hours, or 1.5 × 86,400,000 = 129,600,000 ms. For the bit rate,
    /// 1,000,000 is below 1024 × 1024 = 1,048,576, so Auto stays at kilobits, and dividing by 1000
    /// gives 1,000.00 Kb/s.
    /// </summary>
    [Theory]
    // A usage ratio arrives as a fraction; smaller percentages get more decimals.
    [InlineData(0.27, ItemValueClass.UsageRatio, MeasurementUnitType.Auto, "27%")]
    [InlineData(0.05, ItemValueClass.UsageRatio, MeasurementUnitType.Auto, "5.0%")]
    [InlineData(0.005, ItemValueClass.UsageRatio, MeasurementUnitType.Auto, "0.50%")]
    // Elapsed time is given in days.
    [InlineData(1.5, ItemValueClass.ElapsedTime, MeasurementUnitType.Auto, "1.12:00:00")]
    [InlineData(1.5, ItemValueClass.ElapsedTime, MeasurementUnitType.Hour, "36 h")]
    [InlineData(1.5, ItemValueClass.ElapsedTime, MeasurementUnitType.Ms, "129600000 ms")]
    // Bit rates step by 1000 but the automatic unit is picked in steps of 1024.
    [InlineData(1000000.0, ItemValueClass.Bitrate, MeasurementUnitType.Auto, "1,000.00 Kb/s")]
    [InlineData(12500000.0, ItemValueClass.Bitrate, MeasurementUnitType.Mbps, "12.50 Mb/s")]
    public void FloatingPointValuesAreFormattedByClassAndUnit(double value, ItemValueClass valueClass, MeasurementUnitType unit, string expected)
    {
        // The host unit text is empty, so every suffix in the expected strings comes from the
        // value class and the chosen unit.
        var text = ControlPanelItemValueHelper.ConvertItemValueToText(value, ItemValueType.FloatingPoint, valueClass, string.Empty, unit);

        Assert.Equal(expected, text);
    }

    /// <summary>
    /// Worked rows: 5,000,000 / 1024 / 1024 ≈ 4.768, shown as 4.77 MBytes, and 3,221,225,472 = 3 ×
    /// 1024³ gives 3.00 GBytes. A warning condition of -1 reads False while 2 reads True, so a
    /// nonzero value alone does not make True.
    /// </summary>
    [Theory]
    [InlineData(5000000L, ItemValueClass.MemorySize, MeasurementUnitType.Auto, "4.77 MBytes")]
    [InlineData(0L, ItemValueClass.WorkingSet, MeasurementUnitType.Auto, "0.00 Bytes")]
    [InlineData(3221225472L, ItemValueClass.MemorySize, MeasurementUnitType.GByte, "3.00 GBytes")]
    [InlineData(1L, ItemValueClass.OnlineStatus, MeasurementUnitType.Auto, "Online")]
    [InlineData(0L, ItemValueClass.OnlineStatus, MeasurementUnitType.Auto, "Offline")]
    [InlineData(-1L, ItemValueClass.WarningCondition, MeasurementUnitType.Auto, "False")]
    [InlineData(2L, ItemValueClass.WarningCondition, MeasurementUnitType.Auto, "True")]
    public void IntegerValuesAreFormattedByClassAndUnit(long value, ItemValueClass valueClass, MeasurementUnitType unit, string expected)
    {
        var text = ControlPanelItemValueHelper.ConvertItemValueToText(value, ItemValueType.Integer, valueClass, string.Empty, unit);

        Assert.Equal(expected, text);
    }

    [Fact]
    public void ValueOfAnotherTypeThanItsClassExpectsFallsBackToPlainTextWithTheHostUnit()
    {
        // The first theory passes a usage ratio as a floating-point fraction. Passed as an
        // integer, the value is shown as a plain number followed by the host's unit text.
        Assert.Equal("42 rpm", ControlPanelItemValueHelper.ConvertItemValueToText(42L, ItemValueType.Integer, ItemValueClass.UsageRatio, "rpm", MeasurementUnitType.Auto));
        // A string value is shown as it is, and the host unit text "ignored" is not appended.
        Assert.Equal("disk full", ControlPanelItemValueHelper.ConvertItemValueToText("disk full", ItemValueType.String, ItemValueClass.Error, "ignored", MeasurementUnitType.Auto));
        // A frequency given as a floating-point value keeps the host's "Hz" after the number.
        Assert.Equal("50 Hz", ControlPanelItemValueHelper.ConvertItemValueToText(50.0, ItemValueType.FloatingPoint, ItemValueClass.Frequency, "Hz", MeasurementUnitType.Auto));
    }
}
