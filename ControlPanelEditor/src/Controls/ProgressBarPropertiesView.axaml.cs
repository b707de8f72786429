/*
 * Code-behind that builds the control's content by calling InitializeComponent on construction.
 */
using Avalonia.Controls;

namespace ControlPanelEditor.Controls
{
    public partial class ProgressBarPropertiesView : UserControl
    {
        public ProgressBarPropertiesView()
        {
            InitializeComponent();
        }
    }
}
