/*
 * Kinds of view item, each with an explicit value from 0 to 2 and a readable Description label.
 */
using System.ComponentModel;

namespace ControlPanel.Common.ViewItems
{
    public enum ViewItemType
    {
        [Description("Generic")]
        Generic=0,
        [Description("Progress bar")]
        ProgressBar = 1,
        [Description("Gauge")]
        Gauge = 2
    }
}
