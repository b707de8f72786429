/*
 * Shows one or two message lines in a topmost dialog window whose content is bound to a
 * MessageBoxViewModel. The constructor builds the view model, makes it the data context and styles
 * the header. Each button handler records the user's answer and then closes the window.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.UI.Common.Views.UserControls;

public partial class MessageBoxV2 : Window
{
    private MessageBoxViewModel? _ViewModel;

    public MessageBoxV2(
        string message1,
        string? message2 = null,
        MessageLayoutType layoutType = MessageLayoutType.One,
        bool warning = true,
        bool isWatchlistPermissionMessage = false,
        SystemType watchlistType = SystemType.Unknown)
    {
        InitializeComponent();
        _ViewModel = new MessageBoxViewModel(message1, message2, layoutType, warning, isWatchlistPermissionMessage, watchlistType);
        
        // The message lines are bound to Message1/Message2, which the view model replaces with
        // the watch-list texts for a permission message.
        DataContext = _ViewModel;

        // With the single-button layout, OK spans all three columns of the button row and so fills
        // it.
        if (MessageLayoutType.One.Equals(layoutType))
            Grid.SetColumnSpan(BtnOK, 3);

        Topmost = true;

        HeaderText.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.ExtensionPluginName;
        HeaderText.FontSize = 16;
        HeaderText.FontWeight = FontWeights.Bold;
    }

    /// <summary>
    /// OK and Yes both store true on the view model's DialogResult, not on the window's.
    /// </summary>
    private void BtnOK_Click(object sender, RoutedEventArgs e)
    {
        _ViewModel!.DialogResult = true;
        Close();
    }

    private void BtnYes_Click(object sender, RoutedEventArgs e)
    {
        _ViewModel!.DialogResult = true;
        Close();
    }

    private void BtnNo_Click(object sender, RoutedEventArgs e)
    {
        _ViewModel!.DialogResult = false;
        Close();
    }

    /// <summary>
    /// Unlike the other buttons, this sets the window's own DialogResult instead of the view
    /// model's.
    /// </summary>
    private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only a single click starts a drag, so a double-click on the header does not call
        // DragMove.
        if (e.ClickCount == 1)
            DragMove();
    }
}
