/*
 * Sizes a tile body made of a text value, an optional progress bar with a gap border, and an
 * update-time label by choosing the largest of five preset sizes that fits the given space. The
 * attachment handlers capture each child control and subscribe to the properties that change its
 * size, and every change raises a layout invalidation so the host asks for sizes again.
 * ApplyLayout picks and applies a preset first, which records the primary content height and
 * whether the update time may show. It then decides the update time's visibility from that
 * recorded state, so the two steps must run in that order.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.TextFormatting;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace ControlPanel.Common.Controls
{
    public partial class ProgressBarTileViewContentControl : TileBodyControlBase
    {
        /// <summary>
        /// Presets go from largest to smallest, and both selection passes return the first one that
        /// fits, so the table must stay in descending order. The last entry is the fallback when
        /// nothing fits.
        /// </summary>
        private static readonly ProgressBarParameters[] ProgressBarParams = new[]
        {
            new ProgressBarParameters { FontSize = 42, Width = 316, Height = 36, CornerRadius = new CornerRadius(9), ProgressBarAndTextGap = 16 },
            new ProgressBarParameters { FontSize = 28, Width = 224, Height = 24, CornerRadius = new CornerRadius(6), ProgressBarAndTextGap = 12 },
            new ProgressBarParameters { FontSize = 18, Width = 168, Height = 16, CornerRadius = new CornerRadius(4), ProgressBarAndTextGap = 10 },
            new ProgressBarParameters { FontSize = 14, Width = 112, Height = 12, CornerRadius = new CornerRadius(3), ProgressBarAndTextGap = 8 },
            new ProgressBarParameters { FontSize = 10, Width = 48, Height = 8, CornerRadius = new CornerRadius(2), ProgressBarAndTextGap = 6 },
        };

        /// <summary>
        /// Vertical space between the primary content and the update-time label. It is counted in
        /// both the selection pass and the final visibility check.
        /// </summary>
        private static readonly int UpdateTimeMargin = 8;
        /// <summary>
        /// Used when the update-time control's Height is unset (NaN in Avalonia), infinite, or not
        /// positive.
        /// </summary>
        private static readonly double UpdateTimeDefaultHeight = 12;
        /// <summary>
        /// Tolerance that lets the update time stay visible when rounding puts it a fraction of a
        /// pixel over the available height.
        /// </summary>
        private static readonly double LayoutEpsilon = 0.5;
        /// <summary>
        /// Lower limit for MaxWidth, so zero or negative widths never produce a zero or negative
        /// maximum.
        /// </summary>
        private static readonly double MinVisibleSize = 1;
        private static readonly double MinPrimaryContentHeight = 10;

        private ProgressBar? _progressBar;
        private Border? _progressBarAndTextGap;
        private TextBlock? _textValue;
        private NotificationUpdateTimeTextBlock? _textValueUpdateTime;
        private IDisposable? _textValueSubscription;
        private IDisposable? _textValueUpdateTimeTextSubscription;
        private IDisposable? _textValueUpdateTimeTimeSubscription;
        private IDisposable? _progressBarVisibilitySubscription;
        /// <summary>
        /// Written by UpdateProgressBarSize and read by UpdateUpdateTimeVisibility. If sizing
        /// returns early because a control is not yet attached, the value from the previous pass
        /// remains.
        /// </summary>
        private bool _textUpdateTimeShouldBeVisible;

        /// <summary>
        /// Starts at the floor and is overwritten whenever a preset is applied.
        /// </summary>
        private double _primaryContentHeight = MinPrimaryContentHeight;

        public ProgressBarTileViewContentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes false for preferUpdate, so only the primary content height is reported. For
        /// example, the largest preset with a visible bar gives 36 + 16 + 42 = 94.
        /// </summary>
        public override double GetRequiredContentHeight(double availableWidth, double availableHeight)
        {
            var selection = SelectProgressBarParameters(availableWidth, availableHeight, false);
            return GetProgressBarPrimaryContentHeight(selection.Parameters);
        }

        public override void ApplyLayout(double availableWidth, double availableHeight, bool titleVisible)
        {
            UpdateProgressBarSize(availableWidth, availableHeight, titleVisible);
            UpdateNotificationUpdateTimeVisibility(availableWidth, availableHeight, titleVisible);
        }

        /// <summary>
        /// The old subscription is disposed before subscribing again, so a re-attach does not stack
        /// handlers. A visibility change alters both the height and width math, because a hidden
        /// bar and its gap count as zero.
        /// </summary>
        private void OnProgressBarAttachedToVisualTree(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            if (sender is ProgressBar progressBar)
            {
                _progressBar = progressBar;
                _progressBarVisibilitySubscription?.Dispose();
                _progressBarVisibilitySubscription = _progressBar
                    .GetObservable(Visual.IsVisibleProperty)
                    .Subscribe(_ => RaiseLayoutInvalidated());

                RaiseLayoutInvalidated();
            }
        }

        private void OnProgressBarAndTextGapAttachedToVisualTree(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            if (sender is Border border)
            {
                _progressBarAndTextGap = border;
                RaiseLayoutInvalidated();
            }
        }

        private void OnTextValueAttachedToVisualTree(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            if (sender is TextBlock textBlock)
            {
                _textValue = textBlock;
                _textValueSubscription?.Dispose();
                _textValueSubscription = _textValue
                    .GetObservable(TextBlock.TextProperty)
                    .Subscribe(_ => RaiseLayoutInvalidated());

                RaiseLayoutInvalidated();
            }
        }

        /// <summary>
        /// Both Text and Time are observed: Text changes the label's size, and a null Time turns
        /// off the update-time selection pass.
        /// </summary>
        private void OnTextValueUpdateTimeAttachedToVisualTree(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            if (sender is not NotificationUpdateTimeTextBlock textBlock)
                return;

            _textValueUpdateTime = textBlock;
            _textValueUpdateTimeTextSubscription?.Dispose();
            _textValueUpdateTimeTextSubscription = _textValueUpdateTime
                .GetObservable(TextBlock.TextProperty)
                .Subscribe(_ => RaiseLayoutInvalidated());

            _textValueUpdateTimeTimeSubscription?.Dispose();
            _textValueUpdateTimeTimeSubscription = _textValueUpdateTime
                .GetObservable(NotificationUpdateTimeTextBlock.TimeProperty)
                .Subscribe(_ => RaiseLayoutInvalidated());

            RaiseLayoutInvalidated();
        }

        /// <summary>
        /// Nothing is sized until both the bar and the text are attached. The title's visibility
        /// acts as the preference for the update-time pass.
        /// </summary>
        private void UpdateProgressBarSize(double availableWidth, double availableHeight, bool titleVisible)
        {
            if (_progressBar is null || _textValue is null)
                return;

            var selection = SelectProgressBarParameters(availableWidth, availableHeight, titleVisible);
            ApplyProgressBarParameters(selection.Parameters, availableWidth);
            _textUpdateTimeShouldBeVisible = selection.ShowUpdate;
        }

        private void UpdateNotificationUpdateTimeVisibility(double availableWidth, double availableHeight, bool titleVisible)
        {
            // Uses the floored height of the most recently applied preset, not a fresh
            // measurement.
            UpdateUpdateTimeVisibility(_textValue is not null && _textValue.IsVisible, GetPrimaryContentHeight(), availableWidth, availableHeight, titleVisible);
        }

        private void ApplyProgressBarParameters(ProgressBarParameters param, double availableWidth)
        {
            if (_progressBar is not null)
            {
                // MinWidth stops the bar from shrinking below the preset width. The text only gets
                // a MaxWidth.
                _progressBar.MinWidth = param.Width;
                _progressBar.Height = param.Height;
                _progressBar.CornerRadius = param.CornerRadius;
            }

            if (_textValue is not null)
            {
                _textValue.FontSize = param.FontSize;
                // Line height equals the font size, so one line of text is counted as exactly
                // FontSize tall in the height math.
                _textValue.LineHeight = param.FontSize;
                _textValue.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
            }

            if (_progressBarAndTextGap is not null)
            {
                _progressBarAndTextGap.Height = param.ProgressBarAndTextGap;
            }

            // Stored so the update-time visibility check can run without choosing a preset again.
            _primaryContentHeight = GetProgressBarPrimaryContentHeight(param);
        }

        /// <summary>
        /// Picks the best sizing option based on whether it should be able to include with update time,
        /// and chooses the largest it can to avoid clipping.
        /// </summary>
        private ProgressBarSelection SelectProgressBarParameters(double availableWidth, double availableHeight, bool preferUpdate)
        {
            // With no text attached, the smallest preset is used and the update time is not
            // allowed.
            if (_textValue is null)
                return new ProgressBarSelection(ProgressBarParams.Last(), false);

            // The first pass runs only when an update time exists. It also requires the full stack
            // to fit: with the 14-point preset and a visible bar, that is 12 + 8 + 14 = 34, plus 8
            // margin and 12 default height, giving 54 ≤ availableHeight.
            if (preferUpdate && _textValueUpdateTime?.Time is not null)
            {
                foreach (ProgressBarParameters param in ProgressBarParams)
                {
                    if (CanFitProgressBar(param, availableWidth, availableHeight) &&
                        GetProgressBarContentHeight(param) <= availableHeight)
                    {
                        return new ProgressBarSelection(param, true);
                    }
                }
            }

            // The second pass ignores the update time and takes the largest preset whose primary
            // content fits.
            foreach (ProgressBarParameters param in ProgressBarParams)
            {
                if (CanFitProgressBar(param, availableWidth, availableHeight))
                {
                    return new ProgressBarSelection(param, false);
                }
            }

            // If no preset fits, the smallest is still applied and the content may clip.
            return new ProgressBarSelection(ProgressBarParams.Last(), false);
        }

        private void UpdateUpdateTimeVisibility(bool hasPrimaryContent, double primaryContentHeight, double availableWidth, double availableHeight, bool titleVisible)
        {
            if (_textValueUpdateTime is null)
                return;

            // Every condition must hold for the label to show, including the flag recorded when
            // the preset was chosen.
            if (!hasPrimaryContent || !_textValueUpdateTime.Time.HasValue || !titleVisible || !_textUpdateTimeShouldBeVisible)
            {
                _textValueUpdateTime.IsVisible = false;
                return;
            }

            _textValueUpdateTime.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
            // For example, a primary height of 34 gives 34 + 8 + 12 = 54. With an available height
            // of 53.6, 54 ≤ 54.1 holds, so the label shows.
            _textValueUpdateTime.IsVisible = primaryContentHeight + UpdateTimeMargin + GetUpdateTimeControlHeight(_textValueUpdateTime) <= availableHeight + LayoutEpsilon;
        }

        /// <summary>
        /// Measures the current text at the candidate font size, using the text block's own font
        /// family, style, weight, alignment, wrapping and trimming. The required width is the wider
        /// of the text and the bar.
        /// </summary>
        private bool CanFitProgressBar(ProgressBarParameters param, double availableWidth, double availableHeight)
        {
            double textWidth = 0;
            if (_textValue is not null)
            {
                var textLayout = new TextLayout(
                    _textValue.Text ?? string.Empty,
                    new Avalonia.Media.Typeface(_textValue.FontFamily, _textValue.FontStyle, _textValue.FontWeight),
                    param.FontSize,
                    _textValue.Foreground,
                    _textValue.TextAlignment,
                    _textValue.TextWrapping,
                    _textValue.TextTrimming);
                textWidth = textLayout.Width;
            }

            // A hidden bar adds no width requirement.
            double progressBarWidth = _progressBar?.IsVisible == true ? param.Width : 0;

            return GetProgressBarPrimaryContentHeight(param) <= availableHeight &&
                   Math.Max(textWidth, progressBarWidth) <= availableWidth;
        }

        /// <summary>
        /// Primary height is the bar plus the gap when the bar is visible, plus one line of text.
        /// The 18-point preset gives 16 + 10 + 18 = 44 with a visible bar, or 18 with it hidden.
        /// </summary>
        private double GetProgressBarPrimaryContentHeight(ProgressBarParameters param)
            => (_progressBar?.IsVisible == true ? param.Height + param.ProgressBarAndTextGap : 0) + param.FontSize;

        /// <summary>
        /// Full height including the update time. This is used only by the first selection pass.
        /// </summary>
        private double GetProgressBarContentHeight(ProgressBarParameters param)
            => GetProgressBarPrimaryContentHeight(param) + UpdateTimeMargin + GetUpdateTimeControlHeight(_textValueUpdateTime);

        private double GetUpdateTimeControlHeight(NotificationUpdateTimeTextBlock? updateTime)
            => updateTime is not null &&
               !double.IsNaN(updateTime.Height) &&
               !double.IsInfinity(updateTime.Height) &&
               updateTime.Height > 0
                ? updateTime.Height
                : UpdateTimeDefaultHeight;

        private double GetPrimaryContentHeight()
        {
            return Math.Max(_primaryContentHeight, MinPrimaryContentHeight);
        }

        /// <summary>
        /// ShowUpdate is true only when the first selection pass found a fit.
        /// </summary>
        private readonly struct ProgressBarSelection
        {
            public ProgressBarSelection(ProgressBarParameters parameters, bool showUpdate)
            {
                Parameters = parameters;
                ShowUpdate = showUpdate;
            }

            public ProgressBarParameters Parameters { get; }
            public bool ShowUpdate { get; }
        }

        private class ProgressBarParameters
        {
            public double Width { get; set; }
            public double Height { get; set; }
            public CornerRadius CornerRadius { get; set; }
            public double FontSize { get; set; }
            public double ProgressBarAndTextGap { get; set; }
        }
    }
}
