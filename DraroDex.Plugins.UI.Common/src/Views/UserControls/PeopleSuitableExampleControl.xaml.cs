using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for PeopleSuitableExampleControl.xaml: the guide to suitable people photos,
    /// opened from the people upload-photo control.
    /// </summary>
    public partial class PeopleSuitableExampleControl : Window
    {
        public PeopleSuitableExampleControl()
        {
            InitializeComponent();
            DataContext = new PeopleSuitablExampleViewModel();
        }

        /// <summary>
        /// One click drags, two toggle maximise (the view model keeps the state and the
        /// restore/maximise flags).
        /// </summary>
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is PeopleSuitablExampleViewModel viewModel)
            {
                viewModel.MouseLeftButtonDownCommand.Execute(new ObjectEventParameter(e, this));
            }
        }
    }
}
