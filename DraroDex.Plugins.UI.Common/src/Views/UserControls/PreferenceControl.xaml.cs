/*
 * Window code-behind that forwards header clicks, number-box text input and number-box focus loss
 * to commands of a PreferenceViewModel DataContext. Each handler first checks the DataContext
 * type, so while it is unset or of another type the events are simply ignored.
 */
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for PreferenceControl.xaml. The DataContext is the PreferenceViewModel that
    /// ShowDialogService hands in; the handlers pass events on to its commands.
    /// </summary>
    public partial class PreferenceControl : Window
    {
        public PreferenceControl()
        {
            InitializeComponent();
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is PreferenceViewModel viewModel)
            {
                // The window is passed with the event, so the command can act on this window and
                // not only on the event.
                viewModel.MouseLeftButtonDownCommand.Execute(new ObjectEventParameter(e, this));
            }
        }

        private void NumberBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (DataContext is PreferenceViewModel viewModel)
            {
                // Preview input arrives before the text reaches the box, and the whole event args
                // go on so the command can inspect the typed text and mark it handled.
                viewModel.PreviewTextInputCommand.Execute(e);
            }
        }

        private void NumberBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is PreferenceViewModel viewModel)
            {
                // The sender box itself is passed, not the event args, so the command knows which
                // box lost focus.
                viewModel.LostFocusTimeoutCommand.Execute(sender);
            }
        }
    }
}
