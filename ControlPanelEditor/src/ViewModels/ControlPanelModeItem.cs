/*
 * Pairs a control panel mode with the text shown for it, both set once in the constructor.
 */
using ControlPanel.Common;

namespace ControlPanelEditor.ViewModels
{
    public class ControlPanelModeItem
    {
        public ControlPanelModeItem(ControlPanelModeType mode, string displayName)
        {
            Mode = mode;
            DisplayName = displayName;
        }
        public ControlPanelModeType Mode { get; }
        public string DisplayName { get; }
    }
}
