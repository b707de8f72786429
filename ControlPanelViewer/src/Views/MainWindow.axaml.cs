using Avalonia.Controls;

namespace ControlPanelViewer.Views
{
	/// <summary>
	/// The viewer's window; its MainView takes the window's data context.
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();
		}
	}
}
