using System.Globalization;
using ReactiveUI;

namespace ControlPanel.Common.CustomData;

/// <summary>
/// Keeps MaxValue and its editable text in sync with validation through the base class; MinValue
/// has no text counterpart.
/// </summary>
public class ColorRange : NotifyDataErrorInfoImpl
{
    /// <summary>
    /// The default color for new color ranges.
    /// </summary>
    public static readonly string DefaultColorRangeColor = "#3A8C55";

    private double _maxValue;
    private double _minValue;
    private bool _isLastRange;
    private string _maxValueText = string.Empty;
    private string _color = DefaultColorRangeColor;

    public ColorRange()
    {
        // This seeds the text to "0" so it matches the default MaxValue before the editor binds to
        // it.
        MaxValueText = MaxValue.ToString(CultureInfo.InvariantCulture);

        // IsInvalid is computed, so it has to be raised by hand whenever either bound changes.
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(MinValue) || e.PropertyName == nameof(MaxValue))
            {
                this.RaisePropertyChanged(nameof(IsInvalid));
            }
        };
    }

    /// <summary>
    /// Gets or sets the maximum value of the color range.
    /// </summary>
    public double MaxValue
    {
        get => _maxValue;
        set => SetValue(value, nameof(MaxValue), nameof(MaxValueText), ref _maxValue, ref _maxValueText);
    }

    /// <summary>
    /// Gets or sets the minimum value of the color range.
    /// </summary>
    public double MinValue
    {
        get => _minValue;
        set => this.RaiseAndSetIfChanged(ref _minValue, value);
    }

    /// <summary>
    /// Gets or sets the maximum value of the color range as text.
    /// </summary>
    public string MaxValueText
    {
        get => _maxValueText;
        set => SetValueText(value, nameof(MaxValue), nameof(MaxValueText), ref _maxValue, ref _maxValueText);
    }

    /// <summary>
    /// Gets or sets the color of the color range.
    /// </summary>
    public string Color
    {
        get => _color;
        set => this.RaiseAndSetIfChanged(ref _color, value);
    }

    /// <summary>
    /// Gets or sets whether this range has an open upper bound (infinity).
    /// Only one range should have this set to true, and it should be the last range.
    /// </summary>
    public bool IsLastRange
    {
        get => _isLastRange;
        set => this.RaiseAndSetIfChanged(ref _isLastRange, value);
    }

    /// <summary>
    /// Gets whether this color range has invalid values (e.g. max is less than or equal to min).
    /// </summary>
    public bool IsInvalid => MaxValue <= MinValue;
}
