using ControlPanels.Managed;

namespace ControlPanelEditorIntegration.Data
{
    /// <summary>
    /// Control panel item data.
    /// </summary>
    public class ControlPanelItemData
    {
        /// <summary>
        /// Gets or sets resource id.
        /// </summary>
        public int ResourceId { get; set; }

        /// <summary>
        /// Gets or sets id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets item id.
        /// </summary>
        public string ItemId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets title.
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets item type.
        /// </summary>
        public ItemType Type { get; set; }
    }
}
