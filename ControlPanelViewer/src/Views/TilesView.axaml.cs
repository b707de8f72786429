using System;
using Avalonia.Controls;
using ControlPanel.Common.ViewItems;
using ControlPanelViewer.ViewModels;

namespace ControlPanelViewer.Views
{
	/// <summary>
	/// Code-behind for the tiles screen: hands the canvas size to the view model, which sizes the
	/// cells from it.
	/// </summary>
	public partial class TilesView : UserControl
	{
		public TilesView()
		{
			InitializeComponent();
		}

		private void OnCanvasSizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (DataContext is not TilesViewModel vm)
				return;

			// The border is taken off so that the outer tiles' borders stay inside the canvas.
			vm.CanvasWidth = Math.Max(e.NewSize.Width - TileViewItem.BorderThicknessSize, 0);
			vm.CanvasHeight = Math.Max(e.NewSize.Height - TileViewItem.BorderThicknessSize, 0);
		}
	}
}
