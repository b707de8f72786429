/*
 * Code-behind for a setup form. It builds its own user-management view model for the nested user
 * view. On Loaded it takes the setup view model from DataContext, gives it a message box service,
 * and subscribes to its property changes and focus requests. The password box is kept in step in
 * both directions, and each side writes only when the values differ. Key and text events from the
 * password and port boxes go straight to view model commands, and only when DataContext is a
 * PluginSetupViewModel.
 */
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Services;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;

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
            // This view model is created here, not taken from DataContext, so the nested view's
            // DataContext is set explicitly and does not follow this control's.
            _UserManagementVM = new UserManagementViewModel(new MessageBoxService());
            userManagementView.DataContext = _UserManagementVM;
            Loaded += (_, __) =>
            {
                var pluginSetupVM = DataContext as PluginSetupViewModel;
                if (pluginSetupVM != null)
                {
                    pluginSetupVM.InitMessageBoxService(new MessageBoxService());
                    // A PasswordBox cannot bind its Password, so the view model's value is copied
                    // in here and on each change; Loaded may run again, hence the removal first.
                    pluginSetupVM.PropertyChanged -= PluginSetupVM_PropertyChanged;
                    pluginSetupVM.PropertyChanged += PluginSetupVM_PropertyChanged;
                    // Removing before adding keeps a single FocusControl subscription when Loaded
                    // runs more than once.
                    pluginSetupVM.OnHandleFocusControl -= FocusControl;
                    pluginSetupVM.OnHandleFocusControl += FocusControl;
                    // A null Password shows as an empty box.
                    pwBox.Password = pluginSetupVM.Password ?? string.Empty;
                }
            };
        }

        private void PluginSetupVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast relies on this handler being attached only to a PluginSetupViewModel, which
            // the Loaded handler does.
            var pluginSetupVM = (PluginSetupViewModel)sender;
            // The comparison stops a loop: setting the view model's Password to "abc" writes "abc"
            // here, PasswordChanged fires, PwBox_PasswordChanged finds equal values, and nothing
            // is written back.
            if (e.PropertyName == "Password" && pwBox.Password != (pluginSetupVM.Password ?? string.Empty))
            {
                pwBox.Password = pluginSetupVM.Password ?? string.Empty;
            }
        }

        private void PwBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PluginSetupViewModel pluginSetupVM && (pluginSetupVM.Password ?? string.Empty) != pwBox.Password)
            {
                pluginSetupVM.Password = pwBox.Password;
            }
        }

        private void PwBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (DataContext is PluginSetupViewModel pluginSetupVM)
            {
                // This runs on every key press, not only Enter; the event args and sender are
                // wrapped together so the command can check both.
                pluginSetupVM.EnterLoginCommand.Execute(new ObjectEventParameter(e, sender));
            }
        }

        private void PortTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (DataContext is PluginSetupViewModel pluginSetupVM)
            {
                pluginSetupVM.TextBoxPreviewTextInputCommand.Execute(e);
            }
        }

        private void PortTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (DataContext is PluginSetupViewModel pluginSetupVM)
            {
                pluginSetupVM.TextBoxPreviewKeyDownCommand.Execute(e);
            }
        }

        private void PortTextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (DataContext is PluginSetupViewModel pluginSetupVM)
            {
                pluginSetupVM.PreviewExcutedCommand.Execute(e);
            }
        }

        /// <summary>
        /// Puts the focus on the box the view model's check found empty, invalid or duplicated.
        /// </summary>
        private void FocusControl(SetupType controlName)
        {
            // A SetupType value not handled below leaves focus where it is.
            switch (controlName)
            {
                case SetupType.AIServerName:
                    txtServerName.Focus();
                    break;
                case SetupType.AIUserName:
                    txtUserName.Focus();
                    break;
                case SetupType.AIPassword:
                    pwBox.Focus();
                    break;
                case SetupType.AIIPAddress:
                    txtAiIpAddress.Focus();
                    break;
                case SetupType.AIPortHttp:
                    txtAiPortHttp.Focus();
                    break;
                case SetupType.AIPortHttps:
                    txtAiPortHttps.Focus();
                    break;
            }
        }
    }
}
