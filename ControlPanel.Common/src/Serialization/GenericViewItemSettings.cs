/*
 * Generic view settings whose numeric and button sections are optional and stay null unless set.
 */
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Serialization;

public class GenericViewItemSettings : ViewItemCustomSettingsBase
{
    public override ViewItemType Type => ViewItemType.Generic;

    public NumericItemValueSettings? NumericValueSettings { get; set; }

    public ButtonViewItemSettings? ButtonSettings { get; set; }
}
