/*
 * Sizes an arc gauge tile body to the space it is given. ApplyLayout picks a size tier from
 * GaugeParams by the smaller of width and height. It then hides or sizes the pie chart, decides
 * whether the update-time text fits below it, sizes the value text, and pushes band width and
 * needle scale into the gauge of a GaugeTileViewControlData DataContext. The attach handlers
 * capture the chart, value text and update-time text, and subscribe to their visibility, text or
 * time so that RaiseLayoutInvalidated is called when these change. Until an element has been
 * captured, ApplyLayout skips it.
 */
using ControlPanel.Common.Items;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using LiveChartsCore.SkiaSharpView.Avalonia;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using LiveChartsCore.SkiaSharpView;

namespace ControlPanel.Common.Controls
{
    /// <summary>
    /// Arc gauge visualization method
    /// </summary>
    public class GaugeTileViewContentControl : TileBodyControlBase
    {
        /// <summary>
        /// Tiers are ordered by descending WindowSize because SelectGaugeParameters returns the
        /// first tier whose WindowSize fits, so reordering them would change which tier is picked.
        /// </summary>
        private static readonly GaugeParameters[] GaugeParams =
        [
            new() { FontSize = 42, WindowSize = 250, BandWidth = 24, NeedleLengthScale = 0.80f }, // Large gauge
            new() { FontSize = 28, WindowSize = 180, BandWidth = 18, NeedleLengthScale = 0.80f }, // Medium gauge
            new() { FontSize = 18, WindowSize = 120, BandWidth = 12, NeedleLengthScale = 0.75f }, // Small gauge
            new() { FontSize = 14, WindowSize =  80, BandWidth =  9, NeedleLengthScale = 0.70f }, // Compact gauge
            new() { FontSize = 10, WindowSize =  50, BandWidth =  5, NeedleLengthScale = 0.70f }, // Minimal gauge
        ];
        /// <summary>
        /// Hides the chart when either dimension is below this size, and is also the fixed height
        /// GetRequiredContentHeight reports.
        /// </summary>
        private static readonly int MinGaugeSize = 40;
        /// <summary>
        /// Chart height that must remain after the update-time text and its margin are taken out;
        /// otherwise that text is hidden.
        /// </summary>
        private static readonly int MinGaugeSizeToHideValueUpdateText = 60;
        private static readonly int UpdateTimeMargin = 8;
        /// <summary>
        /// Lower bound for MaxWidth, so a zero or negative available width never becomes the text
        /// limit.
        /// </summary>
        private static readonly double MinVisibleSize = 1d;
        /// <summary>
        /// Used when the update-time block has no usable explicit Height, such as an unset NaN.
        /// </summary>
        private static readonly double UpdateTimeDefaultHeight = 12d;

        private PieChart? _pieChart = null;
        private TextBlock? _textValue = null;
        private NotificationUpdateTimeTextBlock? _textValueUpdateTime = null;
        /// <summary>
        /// Kept so that a repeated attach disposes the earlier subscription before creating a new
        /// one, avoiding duplicate callbacks.
        /// </summary>
        private IDisposable? _textValueUpdateTimeTextSubscription = null;
        private IDisposable? _textValueUpdateTimeTimeSubscription = null;
        private IDisposable? _pieChartVisibilitySubscription = null;
        private IDisposable? _textValueSubscription = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public GaugeTileViewContentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the required height for the gauge content.
        /// </summary>
        /// <param name="availableWidth">Available width</param>
        /// <param name="availableHeight">Available height</param>
        /// <returns>Required height</returns>
        public override double GetRequiredContentHeight(double availableWidth, double availableHeight)
        {
            // Gauge typically needs a minimum height to be readable.
            return MinGaugeSize;
        }

        /// <summary>
        /// Applies layout based on available space.
        /// </summary>
        /// <param name="availableWidth">Available width for content.</param>
        /// <param name="availableHeight">Available height for content.</param>
        /// <param name="titleVisible">Title visibility</param>
        public override void ApplyLayout(double availableWidth, double availableHeight, bool titleVisible)
        {
            // The tier is chosen before the chart checks because the value text and gauge styling
            // below use it even when the chart is hidden.
            var gaugeParameters = SelectGaugeParameters(availableWidth, availableHeight);
            if (_pieChart != null)
            {
                // For example, a width of 35 hides the chart whatever the height is.
                if (availableWidth < MinGaugeSize || availableHeight < MinGaugeSize)
                {
                    _pieChart.IsVisible = false;
                }
                else
                {
                    _pieChart.IsVisible = true;
                    _pieChart.Width = availableWidth;

                    // With an unset Height this is 8 + 12 = 20.
                    double updateTimeTotalHeight = UpdateTimeMargin + GetUpdateTimeControlHeight(_textValueUpdateTime);

                    // The update-time text is shown only when it has a Time, the title is visible
                    // and the height leaves room. For example, a height of 100 gives 60 + 20 = 80
                    // ≤ 100, so the chart gets 80 and the text is shown.
                    if ((_textValueUpdateTime?.Time != null) &&
                        titleVisible &&
                        (MinGaugeSizeToHideValueUpdateText + updateTimeTotalHeight) <= availableHeight)
                    {
                        _pieChart.Height = availableHeight - updateTimeTotalHeight;
                        // Caps the text to the tile width so long update-time text cannot widen
                        // the tile.
                        _textValueUpdateTime.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
                        _textValueUpdateTime.IsVisible = true;
                    }
                    else
                    {
                        // The chart takes the full height whenever the update-time text is not
                        // shown.
                        _pieChart.Height = availableHeight;
                        if (_textValueUpdateTime != null)
                        {
                            _textValueUpdateTime.IsVisible = false;
                        }
                    }
                }
            }

            if (_textValue != null)
            {
                _textValue.FontSize = gaugeParameters.FontSize;
                _textValue.LineHeight = gaugeParameters.FontSize; // To set align at the bottom
                _textValue.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
            }

            // Apply gauge specific styling through DataContext
            if (DataContext is GaugeTileViewControlData gaugeData)
            {
                // The style is written into the bound gauge data rather than the chart, so it has
                // an effect only when the DataContext is GaugeTileViewControlData.
                gaugeData.Gauge.BandWidth = gaugeParameters.BandWidth;
                gaugeData.Gauge.NeedleLengthScale = gaugeParameters.NeedleLengthScale;
            }
        }

        #region Private

        /// <summary>
        /// Returns the explicit Height only when it is a positive finite number; null, NaN,
        /// infinite, zero or negative values give UpdateTimeDefaultHeight.
        /// </summary>
        private double GetUpdateTimeControlHeight(NotificationUpdateTimeTextBlock? updateTime)
        {
            if (updateTime is null ||
                Double.IsNaN(updateTime.Height) ||
                Double.IsInfinity(updateTime.Height) ||
                (updateTime.Height <= 0))
            {
                return UpdateTimeDefaultHeight;
            }

            return updateTime.Height;
        }

        private void OnPieChartAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            if (sender is PieChart pieChart)
            {
                _pieChart = pieChart;
                // The old subscription is disposed first so that re-attaching the same or a new
                // chart leaves only one visibility callback.
                _pieChartVisibilitySubscription?.Dispose();
                _pieChartVisibilitySubscription = _pieChart.GetObservable(PieChart.IsVisibleProperty).Subscribe(_ => RaiseLayoutInvalidated());
                RaiseLayoutInvalidated();
            }
        }

        private void OnPieChartDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            // The reference is cleared only when it is the same instance, so a late detach of an
            // older chart does not drop a newer one already captured.
            if (sender is PieChart pieChart && _pieChart == pieChart)
            {
                _pieChart = null;
            }
        }

        private void OnTextValueAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            if (sender is TextBlock textValue)
            {
                _textValue = textValue;
                _textValueSubscription?.Dispose();
                // Text changes call RaiseLayoutInvalidated, as the value text width depends on its
                // content.
                _textValueSubscription = _textValue.GetObservable(TextBlock.TextProperty).Subscribe(_ => RaiseLayoutInvalidated());
                RaiseLayoutInvalidated();
            }
        }

        private void OnTextValueDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            if (sender is TextBlock textValue && _textValue == textValue)
            {
                _textValue = null;
            }
        }

        private void OnTextValueUpdateTimeAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            if (sender is NotificationUpdateTimeTextBlock textValueUpdateTime)
            {
                _textValueUpdateTime = textValueUpdateTime;
                _textValueUpdateTimeTextSubscription?.Dispose();
                // Both Text and Time are watched, because Time decides whether the update-time
                // line takes space in ApplyLayout.
                _textValueUpdateTimeTextSubscription = _textValueUpdateTime.GetObservable(TextBlock.TextProperty).Subscribe(_ => RaiseLayoutInvalidated());
                _textValueUpdateTimeTimeSubscription?.Dispose();
                _textValueUpdateTimeTimeSubscription = _textValueUpdateTime.GetObservable(NotificationUpdateTimeTextBlock.TimeProperty).Subscribe(_ => RaiseLayoutInvalidated());
                RaiseLayoutInvalidated();
            }
        }

        /// <summary>
        /// Uses the smaller dimension so the gauge fits both ways. For example, 300 by 200 gives
        /// 200, which skips 250 and matches the 180 tier (font 28, band 18).
        /// </summary>
        private static GaugeParameters SelectGaugeParameters(double availableWidth, double availableHeight)
        {
            var minDimension = Math.Min(availableWidth, availableHeight);

            foreach (var param in GaugeParams)
            {
                if (param.WindowSize <= minDimension)
                {
                    return param;
                }
            }

            // When even the smallest WindowSize is larger, such as a 30-pixel dimension, the
            // minimal tier is used anyway.
            return GaugeParams[GaugeParams.Length - 1];
        }

        #endregion

        #region Auto Generated

        /// <summary>
        /// Passing false skips loading the XAML but still looks up ValueRoot in the name scope;
        /// ValueRoot stays null when no scope or element is found.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void InitializeComponent(Boolean loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }

            var nameScope = NameScopeExtensions.FindNameScope(this);
            ValueRoot = nameScope?.Find<Grid>("ValueRoot");
        }

        /// <summary>
        /// The value root.
        /// </summary>
        internal Grid? ValueRoot;

        /// <summary>
        /// One size tier, read-only in practice since only the static table creates instances.
        /// </summary>
        private class GaugeParameters
        {
            /// <summary>
            /// Gets or sets the window size that triggers this configuration.
            /// When available space is at least this size, these parameters are applied.
            /// </summary>
            public double WindowSize { get; set; }
            /// <summary>
            /// Gets or sets the font size used for the value text display.
            /// </summary>
            public double FontSize { get; set; }
            /// <summary>
            /// Gets or sets the width of the gauge band.
            /// </summary>
            public double BandWidth { get; set; }
            /// <summary>
            /// Gets or sets the length scale of the needle.
            /// </summary>
            public float NeedleLengthScale { get; set; }
        }

        #endregion
    }
}
