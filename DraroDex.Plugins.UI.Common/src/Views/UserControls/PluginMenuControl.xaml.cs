/*
 * Code-behind of a WPF user control that only loads its XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for PluginMenuControl.xaml
    /// </summary>
    public partial class PluginMenuControl : UserControl
    {
        public PluginMenuControl()
        {
            InitializeComponent();
        }
    }
}
