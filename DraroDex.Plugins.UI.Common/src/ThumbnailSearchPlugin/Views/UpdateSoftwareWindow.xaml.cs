/*
 * Modal window that reports whether the plugin, the AI server or neither has a newer version,
 * arranging its labels and buttons from the PluginVersionItem passed to the constructor. InitData
 * picks one of four layouts from the two HasNewer flags, and the title is set from resources
 * afterwards. Both link buttons open the download address held in the static
 * AIPluginViewModel.PluginVersionSetting, not in the item passed in.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.UI.Common.ThumbnailSearchPlugin.Views
{
    using Properties = DraroDex.Plugins.Logic.Common.Properties;

    /// <summary>
    /// Interaction logic for UpdateSoftwareWindow.xaml
    /// </summary>
    public partial class UpdateSoftwareWindow : Window
    {
        public UpdateSoftwareWindow(PluginVersionItem pluginVersionItem)
        {
            InitializeComponent();
            InitData(pluginVersionItem);
            Title = Properties.Resources.UpdateSoftwareTitle;
        }

        private void InitData(PluginVersionItem pluginVersionSetting)
        {
            // When both components are newer, both sections stay visible, the server section is
            // placed 40 units below the plugin section, and the goto-update button is hidden.
            if (pluginVersionSetting.HasNewerPluginVersion && pluginVersionSetting.HasNewerServerAIVersion)
            {
                lblPluginVersion.Text = string.Format("{0} {1}", Properties.Resources.Version, pluginVersionSetting.DraroDexPlugin);
                // The latest plugin version shown is the VI8 value when IsVI8 is set and the VI
                // value otherwise; it fills the resource's format string, as the server version
                // does below.
                lblPluginVersionLastest.Text = string.Format(Properties.Resources.SoftwareUpdateVersionMessage, pluginVersionSetting.IsVI8 ? pluginVersionSetting.DraroDexVI8PluginLatest : pluginVersionSetting.DraroDexVIPluginLatest);

                lblServerVersion.Text = string.Format("{0} {1}", Properties.Resources.Version, pluginVersionSetting.DraroDexServer);
                lblServerVersionLastest.Text = string.Format(Properties.Resources.SoftwareUpdateVersionMessage, pluginVersionSetting.DraroDexServerLatest);

                lblPluginTitle.Text = Properties.Resources.PluginName;
                lblServerTitle.Text = Properties.Resources.MultiAIServerTitle;
                grServer.Margin = new Thickness(0, 40, 0, 10);
                BtnGotoUpdate.Visibility = Visibility.Collapsed;
            }
            else if (pluginVersionSetting.HasNewerPluginVersion)
            {
                lblPluginVersion.Text = string.Format("{0} {1}", Properties.Resources.Version, pluginVersionSetting.DraroDexPlugin);
                lblPluginVersionLastest.Text = string.Format(Properties.Resources.SoftwareUpdateVersionMessage, pluginVersionSetting.IsVI8 ? pluginVersionSetting.DraroDexVI8PluginLatest : pluginVersionSetting.DraroDexVIPluginLatest);

                lblPluginTitle.Text = Properties.Resources.PluginName;
                lblServerTitle.Text = Properties.Resources.MultiAIServerTitle;
                // Only the plugin is newer, so the server grid and its version panel are hidden.
                grServer.Visibility = Visibility.Collapsed;
                pnServerVersion.Visibility = Visibility.Collapsed;
                BtnGotoUpdate.Visibility = Visibility.Collapsed;
            }
            else if (pluginVersionSetting.HasNewerServerAIVersion)
            {
                lblServerVersion.Text = string.Format("{0} {1}", Properties.Resources.Version, pluginVersionSetting.DraroDexServer);
                lblServerVersionLastest.Text = string.Format(Properties.Resources.SoftwareUpdateVersionMessage, pluginVersionSetting.DraroDexServerLatest);

                lblPluginTitle.Text = Properties.Resources.PluginName;
                lblServerTitle.Text = Properties.Resources.MultiAIServerTitle;
                // Only the server is newer, so the plugin grid and its version panel are hidden.
                grPlugin.Visibility = Visibility.Collapsed;
                pnPluginVersion.Visibility = Visibility.Collapsed;
                BtnGotoUpdate.Visibility = Visibility.Collapsed;
            }
            else
            {
                // With nothing newer, the version labels are cleared and the titles carry update
                // messages instead; the version panels and open-link button are hidden, only the
                // goto-update button remains, and the server margin is tightened.
                lblPluginVersion.Text = null;
                lblPluginVersionLastest.Text = null;
                lblServerVersion.Text = null;
                lblServerVersionLastest.Text = null;
                lblPluginTitle.Text = Properties.Resources.PluginUpdateVersionMessage;
                lblServerTitle.Text = Properties.Resources.ServerUpdateVersionMessage;
                grServer.Margin = new Thickness(0, 15, 0, 5);

                pnPluginVersion.Visibility = Visibility.Collapsed;
                pnServerVersion.Visibility = Visibility.Collapsed;
                BtnOpenLink.Visibility = Visibility.Collapsed;
                BtnGotoUpdate.Visibility = Visibility.Visible;
            }
        }
        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void BtnOpenLink_Click(object sender, RoutedEventArgs e)
        {
            // A URL opens in the default browser only through the shell.
            Process.Start(new ProcessStartInfo(AIPluginViewModel.PluginVersionSetting.URLDownloadDraroDexPlugin) { UseShellExecute = true });
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag starts only on a single click, so a double-click on the header does not begin
            // a move.
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Opens the same address as BtnOpenLink_Click.
        /// </summary>
        private void BtnGotoUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A URL opens in the default browser only through the shell.
            Process.Start(new ProcessStartInfo(AIPluginViewModel.PluginVersionSetting.URLDownloadDraroDexPlugin) { UseShellExecute = true });
        }
    }
}
