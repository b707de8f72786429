using Avalonia.Controls;

namespace ControlPanelEditor.Views
{
    /// <summary>
    /// The editor's window; its MainView takes the window's data context.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
