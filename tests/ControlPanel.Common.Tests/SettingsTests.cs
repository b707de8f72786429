/*
 * Covers four things: it round-trips control panel settings through Newtonsoft.Json, checks the
 * "Type" fields that pick each settings subtype, rebuilds display data from saved settings through
 * ViewItemCustomDataBase and ViewItemCustomDataFactory, and runs MigrationHelper on old generic
 * item settings. CreateSettings builds the one fixture the JSON tests share. Every other test
 * builds its own objects, so no state passes between tests.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Items;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanels.Managed;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ControlPanel.Common.Tests;

/// <summary>
/// The saved form of a control panel (ControlPanelSettings as JSON), the display data rebuilt from
/// it, the defaults for new items, and the migration of old generic settings.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// The fixture has one list item and three tiles, whose custom settings cover generic with
    /// numeric values, gauge, progress bar and generic with a button. ViewMode is tiles, so the
    /// restored mode can be told apart from the list default.
    /// </summary>
    private static ControlPanelSettings CreateSettings() => new()
    {
        ViewMode = ControlPanelModeType.TilesMode,
        ListModeSettings = new ListModeControlPanelSettings
        {
            ListViewItems =
            [
                new ListModeViewItemSettings
                {
                    // The default percent ranges end at 30, 70 and 100, which the round trip
                    // asserts later.
                    Title = "CPU load",
                    Items = ["cpu"],
                    MeasurementUnit = MeasurementUnitType.Auto,
                    CustomSettings = new GenericViewItemSettings
                    {
                        NumericValueSettings = new NumericItemValueSettings { IsBacklightEnabled = true, ColorRanges = ColorRangeSettings.CreateDefaultPercentColorRanges() }
                    }
                }
            ]
        },
        TilesModeSettings = new TilesModeControlPanelSettings
        {
            GridWidth = 10,
            GridHeight = 8,
            ShouldKeepAspectRatio = false,
            TileViewItems =
            [
                new TilesModeViewItemSettings
                {
                    // The tile sits at X 1, Y 2 and spans 3 by 2 cells, with a fixed gauge range
                    // of 0 to 16 and one red range.
                    Title = "Memory", Items = ["mem"], MeasurementUnit = MeasurementUnitType.GByte, X = 1, Y = 2, TileWidth = 3, TileHeight = 2,
                    CustomSettings = new GaugeViewItemSettings { Min = 0, Max = 16, IsFixedRange = true, ColorRanges = [new ColorRangeSettings { MaxValue = 16, Color = "#FF0000" }] }
                },
                new TilesModeViewItemSettings
                {
                    Title = "Network", Items = ["net"], X = 4, Y = 0, TileWidth = 1, TileHeight = 1,
                    CustomSettings = new ProgressBarViewItemSettings { Max = 1000 }
                },
                new TilesModeViewItemSettings
                {
                    Title = "Restart", Items = ["restart"],
                    CustomSettings = new GenericViewItemSettings { ButtonSettings = new ButtonViewItemSettings { ButtonTitle = "Go", ButtonIcon = "_41" } }
                }
            ]
        }
    };

    [Fact]
    public void SettingsJsonCarriesTypeDiscriminatorsAndReadsBackIntoTheSameSubtypes()
    {
        var json = JsonConvert.SerializeObject(CreateSettings());

        // In the JSON, ListModeSettings is named "ItemsViewSettings" and TilesModeSettings is
        // named "TilesViewSettings". Each item and each CustomSettings object carries an integer
        // "Type".
        var document = JObject.Parse(json);
        Assert.Equal((int)ControlPanelModeType.TilesMode, (int)document["ViewMode"]!);
        // An item's "Type" holds its panel mode, while a CustomSettings object's "Type" holds its
        // ViewItemType.
        Assert.Equal((int)ControlPanelModeType.ListMode, (int)document["ItemsViewSettings"]!["ListViewItems"]![0]!["Type"]!);
        var tiles = document["TilesViewSettings"]!["TileViewItems"]!;
        Assert.Equal((int)ControlPanelModeType.TilesMode, (int)tiles[0]!["Type"]!);
        Assert.Equal((int)ViewItemType.Gauge, (int)tiles[0]!["CustomSettings"]!["Type"]!);
        Assert.Equal((int)ViewItemType.ProgressBar, (int)tiles[1]!["CustomSettings"]!["Type"]!);
        Assert.Equal((int)ViewItemType.Generic, (int)tiles[2]!["CustomSettings"]!["Type"]!);

        // Reading back must rebuild each abstract settings property as the subtype the
        // discriminators name, which the IsType checks below confirm.
        var read = JsonConvert.DeserializeObject<ControlPanelSettings>(json)!;

        Assert.Equal(ControlPanelModeType.TilesMode, read.ViewMode);
        var listItem = Assert.IsType<ListModeViewItemSettings>(Assert.Single(read.ListModeSettings.ListViewItems));
        var numeric = Assert.IsType<GenericViewItemSettings>(listItem.CustomSettings).NumericValueSettings!;
        Assert.True(numeric.IsBacklightEnabled);
        Assert.Equal(new[] { 30d, 70d, 100d }, numeric.ColorRanges.Select(r => r.MaxValue));

        Assert.Equal(10, read.TilesModeSettings.GridWidth);
        Assert.Equal(8, read.TilesModeSettings.GridHeight);
        Assert.False(read.TilesModeSettings.ShouldKeepAspectRatio);
        var gaugeTile = read.TilesModeSettings.TileViewItems[0];
        Assert.Equal((1, 2, 3, 2), (gaugeTile.X, gaugeTile.Y, gaugeTile.TileWidth, gaugeTile.TileHeight));
        Assert.Equal(MeasurementUnitType.GByte, gaugeTile.MeasurementUnit);
        Assert.Equal(new[] { "mem" }, gaugeTile.Items);
        var gauge = Assert.IsType<GaugeViewItemSettings>(gaugeTile.CustomSettings);
        Assert.True(gauge.IsFixedRange);
        Assert.Equal(16, gauge.Max);
        Assert.Equal("#FF0000", Assert.Single(gauge.ColorRanges).Color);
        Assert.Equal(1000, Assert.IsType<ProgressBarViewItemSettings>(read.TilesModeSettings.TileViewItems[1].CustomSettings).Max);
        Assert.Equal("Go", Assert.IsType<GenericViewItemSettings>(read.TilesModeSettings.TileViewItems[2].CustomSettings).ButtonSettings!.ButtonTitle);
    }

    [Fact]
    public void SettingsWithoutTheListPartAreRefused()
    {
        var document = JObject.Parse(JsonConvert.SerializeObject(CreateSettings()));
        // Dropping the list part makes deserialization throw, so that part is required rather than
        // defaulted.
        document.Remove("ItemsViewSettings");

        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<ControlPanelSettings>(document.ToString()));
    }

    [Fact]
    public void SavedColourRangesAreRebuiltContiguousFromMinToMax()
    {
        // The saved ranges are out of order (30, then 20) and the last overruns Max (150 against
        // 100).
        var settings = new ProgressBarViewItemSettings
        {
            Min = 0,
            Max = 100,
            ColorRanges =
            [
                new ColorRangeSettings { MaxValue = 30, Color = "#00FF00" },
                new ColorRangeSettings { MaxValue = 20, Color = "#FFFF00" },
                new ColorRangeSettings { MaxValue = 150, Color = "#FF0000" }
            ]
        };

        var data = Assert.IsType<ProgressBarViewItemCustomData>(ViewItemCustomDataBase.CreateCustomData(settings, new ViewItemCustomDataFactory()));

        // Worked through: the first range runs from Min 0 to 30. The second's 20 is below the
        // previous bound, so it becomes 30 to 30. The third's 150 is cut to Max, giving 30 to 100.
        // Only the final range is flagged as last.
        Assert.Equal(new[] { (0d, 30d), (30d, 30d), (30d, 100d) }, data.ColorRanges.Select(r => (r.MinValue, r.MaxValue)));
        Assert.Equal(new[] { false, false, true }, data.ColorRanges.Select(r => r.IsLastRange));
        // The empty second range (30 to 30) counts as invalid.
        Assert.True(data.HasInvalidColorRanges);
    }

    [Fact]
    public void SavedSettingsWithoutColourRangesGetOneDefaultRangeUpToMax()
    {
        // With no saved ranges, the rebuilt data holds one range spanning Min to Max (10 to 50) in
        // the default range colour.
        var data = Assert.IsType<NumericViewItemCustomData>(ViewItemCustomDataBase.CreateCustomData(
            new GenericViewItemSettings { NumericValueSettings = new NumericItemValueSettings { Min = 10, Max = 50, IsBacklightEnabled = true } },
            new ViewItemCustomDataFactory()));

        var range = Assert.Single(data.ColorRanges);
        Assert.Equal((10d, 50d, ColorRange.DefaultColorRangeColor), (range.MinValue, range.MaxValue, range.Color));
        Assert.True(data.IsBacklightEnabled);
    }

    [Fact]
    public void NewGenericItemsGetNumericButtonOrPlainDataByTheirItem()
    {
        var factory = new ViewItemCustomDataFactory();

        // For a Generic view, a Text item with UsageRatio gives numeric data ranging 0 to 100, and
        // a Button item gives button data titled with the name passed in. OnlineStatus gives plain
        // generic data. A Gauge view gives gauge data whatever the value class.
        var numeric = Assert.IsType<NumericViewItemCustomData>(ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, ItemType.Text, ItemValueClass.UsageRatio, "CPU", factory));
        Assert.Equal((0d, 100d), (numeric.Min, numeric.Max));
        var button = Assert.IsType<ButtonViewItemCustomData>(ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, ItemType.Button, ItemValueClass.Undefined, "Restart", factory));
        Assert.Equal("Restart", button.ButtonTitle);
        Assert.IsType<GenericViewItemCustomData>(ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, ItemType.Text, ItemValueClass.OnlineStatus, "Link", factory));
        Assert.IsType<GaugeViewItemCustomData>(ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Gauge, ItemType.Text, ItemValueClass.OnlineStatus, "Link", factory));
    }

    [Fact]
    public void OldGenericSettingsOfAPercentItemGainNumericSettingsWithThePercentRanges()
    {
        var settings = new TilesModeViewItemSettings { Title = "CPU", CustomSettings = new GenericViewItemSettings() };

        // The settings have no NumericValueSettings yet, and the item's value class is UsageRatio.
        // The view title "CPU" is kept, not replaced by the item's "CPU load".
        MigrationHelper.MigrateItemSettings(settings, new ControlPanelTextItem(1, 2, "cpu", ItemValueClass.UsageRatio) { Title = "CPU load" });

        var numeric = ((GenericViewItemSettings)settings.CustomSettings).NumericValueSettings!;
        Assert.Equal(new[] { 30d, 70d, 100d }, numeric.ColorRanges.Select(r => r.MaxValue));
        Assert.Equal("CPU", settings.Title);
    }

    [Fact]
    public void OldGenericSettingsOfOtherNumericItemsGainNumericSettingsWithoutRanges()
    {
        var settings = new ListModeViewItemSettings { CustomSettings = new GenericViewItemSettings() };

        // MemorySize still gains numeric settings, but with no colour ranges.
        MigrationHelper.MigrateItemSettings(settings, new ControlPanelTextItem(1, 2, "mem", ItemValueClass.MemorySize));

        Assert.Empty(((GenericViewItemSettings)settings.CustomSettings).NumericValueSettings!.ColorRanges);
    }

    [Fact]
    public void OldGenericSettingsOfAButtonMoveTheViewTitleOntoTheButton()
    {
        var settings = new TilesModeViewItemSettings { Title = "Press me", CustomSettings = new GenericViewItemSettings() };

        // For a button item, the old view title moves onto the button, and the view takes the
        // item's own title instead. No numeric settings are added.
        MigrationHelper.MigrateItemSettings(settings, new ControlPanelButtonItem(1, 2, "restart", ItemValueClass.Undefined) { Title = "Restart service" });

        var generic = (GenericViewItemSettings)settings.CustomSettings;
        Assert.Equal("Press me", generic.ButtonSettings!.ButtonTitle);
        Assert.Null(generic.NumericValueSettings);
        Assert.Equal("Restart service", settings.Title);
    }

    [Fact]
    public void SettingsThatAreNotOldGenericOnesStayAsTheyAre()
    {
        var button = new ButtonViewItemSettings { ButtonTitle = "Go" };
        var migrated = new TilesModeViewItemSettings { Title = "Keep", CustomSettings = new GenericViewItemSettings { ButtonSettings = button } };
        var gauge = new GaugeViewItemSettings();
        var notGeneric = new TilesModeViewItemSettings { Title = "Gauge", CustomSettings = gauge };

        // These settings already have ButtonSettings, so migration must leave that same instance
        // and the title untouched.
        MigrationHelper.MigrateItemSettings(migrated, new ControlPanelButtonItem(1, 2, "restart", ItemValueClass.Undefined) { Title = "Restart" });
        MigrationHelper.MigrateItemSettings(notGeneric, new ControlPanelTextItem(1, 2, "cpu", ItemValueClass.UsageRatio));

        Assert.Same(button, ((GenericViewItemSettings)migrated.CustomSettings).ButtonSettings);
        Assert.Equal("Keep", migrated.Title);
        Assert.Same(gauge, notGeneric.CustomSettings);
        // Gauge settings are not generic ones, so a UsageRatio item adds no percent ranges to
        // them.
        Assert.Empty(gauge.ColorRanges);
    }
}
