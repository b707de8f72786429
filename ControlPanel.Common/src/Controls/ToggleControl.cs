/*
 * Toggle switch whose thumbs slide by a set offset as the checked state changes, and which mirrors
 * its enabled state into a :disabled pseudo-class. When the template is applied, the Borders named
 * ThumbOn and ThumbOff are each moved through their TranslateTransform. A PropertyChanged handler
 * then repeats the move whenever IsChecked or ThumbOffset changes. The brush, corner radius and
 * size properties are styled values for styles and the template to use.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Reactive;

namespace ControlPanel.Common.Controls {
    public class ToggleControl : ToggleButton {
        public ToggleControl() {
            // GetObservable emits the current IsEnabled value on subscription and then each
            // change, so :disabled is correct from construction onward.
            this.GetObservable(IsEnabledProperty).Subscribe(new AnonymousObserver<bool>(isEnabled => {
                PseudoClasses.Set(":disabled", !isEnabled);
            }));
        }
        
        public static readonly StyledProperty<IBrush> CheckedBackgroundProperty =
            AvaloniaProperty.Register<ToggleControl, IBrush>(nameof(CheckedBackground));

        public static readonly StyledProperty<IBrush> ThumbBackgroundProperty =
            AvaloniaProperty.Register<ToggleControl, IBrush>(nameof(ThumbBackground));

        public static readonly StyledProperty<IBrush> ThumbCheckedBackgroundProperty =
            AvaloniaProperty.Register<ToggleControl, IBrush>(nameof(ThumbCheckedBackground));

        public static readonly StyledProperty<IBrush> DisabledBackgroundProperty =
            AvaloniaProperty.Register<ToggleControl, IBrush>(nameof(DisabledBackground));

        public static readonly StyledProperty<IBrush> ThumbDisabledBackgroundProperty =
            AvaloniaProperty.Register<ToggleControl, IBrush>("ThumbDisabledBackground");

        public static readonly StyledProperty<CornerRadius> ToggleCornerRadiusProperty =
            AvaloniaProperty.Register<ToggleControl, CornerRadius>(nameof(ToggleCornerRadius));

        public static readonly StyledProperty<CornerRadius> ThumbCornerRadiusProperty =
            AvaloniaProperty.Register<ToggleControl, CornerRadius>(nameof(ThumbCornerRadius));

        /// <summary>
        /// Only ThumbOffset is read by code here; ThumbSize is left for the template.
        /// </summary>
        public static readonly StyledProperty<int> ThumbSizeProperty =
            AvaloniaProperty.Register<ToggleControl, int>(nameof(ThumbSize));

        public static readonly StyledProperty<double> ThumbOffsetProperty =
            AvaloniaProperty.Register<ToggleControl, double>(nameof(ThumbOffset));
        
        public IBrush CheckedBackground {
            get => GetValue(CheckedBackgroundProperty);
            set => SetValue(CheckedBackgroundProperty, value);
        }

        public IBrush ThumbBackground {
            get => GetValue(ThumbBackgroundProperty);
            set => SetValue(ThumbBackgroundProperty, value);
        }

        public IBrush ThumbCheckedBackground {
            get => GetValue(ThumbCheckedBackgroundProperty);
            set => SetValue(ThumbCheckedBackgroundProperty, value);
        }

        public IBrush DisabledBackground {
            get => GetValue(DisabledBackgroundProperty);
            set => SetValue(DisabledBackgroundProperty, value);
        }

        public IBrush ThumbDisabledBackground {
            get => GetValue(ThumbDisabledBackgroundProperty);
            set => SetValue(ThumbDisabledBackgroundProperty, value);
        }

        public CornerRadius ToggleCornerRadius {
            get => GetValue(ToggleCornerRadiusProperty);
            set => SetValue(ToggleCornerRadiusProperty, value);
        }

        public CornerRadius ThumbCornerRadius {
            get => GetValue(ThumbCornerRadiusProperty);
            set => SetValue(ThumbCornerRadiusProperty, value);
        }

        public int ThumbSize {
            get => GetValue(ThumbSizeProperty);
            set => SetValue(ThumbSizeProperty, value);
        }

        public double ThumbOffset {
            get => GetValue(ThumbOffsetProperty);
            set => SetValue(ThumbOffsetProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            UpdateThumbPosition(e, "ThumbOn");
            UpdateThumbPosition(e, "ThumbOff");
        }

        private void UpdateThumbPosition(TemplateAppliedEventArgs e, string thumbControlName) {
            // A missing thumb, or one whose RenderTransform is not a TranslateTransform, is left
            // where it is and gets no handler.
            var thumb = e.NameScope.Find<Border>(thumbControlName);
            if (thumb == null) {
                return;
            }

            var renderTransform = thumb.RenderTransform;
            if (renderTransform is TranslateTransform transformThumbOn) {
                // Positions the thumb immediately, so it starts in the right place before any
                // property change arrives.
                UpdatePosition(transformThumbOn);

                // The handler captures this thumb's transform. ThumbOn and ThumbOff each get their
                // own handler, and both move by the same amount.
                PropertyChanged += (_, args) => {
                    if (args.Property == IsCheckedProperty || args.Property == ThumbOffsetProperty) {
                        UpdatePosition(transformThumbOn);
                    }
                };
            }
        }

        private void UpdatePosition(TranslateTransform transform) {
            // X is +ThumbOffset when IsChecked is true and -ThumbOffset when it is false or null
            // (indeterminate). For example, with ThumbOffset 10, checked gives X = 10, while
            // unchecked or null gives X = -10.
            transform.X = IsChecked.GetValueOrDefault() ? ThumbOffset : -ThumbOffset;
        }
    }
}
