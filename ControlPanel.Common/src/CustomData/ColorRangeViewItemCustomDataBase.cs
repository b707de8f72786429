using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using ControlPanel.Common.ViewItems;
using ReactiveUI;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// Holds the gauge bounds and an ordered list of colour ranges that EnforceContiguity keeps chained
/// from Min to Max.
/// </summary>
public abstract class ColorRangeViewItemCustomDataBase : ViewItemCustomDataBase
{
    private double _min;
    private double _max;
    private string _minText = string.Empty;
    private string _maxText = string.Empty;
    private bool _isFixedRange;
    private bool _isColorRangesExpanded;
    private bool _isSuppressNotifications;

    public ObservableCollection<ColorRange> ColorRanges { get; } = [];

    /// <summary>
    /// This tracks the ranges the class has subscribed to, because a Reset event carries no
    /// OldItems to unsubscribe from.
    /// </summary>
    private readonly List<ColorRange> _subscribedRanges = [];

    protected ColorRangeViewItemCustomDataBase()
    {
        MinText = Min.ToString(CultureInfo.InvariantCulture);
        MaxText = Max.ToString(CultureInfo.InvariantCulture);

        ColorRanges.CollectionChanged += OnColorRangesCollectionChanged;
    }


    /// <summary>
    /// Gets or sets the minimum value of the gauge.
    /// </summary>
    public double Min
    {
        get => _min;
        set => SetValue(value, nameof(Min), nameof(MinText), ref _min, ref _minText);
    }

    /// <summary>
    /// Gets or sets the minimum value of the gauge as text.
    /// </summary>
    public string MinText
    {
        get => _minText;
        set => SetValueText(value, nameof(Min), nameof(MinText), ref _min, ref _minText);
    }

    /// <summary>
    /// Gets or sets the maximum value of the gauge.
    /// </summary>
    public double Max
    {
        get => _max;
        set => SetValue(value, nameof(Max), nameof(MaxText), ref _max, ref _maxText);
    }

    /// <summary>
    /// Gets or sets the maximum value of the gauge as text.
    /// </summary>
    public string MaxText
    {
        get => _maxText;
        set => SetValueText(value, nameof(Max), nameof(MaxText), ref _max, ref _maxText);
    }

    /// <summary>
    /// Gets or sets whether the gauge range is fixed or dynamic (automatically adjusted).
    /// </summary>
    public bool IsFixedRange
    {
        get => _isFixedRange;
        set => this.RaiseAndSetIfChanged(ref _isFixedRange, value);
    }

    /// <summary>
    /// Gets or sets whether the color ranges sub-menu is expanded by default.
    /// </summary>
    public bool IsColorRangesExpanded
    {
        get => _isColorRangesExpanded;
        set => this.RaiseAndSetIfChanged(ref _isColorRangesExpanded, value);
    }

    /// <summary>
    /// Gets whether this item has any number of invalid color ranges.
    /// </summary>
    public bool HasInvalidColorRanges => ColorRanges.Any(r => r.IsInvalid);

    /// <summary>
    /// Replaces the current color ranges with the provided set without triggering
    /// property-change notifications for each individual range.
    /// </summary>
    /// <param name="ranges">The color ranges to load.</param>
    public void LoadColorRanges(IEnumerable<ColorRange> ranges)
    {
        // Suppression stops a notification for each Add and makes EnforceContiguity skip until
        // loading finishes.
        _isSuppressNotifications = true;

        try
        {
            ColorRanges.Clear();

            foreach (var range in ranges)
            {
                ColorRanges.Add(range);
            }
        }
        finally
        {
            _isSuppressNotifications = false;
        }

        // This is called after the flag is cleared, because EnforceContiguity returns early while
        // suppressed.
        EnforceContiguity();
    }

    public void RaiseColorRangesChanged()
    {
        if (_isSuppressNotifications) return;
        this.RaisePropertyChanged(nameof(ColorRanges));
    }

    #region Color range change tracking

    private void OnColorRangesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Clear raises a Reset with no item lists, so the handlers are detached using the tracked
        // list.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            foreach (var range in _subscribedRanges)
            {
                range.PropertyChanged -= OnColorRangePropertyChanged;
            }

            _subscribedRanges.Clear();
        }

        if (e.OldItems != null)
        {
            foreach (ColorRange range in e.OldItems)
            {
                range.PropertyChanged -= OnColorRangePropertyChanged;
                _subscribedRanges.Remove(range);
            }
        }

        if (e.NewItems != null)
        {
            foreach (ColorRange range in e.NewItems)
            {
                range.PropertyChanged += OnColorRangePropertyChanged;
                _subscribedRanges.Add(range);
            }
        }

        RaiseInvalidColorRangesChanged();
    }

    private void OnColorRangePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ColorRange.IsInvalid))
        {
            RaiseInvalidColorRangesChanged();
        }
    }

    private void RaiseInvalidColorRangesChanged()
    {
        if (_isSuppressNotifications) return;
        this.RaisePropertyChanged(nameof(HasInvalidColorRanges));
    }

    #endregion

    #region Ranges contiguity

    /// <summary>
    /// Forces the color ranges to be contiguous and with the last max value matching the actual max value.
    /// </summary>
    public void EnforceContiguity()
    {
        // This also prevents re-entry when setting range values triggers handlers that call back
        // in.
        if (_isSuppressNotifications) return;
        if (ColorRanges.Count == 0) return;

        _isSuppressNotifications = true;

        try
        {
            double currentMin = Min;

            foreach (var range in ColorRanges)
            {
                // Each range starts where the previous one ended and is clamped into the range
                // from Min to Max. For example, with Min 0 and Max 100 and maxima of 30, 20 and
                // 150, the ranges become 0–30, 30–30 and 30–100.
                range.MinValue = currentMin;

                if (range.MaxValue < currentMin)
                {
                    range.MaxValue = currentMin;
                }

                if (range.MaxValue > Max)
                {
                    range.MaxValue = Max;
                }

                currentMin = range.MaxValue;
            }

            int lastIndex = ColorRanges.Count - 1;

            // The last range is always stretched to Max, even if the ranges before it ended early.
            ColorRanges[lastIndex].MaxValue = Max;

            // Synchronize IsLastRange property
            for (int i = 0; i < ColorRanges.Count; i++)
            {
                ColorRanges[i].IsLastRange = i == lastIndex;
            }
        }
        finally
        {
            _isSuppressNotifications = false;
        }

        // A single notification replaces the ones suppressed during the loop.
        RaiseInvalidColorRangesChanged();
    }

    #endregion
}
