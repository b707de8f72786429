/*
 * Draws a text string as vector geometry so it can have both a fill brush and an outline pen. Text
 * and typography properties feed a cached FormattedText. Layout sizes that FormattedText, and the
 * first render after a change turns it into a cached Geometry. OnRender paints that geometry with
 * Fill and a Pen built from Stroke and StrokeThickness. Changing Text throws the formatted text
 * away, while changing other typography pushes the new values into the existing one; both clear
 * the geometry and request a new measure and render.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel;


namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    /// <summary>
    /// Derives from FrameworkElement rather than a text control, so it does all of its own
    /// measuring, arranging and drawing.
    /// </summary>
    public class OutlineTextBlock : FrameworkElement
    {

        #region Dependency Property Fields

        /// <summary>
        /// Fill, Stroke and StrokeThickness only set AffectsRender and have no callback. They
        /// change how the cached geometry is painted, not its shape, so neither cache is cleared
        /// and no new measure is requested.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill",
                                                                                             typeof(Brush),
                                                                                             typeof(OutlineTextBlock),
                                                                                             new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Both brushes default to black, so the outline and the fill look the same until one of
        /// them is set.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke",
                                                                                                 typeof(Brush),
                                                                                                 typeof(OutlineTextBlock),
                                                                                                 new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness",
                                                                                                         typeof(double),
                                                                                                         typeof(OutlineTextBlock),
                                                                                                         new FrameworkPropertyMetadata((double)1, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The font properties reuse the TextElement properties through AddOwner instead of
        /// registering new ones, so this element shares their identity. Each one gets
        /// OnFormattedTextUpdated, which applies a change to the existing formatted text in place.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(
                                                                                            typeof(OutlineTextBlock),
                                                                                            new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(
                                                                                            typeof(OutlineTextBlock),
                                                                                            new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty FontStretchProperty = TextElement.FontStretchProperty.AddOwner(
                                                                                            typeof(OutlineTextBlock),
                                                                                            new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty FontStyleProperty = TextElement.FontStyleProperty.AddOwner(
                                                                                            typeof(OutlineTextBlock),
                                                                                            new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty FontWeightProperty = TextElement.FontWeightProperty.AddOwner(
                                                                                            typeof(OutlineTextBlock),
                                                                                            new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        /// <summary>
        /// Only Text uses OnFormattedTextInvalidated, because a FormattedText's string is fixed
        /// when it is built. The cached object is dropped and rebuilt from the new string.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
                                                                                              typeof(string),
                                                                                              typeof(OutlineTextBlock),
                                                                                              new FrameworkPropertyMetadata(OnFormattedTextInvalidated));

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment",
                                                                                                       typeof(TextAlignment),
                                                                                                       typeof(OutlineTextBlock),
                                                                                                       new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register("TextDecorations",
                                                                                                         typeof(TextDecorationCollection),
                                                                                                         typeof(OutlineTextBlock),
                                                                                                         new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register("TextTrimming",
                                                                                                      typeof(TextTrimming),
                                                                                                      typeof(OutlineTextBlock),
                                                                                                      new FrameworkPropertyMetadata(OnFormattedTextUpdated));

        /// <summary>
        /// The NoWrap default makes UpdateFormattedText limit the text to a single line.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping",
                                                                                                      typeof(TextWrapping),
                                                                                                      typeof(OutlineTextBlock),
                                                                                                      new FrameworkPropertyMetadata(TextWrapping.NoWrap, OnFormattedTextUpdated));
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new instance of the OutlineText class.
        /// </summary>
        public OutlineTextBlock() : base()
        {
            // Gives each instance its own empty collection, so UpdateFormattedText passes a
            // collection rather than the property's null default. The change callback runs here
            // but returns early, because no formatted text exists yet.
            TextDecorations = new TextDecorationCollection();
        }

        #endregion

        #region Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rebuilds the geometry only when a property change or an arrange has cleared it.
            // Otherwise the cached geometry is reused on every render.
            EnsureGeometry();

            // The pen is created on each render from the current Stroke and StrokeThickness, which
            // is why those properties never clear a cache.
            drawingContext.DrawGeometry(Fill, new Pen(Stroke, StrokeThickness), _Geometry);
        }

        [Obsolete]
        protected override Size MeasureOverride(Size availableSize)
        {
            // Measure always builds a fresh FormattedText, and a null Text is passed as an empty
            // string so the constructor always gets a string. The Typeface uses
            // FontStretches.Normal, but UpdateFormattedText then applies FontStretch to the whole
            // text. The black foreground never shows, because only the outline geometry is drawn.
            _FormattedText = new FormattedText((Text == null) ? string.Empty : Text,
                                               System.Globalization.CultureInfo.CurrentUICulture,
                                               FlowDirection,
                                               new Typeface(FontFamily,
                                                            FontStyle,
                                                            FontWeight,
                                                            FontStretches.Normal),
                                               FontSize,
                                               Brushes.Black);

            // Applies wrapping, alignment, trimming and the font settings before the size is read,
            // because they change how the lines are laid out.
            UpdateFormattedText();

            // Inside panels that don't limit width, the available width can be infinity; the cap
            // turns that into a finite line width. A smaller width such as 200 passes through
            // unchanged and makes the text wrap or trim at 200.
            _FormattedText.MaxTextWidth = Math.Min(3579139, availableSize.Width);
            // Keeps the maximum height above zero: an available height of 0 becomes 0.0001, and
            // any positive height passes through.
            _FormattedText.MaxTextHeight = Math.Max(0.0001d, availableSize.Height);

            // Return the size of the text
            return new Size(_FormattedText.Width, _FormattedText.Height);
        }

        [Obsolete]
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Builds the formatted text again only if a Text change has cleared it since measure.
            EnsureFormattedText();

            // Only positive sizes replace the limits set during measure; a zero width or height
            // keeps the earlier limit.
            if (finalSize.Width > 0)
            {
                _FormattedText.MaxTextWidth = finalSize.Width;
            }

            if (finalSize.Height > 0)
            {
                _FormattedText.MaxTextHeight = finalSize.Height;
            }

            // The final width can differ from the measured one and move the line breaks, so the
            // geometry is dropped and rebuilt on the next render.
            _Geometry = null;

            // Takes the whole size it is offered. Text alignment then happens inside that width
            // through the formatted text's TextAlignment.
            return finalSize;
        }

        private static void OnFormattedTextInvalidated(DependencyObject dependencyObject,
                                                       DependencyPropertyChangedEventArgs e)
        {
            OutlineTextBlock outlineText = (OutlineTextBlock)dependencyObject;

            // With both caches cleared, the next measure builds the text from the new string, and
            // the next render builds its outline.
            outlineText._FormattedText = null;
            outlineText._Geometry = null;

            // Measure is invalidated because the text size may change, and the visual so that
            // OnRender runs and rebuilds the geometry.
            outlineText.InvalidateMeasure();
            outlineText.InvalidateVisual();
        }

        private static void OnFormattedTextUpdated(DependencyObject dependencyObject,
                                                   DependencyPropertyChangedEventArgs e)
        {
            OutlineTextBlock outlineText = (OutlineTextBlock)dependencyObject;

            // Updates the cached formatted text in place. When there isn't one yet,
            // UpdateFormattedText returns at once and the next measure picks up the values.
            outlineText.UpdateFormattedText();
            outlineText._Geometry = null;

            outlineText.InvalidateMeasure();
            outlineText.InvalidateVisual();
        }

        [Obsolete]
        private void EnsureFormattedText()
        {
            // Nothing is built while a formatted text exists or while Text is null; measure covers
            // the null case by using an empty string.
            if (_FormattedText != null || Text == null)
            {
                return;
            }

            // Create the formatted text based on the properties set.
            _FormattedText = new FormattedText(Text,
                                               System.Globalization.CultureInfo.CurrentUICulture,
                                               FlowDirection,
                                               new Typeface(FontFamily,
                                                            FontStyle,
                                                            FontWeight,
                                                            FontStretches.Normal),
                                               FontSize,
                                               Brushes.Black);

            UpdateFormattedText();
        }

        private void UpdateFormattedText()
        {
            if (_FormattedText == null)
            {
                return;
            }

            // Set the properties on the formatted text
            _FormattedText.MaxLineCount = (TextWrapping == TextWrapping.NoWrap) ? 1 : int.MaxValue;
            _FormattedText.TextAlignment = TextAlignment;
            _FormattedText.Trimming = TextTrimming;

            // Each Set call applies its value to the whole text range, overriding what the
            // Typeface set when the text was built.
            _FormattedText.SetFontSize(FontSize);
            _FormattedText.SetFontStyle(FontStyle);
            _FormattedText.SetFontWeight(FontWeight);
            _FormattedText.SetFontFamily(FontFamily);
            _FormattedText.SetFontStretch(FontStretch);
            _FormattedText.SetTextDecorations(TextDecorations);
        }

        private void EnsureGeometry()
        {
            if (_Geometry != null)
            {
                return;
            }

            // The geometry is built at origin (0,0), the element's top-left corner.
            EnsureFormattedText();

            // build the geometry object that represents the text.
            _Geometry = _FormattedText.BuildGeometry(new Point(0, 0));
        }
        #endregion

        #region Property Methods

        /// <summary>
        /// These CLR wrappers only call GetValue and SetValue. XAML and bindings can set the
        /// dependency properties directly, so any logic belongs in the property callbacks, not in
        /// these setters.
        /// </summary>
        public Brush Fill
        {
            get
            {
                return (Brush)GetValue(FillProperty);
            }
            set
            {
                SetValue(FillProperty, value);
            }
        }

        public FontFamily FontFamily
        {
            get
            {
                return (FontFamily)GetValue(FontFamilyProperty);
            }
            set
            {
                SetValue(FontFamilyProperty, value);
            }
        }

        /// <summary>
        /// FontSizeConverter lets XAML give sizes with units, such as "12pt", and converts them to
        /// device-independent units.
        /// </summary>
        [TypeConverterAttribute(typeof(FontSizeConverter))]
        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        public FontStretch FontStretch
        {
            get
            {
                return (FontStretch)GetValue(FontStretchProperty);
            }
            set
            {
                SetValue(FontStretchProperty, value);
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return (FontStyle)GetValue(FontStyleProperty);
            }
            set
            {
                SetValue(FontStyleProperty, value);
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return (FontWeight)GetValue(FontWeightProperty);
            }
            set
            {
                SetValue(FontWeightProperty, value);
            }
        }

        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }
            set
            {
                SetValue(StrokeProperty, value);
            }
        }

        public double StrokeThickness
        {
            get
            {
                return (double)GetValue(StrokeThicknessProperty);
            }
            set
            {
                SetValue(StrokeThicknessProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public TextAlignment TextAlignment
        {
            get
            {
                return (TextAlignment)GetValue(TextAlignmentProperty);
            }
            set
            {
                SetValue(TextAlignmentProperty, value);
            }
        }

        public TextDecorationCollection TextDecorations
        {
            get
            {
                return (TextDecorationCollection)GetValue(TextDecorationsProperty);
            }
            set
            {
                SetValue(TextDecorationsProperty, value);
            }
        }

        public TextTrimming TextTrimming
        {
            get
            {
                return (TextTrimming)GetValue(TextTrimmingProperty);
            }
            set
            {
                SetValue(TextTrimmingProperty, value);
            }
        }

        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)GetValue(TextWrappingProperty);
            }
            set
            {
                SetValue(TextWrappingProperty, value);
            }
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Layout of the current Text. It is null after Text changes, until measure or
        /// EnsureFormattedText rebuilds it.
        /// </summary>
        private FormattedText _FormattedText;
        /// <summary>
        /// Cached outline of the text; null means the next OnRender must build it again.
        /// </summary>
        private Geometry _Geometry;

        #endregion
    }
}
