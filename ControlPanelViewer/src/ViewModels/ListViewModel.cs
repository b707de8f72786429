using ControlPanel.Common.ViewModels;

namespace ControlPanelViewer.ViewModels
{
	/// <summary>
	/// The list mode: one row per view item (Views.ListView).
	/// </summary>
	public class ListViewModel : ViewItemsViewModelBase
	{
		/// <summary>
		/// A new collection gets the current theme, as the items already in it do.
		/// </summary>
		public override void OnViewItemsChanged()
		{
			ApplyViewItemsColors(ViewItems);
		}
	}
}
