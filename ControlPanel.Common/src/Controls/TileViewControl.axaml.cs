/*
 * Lays out a tile whose title row is shown only when the body still fits beneath it. Changes to
 * the root's bounds, to the visibility of the title elements, and layout invalidations from the
 * attached body all lead into one guarded update. That update measures the space left under a
 * shown title, asks the body how much height it needs, and then shows or hides the title row
 * through its opacity, hit testing and height. Only one body is tracked at a time, through the
 * attach and detach handlers.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using ControlPanel.Common.Converters;
using ControlPanel.Common.Items;

namespace ControlPanel.Common.Controls;

public partial class TileViewControl : UserControl
{
    private static readonly Thickness TitleHiddenContentInsets = new(8);
    /// <summary>
    /// The top inset of 32 is the 8 tile inset, plus the 16 title row, plus the 8 gap below it.
    /// </summary>
    private static readonly Thickness TitleShownContentInsets = new(8, 32, 8, 8);
    /// <summary>
    /// Tolerance when comparing heights, so a body needing 60.3 in 60 still keeps the title.
    /// </summary>
    private static readonly double LayoutEpsilon = 0.5;

    private TileBodyControlBase? _body;
    private IDisposable? _rootBoundsSubscription;
    private IDisposable? _titleGridVisibilitySubscription;
    private IDisposable? _titleTextVisibilitySubscription;
    private IDisposable? _titleIconVisibilitySubscription;
    private IDisposable? _titleErrorIconVisibilitySubscription;
    private bool _isUpdatingControls;
    private bool _updateControlsPending;

    private const double TileInset = 8d;
    private const double TitleRowHeight = 16d;
    private const double TitleGapHeight = 8d;

    public TileViewControl()
    {
        InitializeComponent();

        // Avalonia property observables also emit the current value on subscribe, so the layout is
        // first computed here.
        _rootBoundsSubscription = Root.GetObservable(BoundsProperty).Subscribe(_ => { UpdateControlsActiveClasses(); });
        _titleGridVisibilitySubscription = TitleGrid.GetObservable(IsVisibleProperty).Subscribe(_ => { UpdateControlsActiveClasses(); });
        _titleTextVisibilitySubscription = TitleText.GetObservable(IsVisibleProperty).Subscribe(_ => { UpdateControlsActiveClasses(); });
        _titleIconVisibilitySubscription = TitleIcon.GetObservable(IsVisibleProperty).Subscribe(_ => { UpdateControlsActiveClasses(); });
        _titleErrorIconVisibilitySubscription = TitleErrorIcon.GetObservable(IsVisibleProperty).Subscribe(_ => { UpdateControlsActiveClasses(); });
    }

    private void OnBodyAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        if (sender is not TileBodyControlBase body)
            return;

        // A re-attach of the tracked body keeps its single handler instead of adding a second one.
        if (ReferenceEquals(_body, body))
            return;

        DetachBody();

        _body = body;
        _body.LayoutInvalidated += OnBodyLayoutInvalidated;
        UpdateControlsActiveClasses();
    }

    private void OnBodyDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        // A detach of a body that is no longer tracked leaves the current body's handler in place.
        if (sender is TileBodyControlBase body && ReferenceEquals(_body, body))
            DetachBody();
    }

    private void DetachBody()
    {
        if (_body == null)
            return;

        _body.LayoutInvalidated -= OnBodyLayoutInvalidated;
        _body = null;
    }

    private void OnBodyLayoutInvalidated(object? sender, EventArgs e)
    {
        UpdateControlsActiveClasses();
    }

    private void UpdateControlsActiveClasses()
    {
        // Setting heights or calling ApplyLayout can raise bounds or invalidation events back into
        // this method, so nested calls only set a flag and the outer loop reruns the pass.
        if (_isUpdatingControls)
        {
            _updateControlsPending = true;
            return;
        }

        _isUpdatingControls = true;
        try
        {
            do
            {
                _updateControlsPending = false;
                UpdateLayoutRegions();
            }
            while (_updateControlsPending);
        }
        finally
        {
            _isUpdatingControls = false;
        }
    }

    private void UpdateLayoutRegions()
    {
        // IsVisible is the wanted state, and this code never writes it, so hiding the title does
        // not feed back through the visibility subscriptions.
        bool desiredTitleVisibility = TitleGrid.IsVisible;
        double availableValueWidth = GetAvailableValueWidth(TitleShownContentInsets);
        double availableValueHeight = GetAvailableValueHeight(TitleShownContentInsets);
        double requiredValueHeight = _body?.GetRequiredContentHeight(availableValueWidth, availableValueHeight) ?? 0;

        // With a 200 by 100 root, 60 is available under the title, so a body needing 70 hides the
        // title and is then given 84.
        bool titleVisibility = desiredTitleVisibility && requiredValueHeight <= availableValueHeight + LayoutEpsilon;

        Thickness contentInsets = titleVisibility ? TitleShownContentInsets : TitleHiddenContentInsets;
        double titleHeight = titleVisibility ? TitleRowHeight : 0;
        double titleGapHeight = titleVisibility ? TitleGapHeight : 0;
        bool controlsVisibility = titleVisibility;

        double titleOpacity = controlsVisibility ? 1 : 0;
        // Each property is written only when it differs, which keeps a settled layout from raising
        // more change events.
        if (TitleGrid.Opacity != titleOpacity)
            TitleGrid.Opacity = titleOpacity;

        if (TitleGrid.IsHitTestVisible != controlsVisibility)
            TitleGrid.IsHitTestVisible = controlsVisibility;

        if (TitleGrid.Height != titleHeight)
            TitleGrid.Height = titleHeight;

        if (TitleGap.Height != titleGapHeight)
            TitleGap.Height = titleGapHeight;

        _body?.ApplyLayout(
            GetAvailableValueWidth(contentInsets),
            GetAvailableValueHeight(contentInsets),
            titleVisibility);
    }

    private double GetAvailableValueWidth(Thickness insets)
    {
        // Clamps to zero when the root is narrower than the insets; a width of 10 minus 16 gives
        // 0.
        return Math.Max(Root.Bounds.Width - insets.Left - insets.Right, 0);
    }

    private double GetAvailableValueHeight(Thickness insets)
    {
        return Math.Max(Root.Bounds.Height - insets.Top - insets.Bottom, 0);
    }
}
