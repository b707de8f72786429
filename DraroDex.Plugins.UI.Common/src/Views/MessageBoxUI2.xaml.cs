/*
 * Shows a modal prompt with up to two lines of text, either a single OK button or a Yes/No pair,
 * and a warning icon that can be hidden. The Yes button starts disabled, and only the agree
 * checkbox's checked and unchecked handlers switch it, so a Yes answer needs that box ticked.
 * Every button reports through DialogResult, which needs the window to have been opened with
 * ShowDialog.
 */
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PluginResources = DraroDex.Plugins.Logic.Common.Properties.Resources;
namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// MessageBoxUI2.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxUI2 : Window
    {
        public string Message { get; set; }
        public bool ButtonClicked { get; set; }
        public System.Windows.Forms.MessageBoxButtons MessageType { get; set; } = System.Windows.Forms.MessageBoxButtons.OK;
        public System.Windows.Forms.MessageBoxIcon MessageIcon { get; set; } = System.Windows.Forms.MessageBoxIcon.None;
        public MessageBoxUI2(string message1, string strTitle, MessageLayoutType layoutType = MessageLayoutType.SingleButton, string message2 = null, bool warning = true, bool isWarning = false)
        {
            InitializeComponent();
            txtMessageContentOne.Text = message1;

            // A null or empty second message leaves the second text block as the markup defines
            // it.
            if (!string.IsNullOrEmpty(message2))
            {
                TxtMessageContentTwo.Text = message2;
            }
            switch (layoutType)
            {
                case MessageLayoutType.SingleButton:
                    // The lone OK button spans three columns of its Grid.
                    Grid.SetColumnSpan(BtnOK, 3);
                    BtnOK.Visibility = Visibility.Visible;
                    BtnYes.Visibility = Visibility.Collapsed;
                    BtnNo.Visibility = Visibility.Collapsed;
                    break;
                case MessageLayoutType.DoubleButton:
                    BtnYes.Visibility = Visibility.Visible;
                    BtnNo.Visibility = Visibility.Visible;
                    BtnOK.Visibility = Visibility.Collapsed;
                    break;
            }
            if (warning)
            {
                InvalidIcon.Visibility = Visibility.Visible;
            }
            else
            {
                InvalidIcon.Visibility = Visibility.Collapsed;
            }
            // isWarning only recolors the icon, and warning alone decides whether the icon shows.
            // With isWarning true and warning false, the recolored icon stays collapsed.
            if (isWarning)
            {
                InvalidIcon.Fill = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#fad06b");
            }
            Title = PluginResources.TitleMessageBoxUI2;
            BtnYes.IsEnabled = false;
            HeaderText.Text = PluginResources.ExtensionPluginName;
            HeaderText.FontSize = 16;
            HeaderText.FontWeight = FontWeights.Bold;
        }
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog ends the dialog and makes
            // ShowDialog return this value. On a window opened with Show it throws
            // InvalidOperationException.
            DialogResult = true;
            Close();
        }
        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing from the header counts as a negative answer, the same as No.
            DialogResult = false;
            Close();

        }
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }

        private void Agree_Checked(object sender, RoutedEventArgs e)
        {
            BtnYes.IsEnabled = true;
        }

        private void Agree_UnChecked(object sender, RoutedEventArgs e)
        {
            BtnYes.IsEnabled = false;
        }
    }
}
