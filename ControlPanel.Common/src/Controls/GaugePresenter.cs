/*
 * Keeps a LiveCharts angular gauge in step with a view item. The color ranges of its gauge custom
 * data become colored pie sections, and the NumberValue of its first item drives the needle and
 * the value color. The constructor builds the gauge and then subscribes to the view item, its
 * custom data and its item, and each change event rebuilds the sections or re-syncs the value.
 * Dispose removes all three subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Extensions;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
namespace ControlPanel.Common.Controls;
public sealed class GaugePresenter : IDisposable
{
	private readonly ViewItemBase _viewItem;

	/// <summary>
	/// The gauge custom data currently subscribed to, or null when the view item's custom data is
	/// of another type; the color and needle logic read their ranges from here.
	/// </summary>
	private GaugeViewItemCustomData? _watchedCustomData;

	/// <summary>
	/// The first item when it is a ControlPanelTextItem, otherwise null, in which case the needle
	/// value falls back to 0.
	/// </summary>
	private ControlPanelTextItem? _watchedItem;

	public GaugeCell Gauge { get; }

	private ControlPanelItemBase Item => _viewItem.Items[0];

	public GaugePresenter(ViewItemBase viewItem)
	{
		_viewItem = viewItem;
		Gauge = BuildGauge();
		_viewItem.PropertyChanged += OnViewItemPropertyChanged;
		// Both subscriptions must be in place before SyncNumberValue, which reads the watched
		// fields to place the needle and pick the color.
		AttachCustomData(_viewItem.CustomData);
		AttachItem(Item);
		SyncNumberValue();
	}

	private GaugeCell BuildGauge()
	{
		// The needle is drawn at 70% of its laid-out length, and it serves both as the gauge's
		// Needle and as its only visual element.
		ScalableNeedleVisual needle = new ScalableNeedleVisual
		{
			LengthScale = 0.7f
		};
		GaugeViewItemCustomData? gaugeCustomData = _viewItem.CustomData as GaugeViewItemCustomData;
		return new GaugeCell
		{
			Series = BuildColorRangeSeries(gaugeCustomData?.ColorRanges),
			Needle = needle,
			VisualElements = new LiveChartsCore.VisualElements.VisualElement[1] { needle }
		};
	}

	private void RebuildSeries()
	{
		GaugeViewItemCustomData? gaugeCustomData = _viewItem.CustomData as GaugeViewItemCustomData;
		Gauge.Series = BuildColorRangeSeries(gaugeCustomData?.ColorRanges);
	}

	private void OnViewItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "CustomData")
		{
			// The handler on the replaced custom data is removed first, so that the old object's
			// changes no longer reach this gauge.
			DetachCustomData();
			AttachCustomData(_viewItem.CustomData);
			RebuildSeries();
			SyncNumberValue();
		}
	}

	private void OnCustomDataPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "ColorRanges")
		{
			RebuildSeries();
			SyncNumberValue();
		}
	}

	private void AttachCustomData(ViewItemCustomDataBase customData)
	{
		if (customData is GaugeViewItemCustomData gaugeCustomData)
		{
			_watchedCustomData = gaugeCustomData;
			gaugeCustomData.PropertyChanged += OnCustomDataPropertyChanged;
		}
	}

	private void DetachCustomData()
	{
		if (_watchedCustomData != null)
		{
			_watchedCustomData.PropertyChanged -= OnCustomDataPropertyChanged;
			_watchedCustomData = null;
		}
	}

	private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "NumberValue")
		{
			SyncNumberValue();
		}
	}

	private void AttachItem(ControlPanelItemBase item)
	{
		if (item is ControlPanelTextItem textItem)
		{
			_watchedItem = textItem;
			textItem.PropertyChanged += OnItemPropertyChanged;
		}
	}

	private void DetachItem()
	{
		if (_watchedItem != null)
		{
			_watchedItem.PropertyChanged -= OnItemPropertyChanged;
			_watchedItem = null;
		}
	}

	private void SyncNumberValue()
	{
		// With no watched text item, the value is 0.
		double value = _watchedItem?.NumberValue ?? 0.0;
		ApplyNeedleValue(value);
		Gauge.ValueColor = ResolveValueColor(value);
	}

	private string ResolveValueColor(double value)
	{
		// Without ranges, the current ValueColor is kept.
		if (_watchedCustomData?.ColorRanges is not { Count: > 0 } ranges)
		{
			return Gauge.ValueColor;
		}
		// The first range whose MaxValue is at least the value wins, so values below the first
		// range take its color. For example, with ranges ending at 30 and 100, the value 25 gets
		// the first color and 120 falls through to the last.
		foreach (ColorRange range in ranges)
		{
			if (value <= range.MaxValue)
			{
				return range.Color;
			}
		}
		return ranges[ranges.Count - 1].Color;
	}

	private void ApplyNeedleValue(double value)
	{
		if (Gauge.Needle == null)
		{
			return;
		}
		// Without ranges, the needle keeps its previous value.
		IList<ColorRange>? ranges = _watchedCustomData?.ColorRanges;
		if (ranges == null || ranges.Count == 0)
		{
			return;
		}
		// The value is clamped to the span from the first range's MinValue to the last range's
		// MaxValue, so with ranges 0–30 and 30–100 the value 130 becomes 100 and -5 becomes 0.
		double minValue = ranges.First().MinValue;
		if (value < minValue)
		{
			value = minValue;
		}
		double maxValue = ranges.Last().MaxValue;
		if (value > maxValue)
		{
			value = maxValue;
		}
		Gauge.Needle.Value = value;
	}

	private static ISeries[] BuildColorRangeSeries(IList<ColorRange>? ranges)
	{
		// With no ranges, the gauge shows a single light gray section of 100 plus the transparent
		// background item.
		if (ranges == null || ranges.Count == 0)
		{
			return (from s in GaugeGenerator.BuildAngularGaugeSections(new GaugeItem(100.0, delegate(PieSeries<ObservableValue> s)
				{
					s.Fill = new SolidColorPaint(SKColors.LightGray);
					s.IsHoverable = false;
				}), new GaugeItem(BaseGaugeItem<PieSeries<ObservableValue>>.Background, delegate(PieSeries<ObservableValue> s)
				{
					s.Fill = new SolidColorPaint(SKColors.Transparent);
				}))
				select (ISeries)s).ToArray();
		}
		List<GaugeItem> sections = new List<GaugeItem>(ranges.Count + 1);
		foreach (ColorRange range in ranges)
		{
			// Each section is sized by its range's width, so ranges 0–30 and 30–100 give sections
			// of 30 and 70. Ranges with zero or negative width are skipped.
			double width = range.MaxValue - range.MinValue;
			if (!(width <= 0.0))
			{
				// A color string that SkiaSharp cannot parse is drawn gray.
				SKColor skColor = SKColor.TryParse(range.Color, out var parsedColor) ? parsedColor : SKColors.Gray;
				sections.Add(new GaugeItem(width, delegate(PieSeries<ObservableValue> s)
				{
					s.Fill = new SolidColorPaint(skColor);
					s.IsHoverable = false;
				}));
			}
		}
		sections.Add(new GaugeItem(BaseGaugeItem<PieSeries<ObservableValue>>.Background, delegate(PieSeries<ObservableValue> s)
		{
			s.Fill = new SolidColorPaint(SKColors.Transparent);
		}));
		return (from s in GaugeGenerator.BuildAngularGaugeSections(sections.ToArray())
			select (ISeries)s).ToArray();
	}

	public void Dispose()
	{
		_viewItem.PropertyChanged -= OnViewItemPropertyChanged;
		DetachCustomData();
		DetachItem();
	}
}
