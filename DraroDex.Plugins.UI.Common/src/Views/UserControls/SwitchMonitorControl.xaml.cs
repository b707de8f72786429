/*
 * Code-behind for a user control that only loads its XAML content and adds no logic of its own.
 */
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SwitchMonitorControl.xaml
    /// </summary>
    public partial class SwitchMonitorControl : UserControl
    {
        public SwitchMonitorControl()
        {
            InitializeComponent();
        }
    }
}
