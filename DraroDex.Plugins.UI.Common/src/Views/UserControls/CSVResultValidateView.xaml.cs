/*
 * A WPF window backed by XAML markup: the constructor loads that markup through
 * InitializeComponent, and the class declares click handlers for a yes button and a no button and
 * a left-press handler for its header.
 */
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for CSVResultValidateView.xaml
    /// </summary>
    public partial class CSVResultValidateView : Window
    {
        public CSVResultValidateView()
        {
            InitializeComponent();
        }


        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
