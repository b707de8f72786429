namespace ControlPanelEditorIntegration.Interface
{
    /// <summary>
    /// Validation error.
    /// </summary>
    public class ValidationError
    {
        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets if it has critical error.
        /// </summary>
        public bool Critical { get; set; }
    }
}
