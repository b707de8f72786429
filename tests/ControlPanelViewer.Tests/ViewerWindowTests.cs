using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ControlPanel.Common;
using ControlPanel.Common.Controls;
using ControlPanel.Common.ViewItems;
using ControlPanelViewer.ViewModels;
using ControlPanelViewer.Views;
using Xunit;

namespace ControlPanelViewer.Tests
{
	/// <summary>
	/// The viewer as App starts it on a desktop: the sample dashboard in its window.
	/// </summary>
	public class ViewerWindowTests
	{
		/// <summary>
		/// Each test gets a fresh sample window: App builds it again into its desktop lifetime.
		/// </summary>
		private static Window StartViewer()
		{
			Application.Current!.OnFrameworkInitializationCompleted();
			var window = DesktopViewerApp.Lifetime.MainWindow!;
			window.Show();
			Dispatcher.UIThread.RunJobs();
			return window;
		}

		private static string[] Texts(Visual root) =>
			root.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text ?? string.Empty).ToArray();

		private static Rect BoundsIn(Visual control, Visual root) =>
			new Rect(control.Bounds.Size).TransformToAABB(control.TransformToVisual(root)!.Value);

		private static Control TileOf(Window window, string title) =>
			window.GetVisualDescendants().OfType<TileViewControl>()
				.Single(tile => ((TileViewItem)((dynamic)tile.DataContext!).ViewItem).Title == title);

		[AvaloniaFact]
		public void SampleDashboardShowsItsTilesWithTheirTexts()
		{
			var window = StartViewer();

			var vm = Assert.IsType<MainViewModel>(window.DataContext);
			Assert.Equal(ControlPanelModeType.TilesMode, vm.ControlPanelMode);
			Assert.NotNull(window.GetVisualDescendants().OfType<TilesView>().SingleOrDefault());
			Assert.Equal(5, window.GetVisualDescendants().OfType<TileViewControl>().Count());

			var texts = Texts(window);
			foreach (var expected in new[] { "CPU Load", "27%", "Test 1", "Indicator", "Online" })
			{
				Assert.Contains(expected, texts);
			}
			// The 1x1 "Test 2" tiles are too small for a title; their buttons still carry the text.
			Assert.Equal(2, window.GetVisualDescendants().OfType<Button>().Count(b => b.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == "Test 2")));
			// CPU Load and Indicator show when they were updated. The sample stamps its items with the
			// local time, which the block compares with UTC, so "how long ago" depends on the time zone.
			Assert.Equal(2, texts.Count(t => t.StartsWith("updated ")));

			// The gauge has its chart, and the indicator its on-state colour.
			Assert.NotEmpty(TileOf(window, "CPU Load").GetVisualDescendants().OfType<LiveChartsCore.SkiaSharpView.Avalonia.PieChart>());
			var indicator = TileOf(window, "Indicator").GetVisualDescendants().OfType<Ellipse>().Single(e => e.IsEffectivelyVisible);
			Assert.Equal(Color.FromRgb(58, 140, 85), Assert.IsAssignableFrom<ISolidColorBrush>(indicator.Fill).Color);
			window.Close();
		}

		[AvaloniaFact]
		public void TilesStaySquareCellsWhenTheWindowIsResized()
		{
			var window = StartViewer();

			foreach (var (width, height) in new[] { (1200d, 500d), (500d, 900d) })
			{
				window.Width = width;
				window.Height = height;
				Dispatcher.UIThread.RunJobs();
				window.UpdateLayout();

				// CPU Load is 3x3 cells, Test 1 beside it too; both stay square and of one size.
				var cpu = BoundsIn(TileOf(window, "CPU Load"), window);
				var test1 = BoundsIn(TileOf(window, "Test 1"), window);
				Assert.Equal(cpu.Width, cpu.Height, 0.5);
				Assert.Equal(cpu.Size, test1.Size);
				Assert.True(cpu.Right <= test1.Left + 0.5);
				// The 10x10 grid fits the shorter side of the window.
				Assert.True(cpu.Height * 10 / 3 <= System.Math.Min(width, height));
			}

			var vm = (MainViewModel)window.DataContext!;
			vm.ShouldKeepTilesAspectRatio = false;
			Dispatcher.UIThread.RunJobs();
			window.UpdateLayout();
			var stretched = BoundsIn(TileOf(window, "CPU Load"), window);
			Assert.True(stretched.Height > stretched.Width * 1.5);
			window.Close();
		}

		[AvaloniaFact]
		public void ModeButtonShowsTheSameItemsAsRowsInReadingOrder()
		{
			var window = StartViewer();
			var vm = (MainViewModel)window.DataContext!;

			var button = window.GetVisualDescendants().OfType<Button>().Single(b => b.Name == "ModeButton");
			var center = BoundsIn(button, window).Center;
			window.MouseDown(center, MouseButton.Left);
			window.MouseUp(center, MouseButton.Left);
			Dispatcher.UIThread.RunJobs();

			Assert.Equal(ControlPanelModeType.ListMode, vm.ControlPanelMode);
			Assert.NotNull(window.GetVisualDescendants().OfType<ListView>().SingleOrDefault());
			var rows = window.GetVisualDescendants().OfType<ItemViewControl>()
				.Select(row => ((ListViewItem)((dynamic)row.DataContext!).ViewItem).Title).ToArray();
			Assert.Equal(new[] { "Test 2", "CPU Load", "Test 1", "Test 2", "Indicator" }, rows);
			Assert.Contains("Online", Texts(window));
			Assert.Equal("#262A2C", ((ListViewItem)vm.CurrentModeViewModel.ViewItems[0]).Background);

			vm.ToggleControlPanelMode();
			Dispatcher.UIThread.RunJobs();
			Assert.Equal(5, vm.CurrentModeViewModel.ViewItems.Count);
			Assert.Equal(5, window.GetVisualDescendants().OfType<TileViewControl>().Count());
			window.Close();
		}
	}
}
