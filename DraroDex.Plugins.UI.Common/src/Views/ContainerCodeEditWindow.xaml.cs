/*
 * Shows a ContainerCodeEditControl inside a draggable window, with the window and the control
 * sharing one ContainerCodeListViewModel. The constructor sets the view model's flags before it
 * builds the control, so the control sees them from the start.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ContainerCodeEditWindow.xaml
    /// </summary>
    public partial class ContainerCodeEditWindow : Window
    {
        #region Variables
        private ContainerCodeListViewModel _ViewModel;

        #endregion

        /// <summary>
        /// With no view model, _ViewModel stays null and bdBody gets no child control.
        /// </summary>
        public ContainerCodeEditWindow()
        {
            InitializeComponent();
        }

        public ContainerCodeEditWindow(ContainerCodeListViewModel viewModel, bool isNewRegistration = false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
            viewModel.IsNewRegistration = isNewRegistration;
            viewModel.IsEnableFeatureItem = true;
            this.DataContext = _ViewModel;
            // The same view model instance is passed to the control, so edits made there are
            // visible through the window's DataContext.
            var ctl = new ContainerCodeEditControl(viewModel, true);
            ctl.PanelAction.Margin = new Thickness(0, 0, 0, 13);
            this.bdBody.Child = ctl;
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start a drag, so a double click on the header does not call
            // DragMove.
            if (e.ClickCount == 1) this.DragMove();
        }
    }
}
