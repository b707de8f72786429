using System.Collections.Generic;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.Models.Parameter
{
    /// <summary>
    /// Carries WPF controls and arbitrary objects side by side; the two lists start empty, never
    /// null.
    /// </summary>
    public class ControlsObjectsParameter
    {
        /// <summary>
        /// Danh sách các đối tượng Control
        /// </summary>
        public List<Control> Controls { get; set; } = new List<Control>();

        /// <summary>
        /// Danh sách các đối tượng object
        /// </summary>
        public List<object> Objects { get; set; } = new List<object>();
    }
}
