namespace ControlPanelEditor.ViewModels
{
    /// <summary>
    /// Fixed values the editor views bind to.
    /// </summary>
    public static class Parameters
    {
        /// <summary>
        /// Border colour of list entries and tiles whose item or settings are invalid.
        /// </summary>
        public static string InvalidViewItemsBorderColor { get; } = "#E81123";
    }
}
