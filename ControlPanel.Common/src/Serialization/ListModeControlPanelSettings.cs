/*
 * List mode settings: an array of list view items, empty by default.
 */
using System;

namespace ControlPanel.Common.Serialization;

public class ListModeControlPanelSettings
{
    public ListModeViewItemSettings[] ListViewItems { get; set; } = Array.Empty<ListModeViewItemSettings>();
}
