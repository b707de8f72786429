/*
 * Builds in code the visual trees for two templated controls: a toggle switch made of two stacked
 * backgrounds and two stacked thumbs, and a button showing an icon, a spinner and text. Each
 * builder creates child elements and registers the named ones in the supplied name scope. Both
 * builders tie child properties to the templated control through the shared BindToTemplatedParent
 * helper. Fixed values are set at TemplatedParent priority, below local values. The toggle's
 * thumbs carry transitions, so changes to their X offset or opacity animate instead of jumping.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using ControlPanel.Common.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class XamlTemplates
    {
        private partial class ControlTemplates
        {
            /// <summary>
            /// One duration serves both the thumb slide and the thumb fade, so changing it changes
            /// the speed of both.
            /// </summary>
            private static readonly TimeSpan ThumbTransitionDuration = TimeSpan.FromMilliseconds(100);

            /// <summary>
            /// All four children share the grid's single cell and overlap fully; later children
            /// draw on top, so OffBg sits under OnBg and ThumbOff under ThumbOn, and which one
            /// shows depends on the opacity or visibility applied through the registered names.
            /// </summary>
            public static Control BuildToggleControlTemplate(ToggleControl control, INameScope scope)
            {
                var root = new Grid();

                var offBackground = new Border { Name = "OffBg" };
                root.Children.Add(offBackground);
                // The registered name matches Name so lookups by name find this element; a name
                // already held by another element in the scope makes Register throw.
                scope.Register("OffBg", offBackground);
                BindToTemplatedParent(offBackground, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                // Both backgrounds take ToggleCornerRadius, so they outline the same shape when
                // one covers the other.
                BindToTemplatedParent(offBackground, Border.CornerRadiusProperty, ToggleControl.ToggleCornerRadiusProperty);

                var onBackground = new Border { Name = "OnBg" };
                root.Children.Add(onBackground);
                scope.Register("OnBg", onBackground);
                // OnBg takes CheckedBackground while OffBg takes the ordinary Background, giving
                // the two states their colours.
                BindToTemplatedParent(onBackground, Border.BackgroundProperty, ToggleControl.CheckedBackgroundProperty);
                BindToTemplatedParent(onBackground, Border.CornerRadiusProperty, ToggleControl.ToggleCornerRadiusProperty);

                // The thumbs are added after the backgrounds so they render above them.
                AddThumb(root, scope, "ThumbOff", ToggleControl.ThumbBackgroundProperty);
                AddThumb(root, scope, "ThumbOn", ToggleControl.ThumbCheckedBackgroundProperty);

                return root;
            }

            /// <summary>
            /// Both thumbs get the same size, shape and transitions and differ only in name and
            /// background source; ThumbSize feeds Width and Height, so with size 16 and
            /// ThumbCornerRadius 8 the thumb is a circle.
            /// </summary>
            private static void AddThumb(Grid root, INameScope scope, string name, AvaloniaProperty backgroundSource)
            {
                var thumb = new Border { Name = name };
                root.Children.Add(thumb);
                scope.Register(name, thumb);
                BindToTemplatedParent(thumb, Border.BackgroundProperty, backgroundSource);
                BindToTemplatedParent(thumb, Layoutable.WidthProperty, ToggleControl.ThumbSizeProperty);
                BindToTemplatedParent(thumb, Layoutable.HeightProperty, ToggleControl.ThumbSizeProperty);
                BindToTemplatedParent(thumb, Border.CornerRadiusProperty, ToggleControl.ThumbCornerRadiusProperty);
                thumb.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.TemplatedParent);

                var translate = new TranslateTransform();
                // X starts at 0, so the thumb sits at its layout position until X is changed; the
                // transition below then animates the move.
                translate.SetValue(TranslateTransform.XProperty, 0d, BindingPriority.TemplatedParent);
                var translateTransitions = new Transitions
                {
                    new DoubleTransition { Property = TranslateTransform.XProperty, Duration = ThumbTransitionDuration }
                };
                // The X transition belongs to the TranslateTransform itself, because X is a
                // property of the transform, not of the border.
                translate.SetValue(Animatable.TransitionsProperty, translateTransitions, BindingPriority.TemplatedParent);
                thumb.SetValue(Visual.RenderTransformProperty, (ITransform)translate, BindingPriority.TemplatedParent);

                var opacityTransitions = new Transitions
                {
                    new DoubleTransition { Property = Visual.OpacityProperty, Duration = ThumbTransitionDuration }
                };
                // The border's own transitions animate opacity, so fading between ThumbOff and
                // ThumbOn takes the same 100 ms as the slide.
                thumb.SetValue(Animatable.TransitionsProperty, opacityTransitions, BindingPriority.TemplatedParent);
            }

            /// <summary>
            /// The border wraps a grid whose Auto column holds the icon and the spinning icon,
            /// overlapping in column 0, and whose star column holds the text.
            /// </summary>
            public static Control BuildSpinnerButtonTemplate(SpinnerButton control, INameScope scope)
            {
                var border = new Border();
                BindToTemplatedParent(border, Decorator.PaddingProperty, TemplatedControl.PaddingProperty);
                BindToTemplatedParent(border, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindToTemplatedParent(border, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindToTemplatedParent(border, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);

                var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
                border.Child = grid;

                var icon = new ContentPresenter { Name = "PART_Icon" };
                grid.Children.Add(icon);
                scope.Register("PART_Icon", icon);
                icon.SetValue(Grid.ColumnProperty, 0, BindingPriority.TemplatedParent);
                BindToTemplatedParent(icon, Layoutable.WidthProperty, SpinnerButton.ButtonIconWidthProperty);
                BindToTemplatedParent(icon, Layoutable.HeightProperty, SpinnerButton.ButtonIconHeightProperty);
                BindToTemplatedParent(icon, Layoutable.MarginProperty, SpinnerButton.ButtonIconMarginProperty);
                BindToTemplatedParent(icon, ContentPresenter.ForegroundProperty, TemplatedControl.ForegroundProperty);
                // ButtonIcon is run through the StringToTemplateConverter resource to become the
                // presenter's content template; if the lookup does not yield an IValueConverter,
                // the as cast gives null and the binding runs without a converter.
                var iconTemplateBinding = new Binding("ButtonIcon")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                    Converter = control.FindResource("StringToTemplateConverter") as IValueConverter
                };
                icon.Bind(ContentPresenter.ContentTemplateProperty, iconTemplateBinding);
                // The static icon starts fully opaque and the spinning icon fully transparent, so
                // swapping their opacities shows the spinner in the icon's place.
                icon.SetValue(Visual.OpacityProperty, 1d, BindingPriority.TemplatedParent);

                var spinningIcon = new Icon { Name = "PART_SpinningIcon" };
                grid.Children.Add(spinningIcon);
                scope.Register("PART_SpinningIcon", spinningIcon);
                spinningIcon.SetValue(Grid.ColumnProperty, 0, BindingPriority.TemplatedParent);
                spinningIcon.SetValue(Icon.ContentTemplateProperty, control.FindResource("ProcessIcon"), BindingPriority.TemplatedParent);
                // The spinner's colour comes from SpinnerBrush, independent of the button's
                // Foreground.
                BindToTemplatedParent(spinningIcon, TemplatedControl.ForegroundProperty, SpinnerButton.SpinnerBrushProperty);
                spinningIcon.SetValue(Visual.OpacityProperty, 0d, BindingPriority.TemplatedParent);
                var rotate = new RotateTransform();
                // Angle starts at 0 and, unlike the toggle thumb, has no transition here, so any
                // rotation must be driven by changing Angle.
                rotate.SetValue(RotateTransform.AngleProperty, 0d, BindingPriority.TemplatedParent);
                spinningIcon.SetValue(Visual.RenderTransformProperty, (ITransform)rotate, BindingPriority.TemplatedParent);

                var text = new TextBlock();
                grid.Children.Add(text);
                text.SetValue(Grid.ColumnProperty, 1, BindingPriority.TemplatedParent);
                text.SetValue(Layoutable.MarginProperty, new Thickness(2, 0, 2, 0), BindingPriority.TemplatedParent);
                text.SetValue(TextBlock.PaddingProperty, new Thickness(0), BindingPriority.TemplatedParent);
                text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.TemplatedParent);
                // A zero-alpha brush lets the border's background show through while the text
                // block keeps a non-null fill over its area.
                text.SetValue(TextBlock.BackgroundProperty, (IBrush)new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.TemplatedParent);
                BindToTemplatedParent(text, TextBlock.FontSizeProperty, TemplatedControl.FontSizeProperty);
                BindToTemplatedParent(text, TextBlock.ForegroundProperty, TemplatedControl.ForegroundProperty);
                BindToTemplatedParent(text, TextBlock.TextProperty, SpinnerButton.ButtonTextProperty);
                BindToTemplatedParent(text, Visual.IsVisibleProperty, SpinnerButton.IsTextVisibleProperty);
                // Text wider than the star column is cut short with an ellipsis.
                text.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.TemplatedParent);

                return border;
            }

            /// <summary>
            /// Every template binding in both builders goes through here; TemplateBinding reads the
            /// source property on the templated parent and keeps the target in step, and the
            /// IBinding cast picks the Bind overload that takes a binding.
            /// </summary>
            private static void BindToTemplatedParent(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty source)
            {
                target.Bind(property, (IBinding)new TemplateBinding(source));
            }
        }
    }
}
