/*
 * A window that builds its own view model and handles clicks on its header. A single left click
 * drags the window. A double click toggles between maximized and normal, and the view model's
 * restore and maximize flags are flipped to match.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SuitableExampleControl.xaml
    /// </summary>
    public partial class SuitableExampleControl : Window
    {
        public SuitableExampleControl()
        {
            InitializeComponent();
            // The header handler casts DataContext back to this type, so setting another kind of
            // DataContext later would make that cast throw.
            DataContext = new SuitablExampleViewModel();
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SuitablExampleViewModel viewModel = (SuitablExampleViewModel)DataContext;
            if(viewModel != null) {
                if (e.ClickCount == 1)
                {
                    // DragMove blocks until the button is released and must be called while the
                    // left button is down, which this handler guarantees.
                    this.DragMove();
                }
                else if (e.ClickCount == 2)
                {
                    // The two flags are kept opposite, so that only one of restore or maximize is
                    // marked visible at a time.
                    if (this.WindowState == WindowState.Maximized)
                    {
                        this.WindowState = WindowState.Normal;
                        viewModel.IsVisibleRestore = false;
                        viewModel.IsVisibleMaximize = true;
                    }
                    else
                    {
                        this.WindowState = WindowState.Maximized;
                        viewModel.IsVisibleRestore = true;
                        viewModel.IsVisibleMaximize = false;
                    }
                }
            }
        }
    }
}
