/*
 * Code-behind for a gauge content user control; construction only loads its markup layout through
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Data;
using ReactiveUI;
using Avalonia;

namespace ControlPanel.Common.Controls
{
    public partial class GaugeItemViewContentControl : UserControl
    {
        public GaugeItemViewContentControl()
        {
            this.InitializeComponent();
        }
    }
}
