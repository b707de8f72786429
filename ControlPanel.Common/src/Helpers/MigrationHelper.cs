using ControlPanel.Common.Items;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanels.Managed;
using System.Linq;

namespace ControlPanel.Common.Helpers;

public static class MigrationHelper
{
    /// <summary>
    /// Migrates item settings from an older format to a newer format if necessary.
    /// </summary>
    /// <param name="settings">
    /// The view item settings to migrate.
    /// </param>
    /// <param name="item">
    /// The control panel item associated with the settings.
    /// </param>
    public static void MigrateItemSettings(ViewItemSettingsBase settings, ControlPanelItemBase item)
    {
        // Only one migration can apply per call; numeric settings take precedence over button
        // settings.
        if (settings.CustomSettings is GenericViewItemSettings genericSettings)
        {
            if (genericSettings.NumericValueSettings == null && ControlPanelItemValueHelper.IsNumericItemValue(item.ItemValueClass))
            {
                genericSettings.NumericValueSettings = new NumericItemValueSettings
                {
                    ColorRanges = item.ItemValueClass == ItemValueClass.UsageRatio
                        ? ColorRangeSettings.CreateDefaultPercentColorRanges()
                        : []
                };
            }
            else if (genericSettings.ButtonSettings == null && item.ItemType == ItemType.Button)
            {
                // The existing view title is moved into the button title, then the view title is
                // reset to the item title; the order matters, since reversing it would lose the
                // old title.
                genericSettings.ButtonSettings = new ButtonViewItemSettings
                {
                    ButtonTitle = settings.Title
                };

                settings.Title = item.Title;
            }
        }
    }
}
