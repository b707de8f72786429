/*
 * Builds a theme `Styles` collection in code. It registers a deferred converter resource, then
 * adds styles for several custom controls and for `ProgressBar`. Those styles hold setters,
 * control templates whose content is built lazily by static delegates, and nested styles aimed at
 * named template parts in given states. A shared `XamlIlContext` keeps a parent stack: helpers
 * push the object they are building before creating context-dependent values (dynamic resources,
 * reflection bindings, deferred templates) and pop it afterwards, so every push must be matched by
 * a pop. Indeterminate progress is drawn by infinite keyframe animations bound to the bar's
 * `TemplateSettings`.
 */
#pragma warning disable 1416, 1591
namespace CompiledAvaloniaXaml {
    using System;
    using System.Globalization;
    using Avalonia;
    using Avalonia.Animation;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using Avalonia.Media;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;
    using ControlPanel.Common.Controls;

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class XamlIlPopulate {
        /// <summary>
        /// Cubic key spline used by every indeterminate keyframe, in `KeySpline` text form: control
        /// points (0.4,0) and (0.6,1).
        /// </summary>
        private const string IndicatorSpline = "0.4,0,0.6,1";

        /// <summary>
        /// Fills the given root in place and returns nothing; each style is added to `root` only
        /// after all of its setters and nested styles are attached.
        /// </summary>
        public static unsafe void Populate(IServiceProvider serviceProvider, Styles root) {
            // The context carries the caller's service provider, a one-element static provider
            // array and the avares URI of the theme as its base URI.
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { ae.Singleton }, "avares://ControlPanel.Common/Themes/Generic.axaml");
            context.RootObject = root;
            context.IntermediateRoot = root;
            // The root is the bottom of the parent stack for everything built below; it is popped
            // again near the end, after `progressStyle` is added.
            context.PushParent(root);

            ((ResourceDictionary)root.Resources).AddDeferred("StringFormatConverter", XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_1, context));

            // `OfType` matches only this exact type, so controls derived from it do not pick up
            // this style.
            var garvanexIconStyle = new Style { Selector = Selectors.OfType(null, typeof(GarvanexIcon)) };
            garvanexIconStyle.Add(CreateSetter(Layoutable.WidthProperty, 16d));
            garvanexIconStyle.Add(CreateSetter(Layoutable.HeightProperty, 16d));
            garvanexIconStyle.Add(CreateSetter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            garvanexIconStyle.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(4291611852u)));
            // The template's visual tree is not built here: `CreateTemplate` stores a factory that
            // runs `Build_2` with the captured context when the template is applied.
            garvanexIconStyle.Add(CreateSetter(TemplatedControl.TemplateProperty, CreateTemplate(context, typeof(GarvanexIcon), (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_2)));
            root.Add(garvanexIconStyle);

            var iconStyle = new Style { Selector = Selectors.OfType(null, typeof(Icon)) };
            iconStyle.Add(CreateSetter(InputElement.FocusableProperty, false));
            iconStyle.Add(CreateSetter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            iconStyle.Add(CreateSetter(TemplatedControl.TemplateProperty, CreateTemplate(context, typeof(Icon), (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_3)));
            root.Add(iconStyle);

            // Corner radius 8 is half the 16 height, giving fully rounded ends; thumb radius 6
            // with thumb size 12 likewise makes a round thumb.
            var toggleStyle = new Style { Selector = Selectors.OfType(null, typeof(ToggleControl)) };
            toggleStyle.Add(CreateSetter(Layoutable.WidthProperty, 32d));
            toggleStyle.Add(CreateSetter(Layoutable.HeightProperty, 16d));
            toggleStyle.Add(CreateSetter(ToggleControl.ToggleCornerRadiusProperty, new CornerRadius(8d, 8d, 8d, 8d)));
            toggleStyle.Add(CreateSetter(ToggleControl.ThumbCornerRadiusProperty, new CornerRadius(6d, 6d, 6d, 6d)));
            toggleStyle.Add(CreateSetter(ToggleControl.ThumbSizeProperty, 12));
            toggleStyle.Add(CreateSetter(ToggleControl.ThumbOffsetProperty, 8d));
            // Passing null leaves the template's `TargetType` unset, unlike the icon templates
            // above.
            toggleStyle.Add(CreateSetter(TemplatedControl.TemplateProperty, CreateTemplate(context, null, (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_4)));
            // Checked state: the "on" background and thumb borders become opaque and the "off"
            // pair transparent. Both pairs stay in the template and only their opacity swaps.
            toggleStyle.Add(CreateStyle(TemplatePart(Checked(), typeof(Border), "OnBg"), Visual.OpacityProperty, 1d));
            toggleStyle.Add(CreateStyle(TemplatePart(Checked(), typeof(Border), "OffBg"), Visual.OpacityProperty, 0d));
            toggleStyle.Add(CreateStyle(TemplatePart(Checked(), typeof(Border), "ThumbOn"), Visual.OpacityProperty, 1d));
            toggleStyle.Add(CreateStyle(TemplatePart(Checked(), typeof(Border), "ThumbOff"), Visual.OpacityProperty, 0d));
            // Not-checked state mirrors the four opacities above, using `^:not(:checked)` rather
            // than a separate class.
            toggleStyle.Add(CreateStyle(TemplatePart(NotChecked(), typeof(Border), "OnBg"), Visual.OpacityProperty, 0d));
            toggleStyle.Add(CreateStyle(TemplatePart(NotChecked(), typeof(Border), "OffBg"), Visual.OpacityProperty, 1d));
            toggleStyle.Add(CreateStyle(TemplatePart(NotChecked(), typeof(Border), "ThumbOn"), Visual.OpacityProperty, 0d));
            toggleStyle.Add(CreateStyle(TemplatePart(NotChecked(), typeof(Border), "ThumbOff"), Visual.OpacityProperty, 1d));
            // When disabled, the template borders take their background from the control's
            // disabled-brush properties; `ProvideValue` turns each template binding into the
            // object stored as the setter value.
            toggleStyle.Add(CreateStyle(TemplatePart(NestedClass(":disabled"), typeof(Border), "OnBg"), Border.BackgroundProperty, new TemplateBinding(ToggleControl.DisabledBackgroundProperty).ProvideValue()));
            toggleStyle.Add(CreateStyle(TemplatePart(NestedClass(":disabled"), typeof(Border), "OffBg"), Border.BackgroundProperty, new TemplateBinding(ToggleControl.DisabledBackgroundProperty).ProvideValue()));
            toggleStyle.Add(CreateStyle(TemplatePart(NestedClass(":disabled"), typeof(Border), "ThumbOn"), Border.BackgroundProperty, new TemplateBinding(ToggleControl.ThumbDisabledBackgroundProperty).ProvideValue()));
            toggleStyle.Add(CreateStyle(TemplatePart(NestedClass(":disabled"), typeof(Border), "ThumbOff"), Border.BackgroundProperty, new TemplateBinding(ToggleControl.ThumbDisabledBackgroundProperty).ProvideValue()));
            root.Add(toggleStyle);

            var spinnerStyle = new Style();
            // `spinnerStyle` is pushed before its template setter is made, so the deferred
            // template captures a context whose parent stack includes this style.
            context.PushParent(spinnerStyle);
            spinnerStyle.Selector = Selectors.OfType(null, typeof(SpinnerButton));
            spinnerStyle.Add(CreateSetter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
            spinnerStyle.Add(CreateSetter(SpinnerButton.ButtonIconMarginProperty, new Thickness(2d, 0d, 2d, 0d)));
            spinnerStyle.Add(CreateSetter(SpinnerButton.ButtonIconWidthProperty, 16d));
            spinnerStyle.Add(CreateSetter(SpinnerButton.ButtonIconHeightProperty, 16d));
            spinnerStyle.Add(CreateSetter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            spinnerStyle.Add(CreateSetter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            spinnerStyle.Add(CreateSetter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            spinnerStyle.Add(CreateSetter(TemplatedControl.FontSizeProperty, 12d));
            spinnerStyle.Add(CreateTemplateSetter(context, typeof(SpinnerButton), (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_5));
            // Balances the push of `spinnerStyle`; the style is added to root only after this pop.
            context.PopParent();
            root.Add(spinnerStyle);

            // These two are top-level styles, not nested in `spinnerStyle`. Each selector has the
            // form `SpinnerButton:pointerover /template/ ContentPresenter#PART_Icon`, and the icon
            // foreground is bound to a brush property on the owning control.
            root.Add(CreateStyle(TemplatePart(Selectors.Class(Selectors.OfType(null, typeof(SpinnerButton)), ":pointerover"), typeof(ContentPresenter), "PART_Icon"), ContentPresenter.ForegroundProperty, new TemplateBinding(SpinnerButton.MouseOverButtonBrushProperty).ProvideValue()));
            root.Add(CreateStyle(TemplatePart(Selectors.Class(Selectors.OfType(null, typeof(SpinnerButton)), ":disabled"), typeof(ContentPresenter), "PART_Icon"), ContentPresenter.ForegroundProperty, new TemplateBinding(SpinnerButton.SpinnerDisabledBrushProperty).ProvideValue()));

            var numericStyle = new Style { Selector = Selectors.OfType(null, typeof(ReadOnlyNumericUpDown)) };
            numericStyle.Add(CreateSetter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            numericStyle.Add(CreateSetter(TemplatedControl.TemplateProperty, CreateTemplate(context, null, (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_6)));
            root.Add(numericStyle);

            // The `ProgressBar` style gathers all its state-specific rules as nested styles, and
            // it stays on the parent stack until its last nested style is built.
            var progressStyle = new Style();
            context.PushParent(progressStyle);
            progressStyle.Selector = Selectors.OfType(null, typeof(ProgressBar));
            // Dynamic resource setters look up the keyed theme resource at run time and follow
            // changes to it, instead of fixing a value now.
            progressStyle.Add(CreateDynamicResourceSetter(context, TemplatedControl.ForegroundProperty, "SystemControlHighlightAccentBrush"));
            progressStyle.Add(CreateDynamicResourceSetter(context, TemplatedControl.BackgroundProperty, "SystemControlBackgroundBaseLowBrush"));
            progressStyle.Add(CreateDynamicResourceSetter(context, TemplatedControl.BorderThicknessProperty, "ProgressBarBorderThemeThickness"));
            progressStyle.Add(CreateDynamicResourceSetter(context, TemplatedControl.CornerRadiusProperty, "ControlCornerRadius"));
            progressStyle.Add(CreateDynamicResourceSetter(context, TemplatedControl.BorderBrushProperty, "SystemControlHighlightTransparentBrush"));
            progressStyle.Add(CreateDynamicResourceSetter(context, Layoutable.MinHeightProperty, "ProgressBarThemeMinHeight"));
            progressStyle.Add(CreateSetter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            progressStyle.Add(CreateTemplateSetter(context, typeof(ProgressBar), (nint)(delegate*<IServiceProvider, object>)&XamlClosure_10.Build_7));

            // Nested selector `^:horizontal /template/ Border#PART_Indicator`: in horizontal
            // orientation the indicator is left-aligned and stretches vertically, while the
            // vertical rule below bottom-aligns it.
            var horizontalIndicatorStyle = new Style { Selector = TemplatePart(NestedClass(":horizontal"), typeof(Border), "PART_Indicator") };
            horizontalIndicatorStyle.Add(CreateSetter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            horizontalIndicatorStyle.Add(CreateSetter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            progressStyle.Add(horizontalIndicatorStyle);

            var verticalIndicatorStyle = new Style { Selector = TemplatePart(NestedClass(":vertical"), typeof(Border), "PART_Indicator") };
            verticalIndicatorStyle.Add(CreateSetter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            verticalIndicatorStyle.Add(CreateSetter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom));
            progressStyle.Add(verticalIndicatorStyle);

            // Minimum sizes swap with orientation: 200 wide by 4 high when horizontal, 4 wide by
            // 200 high when vertical.
            var horizontalSizeStyle = new Style { Selector = NestedClass(":horizontal") };
            horizontalSizeStyle.Add(CreateSetter(Layoutable.MinWidthProperty, 200d));
            horizontalSizeStyle.Add(CreateSetter(Layoutable.MinHeightProperty, 4d));
            progressStyle.Add(horizontalSizeStyle);

            var verticalSizeStyle = new Style { Selector = NestedClass(":vertical") };
            verticalSizeStyle.Add(CreateSetter(Layoutable.MinWidthProperty, 4d));
            verticalSizeStyle.Add(CreateSetter(Layoutable.MinHeightProperty, 200d));
            progressStyle.Add(verticalSizeStyle);

            var rotation = new RotateTransform();
            // The angle is set at template priority. This one transform instance becomes the
            // setter value for every vertical bar this style matches.
            rotation.SetValue(RotateTransform.AngleProperty, 90d, BindingPriority.Template);
            // In vertical orientation the layout-transform part is turned 90 degrees.
            progressStyle.Add(CreateStyle(TemplatePart(NestedClass(":vertical"), typeof(LayoutTransformControl), "PART_LayoutTransformControl"), LayoutTransformControl.LayoutTransformProperty, rotation));

            // Indeterminate state hides the determinate panel and shows the indeterminate one
            // through opacity alone.
            progressStyle.Add(CreateStyle(TemplatePart(NestedClass(":indeterminate"), typeof(Panel), "DeterminateRoot"), Visual.OpacityProperty, 0d));
            progressStyle.Add(CreateStyle(TemplatePart(NestedClass(":indeterminate"), typeof(Panel), "IndeterminateRoot"), Visual.OpacityProperty, 1d));

            // First indicator, horizontal: keyframes at 0, 1.5 s (15,000,000 ticks) and 2 s. It
            // moves from the start position to the end position by 1.5 s, then holds there until
            // the 2 s loop restarts.
            progressStyle.Add(CreateIndeterminateStyle(context, TemplatePart(Selectors.Class(NestedClass(":horizontal"), ":indeterminate"), typeof(Border), "IndeterminateProgressBarIndicator"), TranslateTransform.XProperty,
                "$parent[ProgressBar].TemplateSettings.ContainerAnimationStartPosition", 15000000L, "$parent[ProgressBar].TemplateSettings.ContainerAnimationEndPosition", "$parent[ProgressBar].TemplateSettings.ContainerAnimationEndPosition"));
            // Second indicator: it holds at its start position until 0.75 s (7,500,000 ticks),
            // then moves to its end position by 2 s, so the two bars move at different times.
            progressStyle.Add(CreateIndeterminateStyle(context, TemplatePart(Selectors.Class(NestedClass(":horizontal"), ":indeterminate"), typeof(Border), "IndeterminateProgressBarIndicator2"), TranslateTransform.XProperty,
                "$parent[ProgressBar].TemplateSettings.Container2AnimationStartPosition", 7500000L, "$parent[ProgressBar].TemplateSettings.Container2AnimationStartPosition", "$parent[ProgressBar].TemplateSettings.Container2AnimationEndPosition"));
            // Vertical variants repeat the two horizontal animations on `TranslateTransform.Y`
            // instead of X.
            progressStyle.Add(CreateIndeterminateStyle(context, TemplatePart(Selectors.Class(NestedClass(":vertical"), ":indeterminate"), typeof(Border), "IndeterminateProgressBarIndicator"), TranslateTransform.YProperty,
                "$parent[ProgressBar].TemplateSettings.ContainerAnimationStartPosition", 15000000L, "$parent[ProgressBar].TemplateSettings.ContainerAnimationEndPosition", "$parent[ProgressBar].TemplateSettings.ContainerAnimationEndPosition"));
            progressStyle.Add(CreateIndeterminateStyle(context, TemplatePart(Selectors.Class(NestedClass(":vertical"), ":indeterminate"), typeof(Border), "IndeterminateProgressBarIndicator2"), TranslateTransform.YProperty,
                "$parent[ProgressBar].TemplateSettings.Container2AnimationStartPosition", 7500000L, "$parent[ProgressBar].TemplateSettings.Container2AnimationStartPosition", "$parent[ProgressBar].TemplateSettings.Container2AnimationEndPosition"));

            // Indicator lengths are bound to the bar's template settings. The vertical rules reuse
            // the same width values for Height.
            progressStyle.Add(CreateBoundStyle(context, TemplatePart(NestedClass(":horizontal"), typeof(Border), "IndeterminateProgressBarIndicator"), Layoutable.WidthProperty, "$parent[ProgressBar].TemplateSettings.ContainerWidth"));
            progressStyle.Add(CreateBoundStyle(context, TemplatePart(NestedClass(":horizontal"), typeof(Border), "IndeterminateProgressBarIndicator2"), Layoutable.WidthProperty, "$parent[ProgressBar].TemplateSettings.Container2Width"));
            progressStyle.Add(CreateBoundStyle(context, TemplatePart(NestedClass(":vertical"), typeof(Border), "IndeterminateProgressBarIndicator"), Layoutable.HeightProperty, "$parent[ProgressBar].TemplateSettings.ContainerWidth"));
            progressStyle.Add(CreateBoundStyle(context, TemplatePart(NestedClass(":vertical"), typeof(Border), "IndeterminateProgressBarIndicator2"), Layoutable.HeightProperty, "$parent[ProgressBar].TemplateSettings.Container2Width"));
            // Pops `progressStyle`, pushed before its selector was set.
            context.PopParent();
            root.Add(progressStyle);

            // Pops the root pushed at the start, leaving the context's parent stack empty.
            context.PopParent();
            // The cast goes through object because the pattern test is needed to reach
            // `StyledElement`. The name scope is attached only when the root actually is a
            // `StyledElement`.
            if ((object)root is StyledElement element) NameScope.SetNameScope(element, context.AvaloniaNameScope);
            // Completion is the last step, after every object that could be named has been built.
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Produces a selector relative to the enclosing style, e.g. `NestedClass(":checked")`
        /// gives `^:checked`; it only has meaning inside a nested style.
        /// </summary>
        private static Selector NestedClass(string className) {
            return Selectors.Class(Selectors.Nesting(null), className);
        }

        private static Selector Checked() {
            return NestedClass(":checked");
        }

        /// <summary>
        /// Gives `^:not(:checked)`: the inner class selector has no previous selector, so `Not`
        /// tests only the class on the nesting target.
        /// </summary>
        private static Selector NotChecked() {
            return Selectors.Not(Selectors.Nesting(null), Selectors.Class(null, ":checked"));
        }

        /// <summary>
        /// Reaches into the owner's template for a part of the given type and name, e.g.
        /// `TemplatePart(Checked(), typeof(Border), "OnBg")` gives `^:checked /template/
        /// Border#OnBg`.
        /// </summary>
        private static Selector TemplatePart(Selector owner, Type partType, string partName) {
            return Selectors.Name(Selectors.OfType(Selectors.Template(owner), partType), partName);
        }

        /// <summary>
        /// Plain setter with no context push, used only for values that need no markup-extension
        /// resolution.
        /// </summary>
        private static Setter CreateSetter(AvaloniaProperty property, object value) {
            return new Setter { Property = property, Value = value };
        }

        private static Style CreateStyle(Selector selector, AvaloniaProperty property, object value) {
            var style = new Style { Selector = selector };
            style.Add(CreateSetter(property, value));
            return style;
        }

        /// <summary>
        /// Unlike `CreateTemplateSetter`, this pushes nothing, so the deferred factory captures the
        /// context with whatever parent stack the caller has at that moment.
        /// </summary>
        private static ControlTemplate CreateTemplate(XamlIlContext.Context<Styles> context, Type targetType, nint builder) {
            var template = new ControlTemplate();
            if (targetType != null) template.TargetType = targetType;
            // `builder` is the address of a static build method; the factory calls it later to
            // produce the template's control tree.
            template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(builder, context);
            return template;
        }

        /// <summary>
        /// Pushes the setter and then the template, so the deferred factory captures both as
        /// parents; the pops run in reverse order before the setter is returned.
        /// </summary>
        private static Setter CreateTemplateSetter(XamlIlContext.Context<Styles> context, Type targetType, nint builder) {
            var setter = new Setter();
            context.PushParent(setter);
            setter.Property = TemplatedControl.TemplateProperty;
            var template = new ControlTemplate();
            context.PushParent(template);
            template.TargetType = targetType;
            template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(builder, context);
            context.PopParent();
            setter.Value = template;
            context.PopParent();
            return setter;
        }

        /// <summary>
        /// Builds a setter whose value comes from a `DynamicResourceExtension` resolved against the
        /// context while the setter is the current parent.
        /// </summary>
        private static Setter CreateDynamicResourceSetter(XamlIlContext.Context<Styles> context, AvaloniaProperty property, string resourceKey) {
            var setter = new Setter();
            context.PushParent(setter);
            setter.Property = property;
            var extension = new DynamicResourceExtension(resourceKey);
            // The extension reads its target property from the context during `ProvideValue`; it
            // is cleared right after so no later call sees a stale target.
            context.ProvideTargetProperty = XamlIlHelpers.dy();
            var value = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            setter.Value = value;
            context.PopParent();
            return setter;
        }

        /// <summary>
        /// Same pattern as the dynamic resource setter, but the value is a reflection binding.
        /// Paths such as `$parent[ProgressBar].TemplateSettings.ContainerWidth` resolve against the
        /// nearest ancestor `ProgressBar` at run time.
        /// </summary>
        private static Setter CreateReflectionBindingSetter(XamlIlContext.Context<Styles> context, AvaloniaProperty property, string path) {
            var setter = new Setter();
            context.PushParent(setter);
            setter.Property = property;
            var extension = new ReflectionBindingExtension(path);
            context.ProvideTargetProperty = XamlIlHelpers.dy();
            var value = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            setter.Value = value;
            context.PopParent();
            return setter;
        }

        /// <summary>
        /// Each keyframe has one binding setter for the animated property, and the keyframe is the
        /// parent while that setter is built.
        /// </summary>
        private static KeyFrame CreateKeyFrame(XamlIlContext.Context<Styles> context, long keyTimeTicks, AvaloniaProperty property, string path) {
            var keyFrame = new KeyFrame();
            context.PushParent(keyFrame);
            // Parsing with the invariant culture keeps the comma-separated spline readable
            // whatever the current culture's decimal separator is.
            keyFrame.KeySpline = KeySpline.Parse(IndicatorSpline, CultureInfo.InvariantCulture);
            // `KeyTime` is an absolute offset within the animation, not a gap from the previous
            // keyframe.
            keyFrame.KeyTime = TimeSpan.FromTicks(keyTimeTicks);
            keyFrame.Setters.Add(CreateReflectionBindingSetter(context, property, path));
            context.PopParent();
            return keyFrame;
        }

        /// <summary>
        /// Wraps one infinite animation in a style for the given selector, with keyframes at 0,
        /// `middleTicks` and the full duration, each bound to one of the three paths.
        /// </summary>
        private static Style CreateIndeterminateStyle(XamlIlContext.Context<Styles> context, Selector selector, AvaloniaProperty property, string startPath, long middleTicks, string middlePath, string endPath) {
            var style = new Style();
            context.PushParent(style);
            style.Selector = selector;
            var animation = new Animation();
            context.PushParent(animation);
            // Parsed from text, "Infinite" makes the animation repeat for as long as the style
            // applies.
            animation.IterationCount = IterationCount.Parse("Infinite");
            // 20,000,000 ticks at 100 ns each is 2 seconds, and the last keyframe is placed at
            // that same time.
            animation.Duration = TimeSpan.FromTicks(20000000L);
            animation.Children.Add(CreateKeyFrame(context, 0L, property, startPath));
            animation.Children.Add(CreateKeyFrame(context, middleTicks, property, middlePath));
            animation.Children.Add(CreateKeyFrame(context, 20000000L, property, endPath));
            context.PopParent();
            style.Animations.Add(animation);
            context.PopParent();
            return style;
        }

        /// <summary>
        /// Style with a single reflection-binding setter, used for the indicator sizes.
        /// </summary>
        private static Style CreateBoundStyle(XamlIlContext.Context<Styles> context, Selector selector, AvaloniaProperty property, string path) {
            var style = new Style();
            context.PushParent(style);
            style.Selector = selector;
            style.Add(CreateReflectionBindingSetter(context, property, path));
            context.PopParent();
            return style;
        }
    }
}
#pragma warning restore 1416, 1591
