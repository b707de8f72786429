using System.Collections.Generic;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.Models.Parameter
{
    /// <summary>
    /// Wraps a list of controls that starts empty, so callers can add without a null check.
    /// </summary>
    public class ControlsParameter
    {
        /// <summary>
        /// Danh sách control tương tác
        /// </summary>
        public List<Control> ListControls { get; set; } = new List<Control>();
    }
}
