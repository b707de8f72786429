/*
 * Loads the user control's XAML layout through InitializeComponent and adds no other logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class UserManagementControl : UserControl
    {
        public UserManagementControl()
        {
            InitializeComponent();
        }

        private void OpenFilterPopup(object sender, RoutedEventArgs e)
        {
        }
    }
}
