/*
 * Holds the chart pieces for one gauge: the series array, extra visual elements and an optional
 * needle, plus settings that are pushed into them. Band width is written into each
 * PieSeries<ObservableValue> in Series, both when the width changes and when a new array is
 * assigned. Length scale and colour are written into Needle only while their setters run. Needle
 * is a plain property, so it must be assigned before NeedleLengthScale and ValueColor for those
 * values to reach it.
 */
using System;

using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.VisualElements;

using ReactiveUI;

using SkiaSharp;

namespace ControlPanel.Common.Controls;

public class GaugeCell : ReactiveObject
{
    private ISeries[] _series = [];

    private double _bandWidth = 20.0; // pts wide

    public ISeries[] Series
    {
        get => _series;
        set
        {
            this.RaiseAndSetIfChanged(ref _series, value);
            // This call runs even when the same array is assigned again, so the series in it
            // always receive the current width.
            ApplyBandWidthToSeries();
        }
    }

    public double BandWidth
    {
        get => _bandWidth;
        set
        {
            if (_bandWidth.Equals(value))
            {
                return;
            }

            _bandWidth = value;
            ApplyBandWidthToSeries();
        }
    }

    public VisualElement[] VisualElements { get; set; } = [];

    /// <summary>
    /// Shared needle body. May be null, in which case no body is drawn.
    /// </summary>
    public ScalableNeedleVisual? Needle { get; set; }

    private float _needleLengthScale = 0.7f;

    public float NeedleLengthScale
    {
        get => _needleLengthScale;
        set
        {
            if (_needleLengthScale.Equals(value))
            {
                return;
            }

            _needleLengthScale = value;
            if (Needle is not null)
            {
                Needle.LengthScale = value;
            }
        }
    }

    private string _valueColor = "#606060";

    /// <summary>
    /// Colour of the needle body, as "#RRGGBB".
    /// </summary>
    public string ValueColor
    {
        get => _valueColor;
        set
        {
            if (_valueColor == value)
            {
                return;
            }
            this.RaiseAndSetIfChanged(ref _valueColor, value);
            ApplyValueColorToNeedle();
        }
    }

    private void ApplyValueColorToNeedle()
    {
        if (Needle is null)
        {
            return;
        }
        // If SKColor cannot parse the string, the needle keeps its existing fill, although the
        // text is still stored in ValueColor.
        if (SKColor.TryParse(_valueColor, out var parsed))
        {
            Needle.Fill = new SolidColorPaint(parsed);
        }
    }

    private void ApplyBandWidthToSeries()
    {
        foreach (var series in _series)
        {
            // Series of any other type keep their own MaxRadialColumnWidth.
            if (series is PieSeries<ObservableValue> pieSeries)
            {
                pieSeries.MaxRadialColumnWidth = _bandWidth;
            }
        }
    }
}
