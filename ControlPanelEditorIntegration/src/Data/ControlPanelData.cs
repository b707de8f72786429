using System;

using ControlPanelEditorIntegration.Data;

namespace ControlPanelEditorIntegration.Data
{
    /// <summary>
    /// Control panels data.
    /// </summary>
    public class ControlPanelData
    {
        /// <summary>
        /// Gets or sets JSON control panel.
        /// </summary>
        public string Json { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets control panel items.
        /// </summary>
        public ControlPanelItemData[] Items { get; set; } = Array.Empty<ControlPanelItemData>();
    }
}
