using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ControlPanel.Common.Controls
{
	public partial class DefaultTileViewContentControl : TileBodyControlBase
	{
		/// <summary>
		/// Controls the active body kind so the derived-control layout callbacks do not try to drive unrelated controls.
		/// </summary>
		private enum TileBodyKind
		{
			/// <summary>
			/// None stays in effect until one of the attach handlers runs. Until then every sizing
			/// step returns at once.
			/// </summary>
			None,
			Text,
			Button,
			Toggle,
		}

		/// <summary>
		/// Static text sizing presets ordered from largest to smallest so layout fallback stays deterministic.
		/// </summary>
		private static readonly TextParameters[] TextParams =
		[
			new TextParameters()
			{
				// The presets are ordered largest first. The selection loops return the first
				// match, so reordering them would change which size wins.
				FontSize = 42,
				IndicatorSize = 36,
				IndicatorGap = 14,
			},
			new TextParameters()
			{
				FontSize = 28,
				IndicatorSize = 24,
				IndicatorGap = 12,
			},
			new TextParameters()
			{
				FontSize = 18,
				IndicatorSize = 16,
				IndicatorGap = 8,
			},
			new TextParameters()
			{
				FontSize = 14,
				IndicatorSize = 12,
				IndicatorGap = 6,
			},
			new TextParameters()
			{
				FontSize = 10,
				IndicatorSize = 8,
				IndicatorGap = 4,
			},
		];

		/// <summary>
		/// Static button sizing presets ordered from largest to smallest so the tile can pick the biggest arrangement that fits.
		/// </summary>
		private static readonly ButtonParameters[] ButtonParams =
		[
			new ButtonParameters()
			{
				// The presets are ordered largest first. Height is the only vertical test, and
				// each label width is measured per preset.
				FontSize = 42,
				Height = 77,
				IconSize = 36,
				IconGap = 14,
				CornerRadius = new CornerRadius(9),
				Padding = new Thickness(24, 12),
			},
			new ButtonParameters()
			{
				FontSize = 28,
				Height = 52,
				IconSize = 24,
				IconGap = 12,
				CornerRadius = new CornerRadius(6),
				Padding = new Thickness(16, 8),
			},
			new ButtonParameters()
			{
				FontSize = 18,
				Height = 36,
				IconSize = 16,
				IconGap = 8,
				CornerRadius = new CornerRadius(4),
				Padding = new Thickness(10, 5),
			},
			new ButtonParameters()
			{
				FontSize = 14,
				Height = 26,
				IconSize = 12,
				IconGap = 6,
				CornerRadius = new CornerRadius(3),
				Padding = new Thickness(4, 3),
			},
			new ButtonParameters()
			{
				FontSize = 10,
				Height = 20,
				IconSize = 8,
				IconGap = 4,
				CornerRadius = new CornerRadius(2),
				Padding = new Thickness(2, 1),
			},
		];

		/// <summary>
		/// Static toggle switch presets ordered from largest to smallest so the embedded control can pick the biggest fit.
		/// </summary>
		private static readonly ToggleParameters[] ToggleParams =
		[
			new ToggleParameters()
			{
				// The presets are ordered largest first. Each preset's thumb size plus offset plus
				// the margin on both sides adds up to the width, for example 36 + 24 + 6 + 6 = 72
				// within 96.
				Width = 96,
				Height = 48,
				ToggleCornerRadius = new CornerRadius(24),
				ThumbCornerRadius = new CornerRadius(18),
				ThumbSize = 36,
				ThumbOffset = 24,
			},
			new ToggleParameters()
			{
				Width = 64,
				Height = 32,
				ToggleCornerRadius = new CornerRadius(16),
				ThumbCornerRadius = new CornerRadius(12),
				ThumbSize = 24,
				ThumbOffset = 16,
			},
			new ToggleParameters()
			{
				Width = 48,
				Height = 24,
				ToggleCornerRadius = new CornerRadius(12),
				ThumbCornerRadius = new CornerRadius(9),
				ThumbSize = 18,
				ThumbOffset = 12,
			},
			new ToggleParameters()
			{
				Width = 32,
				Height = 16,
				ToggleCornerRadius = new CornerRadius(8),
				ThumbCornerRadius = new CornerRadius(6),
				ThumbSize = 12,
				ThumbOffset = 8,
			},
			new ToggleParameters()
			{
				Width = 24,
				Height = 12,
				ToggleCornerRadius = new CornerRadius(6),
				ThumbCornerRadius = new CornerRadius(4.5),
				ThumbSize = 9,
				ThumbOffset = 6,
			},
		];

		/// <summary>
		/// Stores the computed text sizing preset so value-only tile content can report its real requirement.
		/// </summary>
		private class TextParameters
		{
			/// <summary>
			/// The font size used by the text value text block.
			/// </summary>
			public double FontSize { get; set; }

			/// <summary>
			/// The visible on/off indicator diameter.
			/// </summary>
			public double IndicatorSize { get; set; }

			/// <summary>
			/// The gap between the indicator and the text value.
			/// </summary>
			public double IndicatorGap { get; set; }
		}

		/// <summary>
		/// Stores one text sizing preset together with whether the full update time still fits below the value.
		/// </summary>
		private readonly struct TextSelection
		{
			/// <summary>
			/// The chosen text layout parameters.
			/// </summary>
			public TextParameters Parameters { get; }

			/// <summary>
			/// True when the selected value preset still has enough room for the visible update time.
			/// </summary>
			public bool ShowUpdate { get; }

			/// <summary>
			/// Creates one selected text sizing preset.
			/// </summary>
			public TextSelection(TextParameters parameters, bool showUpdate)
			{
				Parameters = parameters;
				ShowUpdate = showUpdate;
			}
		}

		/// <summary>
		/// Stores the computed button sizing preset so fixed-height choice stays below the reserved bottom strip.
		/// </summary>
		private class ButtonParameters
		{
			/// <summary>
			/// The font size used by the button text.
			/// </summary>
			public double FontSize { get; set; }

			/// <summary>
			/// The button height.
			/// </summary>
			public double Height { get; set; }

			/// <summary>
			/// The icon diameter.
			/// </summary>
			public double IconSize { get; set; }

			/// <summary>
			/// The gap between the icon and button text.
			/// </summary>
			public double IconGap { get; set; }

			/// <summary>
			/// The button corner radius scaled with the size preset.
			/// </summary>
			public CornerRadius CornerRadius { get; set; }

			/// <summary>
			/// The button padding scaled with the size preset.
			/// </summary>
			public Thickness Padding { get; set; }
		}

		/// <summary>
		/// Stores one toggle sizing preset.
		/// </summary>
		private class ToggleParameters
		{
			/// <summary>
			/// This is the embedded toggle's width. The selection compares it directly with the
			/// available width.
			/// </summary>
			public double Width { get; set; }

			/// <summary>
			/// The embedded toggle height.
			/// </summary>
			public double Height { get; set; }

			/// <summary>
			/// The embedded toggle corner radius.
			/// </summary>
			public CornerRadius ToggleCornerRadius { get; set; }

			/// <summary>
			/// The embedded thumb corner radius.
			/// </summary>
			public CornerRadius ThumbCornerRadius { get; set; }

			/// <summary>
			/// The embedded thumb diameter.
			/// </summary>
			public int ThumbSize { get; set; }

			/// <summary>
			/// The embedded thumb knob offset.
			/// </summary>
			public double ThumbOffset { get; set; }
		}

		/// <summary>
		/// Stores one toggle sizing preset together with whether the full update time still fits below the control.
		/// </summary>
		private readonly struct ToggleSelection
		{
			/// <summary>
			/// The chosen toggle layout parameters.
			/// </summary>
			public ToggleParameters Parameters { get; }

			/// <summary>
			/// True when the selected toggle preset still has enough room for the visible update time.
			/// </summary>
			public bool ShowUpdate { get; }

			/// <summary>
			/// Creates one selected toggle sizing preset.
			/// </summary>
			public ToggleSelection(ToggleParameters parameters, bool showUpdate)
			{
				Parameters = parameters;
				ShowUpdate = showUpdate;
			}
		}

		/// <summary>
		/// Current value text block.
		/// </summary>
		private TextBlock? _textValue;

		/// <summary>
		/// Grid that hosts the indicator and text value.
		/// </summary>
		private Grid? _textValueRoot;

		/// <summary>
		/// Visible indicator ellipse.
		/// </summary>
		private Ellipse? _textValueIndicator;

		/// <summary>
		/// Visible gap between indicator and value.
		/// </summary>
		private Border? _textValueIndicatorGap;

		/// <summary>
		/// Notification update time text block below the value.
		/// </summary>
		private NotificationUpdateTimeTextBlock? _textValueUpdateTime;

		/// <summary>
		/// Notification update time text block below the embedded toggle.
		/// </summary>
		private NotificationUpdateTimeTextBlock? _toggleUpdateTime;

		/// <summary>
		/// Button tile content button.
		/// </summary>
		private Button? _button;

		/// <summary>
		/// Button tile content text.
		/// </summary>
		private TextBlock? _buttonText;

		/// <summary>
		/// Optional button tile content icon.
		/// </summary>
		private GarvanexIcon? _buttonIcon;

		/// <summary>
		/// Visible gap between button icon and text.
		/// </summary>
		private Border? _buttonIconGap;

		/// <summary>
		/// Embedded toggle control for toggle tile content.
		/// </summary>
		private ToggleControl? _toggle;

		/// <summary>
		/// Remembers which body type was attached most recently so sizing callbacks stay scoped to one tile body kind.
		/// </summary>
		private TileBodyKind _bodyKind = TileBodyKind.None;

		/// <summary>
		/// Stores the content height that the currently selected primary-content preset needs below the tile header.
		/// </summary>
		private double _primaryContentHeight = MinPrimaryContentHeight;

		/// <summary>
		/// Tracks the current button text subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _buttonTextSubscription;

		/// <summary>
		/// Tracks the current button icon visibility subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _buttonIconVisibilitySubscription;

		/// <summary>
		/// Tracks the current text value subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _textValueSubscription;

		/// <summary>
		/// Tracks the current indicator visibility subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _textValueIndicatorVisibilitySubscription;

		/// <summary>
		/// Tracks the text update-time text subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _textValueUpdateTimeTextSubscription;

		/// <summary>
		/// Tracks the text update-time timestamp subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _textValueUpdateTimeTimeSubscription;

		/// <summary>
		/// Tracks the toggle update-time text subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _toggleUpdateTimeTextSubscription;

		/// <summary>
		/// Tracks the toggle update-time timestamp subscription so stale handlers can be disposed safely.
		/// </summary>
		private IDisposable? _toggleUpdateTimeTimeSubscription;

		/// <summary>
		/// True when the chosen text sizing preset still has room to render the actual update time below the value.
		/// </summary>
		private bool _textUpdateTimeShouldBeVisible;

		/// <summary>
		/// True when the chosen toggle sizing preset still has room to render the actual update time below the toggle.
		/// </summary>
		private bool _toggleUpdateTimeShouldBeVisible;

		/// <summary>
		/// Gap between the main tile content and the reserved notification update time.
		/// </summary>
		private static readonly int UpdateTimeMargin = 8;

		/// <summary>
		/// Fallback height used before the notification update time has been measured.
		/// </summary>
		private static readonly double UpdateTimeDefaultHeight = 12.0;

		/// <summary>
		/// Small epsilon used for fixed-height fit checks.
		/// </summary>
		private static readonly double LayoutEpsilon = 0.5;

		/// <summary>
		/// Lowest positive size used as a floor for width limits.
		/// </summary>
		private static readonly double MinVisibleSize = 1.0;

		/// <summary>
		/// Minimum tile width required for a button body to be visible instead of cropped.
		/// </summary>
		private static readonly double MinButtonTileSize = 12.0;

		/// <summary>
		/// Minimum tile width required for an embedded toggle body to be visible instead of cropped.
		/// </summary>
		private static readonly double MinToggleTileSize = 18.0;

		/// <summary>
		/// Lowest content height retained after fallback so a missing body still has a stable reduced measurement floor.
		/// </summary>
		private static readonly double MinPrimaryContentHeight = 10.0;

		/// <summary>
		/// Constructor
		/// </summary>
		public DefaultTileViewContentControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the primary content height currently required by the visible tile body.
		/// </summary>
		/// <param name="availableWidth">The inner width budget inside the tile padding.</param>
		/// <param name="availableHeight">The remaining vertical budget below the tile header.</param>
		/// <returns>The primary body height required to stay inside the available height.</returns>
		public override double GetRequiredContentHeight(double availableWidth, double availableHeight)
		{
			if (_bodyKind == TileBodyKind.Text && _textValue != null)
				return GetTextPrimaryContentHeight(SelectTextParameters(availableWidth, availableHeight, false).Parameters);
			if (_bodyKind == TileBodyKind.Button && _buttonText != null)
				return GetButtonPrimaryContentHeight(SelectButtonParameters(availableWidth, availableHeight));
			if (_bodyKind == TileBodyKind.Toggle && _toggle != null)
				return SelectToggleParameters(availableWidth, availableHeight, false).Parameters.Height;

			// This covers None and the case where the body's key control is not attached yet.
			return MinPrimaryContentHeight;
		}

		/// <summary>
		/// Applies the explicit tile dimensions to the active tile body.
		/// </summary>
		/// <param name="availableWidth">The inner width budget inside the tile padding.</param>
		/// <param name="availableHeight">The remaining vertical budget below the tile header.</param>
		/// <param name="titleVisible">True when the tile title occupies the top strip.</param>
		public override void ApplyLayout(double availableWidth, double availableHeight, bool titleVisible)
		{
			// The order matters. The three sizing steps store _primaryContentHeight and the
			// should-be-visible flags, and the update-time step reads both. Each sizing step
			// returns at once unless its own body kind is active.
			UpdateTextValueFontSize(availableWidth, availableHeight, titleVisible);
			UpdateButtonSize(availableWidth, availableHeight);
			UpdateToggleSize(availableWidth, availableHeight, titleVisible);
			// This must run after the sizing calls so it sees the preset chosen in this pass
			// rather than the previous one.
			UpdateNotificationUpdateTimeVisibility(availableWidth, availableHeight, titleVisible);
		}

		#region Controls bound from axaml.

		/// <summary>
		/// Called when the toggle tile content control is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The toggle control raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileToggleControlAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is ToggleControl toggle)
			{
				// The most recent attach decides _bodyKind. Every handler for a body sets it, so
				// any part of a newly templated body switches the tile over.
				_bodyKind = TileBodyKind.Toggle;
				_toggle = toggle;
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the toggle tile update-time control is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The update-time control raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileToggleUpdateTimeAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is NotificationUpdateTimeTextBlock updateTime)
			{
				_bodyKind = TileBodyKind.Toggle;
				_toggleUpdateTime = updateTime;

				// A re-attach disposes the previous subscription first. This keeps a stale handler
				// on an old control from raising layout invalidations twice.
				_toggleUpdateTimeTextSubscription?.Dispose();
				_toggleUpdateTimeTextSubscription = _toggleUpdateTime.GetObservable(TextBlock.TextProperty).Subscribe(_ =>
				{
					// A changed time text can change the update time's fit, so layout is
					// recomputed.
					RaiseLayoutInvalidated();
				});

				_toggleUpdateTimeTimeSubscription?.Dispose();
				_toggleUpdateTimeTimeSubscription = _toggleUpdateTime.GetObservable(NotificationUpdateTimeTextBlock.TimeProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});

				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the tile button already exists inside the visual tree and can plumb size changes.
		/// </summary>
		/// <param name="sender">The attached button.</param>
		/// <param name="e">Attachment event data.</param>
		private void OnTileButtonAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is Button button)
			{
				_bodyKind = TileBodyKind.Button;
				_button = button;
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the tile button icon is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The icon raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileButtonIconAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is GarvanexIcon icon)
			{
				// Attaching the icon alone does not set _bodyKind. The button's or label's attach
				// decides it.
				_buttonIcon = icon;
				_buttonIconVisibilitySubscription?.Dispose();
				// The icon's visibility changes the button's width budget through
				// GetButtonIconOffset, so the layout is recomputed when it flips.
				_buttonIconVisibilitySubscription = _buttonIcon.GetObservable(IsVisibleProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the tile button icon gap is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The border raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileButtonIconGapAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is Border iconGap)
			{
				// Attaching the gap alone does not set _bodyKind either.
				_buttonIconGap = iconGap;
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the tile button text is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The text block raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileButtonTextBlockAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is TextBlock value)
			{
				_bodyKind = TileBodyKind.Button;
				_buttonText = value;
				_buttonTextSubscription?.Dispose();
				// A new label can need a smaller or larger preset, so every text change requests a
				// new layout.
				_buttonTextSubscription = _buttonText.GetObservable(TextBlock.TextProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the indicator ellipse is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The ellipse raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileTextValueIndicatorAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is Ellipse value)
			{
				_bodyKind = TileBodyKind.Text;
				_textValueIndicator = value;
				_textValueIndicatorVisibilitySubscription?.Dispose();
				// The indicator's visibility feeds both the width offset and the height of the
				// text presets.
				_textValueIndicatorVisibilitySubscription = _textValueIndicator.GetObservable(IsVisibleProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the indicator gap border is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The border raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileTextValueIndicatorGapAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is Border value)
			{
				_bodyKind = TileBodyKind.Text;
				_textValueIndicatorGap = value;
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the value root grid is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The grid raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileTextValueRootAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is Grid value)
			{
				_bodyKind = TileBodyKind.Text;
				_textValueRoot = value;
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the text value text block is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The text block raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileTextValueAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is TextBlock value)
			{
				_bodyKind = TileBodyKind.Text;
				_textValue = value;
				_textValueSubscription?.Dispose();
				_textValueSubscription = _textValue.GetObservable(TextBlock.TextProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});
				RaiseLayoutInvalidated();
			}
		}

		/// <summary>
		/// Called when the text value update-time text block is attached to the visual tree.
		/// </summary>
		/// <param name="sender">The update-time control raising the event.</param>
		/// <param name="e">Visual tree attachment event arguments.</param>
		private void OnTileTextValueUpdateTimeAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			if (sender is NotificationUpdateTimeTextBlock updateTime)
			{
				_bodyKind = TileBodyKind.Text;
				_textValueUpdateTime = updateTime;

				_textValueUpdateTimeTextSubscription?.Dispose();
				_textValueUpdateTimeTextSubscription = _textValueUpdateTime.GetObservable(TextBlock.TextProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});

				_textValueUpdateTimeTimeSubscription?.Dispose();
				_textValueUpdateTimeTimeSubscription = _textValueUpdateTime.GetObservable(NotificationUpdateTimeTextBlock.TimeProperty).Subscribe(_ =>
				{
					RaiseLayoutInvalidated();
				});

				RaiseLayoutInvalidated();
			}
		}

		#endregion

		#region Sizing

		/// <summary>
		/// Updates the connected toggle control size when its layout budget changes.
		/// </summary>
		/// <param name="availableWidth">The inner tile width.</param>
		/// <param name="availableHeight">The inner tile height below the title area.</param>
		/// <param name="titleVisible">True when the tile title is visible.</param>
		private void UpdateToggleSize(double availableWidth, double availableHeight, bool titleVisible)
		{
			if (_bodyKind != TileBodyKind.Toggle || _toggle == null)
				return;

			var toggleSelection = SelectToggleParameters(availableWidth, availableHeight, titleVisible);
			ApplyToggleParameters(toggleSelection.Parameters, availableWidth);
			_toggleUpdateTimeShouldBeVisible = toggleSelection.ShowUpdate;
		}

		/// <summary>
		/// Updates the connected button size when its layout budget changes.
		/// </summary>
		/// <param name="availableWidth">The inner tile width.</param>
		/// <param name="availableHeight">The inner tile height below the title area.</param>
		private void UpdateButtonSize(double availableWidth, double availableHeight)
		{
			if (_bodyKind != TileBodyKind.Button || _buttonText == null)
				return;

			var buttonParameters = SelectButtonParameters(availableWidth, availableHeight);
			ApplyButtonParameters(buttonParameters, availableWidth);
		}

		/// <summary>
		/// Updates the connected text value size when its layout budget changes.
		/// </summary>
		/// <param name="availableWidth">The inner tile width.</param>
		/// <param name="availableHeight">The inner tile height below the title area.</param>
		/// <param name="titleVisible">True when the tile title is visible.</param>
		private void UpdateTextValueFontSize(double availableWidth, double availableHeight, bool titleVisible)
		{
			if (_bodyKind != TileBodyKind.Text || _textValue == null)
				return;

			// The title-visible flag is passed as preferUpdate. The search that keeps room for the
			// update time therefore runs only while the title is shown, which matches the
			// update-time rule that needs titleVisible.
			var textSelection = SelectTextParameters(availableWidth, availableHeight, titleVisible);
			ApplyTextParameters(textSelection.Parameters, availableWidth);
			_textUpdateTimeShouldBeVisible = textSelection.ShowUpdate;
			// This forces the value visible, and the update-time step requires
			// _textValue.IsVisible before it can show the timestamp.
			_textValue.IsVisible = true;
		}

		/// <summary>
		/// Applies the explicitly chosen notification update-time visibility for the active body.
		/// </summary>
		/// <param name="availableWidth">The inner tile width.</param>
		/// <param name="availableHeight">The inner tile height below the title area.</param>
		/// <param name="titleVisible">True when the tile title is visible.</param>
		private void UpdateNotificationUpdateTimeVisibility(double availableWidth, double availableHeight, bool titleVisible)
		{
			if (_bodyKind == TileBodyKind.Text)
			{
				// The text update time needs the value, its root grid and a visible value before
				// it can be shown.
				UpdateUpdateTimeVisibility(_textValueUpdateTime, _textValue != null && _textValueRoot != null && _textValue.IsVisible, GetPrimaryContentHeight(), availableWidth, availableHeight, titleVisible);
			}
			else if (_bodyKind == TileBodyKind.Toggle)
			{
				UpdateUpdateTimeVisibility(_toggleUpdateTime, _toggle != null, GetPrimaryContentHeight(), availableWidth, availableHeight, titleVisible);
			}
		}

		/// <summary>
		/// Applies the selected text parameters to the live text block and its indicator.
		/// </summary>
		/// <param name="param">The chosen text layout parameters.</param>
		/// <param name="availableWidth">The inner tile width.</param>
		private void ApplyTextParameters(TextParameters param, double availableWidth)
		{
			if (_textValue != null)
			{
				_textValue.FontSize = param.FontSize;
				// LineHeight is set equal to FontSize, so the measured primary height equals the
				// font size used in the fit checks.
				_textValue.LineHeight = param.FontSize;
				// The value's width cap leaves room for the indicator and gap. For example, 120 -
				// (36 + 14) = 70. The floor of 1 keeps the cap positive on very narrow tiles.
				_textValue.MaxWidth = Math.Max(availableWidth - GetIndicatorOffset(param), MinVisibleSize);
			}
			// The text body always records its height, even if _textValue is null, because
			// GetTextPrimaryContentHeight needs only the preset.
			_primaryContentHeight = GetTextPrimaryContentHeight(param);

			if (_textValueIndicator != null)
			{
				_textValueIndicator.Width = param.IndicatorSize;
				_textValueIndicator.Height = param.IndicatorSize;
			}

			if (_textValueIndicatorGap != null)
			{
				// A hidden indicator gets a zero-width gap, so no empty space is left before the
				// value. The markup also hides the gap with the indicator.
				_textValueIndicatorGap.Width = _textValueIndicator?.IsVisible == true
					? param.IndicatorGap
					: 0;
			}
		}

		/// <summary>
		/// Applies the selected toggle parameters to the embedded control and gives the tile a fixed content height.
		/// </summary>
		/// <param name="param">The chosen toggle parameters.</param>
		/// <param name="availableWidth">The inner tile width.</param>
		private void ApplyToggleParameters(ToggleParameters param, double availableWidth)
		{
			if (_toggle != null)
			{
				// The toggle is hidden at a width of 18 or less but still sized, so it comes back
				// at the right preset when the tile widens.
				_toggle.IsVisible = availableWidth > MinToggleTileSize;
				_toggle.Width = param.Width;
				_toggle.Height = param.Height;
				_toggle.ToggleCornerRadius = param.ToggleCornerRadius;
				_toggle.ThumbCornerRadius = param.ThumbCornerRadius;
				_toggle.ThumbSize = param.ThumbSize;
				_toggle.ThumbOffset = param.ThumbOffset;
				// This is stored only while a toggle is attached. Otherwise the previous body's
				// height remains.
				_primaryContentHeight = param.Height;
			}
		}

		/// <summary>
		/// Applies the selected button parameters to the connected button and its icon gap.
		/// </summary>
		/// <param name="param">The chosen button layout parameters.</param>
		/// <param name="availableWidth">The inner tile width.</param>
		private void ApplyButtonParameters(ButtonParameters param, double availableWidth)
		{
			if (_buttonText != null)
			{
				_buttonText.FontSize = param.FontSize;
			}
			if (_button != null)
			{
				// The button is hidden at a width of 12 or less. Its size is still applied so it
				// reappears correctly.
				_button.IsVisible = availableWidth > MinButtonTileSize;
				// The cap lets CharacterEllipsis trim the label when even the smallest preset is
				// wider than the tile.
				_button.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
				_button.Height = param.Height;
				_button.CornerRadius = param.CornerRadius;
				_button.Padding = param.Padding;
				_primaryContentHeight = param.Height;
			}
			if (_buttonIcon != null)
			{
				_buttonIcon.Width = param.IconSize;
				_buttonIcon.Height = param.IconSize;
			}
			if (_buttonIconGap != null)
			{
				// The gap collapses to 0 when the icon is hidden. The markup also hides it when
				// the title is empty.
				_buttonIconGap.Width = _buttonIcon?.IsVisible == true
					? param.IconGap
					: 0;
			}
		}

		/// <summary>
		/// Returns the complete height the currently selected primary content preset needs below the tile header.
		/// </summary>
		/// <returns>The primary-content height stored by the selected sizing preset.</returns>
		private double GetPrimaryContentHeight()
		{
			// The floor of 10 means a very small preset, or none at all, still reserves at least
			// 10 above the update-time margin.
			return Math.Max(_primaryContentHeight, MinPrimaryContentHeight);
		}

		/// <summary>
		/// Returns the height needed by one value preset without including the visible notification update time.
		/// </summary>
		/// <param name="param">The sizing preset being measured.</param>
		/// <returns>The primary text height needed for the selected preset.</returns>
		private double GetTextPrimaryContentHeight(TextParameters param)
		{
			// When the indicator is hidden, the preset's height is just its font size. For
			// example, the 42 preset needs 42, or 42 with the 36 indicator shown.
			double indicatorHeight = _textValueIndicator?.IsVisible == true ? param.IndicatorSize : 0;
			return Math.Max(param.FontSize, indicatorHeight);
		}

		/// <summary>
		/// Returns the height needed by one button preset without including the visible notification update time.
		/// </summary>
		/// <param name="param">The sizing preset being measured.</param>
		/// <returns>The primary button height required by the preset.</returns>
		private double GetButtonPrimaryContentHeight(ButtonParameters param)
		{
			return param.Height;
		}

		/// <summary>
		/// Returns the currently known height of the notification update-time control.
		/// </summary>
		/// <param name="updateTime">The controller-provided update-time control, or null if none is attached.</param>
		/// <returns>The height to reserve for the update-time control.</returns>
		private double GetUpdateTimeControlHeight(NotificationUpdateTimeTextBlock? updateTime)
		{
			// The fallback of 12 covers a missing control and an unset (NaN), infinite or
			// non-positive Height. The markup sets Height to 12, so both paths normally agree.
			if (updateTime == null || double.IsNaN(updateTime.Height) || double.IsInfinity(updateTime.Height) || updateTime.Height <= 0)
				return UpdateTimeDefaultHeight;

			return updateTime.Height;
		}

		/// <summary>
		/// Returns the indicator offset currently used by the selected preset and visibility state.
		/// </summary>
		/// <param name="param">The text parameters being measured.</param>
		/// <returns>The extra width consumed by the indicator and its gap.</returns>
		private double GetIndicatorOffset(TextParameters param)
		{
			if (_textValueIndicator?.IsVisible != true)
				return 0;
			return param.IndicatorSize + param.IndicatorGap;
		}

		/// <summary>
		/// Returns the icon offset currently used by the selected preset and visibility state.
		/// </summary>
		/// <param name="param">The button parameters being measured.</param>
		/// <returns>The extra width consumed by the icon and its gap.</returns>
		private double GetButtonIconOffset(ButtonParameters param)
		{
			if (_buttonIcon?.IsVisible != true)
				return 0;
			return param.IconSize + param.IconGap;
		}

		/// <summary>
		/// Returns whether the controller has provided a usable timestamp for the notification update time.
		/// </summary>
		/// <param name="updateTime">The notification update-time control, or null if none is attached.</param>
		/// <returns>True when a timestamp is available.</returns>
		private bool HasUpdateTime(NotificationUpdateTimeTextBlock? updateTime)
		{
			if (updateTime == null)
				return false;

			// Time is nullable. No value means the controller has not supplied a timestamp, and
			// the update-first preset search is then skipped.
			return updateTime.Time.HasValue;
		}

		/// <summary>
		/// Keeps the notification update time hidden unless its known strip fits below the chosen main content preset.
		/// </summary>
		/// <param name="updateTime">The notification update-time control, or null if none is attached.</param>
		/// <param name="hasPrimaryContent">True when the tile has visible main content for an update time to follow.</param>
		/// <param name="primaryContentHeight">The height needed by the selected main content preset.</param>
		/// <param name="availableWidth">The inner tile width.</param>
		/// <param name="availableHeight">The inner tile height below the title area.</param>
		/// <param name="titleVisible">True when the tile title is visible.</param>
		private void UpdateUpdateTimeVisibility(NotificationUpdateTimeTextBlock? updateTime, bool hasPrimaryContent, double primaryContentHeight, double availableWidth, double availableHeight, bool titleVisible)
		{
			if (updateTime == null)
				return;

			// The flag is picked by reference. Any update-time control other than the text one
			// reads the toggle flag, so a new body kind with its own update time would need its
			// own branch here.
			bool selectedPresetHasRoomForUpdateTime = ReferenceEquals(updateTime, _textValueUpdateTime)
				? _textUpdateTimeShouldBeVisible
				: _toggleUpdateTimeShouldBeVisible;

			// The update time stays hidden in any of these cases: no primary content, no timestamp
			// yet, the title strip hidden, or the chosen preset reserved no room. Hiding it here
			// also stops a stale visible state from surviving a resize.
			if (!hasPrimaryContent || !updateTime.Time.HasValue || !titleVisible || !selectedPresetHasRoomForUpdateTime)
			{
				updateTime.IsVisible = false;
				return;
			}

			updateTime.MaxWidth = Math.Max(availableWidth, MinVisibleSize);
			// This repeats the fit check with the update time's own current height. The epsilon
			// lets near-exact fits pass. For example, a 32 toggle needs 32 + 8 + 12 = 52, which
			// fits a 51.6 budget because 52 <= 52.1.
			updateTime.IsVisible = primaryContentHeight + UpdateTimeMargin + GetUpdateTimeControlHeight(updateTime) <= availableHeight + LayoutEpsilon;
		}

		/// <summary>
		/// Selects the largest text parameters that still fit the given tile height and prefers update-time preservation where requested.
		/// </summary>
		/// <param name="availableWidth">The available inner width.</param>
		/// <param name="availableHeight">The available inner height below the title area.</param>
		/// <param name="preferUpdate">True when a preset with room for an already known update time should be preferred.</param>
		/// <returns>The chosen text parameters and whether the update time still fits below them.</returns>
		private TextSelection SelectTextParameters(double availableWidth, double availableHeight, bool preferUpdate)
		{
			if (_textValue == null)
			{
				// Without a text block nothing can be measured, so the smallest preset is returned
				// and the update time is not shown.
				return new TextSelection(TextParams[TextParams.Length - 1], false);
			}

			if (preferUpdate && HasUpdateTime(_textValueUpdateTime))
			{
				foreach (var current in TextParams)
				{
					// The update-first pass needs both the value fit and value + margin + update
					// strip within the height. It uses no epsilon, unlike the visibility check, so
					// a preset can be rejected here by a fraction of a pixel.
					if (CanFitTextPrimary(current, availableWidth, availableHeight) && GetTextContentHeight(current) <= availableHeight)
					{
						return new TextSelection(current, true);
					}
				}
			}

			// This is the second pass, a plain largest-fit without the update time. The selection
			// then reports ShowUpdate false, so the update time is hidden for this layout.
			foreach (var current in TextParams)
			{
				if (CanFitTextPrimary(current, availableWidth, availableHeight))
				{
					return new TextSelection(current, false);
				}
			}

			// No preset fits, so the smallest is returned anyway. The content may then overflow or
			// be trimmed rather than vanish.
			return new TextSelection(TextParams[TextParams.Length - 1], false);
		}

		/// <summary>
		/// Selects the largest button parameters whose configured height and measured width still fit.
		/// </summary>
		/// <param name="availableWidth">The available inner width.</param>
		/// <param name="availableHeight">The available inner height below the title area.</param>
		/// <returns>The chosen button parameters.</returns>
		private ButtonParameters SelectButtonParameters(double availableWidth, double availableHeight)
		{
			if (_buttonText == null)
			{
				return ButtonParams[ButtonParams.Length - 1];
			}

			foreach (var current in ButtonParams)
			{
				// The cheap height test runs first, so a TextLayout is built only for presets that
				// already fit vertically.
				if (GetButtonPrimaryContentHeight(current) > availableHeight)
				{
					continue;
				}

				// The label is measured at the candidate preset's font size, not the block's
				// current FontSize. This gives each preset a real width before it is applied.
				var labelLayout = new TextLayout(
					_buttonText.Text ?? string.Empty,
					new Typeface(_buttonText.FontFamily, _buttonText.FontStyle, _buttonText.FontWeight),
					current.FontSize,
					_buttonText.Foreground,
					_buttonText.TextAlignment,
					_buttonText.TextWrapping,
					_buttonText.TextTrimming);
				// Width = label + visible icon and gap + horizontal padding. For example, at the
				// 18 preset a 100-wide label with an icon needs 100 + 16 + 8 + 10 + 10 = 144.
				double contentWidth = labelLayout.Width + GetButtonIconOffset(current) + current.Padding.Left + current.Padding.Right;
				// The floor of 1 keeps a zero or negative budget from rejecting the comparison
				// outright. Only content no wider than 1 would pass then, so the fallback usually
				// applies.
				if (contentWidth <= Math.Max(availableWidth, MinVisibleSize))
				{
					return current;
				}
			}

			// Nothing fits in width or height, so the smallest button is used. Visibility then
			// depends only on the width threshold in ApplyButtonParameters.
			return ButtonParams[ButtonParams.Length - 1];
		}

		/// <summary>
		/// Selects the largest toggle parameters that still fit the given tile size and prefers update-time preservation where requested.
		/// </summary>
		/// <param name="availableWidth">The available inner width.</param>
		/// <param name="availableHeight">The available inner height below the title area.</param>
		/// <param name="preferUpdate">True when a preset with room for an already known update time should be preferred.</param>
		/// <returns>The chosen toggle parameters and whether the update time still fits below them.</returns>
		private ToggleSelection SelectToggleParameters(double availableWidth, double availableHeight, bool preferUpdate)
		{
			// Toggle selection does not depend on _toggle being attached. It only compares fixed
			// preset sizes and the update-time control's height.
			if (preferUpdate && HasUpdateTime(_toggleUpdateTime))
			{
				foreach (var current in ToggleParams)
				{
					// For example, with a known timestamp the 64x32 preset needs a width of at
					// least 64 and a height of 32 + 8 + 12 = 52.
					if (current.Width <= availableWidth && GetToggleContentHeight(current) <= availableHeight)
					{
						return new ToggleSelection(current, true);
					}
				}
			}

			foreach (var current in ToggleParams)
			{
				// Width and height are both checked against the fixed preset size, with no
				// epsilon.
				if (current.Width <= availableWidth && current.Height <= availableHeight)
				{
					return new ToggleSelection(current, false);
				}
			}

			// Nothing fits, so the smallest 24x12 preset is returned. ApplyToggleParameters still
			// hides the toggle when the width is 18 or less.
			return new ToggleSelection(ToggleParams[ToggleParams.Length - 1], false);
		}

		/// <summary>
		/// Measures whether one preset still fits the given width and height budgets.
		/// </summary>
		/// <param name="param">The preset being measured.</param>
		/// <param name="availableWidth">The available inner width.</param>
		/// <param name="availableHeight">The available inner height below the title area.</param>
		/// <returns>True when the preset fits.</returns>
		private bool CanFitTextPrimary(TextParameters param, double availableWidth, double availableHeight)
		{
			if (_textValue == null)
			{
				return false;
			}

			// The value is measured at the candidate font size, with the block's own family,
			// style, weight, wrapping and trimming. A null Text measures as empty.
			var valueLayout = new TextLayout(
				_textValue.Text ?? string.Empty,
				new Typeface(_textValue.FontFamily, _textValue.FontStyle, _textValue.FontWeight),
				param.FontSize,
				_textValue.Foreground,
				_textValue.TextAlignment,
				_textValue.TextWrapping,
				_textValue.TextTrimming);
			// The value must fit in height and in width with the indicator offset included. For
			// example, at the 28 preset a 60-wide value with a visible indicator needs 60 + 24 +
			// 12 = 96.
			return GetTextPrimaryContentHeight(param) <= availableHeight && valueLayout.Width + GetIndicatorOffset(param) <= availableWidth;
		}

		/// <summary>
		/// Returns the total text tile height when the notification update time is shown below the value.
		/// </summary>
		/// <param name="param">The preset being measured.</param>
		/// <returns>The combined height needed by value and update time.</returns>
		private double GetTextContentHeight(TextParameters param)
		{
			// For example, the 42 preset with the default strip needs 42 + 8 + 12 = 62.
			return GetTextPrimaryContentHeight(param) + UpdateTimeMargin + GetUpdateTimeControlHeight(_textValueUpdateTime);
		}

		/// <summary>
		/// Returns the total toggle tile height when the notification update time is shown below the control.
		/// </summary>
		/// <param name="param">The preset being measured.</param>
		/// <returns>The combined height needed by toggle and update time.</returns>
		private double GetToggleContentHeight(ToggleParameters param)
		{
			// For example, the 96x48 preset with the default strip needs 48 + 8 + 12 = 68.
			return param.Height + UpdateTimeMargin + GetUpdateTimeControlHeight(_toggleUpdateTime);
		}

		#endregion
	}
}
