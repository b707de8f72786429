/*
 * Shows how long ago Time was as a lowercased relative phrase, chosen from four interval buckets.
 * A background-priority dispatcher timer keeps the phrase current. Update runs on load, on each
 * tick and on each Time change. While the control is in the visual tree, Update reschedules the
 * timer to just after the next minute boundary, and unloading stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.VisualTree;
namespace ControlPanel.Common.Controls;
public class NotificationUpdateTimeTextBlock : TextBlock
{
	private class IntervalData
	{
		public TimeSpan Unit { get; set; }

		public TimeSpan Duration { get; set; }

		public string TextFormat { get; set; } = "";

		public string Format(TimeSpan elapsed)
		{
			// The count is the number of whole units elapsed, so 125 minutes with an hour unit
			// gives 2. A zero unit, used by the just-now bucket, gives 0.
			long count = Unit == TimeSpan.Zero ? 0L : elapsed.Ticks / Unit.Ticks;
			return string.Format(TextFormat, count);
		}
	}

	public static readonly StyledProperty<DateTime?> TimeProperty = AvaloniaProperty.Register<NotificationUpdateTimeTextBlock, DateTime?>("Time");

	private readonly DispatcherTimer _updateTimer = new DispatcherTimer(DispatcherPriority.Background);

	/// <summary>
	/// Buckets are ordered by increasing Duration, and Update takes the first one whose Duration
	/// exceeds the elapsed time.
	/// </summary>
	private static readonly List<IntervalData> IntervalDataList = new List<IntervalData>
	{
		new IntervalData
		{
			Unit = TimeSpan.Zero,
			Duration = TimeSpan.FromMinutes(1.0),
			TextFormat = ControlPanel.Common.Resources.NotificationUpdateTimeTextBlock_UpdatedJustNow
		},
		new IntervalData
		{
			Unit = TimeSpan.FromMinutes(1.0),
			Duration = TimeSpan.FromHours(1.0),
			TextFormat = ControlPanel.Common.Resources.NotificationUpdateTimeTextBlock_UpdatedMinutesAgo
		},
		new IntervalData
		{
			Unit = TimeSpan.FromHours(1.0),
			Duration = TimeSpan.FromDays(1.0),
			TextFormat = ControlPanel.Common.Resources.NotificationUpdateTimeTextBlock_UpdatedHoursAgo
		},
		new IntervalData
		{
			Unit = TimeSpan.FromDays(1.0),
			Duration = TimeSpan.MaxValue,
			TextFormat = ControlPanel.Common.Resources.NotificationUpdateTimeTextBlock_UpdatedDaysAgo
		}
	};

	public DateTime? Time
	{
		get
		{
			return GetValue(TimeProperty);
		}
		set
		{
			SetValue(TimeProperty, value);
		}
	}

	public NotificationUpdateTimeTextBlock()
	{
		_updateTimer.Interval = TimeSpan.FromMinutes(1.0);
		_updateTimer.Tick += OnUpdateTimerTick;
		base.Loaded += OnLoaded;
		base.Unloaded += OnUnloaded;
	}

	private void OnLoaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
	{
		Update();
	}

	private void OnUnloaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
	{
		_updateTimer.Stop();
	}

	private void OnUpdateTimerTick(object? sender, EventArgs e)
	{
		Update();
	}

	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		base.OnPropertyChanged(change);
		if (change.Property == TimeProperty)
		{
			Update();
		}
	}

	private void RestartTimer()
	{
		_updateTimer.Stop();
		// The timer fires one second past the next minute, so at second 45 the interval is 16
		// seconds.
		_updateTimer.Interval = TimeSpan.FromSeconds(61 - DateTime.UtcNow.Second);
		_updateTimer.Start();
	}

	private void Update()
	{
		if (!Time.HasValue)
		{
			base.Text = string.Empty;
			_updateTimer.Stop();
		}
		else
		{
			// Time is subtracted from UtcNow, so it is taken as UTC. A future Time gives a
			// negative span, which lands in the just-now bucket.
			TimeSpan elapsed = DateTime.UtcNow - Time.Value;
			IntervalData data = IntervalDataList.FirstOrDefault((IntervalData x) => elapsed < x.Duration) ?? IntervalDataList.Last();
			base.Text = data.Format(elapsed).ToLowerInvariant();
			if (Avalonia.VisualTree.VisualExtensions.IsAttachedToVisualTree(this))
			{
				RestartTimer();
			}
		}
	}
}
