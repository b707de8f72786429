/*
 * Drives each editor job end to end on the headless platform. A test makes a FakeHost, opens an
 * Editor on it, queues item picks with host.Pick before calling an add command, and then reads
 * tiles, list entries, properties and saved data back from the view models. AddTile is shared with
 * EditorRuleTests through a static import. editor.Pump runs posted UI work after commands.
 * Editor.WaitFor polls for results that are not yet there when a call returns, such as host values
 * and pasted items.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using ControlPanelEditor.CustomData;
using ControlPanelEditor.Views;
using ControlPanels.Managed;
using System.Linq;
using Xunit;

namespace ControlPanelEditor.Tests
{
	/// <summary>
	/// Each job of the editor once, through the MainViewModel and window that App builds for a host.
	/// </summary>
	public class EditorJobTests
	{
		/// <summary>
		/// Adds a tile over the given cells, picking the given items through the host.
		/// </summary>
		internal static TileViewItem[] AddTile(Editor editor, FakeHost host, int x, int y, int w, int h, ViewItemType type, params string[] ids)
		{
			var tiles = editor.Tiles;
			// Takes a snapshot of the items before the add, so the Except at the end yields only
			// the new tiles. One call can add several tiles when several ids are picked.
			var before = tiles.ViewItems.ToList();
			// The pick must be queued before the add command, because the command asks the host
			// for items and FakeHost answers with the next queued entry.
			host.Pick(ids);
			tiles.IsSelectionVisible = false;
			// The last two arguments are the inclusive bottom-right cell, so w = 2, h = 1 at (0,
			// 0) passes 0, 0, 1, 0.
			tiles.UpdateSelectionTile(x, y, x + w - 1, y + h - 1);
			if (type == ViewItemType.Gauge) tiles.AddGaugeTile(null);
			else if (type == ViewItemType.ProgressBar) tiles.AddProgressBarTile(null);
			else tiles.AddGenericTile(null);
			editor.Pump();
			// Except keeps the new items in the order they appear in ViewItems.
			return tiles.ViewItems.Except(before).Cast<TileViewItem>().ToArray();
		}

		/// <summary>
		/// Puts position and size in one tuple, so a single Assert.Equal checks all four values.
		/// </summary>
		private static (int, int, int, int) Cells(TileViewItem tile) => (tile.X, tile.Y, tile.TileWidth, tile.TileHeight);

		[AvaloniaFact]
		public void AddsTilesDraggedOverCellsAndListEntriesPickedThroughTheHost()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var window = editor.Window;
			var tiles = editor.Tiles;

			// App shows the tiles editor beside the properties pane, both through the ViewLocator.
			var view = window.GetVisualDescendants().OfType<TilesEditorView>().Single();
			Assert.Single(window.GetVisualDescendants().OfType<PropertiesView>());
			var canvas = view.GetVisualDescendants().OfType<Canvas>().First();
			// Maps a grid cell's center from canvas coordinates to window coordinates. For
			// example, with 100-wide cells and no offset, cell (1, 0) sits at x = 150 on the
			// canvas.
			Point Cell(int x, int y) => canvas.TranslatePoint(
				new Point(tiles.OffsetX + (x + 0.5) * tiles.CellWidth, tiles.OffsetY + (y + 0.5) * tiles.CellHeight), window)!.Value;

			// Pressing at (1, 0) and releasing at (2, 1) marks a 2×2 selection, which the gauge
			// add then fills.
			window.MouseDown(Cell(1, 0), MouseButton.Left);
			window.MouseMove(Cell(2, 1));
			window.MouseUp(Cell(2, 1), MouseButton.Left);
			Assert.True(tiles.IsSelectionVisible);

			host.Pick("cpu");
			tiles.AddGaugeTile(null);
			editor.Pump();

			var gauge = Assert.Single(tiles.ViewItems.OfType<TileViewItem>());
			Assert.Equal((1, 0, 2, 2), Cells(gauge));
			Assert.IsType<EditorGaugeViewItemCustomData>(gauge.CustomData);
			Assert.Equal("CPU load", gauge.Title);
			// Gauges pick only numeric items.
			var filter = Assert.Single(host.Filters);
			// The gauge picker's one filter lists eight distinct value classes, and every one of
			// them passes IsNumericItemValue.
			Assert.Equal(8, filter.Select(f => f.Item2).Distinct().Count());
			Assert.All(filter, f => Assert.True(f.Item2.IsNumericItemValue()));

			// Several items picked on one cell go to free cells from the grid's origin.
			var added = AddTile(editor, host, 4, 2, 1, 1, ViewItemType.Generic, "memory", "restart", "record");
			// The gauge covers (1, 0), (2, 0), (1, 1) and (2, 1). So the three tiles from the 1×1
			// selection at (4, 2) land at (0, 0), (3, 0) and (4, 0).
			Assert.Equal(new[] { (0, 0, 1, 1), (3, 0, 1, 1), (4, 0, 1, 1) }, added.Select(Cells));
			// The picked item's kind decides the custom data: a Text item gets numeric data, a
			// Button gets button data titled from the item, and a Switch gets generic data.
			Assert.IsType<EditorNumericViewItemCustomData>(added[0].CustomData);
			Assert.Equal("Restart service", Assert.IsType<EditorButtonViewItemCustomData>(added[1].CustomData).ButtonTitle);
			Assert.IsType<GenericViewItemCustomData>(added[2].CustomData);

			// In list mode the four tiles appear as entries, so after two more the list holds six,
			// with the new ones at indexes 4 and 5.
			editor.Vm.CurrentMode = ControlPanelModeType.ListMode;
			host.Pick("net", "status");
			editor.List.AddProgressBarItem(null);
			editor.Pump();
			Assert.Equal(6, editor.List.ViewItems.Count);
			Assert.Equal(new[] { "Network in", "Server" }, editor.List.ViewItems.Skip(4).Select(v => v.Title));
			Assert.All(editor.List.ViewItems.Skip(4), v => Assert.IsType<EditorProgressBarViewItemCustomData>(v.CustomData));
		}

		[AvaloniaFact]
		public void MovesResizesDropsSelectsAndRemovesTilesAndMovesListEntries()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			// Layout: a at (0, 0), b at (1, 0), and c spanning (0, 1) and (1, 1).
			var a = AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "cpu")[0];
			var b = AddTile(editor, host, 1, 0, 1, 1, ViewItemType.Generic, "memory")[0];
			var c = AddTile(editor, host, 0, 1, 2, 1, ViewItemType.Generic, "net")[0];

			// Dragged by the pointer onto an empty cell.
			var canvas = editor.Window.GetVisualDescendants().OfType<TilesEditorView>().Single().GetVisualDescendants().OfType<Canvas>().First();
			Point Cell(int x, int y) => canvas.TranslatePoint(
				new Point(tiles.OffsetX + (x + 0.5) * tiles.CellWidth, tiles.OffsetY + (y + 0.5) * tiles.CellHeight), editor.Window)!.Value;
			// Pressing on a and moving through (2, 1) to (3, 2) drags it. It drops on the last
			// cell, which is empty, and stays selected.
			editor.Window.MouseDown(Cell(0, 0), MouseButton.Left);
			editor.Window.MouseMove(Cell(2, 1));
			editor.Window.MouseMove(Cell(3, 2));
			editor.Window.MouseUp(Cell(3, 2), MouseButton.Left);
			Assert.Equal((3, 2, 1, 1), Cells(a));
			Assert.Same(a, tiles.SelectedTile);

			// Resized and moved through the properties pane; a size that overlaps is refused.
			editor.Vm.PropertiesVM.TileWidth = 2;
			// Width 2 fits because cell (4, 2) is free.
			Assert.Equal((3, 2, 2, 1), Cells(a));
			editor.Vm.PropertiesVM.TileY = 1;
			Assert.Equal((3, 1, 2, 1), Cells(a));
			// This selects b. Height 2 would cover (1, 1), which c occupies, so the size stays 1
			// and the pane reads 1 again.
			tiles.SelectTile(1, 0, false);
			editor.Vm.PropertiesVM.TileHeight = 2;
			Assert.Equal((1, 0, 1, 1), Cells(b));
			Assert.Equal(1, editor.Vm.PropertiesVM.TileHeight);

			// Shift-click adds to the selection; Remove takes every selected tile.
			tiles.SelectTile(0, 1, true);
			Assert.True(b.IsSelected && c.IsSelected);
			// With both b and c selected, RemoveTile leaves only a.
			tiles.RemoveTile(null);
			Assert.Equal(new[] { a }, tiles.ViewItems);

			// Memory and net come back as tiles at (0, 0) and (1, 0). The list reads them row by
			// row, ahead of a at (3, 1).
			AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "memory", "net");
			editor.Vm.CurrentMode = ControlPanelModeType.ListMode;
			var list = editor.List;
			Assert.Equal(new[] { "Memory used", "Network in", "CPU load" }, list.ViewItems.Select(v => v.Title));
			// The last entry cannot move down. MoveUp and then MoveDown restore the order.
			list.Selection.Select(2);
			Assert.False(list.CanMoveDown(null));
			list.MoveUp(null);
			Assert.Equal(new[] { "Memory used", "CPU load", "Network in" }, list.ViewItems.Select(v => v.Title));
			list.MoveDown(null);
			Assert.Equal(new[] { "Memory used", "Network in", "CPU load" }, list.ViewItems.Select(v => v.Title));
		}

		[AvaloniaFact]
		public void SwitchingModesRebuildsOneLayoutFromTheOther()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			AddTile(editor, host, 2, 0, 1, 1, ViewItemType.Generic, "cpu");
			AddTile(editor, host, 0, 1, 1, 1, ViewItemType.Generic, "memory");
			AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "net");

			// The list button of the tiles editor: the list reads the tiles row by row.
			editor.Tiles.ToggleViewMode(null);
			// Row 0 is read left to right (net at x 0, then cpu at x 2) before memory on row 1.
			// The list's first entry is the same object PropertiesVM holds at index 1.
			Assert.Equal(ControlPanelModeType.ListMode, editor.Vm.PropertiesVM.ControlPanelMode);
			Assert.Equal(new[] { "Network in", "CPU load", "Memory used" }, editor.List.ViewItems.Select(v => v.Title));
			Assert.Same(editor.Vm.PropertiesVM.ViewItems[1], editor.List.ViewItems[0]);

			// Status is picked in list mode, so it becomes a fourth entry that has no cell yet.
			host.Pick("status");
			editor.List.AddGenericItem(null);
			editor.Pump();
			editor.List.ToggleViewMode(null);

			// The tiles keep their places; the new entry takes the first free cell.
			var tiles = editor.Tiles.ViewItems.Cast<TileViewItem>().ToDictionary(t => t.Title, Cells);
			Assert.Equal((2, 0, 1, 1), tiles["CPU load"]);
			Assert.Equal((0, 0, 1, 1), tiles["Network in"]);
			Assert.Equal((1, 0, 1, 1), tiles["Server"]);
		}

		[AvaloniaFact]
		public void GridSizeAndAspectRatioChangeTheCells()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			var properties = editor.Vm.PropertiesVM;
			// Worked cells: with 5 columns and 3 rows, 600 / 5 = 120 and 300 / 3 = 100, and
			// keeping the aspect ratio uses the smaller value for both.
			tiles.CanvasWidth = 600;
			tiles.CanvasHeight = 300;
			Assert.Equal((100, 100), (tiles.CellWidth, tiles.CellHeight));

			// A 10×2 grid gives 600 / 10 = 60 and 300 / 2 = 150. With the ratio kept, both become
			// 60; unlocked, they stay 60 × 150.
			properties.GridWidth = 10;
			properties.GridHeight = 2;
			Assert.Equal((10, 2), (tiles.GridWidth, tiles.GridHeight));
			Assert.Equal((60, 60), (tiles.CellWidth, tiles.CellHeight));

			properties.ShouldKeepAspectRatio = false;
			Assert.Equal((60, 150), (tiles.CellWidth, tiles.CellHeight));
			// Neither the larger grid nor the unlocked ratio asks the host for a confirmation.
			Assert.Empty(host.Confirmations);
		}

		[AvaloniaFact]
		public void PropertiesPaneEditsTheSelectedTile()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var properties = editor.Vm.PropertiesVM;
			var gauge = AddTile(editor, host, 0, 0, 2, 1, ViewItemType.Gauge, "cpu")[0];
			var changes = 0;
			// Counts DataChanged raises. Only at least one per edit is checked, not an exact
			// number.
			editor.Vm.DataChanged += (_, _) => changes++;

			Assert.Same(gauge, properties.SelectedViewItem);
			properties.SelectedItemProperties.Title = "Load";
			Assert.Equal("Load", gauge.Title);
			// SelectIcon goes through the host's icon dialog, which FakeHost always answers with
			// "picked-icon".
			properties.SelectIcon(null);
			Assert.Equal("picked-icon", gauge.Icon);
			Assert.True(changes >= 2);

			// A new item source: gauges pick numeric items; the custom data is built anew.
			host.Pick("memory");
			// AddItem replaces the selected tile's item with the queued pick. Its numeric filter
			// is the second one recorded, after the gauge add's.
			properties.AddItem(null);
			Assert.Equal("memory", gauge.Item.ItemId);
			Assert.Equal(2, host.Filters.Count);
			var customData = Assert.IsType<EditorGaugeViewItemCustomData>(gauge.CustomData);
			Assert.Same(customData, properties.SelectedItemProperties.CustomData);

			// Memory values offer byte units.
			Assert.True(properties.IsItemWithUnitSelected);
			Assert.Equal(new[] { MeasurementUnitType.Auto, MeasurementUnitType.Byte, MeasurementUnitType.KByte, MeasurementUnitType.MByte, MeasurementUnitType.GByte, MeasurementUnitType.TByte },
				properties.SelectedItemUnits.Select(u => u.Unit));
			// Index 4 of Auto, Byte, KByte, MByte, GByte, TByte is GByte.
			properties.SelectedItemUnit = properties.SelectedItemUnits[4];
			Assert.Equal(MeasurementUnitType.GByte, gauge.MeasurementUnit);

			// Min and max: text that is no number is an error the pane shows.
			customData.MaxText = "abc";
			Assert.True(customData.HasErrors);
			// Pump lets the binding carry the error to the TextBox that shows MaxText.
			editor.Pump();
			Assert.Contains(editor.Window.GetVisualDescendants().OfType<TextBox>(), t => t.Text == "abc" && DataValidationErrors.GetHasErrors(t));
			// A valid Max of 80 also becomes the upper bound of the last color range.
			customData.MaxText = "80";
			Assert.False(customData.HasErrors);
			Assert.Equal(80, customData.Max);
			Assert.Equal(80, customData.ColorRanges.Last().MaxValue);

			// Per-type settings of a button.
			var button = AddTile(editor, host, 2, 0, 1, 1, ViewItemType.Generic, "restart")[0];
			var buttonData = Assert.IsType<EditorButtonViewItemCustomData>(properties.SelectedItemProperties.CustomData);
			Assert.Same(button.CustomData, buttonData);
			buttonData.SelectButtonIcon(null);
			Assert.Equal("picked-icon", buttonData.ButtonIcon);
		}

		[AvaloniaFact]
		public void LiveValuesComeFromTheHost()
		{
			var host = new FakeHost();
			// cpu is a usage ratio of 0.42 with opaque red as its color; record is a Boolean
			// switch that is on.
			host.Values["cpu"] = new ControlPanelItemValue { Class = ItemValueClass.UsageRatio, Type = ItemValueType.FloatingPoint, DoubleValue = 0.42, ArgbColor = 0xFFFF0000 };
			host.Values["record"] = new ControlPanelItemValue { Class = ItemValueClass.Boolean, Type = ItemValueType.Integer, LongValue = 1 };
			using var editor = new Editor(host);
			var cpu = (ControlPanelTextItem)AddTile(editor, host, 0, 0, 1, 1, ViewItemType.Generic, "cpu")[0].Item;
			var record = (ControlPanelSwitchItem)AddTile(editor, host, 1, 0, 1, 1, ViewItemType.Generic, "record")[0].Item;

			// Values reach the items off the test's thread, so the test polls. The fraction 0.42
			// shows as "42%" and as the number 42.
			Editor.WaitFor(() => cpu.TextValue == "42%" && record.IsOn);
			Assert.Equal(42, cpu.NumberValue, 6);
			// The host's opaque red comes back with its alpha set to 33 hex.
			Assert.Equal("#33FF0000", cpu.BackgroundColor);

			// The lock matches the one FakeHost.GetItemsValues takes while copying the dictionary.
			lock (host.Values)
				host.Values["cpu"] = new ControlPanelItemValue { Class = ItemValueClass.UsageRatio, Type = ItemValueType.FloatingPoint, DoubleValue = 0.5 };
			// Requests a fresh read rather than waiting for the next one.
			editor.Vm.RequestItemsValuesUpdate();
			Editor.WaitFor(() => cpu.TextValue == "50%");
		}

		[AvaloniaFact]
		public void CopiesAndPastesAViewItemThroughTheClipboard()
		{
			var host = new FakeHost();
			using var editor = new Editor(host);
			var tiles = editor.Tiles;
			var gauge = AddTile(editor, host, 0, 0, 2, 1, ViewItemType.Gauge, "cpu")[0];
			AddTile(editor, host, 2, 0, 1, 1, ViewItemType.Generic, "memory");
			tiles.SelectTile(0, 0, false);

			Assert.True(tiles.CanCopyViewItem(null));
			// The paste completes after the call returns, so the item count is polled.
			tiles.CopyViewItem(null);
			tiles.PasteViewItem(null);
			Editor.WaitFor(() => tiles.ViewItems.Count == 3);

			// The copy takes the first free region of its size, with its own item object.
			var copy = Assert.IsType<TileViewItem>(tiles.SelectedTile);
			// The 2×1 copy cannot start at (0, 0), (1, 0) or (2, 0), because the gauge and the
			// memory tile are there, so it takes (3, 0) and (4, 0).
			Assert.Equal((3, 0, 2, 1), Cells(copy));
			Assert.Equal("CPU load", copy.Title);
			Assert.Equal("cpu", copy.Item.ItemId);
			Assert.NotSame(gauge.Item, copy.Item);
			Assert.Equal(((GaugeViewItemCustomData)gauge.CustomData).ColorRanges.Select(r => (r.MaxValue, r.Color)),
				Assert.IsType<EditorGaugeViewItemCustomData>(copy.CustomData).ColorRanges.Select(r => (r.MaxValue, r.Color)));

			// A tile pasted in the list becomes one more entry.
			editor.Vm.CurrentMode = ControlPanelModeType.ListMode;
			// The clipboard still holds the gauge. The three tiles become list entries and the
			// paste appends a fourth.
			editor.List.PasteViewItem(null);
			Editor.WaitFor(() => editor.List.ViewItems.Count == 4);
			Assert.Equal("CPU load", editor.List.ViewItems[3].Title);
		}

		[AvaloniaFact]
		public void SavedPanelOpensAgainTheSame()
		{
			var host = new FakeHost();
			string json;
			ControlPanelEditorIntegration.Data.ControlPanelData data;
			using (var editor = new Editor(host))
			{
				AddTile(editor, host, 0, 0, 2, 1, ViewItemType.Gauge, "cpu");
				AddTile(editor, host, 2, 0, 1, 1, ViewItemType.Generic, "restart");
				editor.Vm.CurrentMode = ControlPanelModeType.ListMode;
				// The list drops an entry; the tiles, not shown again before the save, keep theirs.
				editor.List.Selection.Select(1);
				// Removes the restart entry at index 1 in list mode.
				editor.List.RemoveItem(null);
				data = editor.Vm.GetControlPanelData();
				json = data.Json;
			}

			using var reopened = new Editor(host);
			// A fresh editor on the same host loads the data; saving it again must give the same
			// JSON.
			reopened.Vm.SetControlPanelDataAsync(data).GetAwaiter().GetResult();
			reopened.Pump();

			Assert.Equal(json, reopened.Vm.GetControlPanelData().Json);
			Assert.Equal(ControlPanelModeType.ListMode, reopened.Vm.PropertiesVM.ControlPanelMode);
			Assert.Equal(new[] { "CPU load" }, reopened.List.ViewItems.Select(v => v.Title));
			Assert.Empty(reopened.Vm.GetValidationErrors());
			// The list view shows one ListBoxItem, matching the one entry left.
			Assert.Single(reopened.Window.GetVisualDescendants().OfType<ListEditorView>().Single()
				.GetVisualDescendants().OfType<ListBoxItem>());

			// One switch shows the tiles as saved, not rebuilt from the list.
			reopened.Vm.CurrentMode = ControlPanelModeType.TilesMode;
			var tiles = reopened.Tiles.ViewItems.Cast<TileViewItem>().ToArray();
			Assert.Equal(new[] { ("CPU load", (0, 0, 2, 1)), ("Restart service", (2, 0, 1, 1)) }, tiles.Select(t => (t.Title, Cells(t))));
			// The gauge's color-range maxima come back as 30, 70 and 100.
			Assert.Equal(new[] { 30d, 70d, 100d }, Assert.IsType<EditorGaugeViewItemCustomData>(tiles[0].CustomData).ColorRanges.Select(r => r.MaxValue));
		}
	}
}
