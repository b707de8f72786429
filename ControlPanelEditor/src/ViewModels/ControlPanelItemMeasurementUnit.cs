/*
 * Pairs a measurement unit value with the text shown for it, both fixed once at construction and
 * read-only afterwards.
 */
using ControlPanel.Common.ViewItems;

namespace ControlPanelEditor.ViewModels
{
    public class ControlPanelItemMeasurementUnit
    {
        public ControlPanelItemMeasurementUnit(MeasurementUnitType unit, string displayName)
        {
            Unit = unit;
            DisplayName = displayName;
        }

        public MeasurementUnitType Unit { get; }
        public string DisplayName { get; }
    }
}
