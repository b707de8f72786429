/*
 * Code-behind of a modal-style warning window with no logic beyond loading its layout and closing
 * when OK is clicked.
 */
using System.Windows;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for SearchFreeTextWarningWindow.xaml
    /// </summary>
    public partial class SearchFreeTextWarningWindow : Window
    {
        public SearchFreeTextWarningWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
