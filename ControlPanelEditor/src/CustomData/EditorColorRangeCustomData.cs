/*
 * Wraps a color-range custom data object with editor commands that add and remove ranges, keeping
 * the count between MinColorRanges and MaxColorRanges. It listens to the collection, to each added
 * range and to the data's own properties. A change in count, in a range's MaxValue or in the
 * data's Min or Max calls EnforceContiguity and then RaiseColorRangesChanged on the wrapped data.
 * A Color change only raises the change notification.
 */
using Avalonia.Media;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Interface;
using ReactiveUI;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reactive;

namespace ControlPanelEditor.CustomData;

public sealed class EditorColorRangeCustomData : ReactiveObject
{
    private const int MinColorRanges = 1;
    private const int MaxColorRanges = 5;

    private readonly ColorRangeViewItemCustomDataBase _data;

    public EditorColorRangeCustomData(ColorRangeViewItemCustomDataBase data, IIconLoader iconLoader)
    {
        _data = data;
        data.ColorRanges.CollectionChanged += OnColorRangesCollectionChanged;
        data.PropertyChanged += OnDataPropertyChanged;

        // CanAddColorRange and CanRemoveColorRange are computed from the count, so WhenAnyValue
        // sees new values only when OnColorRangesCollectionChanged raises them by name.
        AddColorRangeCommand = ReactiveCommand.Create(AddColorRange, this.WhenAnyValue(x => x.CanAddColorRange));
        RemoveColorRangeCommand = ReactiveCommand.Create<ColorRange>(RemoveColorRange, this.WhenAnyValue(x => x.CanRemoveColorRange));

        if (iconLoader is not null)
        {
            AddColorRangeIcon = iconLoader.LoadIcon("_41").ConvertToAvaloniaImage();
            TrashBinIcon = iconLoader.LoadIcon("_42").ConvertToAvaloniaImage();
        }
    }

    public bool CanAddColorRange => _data.ColorRanges.Count < MaxColorRanges;

    public bool CanRemoveColorRange => _data.ColorRanges.Count > MinColorRanges;

    public ReactiveCommand<Unit, Unit> AddColorRangeCommand { get; }

    public ReactiveCommand<ColorRange, Unit> RemoveColorRangeCommand { get; }

    public IImage? AddColorRangeIcon { get; }

    public IImage? TrashBinIcon { get; }

    private void OnColorRangesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Removed ranges are unsubscribed and added ones subscribed, so edits to a range reach
        // OnRangePropertyChanged only while it sits in the collection.
        if (e.OldItems is not null)
            foreach (ColorRange range in e.OldItems)
                range.PropertyChanged -= OnRangePropertyChanged;

        if (e.NewItems is not null)
            foreach (ColorRange range in e.NewItems)
                range.PropertyChanged += OnRangePropertyChanged;

        // Raising both names makes the commands re-read the count. For example, going from 4 to 5
        // ranges turns CanAddColorRange false and disables AddColorRangeCommand.
        this.RaisePropertyChanged(nameof(CanAddColorRange));
        this.RaisePropertyChanged(nameof(CanRemoveColorRange));
        // Contiguity is enforced before the notification, so listeners see the adjusted
        // boundaries.
        _data.EnforceContiguity();
        _data.RaiseColorRangesChanged();
    }

    private void OnRangePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only MaxValue moves a boundary, so only it needs EnforceContiguity; Color changes just
        // need the notification below.
        if (e.PropertyName == nameof(ColorRange.MaxValue))
            _data.EnforceContiguity();

        if (e.PropertyName is nameof(ColorRange.MaxValue) or nameof(ColorRange.Color))
            _data.RaiseColorRangesChanged();
    }

    private void OnDataPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Min and Max bound the ranges, so changing either can push range boundaries out of place.
        if (e.PropertyName is nameof(ColorRangeViewItemCustomDataBase.Min) or nameof(ColorRangeViewItemCustomDataBase.Max))
        {
            _data.EnforceContiguity();
            _data.RaiseColorRangesChanged();
        }
    }

    private void AddColorRange()
    {
        // Repeats the command's can-execute condition.
        if (!CanAddColorRange)
            return;

        // A new range ends at the current Max and uses the default color; the collection-changed
        // handler then subscribes to it and enforces contiguity.
        _data.ColorRanges.Add(new ColorRange
        {
            MaxValue = _data.Max,
            Color = ColorRange.DefaultColorRangeColor
        });
    }

    private void RemoveColorRange(ColorRange range)
    {
        // With only MinColorRanges left, removal is ignored, so at least one range always remains.
        if (!CanRemoveColorRange)
            return;
        _data.ColorRanges.Remove(range);
    }
}
