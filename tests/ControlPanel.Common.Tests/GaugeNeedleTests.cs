/*
 * Renders a gauge list row in a headless Avalonia window. It checks that the needle geometry keeps
 * its radius and width after the bound item's NumberValue changes twice. The value reaches the
 * chart through the view item's GaugeItemViewControlData, which the content control draws with a
 * PieChart. Frames are pumped by hand so the needle's animation ends before each measurement.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ControlPanel.Common.Controls;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using LiveChartsCore.SkiaSharpView.Avalonia;
using Xunit;

namespace ControlPanel.Common.Tests;

/// <summary>
/// A gauge list row drawn in a window: each value update lays the needle out again.
/// </summary>
public class GaugeNeedleTests
{
    [AvaloniaFact]
    public void NeedleKeepsItsLengthAcrossValueUpdates()
    {
        var item = new ControlPanelTextItem(1, 1, "cpu", ControlPanels.Managed.ItemValueClass.Undefined) { NumberValue = 20 };
        var customData = new GaugeViewItemCustomData { Max = 100 };
        // One range covers 0 to 100, so every value set below stays inside it.
        customData.LoadColorRanges([new ColorRange { MinValue = 0, MaxValue = 100 }]);
        var viewItem = new ListViewItem("CPU load", [item], MeasurementUnitType.Auto, "", null!, customData);
        var data = Assert.IsType<GaugeItemViewControlData>(viewItem.ItemContentData);
        var window = new Window { Width = 200, Height = 200, Content = new GaugeItemViewContentControl { DataContext = data } };
        window.Show();
        var chart = window.GetVisualDescendants().OfType<PieChart>().Single();
        // Fetched anew on each call, so every assert measures the geometry present after the
        // latest draw. Single fails if the needle fill yields no such geometry or several.
        ScalableNeedleGeometry Needle() => data.Gauge.Needle!.Fill!.GetGeometries(chart.CoreCanvas).OfType<ScalableNeedleGeometry>().Single();
        // Draws frames until the needle's animation has run its course.
        void Draw()
        {
            // Runs for 1.5 s of wall time. Each pass runs pending UI jobs, renders a frame and
            // sleeps 15 ms, giving at most about 100 frames.
            var end = DateTime.Now.AddSeconds(1.5);
            while (DateTime.Now < end)
            {
                Dispatcher.UIThread.RunJobs();
                window.CaptureRenderedFrame();
                System.Threading.Thread.Sleep(15);
            }
        }

        Draw();
        float radius = Needle().Radius;
        // The 40-pixel chart gives the base class a radius of 18, scaled by 0.7.
        Assert.Equal(18 * 0.7f, radius, 3);
        item.NumberValue = 60;
        Draw();
        item.NumberValue = 80;
        Draw();
        // After values 60 and 80, the radius must still equal the one measured at 20.
        Assert.Equal(radius, Needle().Radius);
        // The half-width is 0.15 of the radius: with 12.6, that is 1.89.
        Assert.Equal(radius * 0.15f, Needle().HalfWidth);
    }
}
