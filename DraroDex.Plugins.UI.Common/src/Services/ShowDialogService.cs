/*
 * Opens the plugin's secondary windows (preferences, suitable-example preview, attribute settings,
 * version update) modally. Each method creates its window, attaches a view model, owner or event
 * handler, and passes it to Utilities.ShowDialog. The service keeps no state of its own.
 */
using System.Windows;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Views;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class ShowDialogService : IShowDialogService
    {
        public void ShowPreferenceControl(PreferenceViewModel preferenceViewModel)
        {
            // The view model becomes the DataContext, so the preference window binds to the
            // caller's instance.
            var preferenceControl = new PreferenceControl {ShowInTaskbar = false, DataContext = preferenceViewModel};
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(preferenceControl);
        }

        public void ShowSuitableExampleControl(Window window)
        {
            var suitableExampleControl = new SuitableExampleControl { Owner = window};
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(suitableExampleControl);
        }

        public void ShowSuitableExampleControlPreview(NewRegistrationViewModel viewmodel)
        {
            var suitableExampleControl = new SuitableExampleControl();
            // The view model's handler runs when the preview closes.
            suitableExampleControl.Closing += viewmodel.SuitableExampleClosing;
            // Turns off mouse hit testing on the main window while the preview is shown; nothing
            // in this method turns it back on.
            Application.Current.MainWindow.IsHitTestVisible = false;
            // Owned by the main window's own owner, which may be null and leave the preview
            // unowned.
            suitableExampleControl.Owner = Application.Current.MainWindow.Owner;
            suitableExampleControl.Focus();
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(suitableExampleControl);
        }

        public void ShowAttributeSettingWindow(DraroDex.Plugins.Logic.Common.SampleApp.ViewModels.AttributeSettingViewModel vm)
        {
            var attributeSettingWindow = new AttributeSettingWindow();
            attributeSettingWindow.DataContext = vm;
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(attributeSettingWindow);
        }

        public void OpenUpdateNewVersionWindow(Logic.Common.Domain.Classes.PluginVersionItem pluginVersion)
        {
            var updateSoftwareWindow = new ThumbnailSearchPlugin.Views.UpdateSoftwareWindow(pluginVersion) { ShowInTaskbar = false };
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(updateSoftwareWindow);
        }
    }
}
