/*
 * Builds the custom data object behind a view item along two paths. One starts from a view item
 * type plus item metadata and fills in defaults. The other starts from saved settings and copies
 * their fields across. Both paths get numeric, button, progress bar and gauge objects from an
 * IViewItemCustomDataFactory but construct plain generic data directly. A type or settings class
 * with no matching arm throws ArgumentOutOfRangeException.
 */
using System;
using System.Linq;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanels.Managed;

namespace ControlPanel.Common.CustomData;

public abstract class ViewItemCustomDataBase : NotifyDataErrorInfoImpl
{
    public abstract ViewItemType Type { get; }

    public static ViewItemCustomDataBase CreateCustomDataByViewItemType(ViewItemType type, ItemType itemType, ItemValueClass itemValueClass, string itemTitle, IViewItemCustomDataFactory factory)
    {
        // Arms are tested top to bottom, so the guarded Generic arms must stay above the bare one.
        // A Generic text item whose value class is numeric gets numeric data, a Generic button
        // gets button data, and any other Generic item gets plain generic data.
        switch (type)
        {
            // New numeric items start with the default range 0 to 100, as progress bars and gauges
            // do below.
            case ViewItemType.Generic when itemType == ItemType.Text && itemValueClass.IsNumericItemValue():
            {
                var vm = factory.CreateNumericCustomData();
                vm.Min = 0;
                vm.Max = 100;
                return vm;
            }
            case ViewItemType.Generic when itemType == ItemType.Button:
            {
                var vm = factory.CreateButtonCustomData();
                // A new button shows the item's own title until the user changes it.
                vm.ButtonTitle = itemTitle;
                return vm;
            }
            case ViewItemType.Generic:
                return new GenericViewItemCustomData();
            case ViewItemType.ProgressBar:
            {
                var vm = factory.CreateProgressBarCustomData();
                vm.Min = 0;
                vm.Max = 100;
                return vm;
            }
            case ViewItemType.Gauge:
            {
                var vm = factory.CreateGaugeCustomData();
                vm.Min = 0;
                vm.Max = 100;
                return vm;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type,
                    "Unsupported ViewItemType. Add a switch arm in CreateCustomDataByViewItemType when introducing a new value.");
        }
    }

    public static ViewItemCustomDataBase CreateCustomData(ViewItemCustomSettingsBase customSettings, IViewItemCustomDataFactory factory)
    {
        // If generic settings carry both NumericValueSettings and ButtonSettings, the numeric arm
        // matches first and the button settings are not used.
        switch (customSettings)
        {
            case ProgressBarViewItemSettings progressBarCustomSettings:
                return CreateProgressBarCustomData(progressBarCustomSettings, factory);
            case GaugeViewItemSettings gaugeCustomSettings:
                return CreateGaugeCustomData(gaugeCustomSettings, factory);
            // A GenericViewItemSettings with neither sub-settings falls through to the bare arm
            // and yields plain generic data.
            case GenericViewItemSettings genericSettings when genericSettings.NumericValueSettings != null:
                return CreateNumericCustomData(genericSettings.NumericValueSettings, factory);
            case GenericViewItemSettings genericSettings when genericSettings.ButtonSettings != null:
                return CreateButtonCustomData(genericSettings.ButtonSettings, factory);
            case GenericViewItemSettings:
                return new GenericViewItemCustomData();
            default:
                throw new ArgumentOutOfRangeException(nameof(customSettings),
                    $"Unsupported settings type '{customSettings.GetType().Name}'. Add a switch arm in CreateCustomData when introducing a new ViewItemType.");
        }
    }

    /// <summary>
    /// Copies the backlight flag, range and fixed-range flag from the settings, then loads colour
    /// ranges.
    /// </summary>
    private static NumericViewItemCustomData CreateNumericCustomData(NumericItemValueSettings settings, IViewItemCustomDataFactory factory)
    {
        var customData = factory.CreateNumericCustomData();
        customData.IsBacklightEnabled = settings.IsBacklightEnabled;
        customData.Min = settings.Min;
        customData.Max = settings.Max;
        // Min and Max are set before the colour ranges because the default range below reads
        // customData.Max.
        customData.IsFixedRange = settings.IsFixedRange;

        var colorRanges = settings.ColorRanges;
        // settings.ColorRanges must not be null, since its Length is read directly.
        if (colorRanges.Length > 0)
        {
	        // Each saved range is mapped, in order, to a ColorRange with the same MaxValue and
	        // Color. The Select is deferred, so this mapping runs when LoadColorRanges enumerates
	        // it.
	        var customDataColorRanges = colorRanges.Select(rs => new ColorRange
	        {
	            MaxValue = rs.MaxValue,
	            Color = rs.Color
	        });
	        customData.LoadColorRanges(customDataColorRanges);
        }
        else
        {
            // With no saved ranges, a single range up to Max uses the default colour. For example,
            // Max 250 gives one range with MaxValue 250, so every value up to 250 shares that
            // colour when picked by ProgressBarValueToBrushConverter.
            customData.LoadColorRanges(
                [
                    new ColorRange
                    {
                        MaxValue = customData.Max,
                        Color = ColorRange.DefaultColorRangeColor
                    }
                ]
            );
        }
        return customData;
    }

    private static ButtonViewItemCustomData CreateButtonCustomData(ButtonViewItemSettings settings, IViewItemCustomDataFactory factory)
    {
        var customData = factory.CreateButtonCustomData();
        customData.ButtonIcon = settings.ButtonIcon;
        customData.ButtonTitle = settings.ButtonTitle;

        return customData;
    }

    /// <summary>
    /// Follows the same steps as the numeric builder, except that there is no backlight flag.
    /// </summary>
    private static ProgressBarViewItemCustomData CreateProgressBarCustomData(ProgressBarViewItemSettings settings, IViewItemCustomDataFactory factory)
    {
        var customData = factory.CreateProgressBarCustomData();

        customData.Min = settings.Min;
        customData.Max = settings.Max;
        customData.IsFixedRange = settings.IsFixedRange;

        var colorRanges = settings.ColorRanges;
        if (colorRanges.Length > 0)
        {
	        var customDataColorRanges = colorRanges.Select(rs => new ColorRange
	        {
	            MaxValue = rs.MaxValue,
	            Color = rs.Color
	        });
	        customData.LoadColorRanges(customDataColorRanges);
        }
        else
        {
            customData.LoadColorRanges(
                [
                    new ColorRange
                    {
                        MaxValue = customData.Max,
                        Color = ColorRange.DefaultColorRangeColor
                    }
                ]
            );
        }
        return customData;
    }

    /// <summary>
    /// Follows the same steps as the progress bar builder, so the gauge also gets a single
    /// default-colour range up to Max when none are saved.
    /// </summary>
    private static GaugeViewItemCustomData CreateGaugeCustomData(GaugeViewItemSettings settings, IViewItemCustomDataFactory factory)
    {
        var customData = factory.CreateGaugeCustomData();

        customData.Min = settings.Min;
        customData.Max = settings.Max;
        customData.IsFixedRange = settings.IsFixedRange;

        var colorRanges = settings.ColorRanges;
        if (colorRanges.Length > 0)
        {
	        var customDataColorRanges = colorRanges.Select(rs => new ColorRange
	        {
	            MaxValue = rs.MaxValue,
	            Color = rs.Color
	        });
	        customData.LoadColorRanges(customDataColorRanges);
        }
        else
        {
            customData.LoadColorRanges(
                [
                    new ColorRange
                    {
                        MaxValue = customData.Max,
                        Color = ColorRange.DefaultColorRangeColor
                    }
                ]
            );
        }
        return customData;
    }
}
