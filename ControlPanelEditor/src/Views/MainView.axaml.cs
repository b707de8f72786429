using Avalonia;
using Avalonia.Controls;
using ControlPanelEditor.ViewModels;

namespace ControlPanelEditor.Views
{
    /// <summary>
    /// Shows the current editor beside the properties pane and hands the window's clipboard to the
    /// view model, for copy and paste of view items.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            if (DataContext is MainViewModel vm && TopLevel.GetTopLevel(this)?.Clipboard is { } clipboard)
                vm.SetClipboard(clipboard);
        }
    }
}
