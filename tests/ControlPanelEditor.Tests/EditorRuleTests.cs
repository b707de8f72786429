/*
 * Pins the placement and layout rules behind the editor jobs: dropping and sideways moves of
 * tiles, growth of a new-tile selection, shrinking the grid, and loading a panel whose host has
 * dropped an item. Tiles are set up with EditorJobTests.AddTile. Before each grid change the host
 * may be asked about, the test sets its confirmation answer.
 */
using Avalonia.Headless.XUnit;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanelEditor.CustomData;
using Newtonsoft.Json;
using System.Linq;
using Xunit;
using static ControlPanelEditor.Tests.EditorJobTests;

namespace ControlPanelEditor.Tests
{
	/// <summary>
	/// The rules the jobs rest on: where tiles may go, what a smaller grid asks first, and what a
	/// saved panel brings back.
	/// </summary>
	public class EditorRuleTests
	{
		private static (int, int, int, int) Cells(TileViewItem tile) => (tile.X, tile.Y, tile.TileWidth, tile.TileHeight);

		[AvaloniaFact]
		public void DroppedTileRepacksSmallerTilesAndIsRefusedOverALargerOne()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			// Layout: wide at (0, 0) and (1, 0), b at (2, 0), c at (3, 0), and tall at (4, 0) and
			// (4, 1).
			var wide = AddTile(editor, host, 0, 0, 2, 1, ViewItemType.Generic, "cpu")[0];
			var b = AddTile(editor, host, 2, 0, 1, 1, ViewItemType.Generic, "memory")[0];
			var c = AddTile(editor, host, 3, 0, 1, 1, ViewItemType.Generic, "net")[0];
			var tall = AddTile(editor, host, 4, 0, 1, 2, ViewItemType.Generic, "status")[0];

			// The 2x1 tile lands on two 1x1 tiles; they take the cells it left.
			tiles.SelectTile(0, 0, false);
			// A drag runs Begin, then Drag, then End. IsDragGhostPlacementValid tells, before the
			// drop, whether End will move anything.
			tiles.BeginSelectedTileDrag();
			tiles.DragSelectedTile(2, 0);
			Assert.True(tiles.IsDragGhostPlacementValid);
			// Wide moved to (2, 0) covers b and c, which take the cells (0, 0) and (1, 0) that it
			// left.
			Assert.True(tiles.EndSelectedTileDrag());
			Assert.Equal((2, 0, 2, 1), Cells(wide));
			Assert.Equal((0, 0, 1, 1), Cells(b));
			Assert.Equal((1, 0, 1, 1), Cells(c));

			// A 1x1 tile cannot push away the 1x2 one.
			tiles.SelectTile(1, 0, false);
			tiles.BeginSelectedTileDrag();
			// Moving c onto (4, 1), tall's lower cell, is invalid. End returns false and nothing
			// moves.
			tiles.DragSelectedTile(4, 1);
			Assert.False(tiles.IsDragGhostPlacementValid);
			Assert.False(tiles.EndSelectedTileDrag());
			Assert.Equal((1, 0, 1, 1), Cells(c));
			Assert.Equal((4, 0, 1, 2), Cells(tall));

			// Moving sideways swaps with a tile of the same size, and skips past others.
			Assert.Equal(0, tiles.MoveSelectedTileHorizontal(0));
			Assert.Equal((0, 0, 1, 1), Cells(c));
			Assert.Equal((1, 0, 1, 1), Cells(b));
			tiles.SelectTile(4, 1, false);
			// At x 3, tall would meet wide at (3, 0), which is not its size, so the returned x
			// stays 4.
			Assert.Equal(4, tiles.MoveSelectedTileHorizontal(3));
			Assert.Equal(4, tall.X);

			// A new-tile selection grows only where it meets no tile: here down, not across the 1x2.
			tiles.IsSelectionVisible = false;
			// The selection starts at cell (0, 1) and is then stretched toward (4, 2). That
			// rectangle would take in tall's cell (4, 1), so the result is (0, 1, 1, 2).
			tiles.UpdateSelectionTile(0, 1, 0, 1);
			tiles.UpdateSelectionTile(0, 1, 4, 2);
			Assert.Equal((0, 1, 1, 2), Cells(tiles.SelectionTile));
		}

		[AvaloniaFact]
		public void SmallerGridAsksBeforeTilesOutsideItGoAndCutsTilesAcrossTheEdge()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			var properties = editor.Vm.PropertiesVM;
			// Layout: inside at (0, 0), outside at (4, 0), and net spanning x 2–3 and rows 1–2.
			var inside = AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "cpu")[0];
			var outside = AddTile(editor, host, 4, 0, 1, 1, ViewItemType.Generic, "memory")[0];
			AddTile(editor, host, 2, 1, 2, 2, ViewItemType.Generic, "net");

			// Width 3 would drop outside at x 4, so the host is asked. A no keeps width 5 in both
			// the pane and the tiles editor, along with all three tiles.
			host.ConfirmationAnswer = false;
			properties.GridWidth = 3;
			Assert.Single(host.Confirmations);
			Assert.Equal(5, properties.GridWidth);
			Assert.Equal(5, tiles.GridWidth);
			Assert.Equal(3, tiles.ViewItems.Count);

			// A yes drops outside and cuts net to one column, since its x 3 lies past the new
			// edge.
			host.ConfirmationAnswer = true;
			properties.GridWidth = 3;
			Assert.Equal(2, host.Confirmations.Count);
			Assert.Equal(3, tiles.GridWidth);
			Assert.DoesNotContain(outside, tiles.ViewItems);
			var cut = tiles.ViewItems.Cast<TileViewItem>().Single(t => t.Title == "Network in");
			Assert.Equal((2, 1, 1, 2), Cells(cut));

			// Only tiles across the new edge: they are cut without a question.
			properties.GridHeight = 2;
			// Height 2 only cuts net to row 1, so the confirmation count stays at 2.
			Assert.Equal(2, host.Confirmations.Count);
			Assert.Equal((2, 1, 1, 1), Cells(tiles.ViewItems.Cast<TileViewItem>().Single(t => t.Title == "Network in")));
			Assert.Contains(inside, tiles.ViewItems);
		}

		[AvaloniaFact]
		public void RefusedSmallerGridKeepsTheSelectedTileAcrossTheEdge()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			AddTile(editor, host, 4, 0, 1, 1, ViewItemType.Generic, "memory");
			AddTile(editor, host, 0, 2, 1, 1, ViewItemType.Generic, "cpu");
			var across = AddTile(editor, host, 2, 1, 2, 2, ViewItemType.Generic, "net")[0];
			tiles.SelectTile(2, 1, false);
			Assert.Same(across, tiles.SelectedTile);

			// Each shrink leaves one tile wholly outside, memory at x 4 and then cpu on row 2, so
			// each asks. Refusing both keeps the tile that crosses both edges selected and in
			// place.
			host.ConfirmationAnswer = false;
			editor.Vm.PropertiesVM.GridWidth = 3;
			editor.Vm.PropertiesVM.GridHeight = 2;
			Assert.Equal(2, host.Confirmations.Count);
			Assert.Same(across, tiles.SelectedTile);
			Assert.Contains(across, tiles.ViewItems);
		}

		[AvaloniaFact]
		public void SavedPanelKeepsBothLayoutsAndMarksItemsTheHostNoLongerHas()
		{
			var host = new FakeHost();
			ControlPanelEditorIntegration.Data.ControlPanelData data;
			using (var editor = new Editor(host))
			{
				// Builds net as a 3×1 bar at (1, 1) and memory, restart and record at (0, 0), (1,
				// 0) and (2, 0). The list reads memory, restart, record, net; moving memory down
				// gives restart, memory, record, net.
				editor.Vm.PropertiesVM.GridWidth = 6;
				editor.Vm.PropertiesVM.ShouldKeepAspectRatio = false;
				var bar = AddTile(editor, host, 1, 1, 3, 1, ViewItemType.ProgressBar, "net")[0];
				((ColorRangeViewItemCustomDataBase)bar.CustomData).MaxText = "500";
				AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "memory", "restart", "record");
				editor.Vm.CurrentMode = ControlPanelModeType.ListMode;
				editor.List.Selection.Select(0);
				editor.List.MoveDown(null);
				data = editor.Vm.GetControlPanelData();
			}

			var saved = JsonConvert.DeserializeObject<ControlPanelSettings>(data.Json)!;
			// Tiles are saved in the order they were added, while the item indexes follow the list
			// order after the move.
			Assert.Equal(new[] { "Network in", "Memory used", "Restart service", "Recording" }, saved.TilesModeSettings.TileViewItems.Select(t => t.Title));
			Assert.Equal(new[] { "restart", "memory", "record", "net" }, data.Items.OrderBy(i => i.Index).Select(i => i.ItemId));

			// After net is removed from the host, the reload no longer finds it among the host's
			// items.
			host.Items.Remove("net");
			using var reopened = new Editor(host);
			reopened.Vm.SetControlPanelDataAsync(data).GetAwaiter().GetResult();

			// The list keeps its own order; the tiles their places, the grid its size.
			var list = reopened.List;
			Assert.Equal(new[] { "Restart service", "Memory used", "Recording", "Network in" }, list.ViewItems.Select(v => v.Title));
			reopened.Vm.CurrentMode = ControlPanelModeType.TilesMode;
			var tiles = reopened.Tiles;
			Assert.Equal((6, 3, false), (tiles.GridWidth, tiles.GridHeight, tiles.ShouldKeepAspectRatio));
			Assert.Equal((6, 3), (reopened.Vm.PropertiesVM.GridWidth, reopened.Vm.PropertiesVM.GridHeight));
			var byTitle = tiles.ViewItems.Cast<TileViewItem>().ToDictionary(t => t.Title);
			Assert.Equal((1, 1, 3, 1), Cells(byTitle["Network in"]));
			Assert.Equal(500, Assert.IsType<EditorProgressBarViewItemCustomData>(byTitle["Network in"].CustomData).Max);
			Assert.Equal("Restart service", Assert.IsType<EditorButtonViewItemCustomData>(byTitle["Restart service"].CustomData).ButtonTitle);
			// The list entry and the tile for the same item share one item object.
			Assert.Same(list.ViewItems.Single(v => v.Title == "Memory used").Item, byTitle["Memory used"].Item);

			// The item the host no longer has: its view items are invalid, and the panel with them.
			Assert.True(byTitle["Network in"].IsItemInvalid);
			Assert.True(list.ViewItems.Single(v => v.Title == "Network in").IsItemInvalid);
			// Only the net tile is invalid, and the panel reports one critical error.
			Assert.Single(byTitle.Values, t => t.IsInvalid);
			var error = Assert.Single(reopened.Vm.GetValidationErrors());
			Assert.True(error.Critical);
			Assert.Equal("The configuration is invalid!", error.Message);
		}
	}
}
