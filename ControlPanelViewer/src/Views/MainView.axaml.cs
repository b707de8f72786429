using Avalonia.Controls;

namespace ControlPanelViewer.Views
{
	/// <summary>
	/// Shows the current mode of the control panel and a button that switches tiles and list.
	/// </summary>
	public partial class MainView : UserControl
	{
		public MainView()
		{
			InitializeComponent();
		}
	}
}
