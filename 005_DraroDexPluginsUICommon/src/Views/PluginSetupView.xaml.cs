using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Services;
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for PluginSetupView.xaml
    /// </summary>
    public partial class PluginSetupView : UserControl
    {
        public UserManagementViewModel _UserManagementVM
        {
            get;
            set;
        }

        public PluginSetupView()
        {
            InitializeComponent();
            // The user tab gets its own view model and service here, independent of this control's
            // DataContext.
            _UserManagementVM = new UserManagementViewModel(new MessageBoxService());
            userManagementView.DataContext = _UserManagementVM;
            // DataContext is read on Loaded, not in the constructor, because a parent usually
            // assigns it after construction; if it is not a PluginSetupViewModel, no message-box
            // service is given.
            Loaded += (_, __) =>
            {
                var pluginSetupVM = DataContext as PluginSetupViewModel;
                if (pluginSetupVM != null)
                {
                    pluginSetupVM.InitMessageBoxService(new MessageBoxService());
                }
            };
        }
    }
}
