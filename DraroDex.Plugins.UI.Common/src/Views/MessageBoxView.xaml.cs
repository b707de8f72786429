/*
 * Offers a modal message window with one or two text lines and either OK or Yes/No buttons, built
 * by one of three constructors. The first only sets the header, the second formats an error
 * template with an object name, and the third also takes a title, a second line and warning-icon
 * options. Yes and No answer through DialogResult, so the window must be opened with ShowDialog
 * for them to return a value and close it.
 */
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PluginResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// MessageBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxView : Window
    {
        public string Message { get; set; }
        public bool ButtonClicked { get; set; }
        public System.Windows.Forms.MessageBoxButtons MessageType { get; set; } = System.Windows.Forms.MessageBoxButtons.OK;
        public System.Windows.Forms.MessageBoxIcon MessageIcon { get; set; } = System.Windows.Forms.MessageBoxIcon.None;

        public MessageBoxView()
        {
            InitializeComponent();
            HeaderText.Text = PluginResources.ExtensionPluginName;
            HeaderText.FontSize = 16;
            HeaderText.FontWeight = FontWeights.Bold;
        }

        public MessageBoxView(KeyValuePair<string, string> errDic, string objName, MessageLayoutType layoutType = MessageLayoutType.SingleButton)
        {
            InitializeComponent();
            // The pair's Value is a composite format string, and its Key is not read. With Value
            // "{0} was not found" and objName "Layer1", the text becomes "Layer1 was not found". A
            // placeholder index above 0 makes string.Format throw FormatException.
            txtMessageContentOne.Text = string.Format(errDic.Value, objName);
            switch (layoutType)
            {
                case MessageLayoutType.SingleButton:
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
            HeaderText.Text = PluginResources.ExtensionPluginName;
            HeaderText.FontSize = 16;
            HeaderText.FontWeight = FontWeights.Bold;
        }

        public MessageBoxView(string message1, string strTitle, MessageLayoutType layoutType = MessageLayoutType.SingleButton, string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            InitializeComponent();
            txtMessageContentOne.Text = message1;

            if (!string.IsNullOrEmpty(message2))
            {
                TxtMessageContentTwo.Text = message2;
            }
            // A null, empty or whitespace title falls back to the plugin name resource. This value
            // stays as the window's Title even though the header text is replaced further down.
            Title = string.IsNullOrWhiteSpace(strTitle) ? PluginResources.PluginName : strTitle;
            switch (layoutType)
            {
                case MessageLayoutType.SingleButton:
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
            HeaderText.Text = Title;
            if (warning)
            {
                InvalidIcon.Visibility = Visibility.Visible;
            }
            else
            {
                InvalidIcon.Visibility = Visibility.Collapsed;
            }
            // The fixed fill color applies only when isWarning is set, and it recolors the icon
            // even when warning has collapsed it.
            if (isWarning)
                InvalidIcon.Fill = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#fad06b");
            // Topmost keeps this window above other non-topmost windows while it is open.
            Topmost = true;
            // The header ends up showing the plugin name, which replaces the title written into it
            // above.
            HeaderText.Text = PluginResources.ExtensionPluginName;
            HeaderText.FontSize = 16;
            HeaderText.FontWeight = FontWeights.Bold;
        }
        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a dialog window closes it and becomes ShowDialog's return
            // value, so no Close call is needed.
            DialogResult = true;
        }
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void WindowHeader_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }
    }
}
