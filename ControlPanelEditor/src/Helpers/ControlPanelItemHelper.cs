/*
 * Converts editor view items into serializable settings and builds item and custom data objects
 * from host item descriptions. BuildViewItemCustomSettings copies a view item's custom data into
 * the matching settings shape. CreateControlPanelItem and CreateNewControlPanelItem map an item
 * type to a text, button or switch item. CreateViewItemCustomData builds custom data through the
 * given factory and seeds its color ranges according to the item's value class.
 */
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Items;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanelEditorIntegration.Data;
using ControlPanels.Managed;
using System;
using System.Linq;
using ColorRange = ControlPanel.Common.CustomData.ColorRange;

namespace ControlPanelEditor.Helpers;

public static class ControlPanelItemHelper
{
    /// <summary>
    /// What progress bars and gauges may show in the item pickers: items of any kind (None) with a
    /// numeric value class.
    /// </summary>
    public static readonly (ItemType, ItemValueClass)[] NumericItemFilter =
    [
        (ItemType.None, ItemValueClass.UsageRatio),
        (ItemType.None, ItemValueClass.Bitrate),
        (ItemType.None, ItemValueClass.MemorySize),
        (ItemType.None, ItemValueClass.WorkingSet),
        (ItemType.None, ItemValueClass.Thread),
        (ItemType.None, ItemValueClass.Handle),
        (ItemType.None, ItemValueClass.ElapsedTime),
        (ItemType.None, ItemValueClass.Frequency)
    ];

    /// <summary>
    /// Each color-range kind copies its ranges into new ColorRangeSettings arrays, so the settings
    /// keep no reference to the live ColorRange objects. Numeric and button data are nested inside
    /// a GenericViewItemSettings, and plain generic data yields an empty one.
    /// </summary>
    public static ViewItemCustomSettingsBase BuildViewItemCustomSettings(ViewItemBase viewItem) =>
        viewItem.CustomData switch
        {
            ProgressBarViewItemCustomData progressBar => new ProgressBarViewItemSettings
            {
                Min = progressBar.Min,
                Max = progressBar.Max,
                IsFixedRange = progressBar.IsFixedRange,
                ColorRanges = progressBar.ColorRanges.Select(r => new ColorRangeSettings { MaxValue = r.MaxValue, Color = r.Color })
                    .ToArray()
            },
            GaugeViewItemCustomData gauge => new GaugeViewItemSettings
            {
                Min = gauge.Min,
                Max = gauge.Max,
                IsFixedRange = gauge.IsFixedRange,
                ColorRanges = gauge.ColorRanges.Select(r => new ColorRangeSettings { MaxValue = r.MaxValue, Color = r.Color })
                    .ToArray()
            },
            NumericViewItemCustomData numeric => new GenericViewItemSettings
            {
                NumericValueSettings = new NumericItemValueSettings
                {
                    IsBacklightEnabled = numeric.IsBacklightEnabled,
                    Min = numeric.Min,
                    Max = numeric.Max,
                    IsFixedRange = numeric.IsFixedRange,
                    ColorRanges = numeric.ColorRanges.Select(r => new ColorRangeSettings { MaxValue = r.MaxValue, Color = r.Color })
                        .ToArray()
                }
            },
            ButtonViewItemCustomData button => new GenericViewItemSettings
            {
                ButtonSettings = new ButtonViewItemSettings
                {
                    ButtonIcon = button.ButtonIcon,
                    ButtonTitle = button.ButtonTitle
                }
            },
            GenericViewItemCustomData => new GenericViewItemSettings(),
            _ => throw new ArgumentOutOfRangeException(nameof(viewItem), $"Unsupported CustomData type '{viewItem.CustomData.GetType().Name}'. " +
                                                                        "Add a switch arm in BuildViewItemCustomSettings " +
                                                                        "when introducing a new ViewItemType.")
        };

    /// <summary>
    /// Returns null for item types other than Text, Button and Switch, so callers must skip those
    /// items.
    /// </summary>
    public static ControlPanelItemBase? CreateControlPanelItem(ControlPanelItemData item, ItemValueClass itemValueClass) =>
        item.Type switch
        {
            ItemType.Text => new ControlPanelTextItem(item.ResourceId, item.Id, item.ItemId, itemValueClass)
                { Title = item.Title },
            ItemType.Button => new ControlPanelButtonItem(item.ResourceId, item.Id, item.ItemId, itemValueClass)
                { Title = item.Title },
            ItemType.Switch => new ControlPanelSwitchItem(item.ResourceId, item.Id, item.ItemId, itemValueClass)
                { Title = item.Title },
            _ => null
        };

    /// <summary>
    /// Unlike CreateControlPanelItem, this falls back to a text item for any other type, so it
    /// never returns null. It passes 0 in the slot that CreateControlPanelItem fills with item.Id,
    /// and item.Id in the slot that gets item.ItemId there.
    /// </summary>
    public static ControlPanelItemBase CreateNewControlPanelItem(ControlPanelItem item)
    {
        return item.Type switch
        {
            ItemType.Button => new ControlPanelButtonItem(item.ResourceId, 0, item.Id, item.Class)
                { Title = item.Title },
            ItemType.Switch => new ControlPanelSwitchItem(item.ResourceId, 0, item.Id, item.Class)
                { Title = item.Title },
            _ => new ControlPanelTextItem(item.ResourceId, 0, item.Id, item.Class) { Title = item.Title }
        };
    }

    public static ViewItemCustomDataBase? CreateViewItemCustomData(ViewItemType viewItemType, ControlPanelItem item,
        IViewItemCustomDataFactory factory)
    {
        // The result may be null; data without color ranges is returned as the factory built it.
        var customData =
            ViewItemCustomDataBase.CreateCustomDataByViewItemType(viewItemType, item.Type, item.Class, item.Title, factory);

        if (customData is ColorRangeViewItemCustomDataBase colorRangeCustomDataBase)
        {
            // UsageRatio items get a fixed range and the default percent ranges. Every other class
            // gets a single range ending at Max with the default color.
            colorRangeCustomDataBase.IsFixedRange = item.Class == ItemValueClass.UsageRatio;
            if (item.Class == ItemValueClass.UsageRatio)
            {
                var defaultColorRanges = ColorRangeSettings.CreateDefaultPercentColorRanges();
                colorRangeCustomDataBase.LoadColorRanges(defaultColorRanges.Select(r => new ColorRange
                    { MaxValue = r.MaxValue, Color = r.Color }).ToArray());
            }
            else
            {
                // The item starts with one range, the fewest that the editor's remove command
                // allows.
                colorRangeCustomDataBase.LoadColorRanges([
                    new ColorRange
                    {
                        // Max is whatever the newly created custom data holds at this point.
                        MaxValue = colorRangeCustomDataBase.Max,
                        Color = ColorRange.DefaultColorRangeColor
                    }
                ]);
            }
        }
        return customData;
    }
}
