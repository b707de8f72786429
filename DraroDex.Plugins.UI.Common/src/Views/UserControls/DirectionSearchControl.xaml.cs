/*
 * Code-behind of a WPF user control that only loads its XAML layout and adds no behaviour of its
 * own.
 */
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DirectionSearchControl.xaml
    /// </summary>
    public partial class DirectionSearchControl : UserControl
    {
        public DirectionSearchControl()
        {
            InitializeComponent();
        }
    }
}
