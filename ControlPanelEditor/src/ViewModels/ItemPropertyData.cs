/*
 * A plain name and value pair of strings, both empty by default.
 */
namespace ControlPanelEditor.ViewModels
{
    public class ItemPropertyData
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }
}
