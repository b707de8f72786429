/*
 * Button that plays a two-second spin animation each time it is clicked, then returns to its
 * resting look. OnApplyTemplate finds two template parts by name and keeps them in fields. OnClick
 * lets the base button handle the click and then starts StartSpin without awaiting it. StartSpin
 * turns on the :spinning pseudo-class, runs a rotate-and-fade animation on the spinning part
 * alongside a dim-and-restore animation on the icon part, and turns the pseudo-class off once both
 * finish. The styled properties only hold brushes, text and icon settings for styles and the
 * template; no code here reads them.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

namespace ControlPanel.Common.Controls {
    public class SpinnerButton : Button {
        /// <summary>
        /// No default values are registered for these properties, so an unset brush, text or
        /// template is null, an unset width or height is 0 and IsTextVisible is false.
        /// </summary>
        public static readonly StyledProperty<IBrush> SpinnerBrushProperty =
            AvaloniaProperty.Register<SpinnerButton, IBrush>(nameof(SpinnerBrush));

        public static readonly StyledProperty<IBrush> MouseOverButtonBrushProperty =
            AvaloniaProperty.Register<SpinnerButton, IBrush>(nameof(MouseOverButtonBrush));

        public static readonly StyledProperty<IBrush> SpinnerDisabledBrushProperty =
            AvaloniaProperty.Register<SpinnerButton, IBrush>(nameof(SpinnerDisabledBrush));

        public static readonly StyledProperty<string> ButtonTextProperty =
            AvaloniaProperty.Register<SpinnerButton, string>(nameof(ButtonText));

        public static readonly StyledProperty<string> ButtonIconProperty =
            AvaloniaProperty.Register<SpinnerButton, string>(nameof(ButtonIcon));

        public static readonly StyledProperty<Thickness> ButtonIconMarginProperty =
            AvaloniaProperty.Register<SpinnerButton, Thickness>(nameof(ButtonIconMargin));

        public static readonly StyledProperty<Avalonia.Markup.Xaml.Templates.DataTemplate> ButtonIconTemplateProperty =
            AvaloniaProperty.Register<SpinnerButton, Avalonia.Markup.Xaml.Templates.DataTemplate>(nameof(ButtonIconTemplate));

        public static readonly StyledProperty<double> ButtonIconWidthProperty =
            AvaloniaProperty.Register<SpinnerButton, double>(nameof(ButtonIconWidth));

        public static readonly StyledProperty<double> ButtonIconHeightProperty =
            AvaloniaProperty.Register<SpinnerButton, double>(nameof(ButtonIconHeight));

        public static readonly StyledProperty<bool> IsTextVisibleProperty =
            AvaloniaProperty.Register<SpinnerButton, bool>(nameof(IsTextVisible));

        /// <summary>
        /// Set in OnApplyTemplate. Each stays null if the template has no part of that name, and
        /// StartSpin then skips both animations.
        /// </summary>
        private Control _spinningIcon;
        private Control _icon;

        public IBrush SpinnerBrush {
            get => GetValue(SpinnerBrushProperty);
            set => SetValue(SpinnerBrushProperty, value);
        }
        
        public IBrush MouseOverButtonBrush {
            get => GetValue(MouseOverButtonBrushProperty);
            set => SetValue(MouseOverButtonBrushProperty, value);
        }

        public IBrush SpinnerDisabledBrush {
            get => GetValue(SpinnerDisabledBrushProperty);
            set => SetValue(SpinnerDisabledBrushProperty, value);
        }

        public string ButtonText {
            get => GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public string ButtonIcon {
            get => GetValue(ButtonIconProperty);
            set => SetValue(ButtonIconProperty, value);
        }

        public Thickness ButtonIconMargin {
            get => GetValue(ButtonIconMarginProperty);
            set => SetValue(ButtonIconMarginProperty, value);
        }

        public Avalonia.Markup.Xaml.Templates.DataTemplate ButtonIconTemplate {
            get => GetValue(ButtonIconTemplateProperty);
            set => SetValue(ButtonIconTemplateProperty, value);
        }

        public double ButtonIconWidth {
            get => GetValue(ButtonIconWidthProperty);
            set => SetValue(ButtonIconWidthProperty, value);
        }

        public double ButtonIconHeight {
            get => GetValue(ButtonIconHeightProperty);
            set => SetValue(ButtonIconHeightProperty, value);
        }

        public bool IsTextVisible {
            get => GetValue(IsTextVisibleProperty);
            set => SetValue(IsTextVisibleProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            _spinningIcon = e.NameScope.Find<Control>("PART_SpinningIcon");
            _icon = e.NameScope.Find<Control>("PART_Icon");
        }

        /// <summary>
        /// base.OnClick runs first, so the Click event and any command fire before the spin starts.
        /// StartSpin is async void, so this method returns at its first await rather than after the
        /// animation.
        /// </summary>
        protected override void OnClick() {
            base.OnClick();
            StartSpin();
        }

        /// <summary>
        /// The caller cannot await this run. A click during a running spin starts a second pair of
        /// animations; the earlier run clears :spinning when it ends, even while the later one is
        /// still going.
        /// </summary>
        private async void StartSpin() {
            // Set before the part check, so styles keyed on :spinning apply even when the parts
            // are missing. In that case the pseudo-class is cleared again straight away.
            PseudoClasses.Set(":spinning", true);
            if (_spinningIcon != null && _icon != null) {
                // Over 2 s with linear easing, the angle goes from 0 to 800 degrees (two full
                // turns plus 80), so at the 1 s mark it is at 400. Opacity rises from 0 to 1 by
                // 0.2 s, holds until 1.5 s and falls back to 0 at 2 s, so the part is visible only
                // while it turns.
                var animationSpinningIcon = new Animation {
                    Duration = TimeSpan.FromSeconds(2), Easing = new LinearEasing(),

                    Children = {
                        new KeyFrame {
                            Cue = new Cue(0.0),
                            Setters = {
                                new Setter(RotateTransform.AngleProperty, 0d),
                                new Setter(Visual.OpacityProperty, 0d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(0.1),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 1d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(0.75),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 1d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(1.0),
                            Setters = {
                                new Setter(RotateTransform.AngleProperty, 400d * 2d),
                                new Setter(Visual.OpacityProperty, 0d)
                            }
                        }
                    }
                };
                
                // Runs in step with the spinning part. The icon dims from full opacity to 0.4 by
                // 0.3 s, stays dim until 1.5 s, and is back to 1 at 2 s, as the spinner fades out.
                var animationIcon = new Animation {
                    Duration = TimeSpan.FromSeconds(2), Easing = new LinearEasing(),

                    Children = {
                        new KeyFrame {
                            Cue = new Cue(0.0),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 1d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(0.15),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 0.4d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(0.75),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 0.4d)
                            }
                        },
                        new KeyFrame {
                            Cue = new Cue(1.0),
                            Setters = {
                                new Setter(Visual.OpacityProperty, 1.0d)
                            }
                        }
                    }
                };

                // Both animations start together, and the await ends only when both have
                // completed; with equal 2 s durations they end together.
                await Task.WhenAll(
                    animationSpinningIcon.RunAsync(_spinningIcon),
                    animationIcon.RunAsync(_icon)
                );
            }

            // Clears the flag once both animations complete, or at once when the parts were
            // missing.
            PseudoClasses.Set(":spinning", false);
        }
    }
}
