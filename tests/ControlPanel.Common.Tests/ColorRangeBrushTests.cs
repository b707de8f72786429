/*
 * Tests ProgressBarValueToBrushConverter under the Avalonia headless runner. The converter gets a
 * two-item list, ranges first and value second, and each test checks the colour of the solid brush
 * it returns, covering exact bounds, values past the last range, and input that cannot be read.
 */
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using ControlPanel.Common.Converters;
using ControlPanel.Common.CustomData;
using Xunit;

namespace ControlPanel.Common.Tests;

/// <summary>
/// A progress bar takes the colour of the first range whose upper bound reaches its value.
/// </summary>
public class ColorRangeBrushTests
{
    /// <summary>
    /// Upper bounds rise 30, 70, 100, so each test value falls into a known band.
    /// </summary>
    private static readonly ColorRange[] Ranges =
    [
        new() { MaxValue = 30, Color = "#3A8C55" },
        new() { MaxValue = 70, Color = "#FFFF00" },
        new() { MaxValue = 100, Color = "#C5432D" }
    ];

    private static Color BrushColor(object? value, IEnumerable<ColorRange> ranges)
    {
        var brush = new ProgressBarValueToBrushConverter().Convert(new List<object?> { ranges, value }, typeof(IBrush), null, CultureInfo.InvariantCulture);
        return Assert.IsAssignableFrom<ISolidColorBrush>(brush).Color;
    }

    [AvaloniaFact]
    public void ValueTakesTheColourOfTheFirstRangeReachingIt()
    {
        Assert.Equal(Color.Parse("#3A8C55"), BrushColor(30d, Ranges));
        // 30.5 just passes the first bound. The string "70" is read as a number and sits exactly
        // on the second bound, so the bound is inclusive.
        Assert.Equal(Color.Parse("#FFFF00"), BrushColor(30.5, Ranges));
        Assert.Equal(Color.Parse("#FFFF00"), BrushColor("70", Ranges));
    }

    [AvaloniaFact]
    public void ValueAboveEveryRangeTakesTheLastColour()
    {
        // A long of 120 passes every bound but still gets the last range's colour.
        Assert.Equal(Color.Parse("#C5432D"), BrushColor(120L, Ranges));
    }

    [AvaloniaFact]
    public void UnreadableColourOrValueGivesTheDefaultGreenNotTheNextRange()
    {
        ColorRange[] ranges = [new() { MaxValue = 50, Color = "not a colour" }, new() { MaxValue = 100, Color = "#FF0000" }];
        // The same colour as "#3A8C55", written as RGB: 0x3A = 58, 0x8C = 140, 0x55 = 85.
        var fallback = Color.FromRgb(58, 140, 85);

        // 10 falls in the first range, whose colour cannot be parsed. The result is the fallback,
        // not the next range's red.
        Assert.Equal(fallback, BrushColor(10d, ranges));
        Assert.Equal(fallback, BrushColor("ten", Ranges));
        // A decimal value gives the fallback, unlike the double, long and numeric string above.
        Assert.Equal(fallback, BrushColor(10m, Ranges));
    }
}
