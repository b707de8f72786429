/*
 * Code-behind for a spinner of twelve ellipses, ball01 to ball12, placed on a circle whose size
 * follows the Size dependency property. Each change to Size runs OnSizeChanged, which gets twelve
 * positions and sizes from GenerateBallValue and copies them into the ellipses in matching order
 * through UpdateBall. Nothing is kept between calls; the whole layout is rebuilt on every change.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SpinnerLoadingControl.xaml
    /// </summary>
    public partial class SpinnerLoadingControl : UserControl
    {
        /// <summary>
        /// WPF does not call OnSizeChanged for the default of 48, so ball geometry is computed only
        /// after Size is set to a value different from the current one.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(double), typeof(SpinnerLoadingControl), new PropertyMetadata(48.0, OnSizeChanged));

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>
        /// Must stay at twelve to match the twelve ellipses in OnSizeChanged; a smaller count would
        /// make ballValues[11] throw.
        /// </summary>
        private const int NumberBalls = 12;
        private const double MinBallSize = 5;

        public SpinnerLoadingControl()
        {
            InitializeComponent();
        }

        private static void OnSizeChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            SpinnerLoadingControl spinnerLoadingUC = (SpinnerLoadingControl)source;
            if (spinnerLoadingUC != null)
            {
                // The circle takes half of Size and each ball a sixth; Size 48 gives a 24-unit
                // circle with 8-unit balls.
                List<BallValue> ballValues = GenerateBallValue((double)e.NewValue / 2, (double)e.NewValue / 6);

                //Update ball 1
                UpdateBall(spinnerLoadingUC.ball01, ballValues[0]);
                //Update ball 2
                UpdateBall(spinnerLoadingUC.ball02, ballValues[1]);
                //Update ball 3
                UpdateBall(spinnerLoadingUC.ball03, ballValues[2]);
                //Update ball 4
                UpdateBall(spinnerLoadingUC.ball04, ballValues[3]);
                //Update ball 5
                UpdateBall(spinnerLoadingUC.ball05, ballValues[4]);
                //Update ball 6
                UpdateBall(spinnerLoadingUC.ball06, ballValues[5]);
                //Update ball 7
                UpdateBall(spinnerLoadingUC.ball07, ballValues[6]);
                //Update ball 8
                UpdateBall(spinnerLoadingUC.ball08, ballValues[7]);
                //Update ball 9
                UpdateBall(spinnerLoadingUC.ball09, ballValues[8]);
                //Update ball 10
                UpdateBall(spinnerLoadingUC.ball10, ballValues[9]);
                //Update ball 11
                UpdateBall(spinnerLoadingUC.ball11, ballValues[10]);
                //Update ball 12
                UpdateBall(spinnerLoadingUC.ball12, ballValues[11]);
            }
        }

        private static void UpdateBall(Ellipse ellipse, BallValue ballValue)
        {
            ellipse.Width = ballValue.Width;
            ellipse.Height = ballValue.Width;
            ellipse.Margin = new Thickness(ballValue.Left, ballValue.Top, 0, 0);
        }

        private static List<BallValue> GenerateBallValue(double spinnerSize, double ballSize)
        {
            List<BallValue> ballValues = new List<BallValue>();

            double centerX = spinnerSize / 2.0;
            double centerY = spinnerSize / 2.0;
            // The radius is pulled in by half a ball so the balls stay inside the circle;
            // spinnerSize 24 and ballSize 8 give a center of 12 and a radius of 8.
            double radius = Math.Min(centerX, centerY) - ballSize / 2.0;
            double numBalls =  Convert.ToDouble(NumberBalls);
            double maxRevolutions = 2;

            for (int i = 1; i <= NumberBalls; i++)
            {
                double step = Convert.ToDouble(i);
                // The angle is i/12 of a full turn, so balls sit every 30 degrees and i = 12 lands
                // at 0. Subtracting half a ball turns the center into a top-left corner, so ball
                // 12 of the 48 example gets x = 12 + 8 - 4 = 16 and y = 12 + 0 - 4 = 8.
                double x = centerX + Math.Cos(step / numBalls * maxRevolutions * Math.PI) * radius - ballSize / 2;
                double y = centerY + Math.Sin(step / numBalls * maxRevolutions * Math.PI) * radius - ballSize / 2;

                //Create a temporary variable to store the data so that it can be updated into ball.
                var ballValue = new BallValue
                {
                    Width = Math.Max(MinBallSize, ballSize),
                    Height = Math.Max(MinBallSize, ballSize),
                    Left = x,
                    Top = y
                };

                // Widths are floored at MinBallSize, but positions use the unfloored ballSize; for
                // Size 24, ballSize is 4 and each ball is drawn 5 wide.
                ballValues.Add(ballValue);
            }

            return ballValues;
        }
    }
}
